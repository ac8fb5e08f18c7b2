/*
 * A catalogue item filled from one JSON entry. It holds an identifier, name and description keys
 * with their sheets, an image path, a Cost, a Benefit and a consumable flag. Subject is fixed by
 * the constructors, and most other properties have public setters, so code such as TimeBonus can
 * build a product by hand. The texture is loaded from Resources the first time Image is read.
 */
using UnityEngine;
using System.Collections;

namespace Goods {
  public class Product : IShopItem {
    public string Subject {
      get {
        return subject;
      }
      private set {
        subject = value;
      }
    }

    public bool Consumable {
      get {
        return consumable;
      }
      set {
        consumable = value;
      }
    }

    public string Identifier {
      get {
        return identifier;
      }
      set {
        identifier = value;
      }
    }

    public string NameKey {
      get {
        return nameKey;
      }
      set {
        nameKey = value;
      }
    }

    public string NameSheet {
      get {
        return nameSheet;
      }
    }

    public string Description {
      get {
        return description;
      }
      set {
        description = value;
      }
    }

    public string DescriptionSheet {
      get {
        return descriptionSheet;
      }
    }

    /// <summary>
    /// The texture is loaded from the img path on first read and cached. If Resources.Load finds
    /// nothing, image stays null and the load is retried on every read.
    /// </summary>
    public Texture2D Image {
      get {
        if (image == null) {
          image = Resources.Load(img, typeof(Texture2D)) as Texture2D;
        }
        return image;
      }
      // Assigning a texture bypasses the img path completely.
      set {
        image = value;
      }
    }

    public Cost Cost {
      get {
        return cost;
      }
      set {
        cost = value;
      }
    }

    public Benefit Benefit {
      get {
        return benefit;
      }
      set {
        benefit = value;
      }
    }

    /// <summary>
    /// The empty table gives an empty identifier, "runner" sheets and empty Cost and Benefit tables
    /// that callers can fill in.
    /// </summary>
    public Product(string subject) {
      this.Subject = subject;
      FromHashtable(new Hashtable());
    }

    public Product(Hashtable data, string subject) {
      this.Subject = subject;
      FromHashtable(data);
    }

    /// <summary>
    /// Cost and Benefit are deep enough copies to edit independently. The image path is not
    /// copied, so Image relies on the texture copied here.
    /// </summary>
    public Product(Product original) {
      identifier = original.Identifier;
      nameSheet = original.NameSheet;
      nameKey = original.NameKey;
      consumable = original.consumable;
      image = original.Image;
      description = original.Description;
      descriptionSheet = original.DescriptionSheet;
      Subject = original.Subject;
      cost = new Cost(original.Cost);
      benefit = new Benefit(original.Benefit);
    }

    protected void FromHashtable(Hashtable data) {
      identifier = data.ContainsKey(Keys.IDENTIFIER) ? data[Keys.IDENTIFIER].ToString() : string.Empty;
      // Both sheet names default to "runner" when absent, while the other strings default to
      // empty.
      nameSheet = data.ContainsKey(Keys.IDENTIFIERSHEET) ? data[Keys.IDENTIFIERSHEET].ToString() : "runner";

      img =  data.ContainsKey(Keys.IMG) ? data[Keys.IMG].ToString() : string.Empty;
      description = data.Contains(Keys.DESCRIPTION) ? data[Keys.DESCRIPTION].ToString() : string.Empty;
      descriptionSheet =  data.Contains(Keys.DESCRIPTIONSHEET) ? data[Keys.DESCRIPTIONSHEET].ToString() : "runner";
      
      // A "cost" value that is not a hashtable throws InvalidCastException here. Inside Cost,
      // wrong-typed sub-entries become empty tables instead.
      cost = data.ContainsKey(Keys.COST) ? new Cost((Hashtable)data[Keys.COST]) : new Cost(new Hashtable());
      benefit = data.Contains(Keys.BENEFIT) ? new Benefit((Hashtable)data[Keys.BENEFIT]) : new Benefit(new Hashtable());
      // bool.Parse accepts "true" or "false" in any case, for example a boxed true printed as
      // "True". Any other text throws FormatException.
      consumable = data.Contains(Keys.CONSUMABLE) ? bool.Parse(data[Keys.CONSUMABLE].ToString()) : false;

      // NameKey starts out equal to the identifier and can then be set separately.
      NameKey = identifier;
    }

    private string nameKey = string.Empty;

    /// <summary>
    /// Only the path changes. A texture already cached keeps being returned by Image, since the
    /// getter loads only while image is null.
    /// </summary>
    public void SetImage(string img) {
      this.img = img;
    }

    private string subject = string.Empty;

    private string identifier;
    private string nameSheet;    

    private string img;
    private string description;
    private string descriptionSheet;
    private Cost cost;
    private Benefit benefit;

    private bool consumable;

    private Texture2D image;
  }
}
