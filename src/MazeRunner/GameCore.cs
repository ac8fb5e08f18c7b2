/*
 * Holds the game's tuning values as public statics, each starting from a declared default, and
 * lets Set replace them in one call from a SerializedCore. SerializedCore mirrors most of those
 * values as plain serializable fields. Set copies each field across and then merges its nested
 * clue-cost Hashtable into CLUE_COST_TABLE. VERSION, APPSTORE_URL and TUBE_SPEED are worked out on
 * each read instead of stored. SPRINT_SPEED_MAX_BOOST_MIN and SPRINT_SPEED_MAX_BOOST_MAX have no
 * field in SerializedCore, so Set leaves them at their declared values.
 */
using System.Collections;
using System.Collections.Generic;

namespace MazeRunner
{
    /// <summary>
    /// Every member is static, so all code shares one set of values and an instance carries no
    /// state of its own.
    /// </summary>
    public class GameCore
    {
        /// <summary>
        /// Its defaults equal the static ones, so passing a freshly built instance to Set
        /// reproduces them. The exception is clueCostTable, which starts empty here, so such a call
        /// leaves CLUE_COST_TABLE as it was.
        /// </summary>
        [System.Serializable] public class SerializedCore
        {
		    public float runnerSpeed = 10f;
            public float laneSize = 2f;
            public int minutesPerDaily = 1380; // 23 hours
            public float revivePopupVisibleTime = 5f;
            public float revivePopupGemCost = 1;
            public float revivePopupGemIncrement = 2;
            /// <summary>
            /// Set copies this into REVIVE_POPUP_GEM_MAX.
            /// </summary>
            public float revivePopupMaxCost = 1024;

            public float sprintRampDown = 3;
            public int   gemsFirstLogin = 5;
            public int   clueAreaLeniency = 0;
            public float coinMagnetDurationMin = 2f;
            public float staminaDepletionMin = 2.5f;
            public float staminaDepletionMax = 6f;
            public float staminaRegenerationDuration = 5;
            public int   revivePowerCost = 1;
            public float powerreviveDurationMin = 5;
            public float adCooldown = 600;
            public float timeBonusCoinPerSecond = 10;
            /// <summary>
            /// It has no initializer, so it starts at 0, the same as NUF_COINS.
            /// </summary>
            public float nufCoins;
            public float nufGems = 20;
            public int cheatLeniency = 2;
            public string iosstore_url = "itms://http://itunes.com/apps/mazerunner";
            public string playstore_url = "market://details?q=pname:com.melrilor.mazerunner/";
            public int android_version = 1;
            public int ios_version = 1;
            public float levelLengthCorrection = 25f;
            public int gemCostPerClue = 25;
            /// <summary>
            /// This is an int here but a float in VIDEO_GEM_MULTIPLIER. Set converts it, so only
            /// whole multipliers can come through this field.
            /// </summary>
            public int videoGemMultiplier = 1;
            /// <summary>
            /// Set copies this into VIDEO_GAME_OVERRIDE.
            /// </summary>
            public int videoGemOverride = 5;
            public float gemReductionFraction = 0.5f;
            public int highestAreaForTapMessage = 1;
            public List<string> homeEntertainmentText = new List<string>();
            public int homeEntertainmentPrice = 20000;
            public float crateGemOdds = .15f;
            public float crateMegaCoinOdds = .15f;
            /// <summary>
            /// Set copies this into GRIEVERCHASE_DEFAULT_LIVES.
            /// </summary>
            public int grieverChaseDefaultives = 1;
            public float slipperySlopeDownMaxSpeed = 2.25f;
            public float slipperySlopeDownAcceleration = 0.8f;
            public float slipperySlopeUpMinSpeed = 0.4f;
            public float slipperySlopeUpDecelleration = 0.4f;
            public float slipperySlopeToNormalSpeed = 35f;
            public float slipperySlopeDownJumpMultiplier = 0.5f;
            public float slipperySlopeUpJumpMultiplier = 0.8f;
            /// <summary>
            /// Each key is an area id and each value is a nested Hashtable that may hold
            /// "perLevelClueCost" and "includeChildAreas". Set reads both keys and falls back to a
            /// default for each one that is missing.
            /// </summary>
            public Hashtable clueCostTable = new Hashtable();
            public float crateObjectiveMinimumPercent = 1f;
            public float herbObjectiveMinimumPercent  = 0.75f;
            public int personalBestBeatBonusFirst = 2;
            public int personalBestBeatBonusConsecutive = 1;
        }

        /// <summary>
        /// Until Set runs, each static keeps the value written here; afterwards it holds whatever
        /// the last SerializedCore supplied.
        /// </summary>
        public static SecureFloat RUNNER_SPEED = 10f;

        public static SecureFloat RUNNER_SPRINT_RAMPDOWN = 3f;
	    public static SecureFloat LANE_SIZE = 2f;

        public static SecureInt   MINUTES_PER_DAILY = 1380;
        public static SecureInt   GRIEVERCHASE_DEFAULT_LIVES = 1;
        public static SecureFloat SLIPPERYSLOPE_DOWN_MAX_SPEED = 2.25f;
        public static SecureFloat SLIPPERYSLOPE_DOWN_ACCELERATION = 0.8f;
        public static SecureFloat SLIPPERYSLOPE_UP_MIN_SPEED = 0.4f;
        public static SecureFloat SLIPPERYSLOPE_UP_DECELLERATION = 0.4f;
        public static SecureFloat SLIPPERYSLOPE_TO_NORMAL_SPEED = 35f;
        public static SecureFloat SLIPPERYSLOPE_DOWN_JUMP_MULTIPLIER = 0.5f;
	    public static SecureFloat SLIPPERYSLOPE_UP_JUMP_MULTIPLIER = 0.8f;

        public static SecureFloat REVIVE_POPUP_VISIBLE_TIME = 5f;
        public static SecureFloat REVIVE_POPUP_GEM_COST = 1f;
        public static SecureFloat REVIVE_POPUP_GEM_INCREMENT = 2f;
        public static SecureFloat REVIVE_POPUP_GEM_MAX = 1024f;

        public static SecureInt   GEMS_FIRST_LOGIN = 5;
        public static SecureInt   CLUE_AREA_LENIENCY = 0;
        public static SecureFloat COIN_MAGNET_DURATION_MIN = 2f;
        public static SecureFloat STAMINA_DEPLETION_MIN = 2.5f;
        public static SecureFloat STAMINA_DEPLETION_MAX = 6f;
        public static SecureFloat STAMINA_REGEN_DURATION = 5f;
        public static SecureInt   REVIVE_POWER_COST = 1;
        public static SecureFloat POWERREVIVE_DURATION_MIN = 5f;
        public static SecureFloat AD_COOLDOWN = 600f;
        public static SecureFloat TIME_BONUS_COIN_PER_SECOND = 10f;
        /// <summary>
        /// Set never writes these two bounds, so TUBE_SPEED follows changes to runnerSpeed but
        /// keeps this boost.
        /// </summary>
        public static SecureFloat SPRINT_SPEED_MAX_BOOST_MIN = 1f; // +100% speed
        public static SecureFloat SPRINT_SPEED_MAX_BOOST_MAX = 2f; // +200% speed

        public static SecureFloat NUF_COINS = 0f;
        public static SecureFloat NUF_GEMS = 20f;
        public static SecureFloat LEVEL_LENGTH_CORRECTION = 25f;
        public static SecureInt   GEM_COST_PER_CLUE = 25;
        public static SecureFloat GEM_REDUCTION_FRACTION = 0.5f;
        public static List<string> HOME_ENTERTAINMENT_TEXT = new List<string>();
        public static SecureInt    HOME_ENTERTAINMENT_PRICE = 20000;

        public static SecureFloat CRATE_GEM_ODDS = 0.15f;
        public static SecureFloat CRATE_MEGA_COIN_ODDS = 0.15f;
        public static SecureInt ANDROID_VERSION = 1;
        public static SecureInt IOS_VERSION = 1;

        /// <summary>
        /// This returns ANDROID_VERSION on every platform, so a value loaded into IOS_VERSION does
        /// not reach it.
        /// </summary>
        public static SecureInt VERSION { get { return ANDROID_VERSION; } }
        
        public static SecureFloat VIDEO_GEM_MULTIPLIER = 1f;
        
        public static SecureInt VIDEO_GAME_OVERRIDE = 5;

        public static string IOS_STORE_URL = "itms://http://itunes.com/apps/mazerunner";
        public static string ANDROID_STORE_URL = "market://details?q=pname:com.melrilor.mazerunner/";

        /// <summary>
        /// Like VERSION, this always returns the Android store URL; IOS_STORE_URL is stored by Set
        /// but not read here.
        /// </summary>
        public static string APPSTORE_URL
        {
            get
            {
                return ANDROID_STORE_URL;
            }
        }

        public static SecureInt CHEAT_LENIENCY = 2;
        public static SecureInt HIGHEST_AREA_FOR_TAP_MESSAGE = 1;

    	/// <summary>
    	/// Base speed plus base speed times the maximum boost, computed on each read. With the
    	/// defaults of 10 and 2 that is 10 + 10 × 2 = 30, and with runnerSpeed set to 12 it is 12 +
    	/// 12 × 2 = 36.
    	/// </summary>
    	public static float TUBE_SPEED
        {
	        get { return (float)(RUNNER_SPEED + RUNNER_SPEED * SPRINT_SPEED_MAX_BOOST_MAX); }
	    }

        public static SecureFloat CRATE_OBJECTIVE_MINIMUM_PERCENT = 1f;
        public static SecureFloat HERB_OBJECTIVE_MINIMUM_PERCENT = 0.75f;

        public static SecureInt PB_BEAT_BONUS_FIRST = 2;
        public static SecureInt PB_BEAT_BONUS_CONSECUTIVE = 1;

	    /// <summary>
	    /// Default costs, with the first AreaClueCost argument as the per-level clue cost and the
	    /// second as whether child areas are included, as Set builds them. area0 to area15 cost 4
	    /// without child areas, and area16 to area20 rise from 4.5 to 7 with child areas.
	    /// </summary>
	    public static Dictionary<string, AreaClueCost> CLUE_COST_TABLE = new Dictionary<string, AreaClueCost>()
	                                                                     {
	                                                                         {
	                                                                             "area0", new AreaClueCost(4, false)
	                                                                             },
                                                                             { "area1", new AreaClueCost( 4, false ) },
                                                                             { "area2", new AreaClueCost( 4, false ) },
                                                                             { "area3", new AreaClueCost( 4, false ) },
                                                                             { "area4", new AreaClueCost( 4, false ) },
                                                                             { "area5", new AreaClueCost( 4, false ) },
                                                                             { "area6", new AreaClueCost( 4, false ) },
                                                                             { "area7", new AreaClueCost( 4, false ) },
                                                                             { "area8", new AreaClueCost( 4, false ) },
                                                                             { "area9", new AreaClueCost( 4, false ) },
                                                                             { "area10", new AreaClueCost( 4, false ) },
                                                                             { "area11", new AreaClueCost( 4, false ) },
                                                                             { "area12", new AreaClueCost( 4, false ) },
                                                                             { "area13", new AreaClueCost( 4, false ) },
                                                                             { "area14", new AreaClueCost( 4, false ) },
                                                                             { "area15", new AreaClueCost( 4, false ) },
                                                                             { "area16", new AreaClueCost( 4.5f, true ) },
                                                                             { "area17", new AreaClueCost( 5, true ) },
                                                                             { "area18", new AreaClueCost( 6, true ) },
                                                                             { "area19", new AreaClueCost( 6.5f, true ) },
                                                                             { "area20", new AreaClueCost( 7, true ) },
                                                                         };

	    /// <summary>
	    /// Assignments run top to bottom, and the clue table is merged last. If the merge throws,
	    /// every scalar value and every area handled before the failing entry has already changed,
	    /// and the rest stay as they were.
	    /// </summary>
	    public static void Set(SerializedCore s)
	    {
		    RUNNER_SPEED = s.runnerSpeed;
		    LANE_SIZE = s.laneSize;
            MINUTES_PER_DAILY = s.minutesPerDaily;
            REVIVE_POPUP_VISIBLE_TIME = s.revivePopupVisibleTime;
            REVIVE_POPUP_GEM_COST = s.revivePopupGemCost;
            REVIVE_POPUP_GEM_INCREMENT = s.revivePopupGemIncrement;
            REVIVE_POPUP_GEM_MAX = s.revivePopupMaxCost;
            GEMS_FIRST_LOGIN = s.gemsFirstLogin;
            RUNNER_SPRINT_RAMPDOWN = s.sprintRampDown;
            CLUE_AREA_LENIENCY = s.clueAreaLeniency;
            COIN_MAGNET_DURATION_MIN = s.coinMagnetDurationMin;
            STAMINA_DEPLETION_MIN = s.staminaDepletionMin;
            STAMINA_DEPLETION_MAX = s.staminaDepletionMax;
            STAMINA_REGEN_DURATION = s.staminaRegenerationDuration;
            REVIVE_POWER_COST = s.revivePowerCost;
            POWERREVIVE_DURATION_MIN = s.powerreviveDurationMin;
            AD_COOLDOWN = s.adCooldown;
            TIME_BONUS_COIN_PER_SECOND = s.timeBonusCoinPerSecond;
            NUF_COINS = s.nufCoins;
            NUF_GEMS = s.nufGems;
            CHEAT_LENIENCY = s.cheatLeniency;
            IOS_STORE_URL = s.iosstore_url;
            ANDROID_STORE_URL = s.playstore_url;
            ANDROID_VERSION = s.android_version;
            IOS_VERSION = s.ios_version;
            LEVEL_LENGTH_CORRECTION = s.levelLengthCorrection;
            GEM_COST_PER_CLUE = s.gemCostPerClue;
            VIDEO_GEM_MULTIPLIER = (float)s.videoGemMultiplier;
            VIDEO_GAME_OVERRIDE = s.videoGemOverride;
            GEM_REDUCTION_FRACTION = s.gemReductionFraction;
            HIGHEST_AREA_FOR_TAP_MESSAGE = s.highestAreaForTapMessage;
            // A List is a reference type, so the list itself is shared rather than copied; later
            // changes to s.homeEntertainmentText show through HOME_ENTERTAINMENT_TEXT.
            HOME_ENTERTAINMENT_TEXT = s.homeEntertainmentText;
            HOME_ENTERTAINMENT_PRICE = s.homeEntertainmentPrice;

            CRATE_GEM_ODDS = s.crateGemOdds;
            CRATE_MEGA_COIN_ODDS = s.crateMegaCoinOdds;
            GRIEVERCHASE_DEFAULT_LIVES = s.grieverChaseDefaultives;
            SLIPPERYSLOPE_DOWN_MAX_SPEED = s.slipperySlopeDownMaxSpeed;
            SLIPPERYSLOPE_DOWN_ACCELERATION = s.slipperySlopeDownAcceleration;
            SLIPPERYSLOPE_UP_MIN_SPEED = s.slipperySlopeUpMinSpeed;
            SLIPPERYSLOPE_UP_DECELLERATION = s.slipperySlopeUpDecelleration;
            SLIPPERYSLOPE_TO_NORMAL_SPEED = s.slipperySlopeToNormalSpeed;
            SLIPPERYSLOPE_DOWN_JUMP_MULTIPLIER = s.slipperySlopeDownJumpMultiplier;
            SLIPPERYSLOPE_UP_JUMP_MULTIPLIER = s.slipperySlopeUpJumpMultiplier;

            CRATE_OBJECTIVE_MINIMUM_PERCENT = s.crateObjectiveMinimumPercent;
            HERB_OBJECTIVE_MINIMUM_PERCENT = s.herbObjectiveMinimumPercent;

            PB_BEAT_BONUS_FIRST = s.personalBestBeatBonusFirst;
            PB_BEAT_BONUS_CONSECUTIVE = s.personalBestBeatBonusConsecutive;
            
            // The merge only adds or replaces areas; an area absent from s keeps its current cost,
            // and none is removed. Hashtable order is unspecified, so if two keys give the same
            // text (the int 3 and the string "3"), which one ends up stored is not fixed.
            foreach (System.Collections.DictionaryEntry entry in s.clueCostTable)
            {
                var areaId = entry.Key.ToString();
                // A value that is not a Hashtable makes this cast throw. A null value gives a null
                // table, and the ContainsKey call below then throws a NullReferenceException.
                var table = (Hashtable) entry.Value;
                // A missing key gives a cost of 4, the default for most areas. Costs are read in
                // the invariant culture, so "4.5" and 4.5 both give 4.5 whatever the device's
                // locale, and bool.Parse accepts only "true" or "false" in any letter case.
                var cost = table.ContainsKey("perLevelClueCost") ? System.Convert.ToSingle(table["perLevelClueCost"], System.Globalization.CultureInfo.InvariantCulture) : 4;
                var includeChildren = table.ContainsKey("includeChildAreas") ? bool.Parse(table["includeChildAreas"].ToString()) : false;
                // For example, an entry holding only "includeChildAreas" = "True" gives
                // AreaClueCost(4, true).
                var v = new AreaClueCost(cost, includeChildren);
                
                // Together these insert a new area or replace an existing one. Dictionary keys
                // compare as exact, case-sensitive strings, so "Area3" would become a separate
                // entry beside "area3".
                if(!CLUE_COST_TABLE.ContainsKey(areaId))
                    CLUE_COST_TABLE.Add(areaId, null);
                
                CLUE_COST_TABLE[areaId] = v;
            }
	    }
    }
}
