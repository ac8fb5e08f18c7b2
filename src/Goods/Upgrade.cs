/*
 * A catalogue product that also records a unit type and a category. The unit type comes from the
 * "unittype" entry. The category is the first benefit achievement key that contains "level_", and
 * UpdateSets reads it through the set's Category.
 */
using System.Collections;
using UnityEngine;

namespace Goods {
  public class Upgrade : Product, IShopItem {
    public string Category {
      get {
        return category;
      }
    }
    public Upgrade(Hashtable data, string subject) : base(data, subject) {
      // This parses the benefit entry a second time, which reaches the same nested achievements
      // table the base constructor stored.
      var tempBenefit = data.Contains(Keys.BENEFIT) ? new Benefit((Hashtable)data[Keys.BENEFIT]) : new Benefit(new Hashtable());
      
      string unitTypeString = data.Contains(Keys.UPGRADE_UNIT_TYPE) ? data[Keys.UPGRADE_UNIT_TYPE].ToString() : string.Empty;

      unitType = GetTypeByName(unitTypeString);

      Hashtable achievs = tempBenefit.Achievements;
      // Hashtable order is unspecified, so with several "level_" keys the chosen category is
      // arbitrary. With none, Category stays empty.
      foreach (DictionaryEntry a in achievs) {
        if (a.Key.ToString().Contains("level_")) {
          category = a.Key.ToString();
          break;
        }
      }
    }

    public enum UnitType {
      PERCENTUAL,
      ABSOLUTE
    }

    
    public UnitType unitType { get; private set; }

    /// <summary>
    /// The input is compared with the lowercased enum names without being lowercased itself. So
    /// "absolute" gives ABSOLUTE, while "", "Absolute" or any unknown text gives PERCENTUAL.
    /// </summary>
    private static UnitType GetTypeByName(string name) {
      foreach (UnitType t in System.Enum.GetValues(typeof(UnitType))) {
        if (t.ToString().ToLower() == name) {
          return t;
        }
      }
      // Default;
      return UnitType.PERCENTUAL;
    }

    private string category = string.Empty;
  }
}
