using System;
using UnityEngine;

/** Loads default prefabs for all coin types */
public class CoinLibrary : ScriptableObject {
    /** Default name we should look for on disk */
    public const string DEFAULT_FILENAME = "CoinLibrary";

    private static CoinLibrary _instance;

    [SerializeField]
    private GameObject coinPrefab, rubyPrefab, sapphirePrefab;

    /// <summary>
    /// Private so the asset is only obtained through Load rather than constructed in code.
    /// </summary>
    private CoinLibrary() { }

    /** Maintains singleton */
    private static CoinLibrary instance {
        get {
            // Loads on first use of any prefab getter.
            if (_instance == null) {
                Load();
            }
            return _instance;
        }
        set {
            _instance = value;
        }
    }

    /** Load from disk if required */
    private static void Load() {
        CoinLibrary library = Resources.Load(DEFAULT_FILENAME, typeof(CoinLibrary)) as CoinLibrary;
        if (library == null) {
            // Throws rather than leaving the prefab getters to return null silently.
            throw new Exception("Can't find a 'CoinLibrary' in a resources folder");
        }
        instance = library;
    }

    /** Get prefab for this coin type */
    public static GameObject CoinPrefab { get { return instance.coinPrefab; } }
    /** Get ruby prefab */
    public static GameObject RubyPrefab { get { return instance.rubyPrefab; } }
    /** Get sapphire prefab */
    public static GameObject SapphirePrefab { get { return instance.sapphirePrefab; } }
}
