/*
 * Stores summary values of one hazard, such as coins, clues, gems, exits, average length,
 * difficulty and themes, so they can be read without loading the hazard itself. The Hazard
 * property loads the asset from Resources by HazardName on first access and caches it until
 * ClearRuntimeData drops it. A static constructor registers a JSON exporter that writes a handle
 * as its HazardName string. Summary setters are protected, so only this type or subclasses can
 * change the stored values.
 */
using UnityEngine;
using System.Collections.Generic;


public class HazardHandle : ScriptableObject {
    public const string HAZARD_BASEPATH = "Assets/Data/Level/Hazards/Resources/";
    public const string HAZARD_HANDLE_BASEPATH = "Assets/Data/Level/HazardsHandles/";
    public string HazardName;
    
    [SerializeField] private int _coins;
    [SerializeField] private int _clues;
    [SerializeField] private int _gems;
    [SerializeField] private int _exitCount;
    [SerializeField] private float _averageLength;
    [SerializeField] private float _difficulty;
    [SerializeField] private MazeTheme _entryTheme;
    [SerializeField] private MazeTheme _exitTheme;
    [SerializeField] private MazeThemeLabel _themeLabel;

    [SerializeField] private List<string> _exitIds;

    /// <summary>
    /// Not serialized, so it holds the loaded hazard only for the current run.
    /// </summary>
    private Hazard _hazard;

    static HazardHandle() {
        // Runs once before the type is first used, so from then on any handle is exported to JSON
        // as its HazardName alone.
        JSON.RegisterExporter<string, HazardHandle>((hh) => {
            return hh.HazardName;
        });
    }

    public Hazard Hazard {
        get {
            // A failed load leaves the cache null, so every later access calls Resources.Load
            // again and logs the error again.
            if (_hazard == null) {
                _hazard = loadHazard();
            }
            return _hazard;
        }
    }

    public int Coins {
        get {
            return _coins;
        }
        protected set {
            _coins = value;
        }
    }

    public int Clues {
        get {
            return _clues;
        }
        protected set {
            _clues = value;
        }
    }

    public int Gems {
        get {
            return _gems;
        }
        protected set {
            _gems = value;
        }
    }

    public float difficulty {
        get {
            return _difficulty;
        }
        protected set {
            _difficulty = value;
        }
    }

    public float AverageLength {
        get {
            return _averageLength;
        }
        protected set {
            _averageLength = value;
        }
    }

    public MazeTheme entryTheme {
        get {
            return _entryTheme;
        }
        protected set {
            _entryTheme = value;
        }
    }

    public MazeTheme exitTheme {
        get {
            return _exitTheme;
        }
        protected set {
            _exitTheme = value;
        }
    }

    public MazeThemeLabel themeLabel {
        get {
            return _themeLabel;
        }
        protected set {
            _themeLabel = value;
        }
    }

    public int exitCount {
        get {
            return _exitCount;
        }
        protected set {
            _exitCount = value;
        }
    }

    public IEnumerable<string> GetExitIDs() {
        // Hands out the stored list itself rather than a copy.
        return _exitIds;
    }

    private Hazard loadHazard() {
        // HazardName is used as a Resources path, so the hazard asset must sit in a Resources
        // folder under that name.
        var h = Resources.Load(HazardName, typeof(Hazard)) as Hazard;
        if (h == null) {
            Debug.LogError("Couldnt load hazard " + HazardName);
        }
        return h;
    }

    public void ClearRuntimeData() {
        // Forces the next Hazard access to reload from Resources.
        _hazard = null;
    }
}
