/*
 * A named set of products built from decoded JSON, taken either from a text asset or from a
 * hashtable. FromHashtable reads the subject, then takes the "data_v2" entries before the "data"
 * entries. It builds an Upgrade, a Goody or a plain Product depending on the subject, and indexes
 * each by identifier. Enumeration and Get serve the stored instances themselves, so callers share
 * and can modify them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Goods {
  public class Catalogue : IEnumerable<Product> {
    private string subject;
    public string Subject {
      get {
        return subject;
      }
    }
    private Dictionary<string, Product> data;

    public Catalogue(TextAsset textAsset) {
      var hashtable = (Hashtable)JSON.JsonDecode(textAsset.ToString());
      FromHashtable(hashtable);
    }
    public Catalogue(Hashtable hashtable) {
        FromHashtable(hashtable);
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }

    public IEnumerator<Product> GetEnumerator() {
      // Products come out in dictionary order, not in the order of the JSON array.
      return data.Values.GetEnumerator();
    }

    private void FromHashtable(Hashtable hashtable) {
      // With a null table the product dictionary is never created, so Get and enumeration throw
      // NullReferenceException afterwards.
      if (hashtable == null) {
        subject = "broken";
        Debug.LogError("Broken hashtable in Catalogue construction");
        return;
      }

      subject = hashtable[Keys.SUBJECT].ToString();
      this.data = new Dictionary<string, Product>();

      var deserializedCatalogue = new ArrayList();
        
      if (hashtable.ContainsKey(Keys.DATA_V2)) {
        deserializedCatalogue.AddRange((ArrayList)hashtable[Keys.DATA_V2]);
      }
      deserializedCatalogue.AddRange((ArrayList)hashtable[Keys.DATA]);

      foreach (Hashtable product in deserializedCatalogue) {
        Product p;

        if (subject == Keys.SUBJECT_UPGRADES) {
          p = new Upgrade(product, subject);
        } else if (subject == Keys.SUBJECT_GOODIES || subject == Keys.SUBJECT_GOODIES_V2 || subject == Keys.SUBJECT_CHARACTERS) {
          p = new Goody(product, subject);
        } else {
          p = new Product(product, subject);
        }

        // Only the first product per identifier is kept, so a "data_v2" entry overrides a "data"
        // entry with the same name.
        if (!data.ContainsKey(p.Identifier)) {
          data.Add(p.Identifier, p);
        }
      }
    }

    public Product Get(string name) {
      Product product = null;
      if (data.ContainsKey(name)) {
        product = data[name];
      }
      return product;
    }
  }
}
