/*
 * Describes what a product grants, as two hashtables keyed by name: currency amounts and
 * achievement counts. They are read from the "currency" and "achievements" entries of a source
 * table, or start empty.
 */
using System.Collections;
using UnityEngine;

namespace Goods {
  public class Benefit {

    protected Hashtable currency;
    protected Hashtable achievements;

    public Benefit() {
      FromHashtable(new Hashtable());
    }

    public Benefit(Hashtable data) {
      FromHashtable(data);
    }

    /// <summary>
    /// Hashtable.Clone is shallow, so the copy can gain or lose keys without touching the
    /// original's tables.
    /// </summary>
    public Benefit(Benefit original) {
      currency = (Hashtable)original.Currency.Clone();
      achievements = (Hashtable)original.Achievements.Clone();
    }

    public Hashtable Currency {
      get {
        return currency;
      }
    }
    public Hashtable Achievements {
      get {
        return achievements;
      }
    }

    protected void FromHashtable(Hashtable data) {
      // The nested tables from the source are kept, not copied, so edits made through Currency or
      // Achievements also change the source data.
      currency = data.ContainsKey(Keys.CURRENCY) ? (Hashtable)data[Keys.CURRENCY] : new Hashtable();
      achievements = data.ContainsKey(Keys.ACHIEVEMENTS) ? (Hashtable)data[Keys.ACHIEVEMENTS] : new Hashtable();
    }

    public int GetCurrency(string key) {
      // The value is parsed from its string form, and a missing key gives 0. For example, a stored
      // boxed 50 returns 50.
      return currency.Contains(key) ? int.Parse(currency[key].ToString()) : 0;
    }

    public int GetAchievement(string key) {
      return achievements.Contains(key) ? int.Parse(achievements[key].ToString()) : 0;
    }
  }
}
