/*
 * Asset for one area: name, sequence number, levels, child areas and the store product sold for
 * it. Unlock state is read from and written to the current user's saved player data, except that
 * sequence number 0 always reads as unlocked. The product, first and last level and clue total are
 * computed on first use and then cached on the asset. Level lookups scan the level array by each
 * level's sequenceNumber rather than by position.
 */
using System;
using MazeRunner;
using UnityEngine;

namespace MazeRunner
{
    /// <summary>
    /// Das Gebiet für eine Folge von levels.
    /// </summary>
    public class Area : ScriptableObject
    {
        [SerializeField]
        private SerializedString _areaName;
        [SerializeField]
        private Level[] _levels;
        [SerializeField]
        private int _seq;
        [SerializeField]
        private Area[] childAreas = new Area[0];

        /// <summary>
        /// Stays null until the catalogues have finished loading.
        /// </summary>
        private Goods.Product _product;

        private Level _firstLevel;
        private Level _lastLevel;

        /// <summary>
        /// A value of -1 marks the clue total as not yet computed.
        /// </summary>
        private int clueCount = -1;

        /// <summary>
        /// Calls SaveState.LoadPlayerData on every access instead of keeping the result.
        /// </summary>
        private PlayerData playerData
        {
            get
            {
                return SaveState.LoadPlayerData(SaveState.GetCurrentUserID());
            }
        }

        public int sequenceNumber
        {
            get
            {
                return _seq;
            }
        }

        public Goods.Product product
        {
            get
            {
                // The product is looked up by the asset's name in the "areas" catalogue; before
                // the catalogues finish, null is returned and the lookup is retried on the next
                // access.
                if (_product == null)
                {
                    var catalogues = Hierarchy.GetComponentWithTag<Goods.Catalogues>("Catalogues");
                    
                    if(catalogues.Finished)
                    {
                        Goods.Catalogue areaCatalogue = catalogues.GetCatalogue("areas");
                        _product = areaCatalogue.Get(name);
                    }
                }
                return _product;
            }
        }

        public bool unlocked
        {
            get
            {
                return sequenceNumber == 0
                    || playerData.GetAreaComplete(this);
            }

            set
            {
                // Setting false does nothing, and area 0 is never written; true marks the area
                // complete, saves the player data, then saves and flushes to the server in that
                // order.
                if(value && sequenceNumber != 0)
                {
                    playerData.SetAreaComplete(this);
                    SaveState.SavePlayerData(SaveState.GetCurrentUserID());
                    SaveImplementation.Save();
                    SaveImplementation.FlushToServer();
                }
            }
        }

        /// <summary>
        /// Name dieses Gebietes.
        /// </summary>
        public SerializedString AreaName
        {
            get
            {
                return _areaName;
            }
        }

        /// <summary>
        /// level in diesem Gebiet.
        /// </summary>
        public Level[] Levels
        {
            get
            {
                return _levels;
            }
        }

        public System.Collections.Generic.IEnumerable<Area> ChildAreas
        {
            get
            {
                return childAreas;
            }
        }

        /// <summary>
        /// TotalPotentialCluesInArea: Zeigt die Gesamtanzahl von clues im ganze area
        /// </summary>
        public int TotalPotentialCluesInArea
        {
            get
            {
                // Example: 6 levels give 6 * MAX_CLUES_PER_LEVEL; the count is fixed on first
                // read, so later changes to the level array do not change it.
                if(clueCount < 0)
                {
                    clueCount = Levels.Length * AreaLibrary.MAX_CLUES_PER_LEVEL;
                }
                return clueCount;
            }
        }

        /// <summary>
        /// Das erste level in diese Gebiet.
        /// </summary>
        public Level FirstLevel
        {
            get
            {
                // Linear scan for the smallest sequenceNumber; on ties the earliest entry in the
                // array wins, and an empty array yields null, which is rescanned on each access.
                if (_firstLevel == null)
                {
                    int min = int.MaxValue;
                    Level out_min = null;
                    foreach (Level l in Levels)
                    {
                        if (l.sequenceNumber < min)
                        {
                            min = l.sequenceNumber;
                            out_min = l;
                        }
                    }
                    _firstLevel = out_min;
                }
                return _firstLevel;
            }
        }

        /// <summary>
        /// Das letzte level in diese Gebiet.
        /// </summary>
        public Level LastLevel
        {
            get
            {
                // Same scan for the largest sequenceNumber; ties keep the earliest entry, and an
                // empty array yields null.
                if (_lastLevel == null)
                {
                    int max = int.MinValue;
                    Level max_out = null;
                    foreach (Level l in Levels)
                    {
                        if (l.sequenceNumber > max)
                        {
                            max = l.sequenceNumber;
                            max_out = l;
                        }
                    }
                    _lastLevel = max_out;
                }
                return _lastLevel;
            }
        }

        /// <summary>
        /// Return das Level mit der angegebenen Sequenz, falls es gefunden wird.
        /// Falls die Nummer ist in dieser Gebiet nicht gefunden wird, null zurückgegeben.
        /// </summary>
        /// <param name="number">Die Nummer der Sequenz des gewünschten Levels</param>
        public Level GetLevelWithSequenceNumber(int number)
        {
            // Returns the first level whose number matches, in array order.
            foreach (Level l in Levels)
            {
                if (l.sequenceNumber == number)
                    return l;
            }
            return null;
        }

        private static int SortBySequenceNumber(Level x, Level y)
        {
            return x.sequenceNumber.CompareTo(y.sequenceNumber);
        }

        private static int InverseSortBySequenceNumber(Level x, Level y)
        {
            return y.sequenceNumber.CompareTo(x.sequenceNumber);
        }

        public void SortAllLevels()
        {
            // Sorts the serialized array in place, ascending by sequenceNumber; the cached first
            // and last levels do not depend on array order.
            Array.Sort(_levels, SortBySequenceNumber);
        }
    }
}
