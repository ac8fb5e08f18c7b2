/*
 * Builds a character's stat block from a decoded hashtable. The numeric stats sit in SecureFloat
 * and SecureInt fields and are exposed as plain float and int read-only properties. Up to three
 * special abilities are also read, each paired with an integer display value. FromHashtable is the
 * only code in the class that assigns these values. A missing number becomes 0, and a missing or
 * unmatched ability name becomes NONE.
 */
using System;
using System.Collections;
using UnityEngine;

public class CharacterStats {

  /// <summary>
  /// Each property below reads its field through an explicit cast to float or int, so callers never
  /// handle the SecureFloat or SecureInt type.
  /// </summary>
  private SecureFloat stamina = 0;
  private SecureFloat speed = 0;
  private SecureFloat staminaDisplay = 0;
  private SecureFloat speedDisplay = 0;
  private SecureFloat timeAid = 0;
  private SecureFloat magnetAid = 0;
  private SecureFloat freeViveAid = 0;
  private SecureInt grieverBonusLives = 0;

  public float Stamina {
    get {
      return (float)stamina;
    }
  }
  public float Speed {
    get {
      return (float)speed;
    }
  }
  public float TimeAid {
    get {
      return (float)timeAid;
    }
  }
  public float MagnetAid {
    get {
      return (float)magnetAid;
    }
  }
  public float FreeViveAid {
    get {
      return (float)freeViveAid;
    }
  }
  public int GrieverBonusLives {
    get {
      return (int)grieverBonusLives;
    }
  }
  public float StaminaDisplay {
    get {
      return (float)staminaDisplay;
    }
  }
  public float SpeedDisplay {
    get {
      return (float)speedDisplay;
    }
  }

  /// <summary>
  /// Names in the data are compared with the lowercased names of these members. For example,
  /// "magnetaid" selects MAGNETAID.
  /// </summary>
  public enum Ability {
    NONE,
    TIMEAID,
    MAGNETAID,
    FREEVIVEAID,
    GRIEVERBONUSLIVES
  }

  public Ability SpecialAbility { get; private set; }
  public int SpecialAbilityDisplayValue { get; private set; }
  
  public Ability SpecialAbility2 { get; private set; }
  public int SpecialAbilityDisplayValue2 { get; private set; }

  public Ability SpecialAbility3 { get; private set; }
  public int SpecialAbilityDisplayValue3 { get; private set; }
  
  /// <summary>
  /// The input is not lowercased before the comparison, so "timeaid" matches TIMEAID but "TimeAid"
  /// gives NONE. An empty string also falls through to NONE.
  /// </summary>
  private Ability GetSpecialAbility(string name) {
    Ability ret = Ability.NONE;
    foreach (Ability ability in Enum.GetValues(typeof(Ability))) {
      if (ability.ToString().ToLower() == name) {
        ret = ability;
        break;
      }
    }
    return ret;
  }

  public static CharacterStats FromHashtable(Hashtable data) {
    CharacterStats newStats = new CharacterStats();
    // The float casts unbox, so each value must be a boxed float. A boxed double or int here
    // throws InvalidCastException.
    newStats.speed = data.ContainsKey("speed") ? (float)data["speed"] : 0;
    newStats.stamina = data.ContainsKey("stamina") ? (float)data["stamina"] : 0;
    newStats.speedDisplay = data.ContainsKey("speedDisplay") ? (float)data["speedDisplay"] : 0;
    newStats.staminaDisplay = data.ContainsKey("staminaDisplay") ? (float)data["staminaDisplay"] : 0;
    newStats.timeAid = data.ContainsKey("timeaid") ? (float)data["timeaid"] : 0;
    newStats.magnetAid = data.ContainsKey("magnetaidV2") ? (float)data["magnetaidV2"] : 0;
    newStats.freeViveAid = data.ContainsKey("freeviveaid") ? (float)data["freeviveaid"] : 0;
    // The value is parsed from its string form, so a boxed 3 and the string "3" both work, while
    // "2.5" throws FormatException.
    newStats.grieverBonusLives = data.ContainsKey("grieverbonuslives") ? int.Parse(data["grieverbonuslives"].ToString()) : 0;

    // When "special" is missing, the empty string passed on resolves to Ability.NONE.
    string specialAbilityStr = data.ContainsKey("special") ? data["special"].ToString() : string.Empty;
    int specialAbilityValue = data.ContainsKey("specialDisplay") ? int.Parse(data["specialDisplay"].ToString()) : 0;

    newStats.SpecialAbility = newStats.GetSpecialAbility(specialAbilityStr);
    newStats.SpecialAbilityDisplayValue = specialAbilityValue;
    
    specialAbilityStr = data.ContainsKey("special2") ? data["special2"].ToString() : string.Empty;
    specialAbilityValue = data.ContainsKey("specialDisplay2") ? int.Parse(data["specialDisplay2"].ToString()) : 0;
    
    newStats.SpecialAbility2 = newStats.GetSpecialAbility(specialAbilityStr);
    newStats.SpecialAbilityDisplayValue2 = specialAbilityValue;

    string specialAbilityStr3;
    int specialAbilityValue3;
    // The third ability comes from special4/specialDisplay4 only when both keys exist. For
    // example, data with "special4" but no "specialDisplay4" falls back to special3 and
    // specialDisplay3.
    if (data.ContainsKey("special4") && data.ContainsKey("specialDisplay4")) {
      specialAbilityStr3 = data.ContainsKey("special4") ? data["special4"].ToString() : string.Empty;
      specialAbilityValue3 = data.ContainsKey("specialDisplay4") ? int.Parse(data["specialDisplay4"].ToString()) : 0;      
    } else {
      specialAbilityStr3 = data.ContainsKey("special3") ? data["special3"].ToString() : string.Empty;
      specialAbilityValue3 = data.ContainsKey("specialDisplay3") ? int.Parse(data["specialDisplay3"].ToString()) : 0;
    }

    newStats.SpecialAbility3 = newStats.GetSpecialAbility(specialAbilityStr3);
    newStats.SpecialAbilityDisplayValue3 = specialAbilityValue3;

    return newStats;
  }
}
