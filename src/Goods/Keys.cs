/*
 * String keys for the decoded catalogue JSON: field names inside a product entry, keys at
 * catalogue level, subject values and store identifiers. Catalogue compares the subject values to
 * choose a product class, and catalogue lookups such as the pickups one are made by subject. The
 * fields are static but not readonly, so assigning one anywhere changes the key for every reader.
 */
namespace Goods {
  public class Keys {
    public static string CURRENCY = "currency";
    public static string ACHIEVEMENTS = "achievements";
    public static string MIN_ACHIEVEMENTS = "min_achievements";
    public static string MAX_ACHIEVEMENTS = "max_achievements";
    public static string COST = "cost";
    public static string BENEFIT = "benefit";
    public static string CONSUMABLE = "consumable";

    /// <summary>
    /// The JSON "name" field becomes the product identifier, which is also the Catalogue dictionary
    /// key and the default NameKey.
    /// </summary>
    public static string IDENTIFIER = "name";
    public static string IDENTIFIERSHEET = "name_sheet";
    public static string IMG = "img";
    public static string DESCRIPTION = "description";
    public static string DESCRIPTIONSHEET = "description_sheet";

    public static string SUBJECT = "subject";
    public static string DATA = "data";
    /// <summary>
    /// Catalogue adds these entries ahead of the "data" entries, so they take priority for
    /// duplicate identifiers.
    /// </summary>
    public static string DATA_V2 = "data_v2";
    /// <summary>
    /// Catalogue builds Upgrade objects for "upgrades", and Goody objects for "goodies",
    /// "goodiesV2" and "characters". Every other subject gives plain Product objects.
    /// </summary>
    public static string SUBJECT_UPGRADES = "upgrades";
    public static string SUBJECT_GOODIES = "goodies";
    public static string SUBJECT_GOODIES_V2 = "goodiesV2";
    public static string SUBJECT_CHARACTERS = "characters";
    public static string SUBJECT_AREAS = "areas";
    public static string SUBJECT_XP = "xp";
    public static string SUBJECT_GIFTS = "gifts";
    public static string SUBJECT_OBJECTIVES = "objectives";
    public static string SUBJECT_PICKUPS = "pickups";
    public static string SUBJECT_GAMBLESPIN = "gamble_spin";
    public static string SUBJECT_GAMBLEUP1 = "gamble_upgrade_1";
    public static string SUBJECT_GAMBLEUP2 = "gamble_upgrade_2";
    public static string SUBJECT_V4VC = "v4vc";
    public static string SUBJECT_REVIVE = "revive";

    public static string STORE_IDENTIFIER_IOS = "store_identifier_ios";
    public static string STORE_IDENTIFIER_ANDROID = "store_identifier_android";

    /// <summary>
    /// Its value is compared with the lowercased Upgrade.UnitType names.
    /// </summary>
    public static string UPGRADE_UNIT_TYPE = "unittype";
  }
}
