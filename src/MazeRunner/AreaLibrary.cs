using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

namespace MazeRunner {
	/// <summary>
	/// Holds the ordered list of areas and works out how many clues unlock each one; loaded lazily
	/// from a resources asset.
	/// </summary>
	public class AreaLibrary : ScriptableObject {
        public const int MAX_CLUES_PER_LEVEL = 7;

		// Maintains a static instance of this loaded upon first access.
		private static AreaLibrary _instance;

		// The backing array of areas.
		[SerializeField] private Area[] _areas;

		////////////////////////////////////////////
		// Static Interface

		public static AreaLibrary Instance {
			get {
				// Loads on first access only; LoadLibrary throws instead of returning null when
				// the asset is missing.
				if (_instance == null) {
					LoadLibrary();
				}

				return _instance;
			}
			private set {
				_instance = value;
			}
		}

		public static Area[] GetAreas() {
			return Instance.areas;
		}

		// Loads the default library resource if we can find it, or throws an exception.
        private static void LoadLibrary() {
			var lib = Resources.Load("AreaLibrary", typeof(AreaLibrary)) as AreaLibrary;
			if (lib == null) {
				throw new System.Exception("Cant find a 'AreaLibrary' in a resources folder");
			}
			Instance = lib;
		}

		// Gets all the areas in the current library
		public Area[] areas {
			get { return this._areas; }
		}

		Dictionary<Area, int> clueCostPerArea;

        private Dictionary<Area, int> ClueCostPerArea {
            get {
                // Costs are computed once and cached, so changes to the areas array after first
                // use are not reflected.
                if (clueCostPerArea == null) {
                    clueCostPerArea = new Dictionary<Area, int>();
                    foreach (var area in areas) {
                        var cost = CalculateClueCostForArea(area);
                        // Add throws if the same area appears twice in the array.
                        clueCostPerArea.Add(area, cost);
                    }
                }

                return clueCostPerArea;
            }
        }

        /// <summary>
        /// Sums seven clues for every level in each area with a lower sequence number, plus their
        /// child areas when the cost entry asks for it, then scales by perLevelClueCost out of
        /// seven. Example: two earlier areas with 5 levels each give 70; a perLevelClueCost of 3
        /// gives 70 * 3/7 = 30.
        /// </summary>
        private int CalculateClueCostForArea(Area area) {
            // Throws if the cost table has no entry for this area's name.
            var cost = GameCore.CLUE_COST_TABLE[area.name];

            int internalCost = 0;
            for (int i = 0; i < areas.Length; i++) {
                var a = areas[i];

                // Ordering uses sequenceNumber, not array position, so the array order and
                // sequence numbers can disagree here.
                if (a.sequenceNumber < area.sequenceNumber) {
                    var levels = new List<Level>(a.Levels);
                    internalCost += MAX_CLUES_PER_LEVEL * levels.Count;

                    if (cost.includeChildAreas) {
                        foreach (var childArea in a.ChildAreas) {
                            levels = new List<Level>(childArea.Levels);
                            internalCost += MAX_CLUES_PER_LEVEL * levels.Count;
                        }
                    }
                }
            }

            // The float cast keeps the division from truncating to zero.
            var cluePercentage = cost.perLevelClueCost/(float)MAX_CLUES_PER_LEVEL;
            var clueCost = Mathf.RoundToInt(internalCost * cluePercentage);
            return clueCost;
        }

        // Prefer to intern this value to reduce repeated dictionary lookups.
        public int totalCluesFound { get {
            // Reads the wallet on every access, so callers in loops should read it once.
            return (int)WalletHelper.Wallet.GetAchievement(WalletHelper.currencyStrings[WalletHelper.CurrencyTypes.Clue]);
        }}

        public bool CanUnlockAnArea {
			get {
				for (int i = 0; i < areas.Length; i++) {
                    if (CanUnlockArea(areas[i])) {
                        return true;
                    }
                }

                return false;
			}
		}

		// Does this area have a next sequensial area?
		public bool HasNextArea(Area area) {
			return NextArea(area) != null;
		}

		// Does this area have a previous area?
		public bool HasPreviousArea(Area area) {
			return PreviousArea(area) != null;
		}

		// The area following the one passed in
		public Area NextArea(Area area) {
			// Areas not in this library yield null rather than an index of -1.
			if (!areas.Contains(area)) {
				return null;
			}

			int index = Array.IndexOf(areas, area);
			return index + 1 < areas.Length ? areas[index + 1] : null;
		}

		// The area preceeding the one passed in
		public Area PreviousArea(Area area) {
			if (!areas.Contains(area)) {
				return null;
			}

			int index = Array.IndexOf(areas, area);
			return index - 1 >= 0 ? areas[index-1] : null;
		}

		// Gets the number of clues this area costs to unlock
		public int CluesToArea(Area area) {
			// Throws for an area not in the library, since the cost cache only holds library
			// areas.
			return ClueCostPerArea[area];
		}

		// How many clues did we find in this area?
		public int CluesPickedUpInArea(Area area) {
			int total = 0;
			foreach (var level in area.Levels) {
				var data = SaveState.LoadLevelData(SaveState.GetCurrentUserID(), level);
				total += data.GetNumberOfObjectsPickedup<PickupClue>();
			}
			return total;
		}

		// How many clues remain to be found to unlock the area after this one?
		public int CluesRemaining(Area area) {
			// Can be negative once more clues are found than the next area needs; the last area
			// always gives 0.
			return NextArea(area) == null ? 0 : CluesToArea(NextArea(area)) - totalCluesFound;
		}

        public int GemsToUnlock(Area area) {
            // Clamped at zero so an affordable area costs no gems.
            var remaining = Mathf.Max(0, CluesToArea(area) - totalCluesFound);
            // Truncates toward zero after the multiply.
            return (int)(remaining*GameCore.GEM_COST_PER_CLUE);
        }

		// Has this area been completed?
		public bool IsCompleted(Area area) {
            var total = 0;
			foreach (var level in area.Levels) {
				var data = SaveState.LoadLevelData(SaveState.GetCurrentUserID(), level);
				total += data.GetTotalNumberOfCluesAwarded();
			}
			// Exact equality, so awarding more than the potential total reads as not completed.
			return total == area.TotalPotentialCluesInArea;
		}

        // Is this area locked?
        public bool IsLocked(Area area) {
            return !area.unlocked;
		}

        public bool CanUnlockArea(Area a) {
            return !a.unlocked && CluesToArea(a) <= totalCluesFound;
        }

        public List<Area> AreasToUnlock() {
            var list = new List<Area>();
            // Read once so the wallet is not queried per area.
            var totalClues = totalCluesFound;
            for (int i = 0; i < areas.Length; i++) {
                var a = areas[i];
                if (!a.unlocked) {
                    if (totalClues >= CluesToArea(a)) {
                        list.Add(a);
                    }
                }
            }

            return list;
        }

        public Area HighestUnlockedArea() {
            // Starts at the first area even if it is locked; throws on an empty array.
            var highest = areas[0];
            for (int i = 0; i < areas.Length; i++) {
                var a = areas[i];
                if (a.unlocked && highest.sequenceNumber < a.sequenceNumber) {
                    highest = a;
                }
            }
            return highest;
        }
	}
}
