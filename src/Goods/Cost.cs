/*
 * The price and the achievement limits for a product, held as three hashtables: currency amounts,
 * minimum achievements and maximum achievements. Each is read from its key in a source table, and
 * a missing entry or one of another type becomes an empty table. The copy constructor clones all
 * three.
 */
using System.Collections;

namespace Goods {
  public class Cost {
    protected Hashtable currency;
    protected Hashtable minAchievements;
    protected Hashtable maxAchievements;

    public Cost() {
      FromHashtable(new Hashtable());
    }

    public Cost(Hashtable h) {
      FromHashtable(h);
    }

    /// <summary>
    /// Clone is shallow, so the copy's tables can gain or lose keys independently while sharing the
    /// stored values.
    /// </summary>
    public Cost(Cost original) {
      currency = (Hashtable)original.currency.Clone();
      minAchievements = (Hashtable)original.MinAchievements.Clone();
      maxAchievements = (Hashtable)original.MaxAchievements.Clone();
    }

    public Hashtable Currency {
      get {
        return currency;
      }
      private set {
        currency = value;
      }
    }

    public Hashtable MinAchievements {
      get {
        return minAchievements;
      }
      private set {
        minAchievements = value;
      }
    }

    public Hashtable MaxAchievements {
      get {
        return maxAchievements;
      }
      private set {
        maxAchievements = value;
      }
    }

    protected void FromHashtable(Hashtable data) {
      // The "is Hashtable" test turns a wrong-typed entry, such as a string or list, into an empty
      // table instead of throwing. Benefit, by contrast, casts directly.
      currency = data.ContainsKey(Keys.CURRENCY) && data[Keys.CURRENCY] is Hashtable ? (Hashtable)data[Keys.CURRENCY] : new Hashtable();
      minAchievements = data.ContainsKey(Keys.MIN_ACHIEVEMENTS) && data[Keys.MIN_ACHIEVEMENTS] is Hashtable ? (Hashtable)data[Keys.MIN_ACHIEVEMENTS] : new Hashtable();
      maxAchievements = data.ContainsKey(Keys.MAX_ACHIEVEMENTS) && data[Keys.MAX_ACHIEVEMENTS] is Hashtable ? (Hashtable)data[Keys.MAX_ACHIEVEMENTS] : new Hashtable();
    }
  }
}
