/*
 * Keeps the player's saved profile: wallet, chosen character, completed areas, current level,
 * spend and earn totals, personal bests, social bonus and shown level unlocks. The constructor
 * reads these from a hashtable under short keys and uses defaults for any missing key. ToHashtable
 * writes the same keys back, and the nested tables are the same instances held here. The character
 * and level are stored as ids and resolved to assets the first time they are read. The
 * CurrentCharacter and CurrentLevel setters and MarkLevelUnlockAnimationAsShown save through
 * SaveState.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Goods;
using MazeRunner;

public class PlayerData
{
    /// <summary>
    /// All these keys share one table, so each must be distinct.
    /// </summary>
    public const string CURRENT_CHARACTER_KEY = "#";
    public const string WALLET_KEY = ">";
    public const string UNLOCKED_AREAS_KEY = "@";
    public const string CURRENT_LEVEL_KEY = "ß";

    public const string TOTAL_GEM_SPEND_KEY = "?";
    public const string TOTAL_COIN_SPEND_KEY = "|";
    public const string TOTAL_CLUE_SPEND_KEY = "]";
    public const string TOTAL_GEM_GOT_KEY = "+";
    public const string TOTAL_COIN_GOT_KEY = "-";
    public const string TOTAL_CLUE_GOT_KEY = "=";

    public const string PERSONAL_BEST_KEY = "§";
    public const string PERSONAL_BEST_BONUS_RECORDS_KEY = "|O|";

    public const string SOCIAL_BONUS_COLLECTED_KEY = "!";
    public const string LEVEL_UNLOCK_SHOWN_KEY = "(^o^)";

    /// <summary>
    /// Used only when the saved data has no character id.
    /// </summary>
    private const string DEFAULT_CHARACTER_ID = "char_runner_0";
    private const string DEFAULT_AREA_ID = "area0";

    private string currentCharacterID;
    private MazeRunnerCharacterAsset currentCharacter;
    private Area _SelectedArea;
    private int _totalGemSpend;
    private int _totalClueSpend;
    private int _totalCoinSpend;

    private int _totalGemGot;
    private int _totalClueGot;
    private int _totalCoinGot;

    private int _socialBonusCollected;

    /// <summary>
    /// Empty means no level was chosen, and CurrentLevel then starts at the first level of the
    /// highest area.
    /// </summary>
    private string currentLevelID = string.Empty;
    private Level currentLevel;

    /// <summary>
    /// Keyed by an area's sequenceNumber as a string, with a bool for whether the area is complete.
    /// </summary>
    private Hashtable areaSet = new Hashtable();
    /// <summary>
    /// Level sequenceNumber string mapped to the best time in seconds.
    /// </summary>
    private Hashtable personalBestData = new Hashtable();
    /// <summary>
    /// Level sequenceNumber string mapped to how many times the best time was replaced.
    /// </summary>
    private Hashtable personalBestBeatenRecord = new Hashtable();
    /// <summary>
    /// Only the presence of a key matters; the stored value is not read.
    /// </summary>
    private Hashtable levelUnlocksShown = new Hashtable();

    public PlayerData(Hashtable data)
    {
        // A missing wallet entry gives a new Wallet built from null.
        this.Wallet =  data.ContainsKey(WALLET_KEY) ? Wallet.Create((Hashtable)data[WALLET_KEY]) : new Wallet(null);
        this.currentCharacterID = data.ContainsKey(CURRENT_CHARACTER_KEY) ? data[CURRENT_CHARACTER_KEY].ToString() : DEFAULT_CHARACTER_ID;
        // The nested table is taken by reference, not copied.
        this.areaSet = data.ContainsKey(UNLOCKED_AREAS_KEY) ? (Hashtable)data[UNLOCKED_AREAS_KEY] : new Hashtable();
        currentLevelID = data.ContainsKey(CURRENT_LEVEL_KEY) ? data[CURRENT_LEVEL_KEY].ToString() : string.Empty;

        // Counters must arrive boxed as float and are truncated to int.
        this.TotalGemSpend = data.ContainsKey(TOTAL_GEM_SPEND_KEY) ? (int)((float)data[TOTAL_GEM_SPEND_KEY]) : 0;
        this.TotalCoinSpend = data.ContainsKey(TOTAL_COIN_SPEND_KEY) ? (int)((float)data[TOTAL_COIN_SPEND_KEY]) : 0;
        this.TotalClueSpend = data.ContainsKey(TOTAL_CLUE_SPEND_KEY) ? (int)((float)data[TOTAL_CLUE_SPEND_KEY]) : 0;

        this.TotalGemGot = data.ContainsKey(TOTAL_GEM_GOT_KEY) ? (int)((float)data[TOTAL_GEM_GOT_KEY]) : 0;
        this.TotalCoinGot = data.ContainsKey(TOTAL_COIN_GOT_KEY) ? (int)((float)data[TOTAL_COIN_GOT_KEY]) : 0;
        this.TotalClueGot = data.ContainsKey(TOTAL_CLUE_GOT_KEY) ? (int)((float)data[TOTAL_CLUE_GOT_KEY]) : 0;

        this.personalBestData = data.ContainsKey(PERSONAL_BEST_KEY) ? (Hashtable)data[PERSONAL_BEST_KEY] : new Hashtable();
        this.personalBestBeatenRecord = data.ContainsKey(PERSONAL_BEST_BONUS_RECORDS_KEY) ? (Hashtable)data[PERSONAL_BEST_BONUS_RECORDS_KEY] : new Hashtable();
        this.SocialBonusCollected = data.ContainsKey(SOCIAL_BONUS_COLLECTED_KEY) ? (int)((float)data[SOCIAL_BONUS_COLLECTED_KEY]) : 0;

        this.levelUnlocksShown = data.ContainsKey(LEVEL_UNLOCK_SHOWN_KEY) ? (Hashtable)data[LEVEL_UNLOCK_SHOWN_KEY] : new Hashtable();
    }

    public Wallet Wallet { get; set; }

    public MazeRunnerCharacterAsset CurrentCharacter
    {
        get
        {
            // Resolved once and cached; later changes to currentCharacterID only take effect
            // through the setter.
            if (currentCharacter == null)
            {
                List<CharacterAsset> characters = CharacterAssetAPI.GetCharacters();

                // load character from invariant name
                foreach (CharacterAsset c in characters)
                {
                    // There is no break, so with duplicate names the last match wins.
                    if (c.name == currentCharacterID)
                    {
                        currentCharacter = (MazeRunnerCharacterAsset)c;
                    }
                }

                // When no name matches, the first character is used, but currentCharacterID keeps
                // the saved id.
                if (currentCharacter == null)
                {
                    // if we haven't found a character yet, use the default: first i see

                    currentCharacter = (MazeRunnerCharacterAsset)CharacterAssetAPI.GetCharacters()[0];
                }
            }

            return currentCharacter;
        }

        set
        {
            // Assigning the current non-null character does nothing and does not save; assigning
            // null always goes on.
            if (currentCharacter == value && currentCharacter != null)
            {
                return;
            }

            currentCharacter = value;

            // Null picks the first character in the list that does not start locked.
            if (value == null)
            {
                List<CharacterAsset> characters = CharacterAssetAPI.GetCharacters();
                foreach (CharacterAsset c in characters)
                {
                    if (!c.StartsLocked)
                    {
                        currentCharacter = (MazeRunnerCharacterAsset)c;
                        break;
                    }
                }
            }

            // The id is updated before saving so the saved table holds the new character.
            currentCharacterID = currentCharacter.name;

            // save on change
            SaveState.SavePlayerData(SaveState.GetCurrentUserID());
            SaveImplementation.Save();
        }
    }

    public Area SelectedArea
    {
        get
        {
            if (_SelectedArea == null)
            {
                // Cached after first use, unlike HighestArea, which asks the library on every
                // read.
                _SelectedArea = AreaLibrary.Instance.HighestUnlockedArea();
            }
            return _SelectedArea;
        }
        set
        {
            _SelectedArea = value;
        }
    }

    public Area HighestArea
    {
        get
        {
            return AreaLibrary.Instance.HighestUnlockedArea();
        }
    }

    public int TotalGemSpend
    {
        get
        {
            return _totalGemSpend;
        }
        set
        {
            // These setters do not save; the totals reach storage with the next save of player
            // data.
            if(_totalGemSpend == value) return;
            _totalGemSpend = value;
        }
    }

    public int TotalClueSpend
    {
        get
        {
            return _totalClueSpend;
        }
        set
        {
            if(_totalClueSpend == value) return;
            _totalClueSpend = value;
        }
    }

    public int TotalCoinSpend
    {
        get
        {
            return _totalCoinSpend;
        }
        set
        {
            if(_totalCoinSpend == value) return;
            _totalCoinSpend = value;
        }
    }

    public int TotalGemGot
    {
        get
        {
            return _totalGemGot;
        }
        set
        {
            if(_totalGemGot == value) return;
            _totalGemGot = value;
        }
    }

    public int TotalClueGot
    {
        get
        {
            return _totalClueGot;
        }
        set
        {
            if(_totalClueGot == value) return;
            _totalClueGot = value;
        }
    }

    public int TotalCoinGot
    {
        get
        {
            return _totalCoinGot;
        }
        set
        {
            if(_totalCoinGot == value) return;
            _totalCoinGot = value;
        }
    }


    public int SocialBonusCollected
    {
        get
        {
            return _socialBonusCollected;
        }
        set
        {
            if(_socialBonusCollected == value) return;
            _socialBonusCollected = value;
        }
    }


    public bool GetAreaComplete(Area a)
    {
        string stringID = a.sequenceNumber.ToString();
        if (!areaSet.ContainsKey(stringID))
        {
            areaSet.Add(stringID, false);
        }
        return (bool)areaSet[stringID];
    }


    public void SetAreaComplete(Area a)
    {
        string stringID = a.sequenceNumber.ToString();
        if (!areaSet.ContainsKey(stringID))
        {
            areaSet.Add(stringID, true);
        }
        else
        {
            areaSet[stringID] = true;
        }
    }

    public float GetPersonalBestForLevel(Level level)
    {
        string stringID = level.sequenceNumber.ToString();
        if (!personalBestData.ContainsKey(stringID))
        {
            // PositiveInfinity stands for no best time yet, so any finished time compares as
            // lower.
            return float.PositiveInfinity;
        }
        else
        {
            // Going through ToString accepts whatever numeric type the saved value has.
            return float.Parse(personalBestData[stringID].ToString());
        }
    }

    public void SetPersonalBestForLevel(Level level, float seconds)
    {
        string stringID = level.sequenceNumber.ToString();
        // The new time is stored without being compared to the old one.
        if (!personalBestData.ContainsKey(stringID))
        {
            personalBestData.Add(stringID, seconds);
        }
        else
        {
            personalBestData[stringID] = seconds;
        }

        if (!personalBestBeatenRecord.ContainsKey(stringID))
        {
            // The first best time starts the counter at 0 and each later call adds 1, so three
            // calls leave 2.
            personalBestBeatenRecord.Add(stringID, 0);
        }
        else
        {
            int record = int.Parse(personalBestBeatenRecord[stringID].ToString());
            record++;
            personalBestBeatenRecord[stringID] = record;
        }
    }


    public int GetTimesPersonalBestWasBeatenForLevel(Level level)
    {
        string stringID = level.sequenceNumber.ToString();
        if (personalBestBeatenRecord.Contains(stringID))
        {
            return int.Parse(personalBestBeatenRecord[stringID].ToString());
        }
        else
        {
            return 0;
        }
    }

    public bool HasLevelUnlockAnimationBeenShown(Level level)
    {
        string stringID = level.sequenceNumber.ToString();
        // The stored value is ignored; only the key counts.
        return levelUnlocksShown.Contains(stringID);
    }

    public void MarkLevelUnlockAnimationAsShown(Level level)
    {
        string stringID = level.sequenceNumber.ToString();
        if (!levelUnlocksShown.ContainsKey(stringID))
        {
            // Saves only the first time a level is marked, so repeated calls cost nothing.
            levelUnlocksShown.Add(stringID, 1);

            SaveState.SavePlayerData(SaveState.GetCurrentUserID());
            SaveImplementation.Save();
        }
    }
    
    public Level CurrentLevel
    {
        get
        {
            if (currentLevel == null)
            {
                if (string.IsNullOrEmpty(currentLevelID))
                {
                    currentLevel = HighestArea.FirstLevel;
                }
                else
                {
                    //first check against highest area for performances
                    currentLevel = null;
                    // The highest area is searched first; there is no break, so the last match in
                    // it wins.
                    foreach (Level level in this.HighestArea.Levels)
                    {
                        if (level.identifier == currentLevelID)
                        {
                            currentLevel = level;
                        }
                    }

                    // If the level is not there, every area is searched in library order.
                    if (currentLevel == null)
                    {
                        // level not in highest area so check everywhere
                        foreach (Area area in AreaLibrary.GetAreas())
                        {
                            foreach (Level level in area.Levels)
                            {
                                if (level.identifier == currentLevelID)
                                {
                                    currentLevel = level;
                                }
                            }

                            // The search stops after the first area that holds a match.
                            if (currentLevel != null)
                            {
                                break;
                            }
                        }

                        // fallback
                        if (currentLevel == null)
                        {
                            // Last resort; currentLevelID keeps the unmatched id.
                            currentLevel = HighestArea.FirstLevel;
                        }
                    }
                }
            }
            return currentLevel;
        }
        set
        {
            // As with the character, assigning the current non-null level does nothing and does
            // not save.
            if (currentLevel == value && currentLevel != null)
            {
                return;
            }

            // Here only SaveState.SavePlayerData is called, without SaveImplementation.Save.
            currentLevel = value;
            currentLevelID = currentLevel.identifier;
            
            // save on change
            SaveState.SavePlayerData(SaveState.GetCurrentUserID());
        }
    }

    public Hashtable ToHashtable()
    {
        Hashtable data = new Hashtable();
        // The stored id, which may differ from the resolved character when the getter fell back to
        // the first one.
        data.Add(CURRENT_CHARACTER_KEY, currentCharacterID);
        data.Add(WALLET_KEY, Wallet.ToHashtable());
        // The nested tables are added as the same instances this object keeps changing.
        data.Add(UNLOCKED_AREAS_KEY, areaSet);
        data.Add(CURRENT_LEVEL_KEY, currentLevelID);

        data.Add(TOTAL_GEM_SPEND_KEY, TotalGemSpend);
        data.Add(TOTAL_COIN_SPEND_KEY, TotalCoinSpend);
        data.Add(TOTAL_CLUE_SPEND_KEY, TotalClueSpend);
        data.Add(TOTAL_GEM_GOT_KEY, TotalGemGot);
        data.Add(TOTAL_CLUE_GOT_KEY, TotalClueGot);
        data.Add(TOTAL_COIN_GOT_KEY, TotalCoinGot);

        data.Add(PERSONAL_BEST_KEY, personalBestData);
        data.Add(PERSONAL_BEST_BONUS_RECORDS_KEY, personalBestBeatenRecord);
        data.Add(SOCIAL_BONUS_COLLECTED_KEY, SocialBonusCollected);
        data.Add(LEVEL_UNLOCK_SHOWN_KEY, levelUnlocksShown);
        return data;
    }

    public static PlayerData Create(Hashtable data)
    {
        return new PlayerData(data);
    }
}
