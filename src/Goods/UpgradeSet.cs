/*
 * Groups upgrades that share one category into a list kept sorted by Identifier. The list can be
 * enumerated and is offered as a shop item with a single image and category. SortIntoSets buckets
 * any sequence of upgrades by Category and builds one set per bucket through Add. Add takes the
 * set's image and category from the first upgrade it receives and rejects later upgrades from any
 * other category.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Goods;
using UnityEngine;

namespace Goods {
    public class UpgradeSet : IEnumerable<Upgrade>, IShopItem {
        List<Upgrade> data;
        string category = string.Empty;

        public UpgradeSet() {
            data = new List<Upgrade>();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public IEnumerator<Upgrade> GetEnumerator() {
            return data.GetEnumerator();
        }

        public int Count { get { return data.Count; } }
        public int IndexOf(Upgrade u) { return data.IndexOf(u); }
        public Upgrade FirstOrDefault() { return data.Count > 0 ? data[0] : null; }
        public Upgrade LastOrDefault() { return data.Count > 0 ? data[data.Count - 1] : null; }

        public string Category { get { return category; } }
        public Texture2D Image {
            get;
            private set;
        }

        /// <summary>
        /// Duplicates, as found by List.Contains, are ignored, and the whole list is re-sorted
        /// after each call. A different image only logs a warning, but a different category throws.
        /// While the set's category is still empty, the next upgrade's category replaces it, so a
        /// set started with category "" takes on the first non-empty one.
        /// </summary>
        public void Add(Upgrade upgrade) {
            if (Image == null) {
                Image = upgrade.Image;
            }

            if (upgrade.Image != Image) {
                Debug.LogWarning("Upgrade '" + upgrade.Identifier + "' has a different image location!");
            }

            if (string.IsNullOrEmpty(category)) {
                category = upgrade.Category;
            }

            if (upgrade.Category != category) {
                throw new Exception("Not all Upgrades provided belong to the same Category!");
            }

            if (!data.Contains(upgrade)) {
                data.Add(upgrade);
            }

            data.Sort(CompareEntriesByIdentifier);
        }

        private static int CompareEntriesByIdentifier(Product x, Product y) {
            return x.Identifier.CompareTo(y.Identifier);
        }

        public static List<UpgradeSet> SortIntoSets(IEnumerable<Upgrade> collection) {
            var list = new List<UpgradeSet>();
            var dictionary = new Dictionary<string, UpgradeSet>();

            foreach (var upgrade in collection) {
                if (!dictionary.ContainsKey(upgrade.Category)) {
                    dictionary.Add(upgrade.Category, new UpgradeSet());
                }

                dictionary[upgrade.Category].Add(upgrade);
            }

            // Dictionary enumeration order is unspecified, so the returned sets come in no
            // guaranteed order.
            foreach (var kvp in dictionary) {
                list.Add(kvp.Value);
            }

            return list;
        }
    }
}
