/*
 * A catalogue product that also carries per-platform store identifiers, taken from the
 * store_identifier_ios and store_identifier_android entries and left empty when absent.
 */
using System.Collections;
using UnityEngine;

namespace Goods {
  public class Goody : Product, IShopItem {
    public string StoreIdentifierIOS { get; private set; }

    public string StoreIdentifierAndroid { get; private set; }

    public Goody(Hashtable data, string subject) : base(data, subject) {
      StoreIdentifierIOS = data.Contains(Keys.STORE_IDENTIFIER_IOS) ? data[Keys.STORE_IDENTIFIER_IOS].ToString() : string.Empty;
      StoreIdentifierAndroid = data.Contains(Keys.STORE_IDENTIFIER_ANDROID) ? data[Keys.STORE_IDENTIFIER_ANDROID].ToString() : string.Empty;
    }
  }
}
