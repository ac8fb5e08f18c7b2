/*
 * Holds a player's currency and achievement amounts as two Hashtables keyed by name, and runs
 * purchases against them. Amounts are read back through float.Parse of ToString, so any stored
 * value whose text parses as a number works. Buy first asks CanBuy, which runs both CanAfford and
 * MeetsRequirements so the shared requires Cost gathers every shortfall. It then subtracts the
 * cost, adds the product's benefit through Gift (which saves), reports to the callback and raises
 * a TransactionEvent. ToHashtable hands back the same two table objects the wallet mutates.
 */
using System;
using System.Collections;
using System.Linq;
using Goods;
using MazeRunner;
using UnityEngine;

namespace Goods {

    public class Wallet {

        protected Hashtable currency;
        protected Hashtable achievements;

        /// <summary>
        /// With no data, the wallet starts from the new-user coin and gem amounts and one
        /// achievement. The inner tables are kept by reference, so later purchases change the
        /// caller's Hashtables. A missing section becomes an empty table.
        /// </summary>
        public Wallet(Hashtable data = null) {
            data = data ?? new Hashtable() {
                { Keys.CURRENCY, new Hashtable() {
                        { "coin", GameCore.NUF_COINS.Value },
                        { "gem" , GameCore.NUF_GEMS.Value },
                    }
                },
                { Keys.ACHIEVEMENTS, new Hashtable() {
                        { "char_runner_0", 1.0f},
                    }
                }
            };

            if (data.Count == 0) {
                Debug.LogWarning("Making a wallet with 0 data!");
            }

            currency = data.ContainsKey(Keys.CURRENCY) ? (Hashtable)data[Keys.CURRENCY] : new Hashtable();
            achievements = data.ContainsKey(Keys.ACHIEVEMENTS) ? (Hashtable)data[Keys.ACHIEVEMENTS] : new Hashtable();
        }

        protected Hashtable Currency { get { return currency; } }
        protected Hashtable Achievements { get { return achievements; } }

        public static Wallet Create(Hashtable data = null) {
            Wallet wallet = new Wallet(data);

            return wallet;
        }

        public Hashtable ToHashtable() {
            return new Hashtable() {
                { Keys.CURRENCY, Currency },
                { Keys.ACHIEVEMENTS, Achievements },
            };
        }

        public bool CanBuy(Product product) {
            return CanBuy(product.Cost);
        }

        public bool CanBuy(Cost cost) {
            Cost requires = new Cost();
            return CanBuy(cost, ref requires);
        }

        /// <summary>This method returns TRUE if have both ENOUGH CURRENCY;AND!! MEET ALL ACHIEVEMENT REQUIREMENTS</summary>
        public bool CanBuy(Cost cost, ref Cost requires) {
            // Both checks run without short-circuiting, so requires holds currency and achievement
            // shortfalls together. CanAfford nulls requires on success, and MeetsRequirements then
            // creates a fresh Cost.
            bool canAfford = CanAfford(cost, ref requires);
            bool meetsReqs = MeetsRequirements(cost, ref requires);

            if (!canAfford) {
                Debug.Log("Can't afford!");

                foreach (var key in cost.Currency) {
                    Debug.Log("\t\t" + ((DictionaryEntry)key).Key + " " + ((DictionaryEntry)key).Value);
                }
            }

            if (!meetsReqs) {
                Debug.Log("Doesn't meet requirements!");
            }

            return canAfford && meetsReqs;
        }

        /// <summary>This method returns TRUE only if we have ENOUGH CURRENCY </summary>
        public bool CanAfford(Cost cost) {
            Cost requires = new Cost();
            return CanAfford(cost, ref requires);
        }

        /// <summary>This method returns TRUE only if we have ENOUGH CURRENCY </summary>
        public bool CanAfford(Cost cost, ref Cost requires) {
            // Only positive cost entries are checked, and a currency absent from the wallet counts
            // as 0. Each shortfall is recorded as cost minus balance: a coin cost of 100 against
            // 30 held adds coin 70 and returns false. On success requires is set to null.
            requires = requires ?? new Cost();

            foreach (DictionaryEntry currency in cost.Currency) {
                if (float.Parse(currency.Value.ToString()) > 0f) {

                    string key = currency.Key.ToString();
                    float thisCost = float.Parse(currency.Value.ToString());
                    float walletValue = Currency.ContainsKey(key) ? float.Parse(Currency[key].ToString()) : 0;

                    if (walletValue < thisCost) {
                        requires.Currency.Add(key, thisCost - walletValue);
                    }
                }
            }

            if (requires.Currency.Count > 0) {
                return false;
            }

            requires = null;
            return true;
        }

        public bool HasCurrency(string currencyType) {
            return Currency.ContainsKey(currencyType);
        }

        public float GetCurrency(string currencyType) {
            return HasCurrency(currencyType) ? float.Parse(Currency[currencyType].ToString()) : 0;
        }

        /// <summary>
        /// Only existing keys are zeroed. A missing achievement stays missing, which
        /// MeetsRequirements skips for maxima but records in full for minima.
        /// </summary>
        public void ResetAchievement(string achievementType) {
            if (Achievements.ContainsKey(achievementType)) {
                Achievements[achievementType] = 0f;
            }
        }

        /// <summary>This method returns TRUE if you meet all the requirements of the cost
        /// Also returns FALSE if you exceed the max achievements for given achievement types </summary>
        public bool MeetsRequirements(Cost cost) {
            Cost requires = new Cost();
            return MeetsRequirements(cost, ref requires);
        }

        /// <summary>This method returns TRUE if you meet all the requirements of the cost
        /// Also returns FALSE if you exceed the max achievements for given achievement types </summary>
        public bool MeetsRequirements(Cost cost, ref Cost requires) {
            requires = requires ?? new Cost();

            // With no min or max entries the check passes without touching requires.
            if (cost.MinAchievements.Count == 0 && cost.MaxAchievements.Count == 0) {
                return true;
            }

            // Check min requirements
            foreach (DictionaryEntry min in cost.MinAchievements) {
                // A missing achievement records the full minimum; otherwise the gap is recorded,
                // so needing 3 while holding 1 adds 2.
                if (!(Achievements.ContainsKey(min.Key))) {
                    requires.MinAchievements.Add(min.Key, min.Value);
                }
                else {
                    float has = float.Parse(Achievements[min.Key].ToString());
                    float needs = float.Parse(min.Value.ToString());

                    if (has < needs) {
                        requires.MinAchievements.Add(min.Key, needs - has);
                    }
                }
            }

            // Check max requirements
            foreach (DictionaryEntry max in cost.MaxAchievements) {
                if (!(Achievements.ContainsKey(max.Key))) {
                    // continue because the key doesn't exist, thus its equal to 0
                    continue;
                }

                float has = float.Parse(Achievements[max.Key].ToString());
                float needs = float.Parse(max.Value.ToString());

                // Holding more than a maximum records the excess (5 held against a max of 3
                // records 2) and fails at once, leaving later max entries unchecked.
                if (has > needs) {
                    requires.MaxAchievements.Add(max.Key, has - needs);
                    return false;
                }
            }

            // Only achievement entries decide the result here; currency entries that CanAfford put
            // into the same requires do not.
            return requires.MaxAchievements.Count > 0 || requires.MinAchievements.Count > 0 ? false : true;
        }

        public bool HasAchievement(string achievementType) {
            return Achievements.ContainsKey(achievementType);
        }

        public float GetAchievement(string achievementType) {
            return HasAchievement(achievementType) ? float.Parse(Achievements[achievementType].ToString()) : 0;
        }

        public bool Buy(Product product, Action<Product, Cost> callback = null) {
            Cost requires = new Cost();
            return Buy(product, callback, ref requires);
        }

        public bool Buy(Product product, Action<Product, Cost> callback, ref Cost requires) {
            // On failure the callback gets requires, which lists what was short or over.
            if (!CanBuy(product.Cost, ref requires)) {
                TransactionCallback(callback, product, requires);
                return false;
            }

            // Every cost entry is subtracted, including non-positive ones that CanAfford skipped,
            // so a negative cost raises the balance. A key missing from the wallet can only reach
            // here with a cost of 0 or less, because a positive cost against a missing key fails
            // CanAfford.
            foreach (DictionaryEntry cost in product.Cost.Currency) {

                string key = cost.Key.ToString();
                float val = float.Parse(cost.Value.ToString());

                if (Currency.ContainsKey(key)) {
                    Currency[key] = float.Parse(Currency[key].ToString()) - val;
                }
                else {
                    Debug.Log("No '" + key + "' in wallet, but the cost is 0f.");
                }
            }

            Gift(product);
            // On success the callback receives a null cost.
            requires = null;
            TransactionCallback(callback, product, requires);

            GlobalEvents.Invoke(new TransactionEvent(product));

            return true;
        }

        public void Gift(Product product) {
            if (product.Benefit.Currency.Count > 0) {
                AddCurrency(product.Benefit.Currency);
            }

            if (product.Benefit.Achievements.Count > 0) {
                AddAchievements(product.Benefit.Achievements);
            }

            // Player data is saved on every gift. The further SaveImplementation.Save runs only
            // when some achievement key lacks "-pickup", so a benefit made only of "-pickup"
            // achievements skips it.
            SaveState.SavePlayerData(SaveState.GetCurrentUserID());

            foreach (DictionaryEntry kvp in product.Benefit.Achievements) {
                if (!((string)kvp.Key).Contains("-pickup")) {
                    SaveImplementation.Save();
                    break;
                }
            }
        }

        /// <summary>
        /// Applies only the achievement part of a benefit, so currency benefits are not re-added.
        /// It then saves player data and, if any achievements were given, calls
        /// SaveImplementation.Save as well.
        /// </summary>
        public void GiftAchievements(Product product) {

            if (product.Benefit.Achievements.Count > 0) {
                AddAchievements(product.Benefit.Achievements);
            }

            SaveState.SavePlayerData(SaveState.GetCurrentUserID());

            if (product.Benefit.Achievements.Count > 0) {
                SaveImplementation.Save();
            }
        }

        private void AddCurrency(Hashtable currencyToAdd) {
            AddToWallet(Currency, currencyToAdd);
        }

        private void AddAchievements(Hashtable achievementsToAdd) {
            AddToWallet(Achievements, achievementsToAdd);
        }

        /// <summary>
        /// Keys are stored in their string form and values as float. A new key is added and an
        /// existing one summed, so a held 5 plus a benefit of 3 gives 8.
        /// </summary>
        private void AddToWallet(Hashtable addTo, Hashtable benefitFrom) {
            foreach (DictionaryEntry benefit in benefitFrom) {

                string key = benefit.Key.ToString();
                float val = float.Parse(benefit.Value.ToString());

                if (!addTo.ContainsKey(key)) {
                    addTo.Add(key, val);
                }
                else {
                    addTo[key] = float.Parse(addTo[key].ToString()) + val;
                }
            }
        }

        private void TransactionCallback(Action<Product, Cost> callback, Product product, Cost cost) {
            if (callback == null) {
                return;
            }

            callback(product, cost);

        }
    }
}
