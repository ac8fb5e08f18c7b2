/*
 * Holds an area's default difficulty, its theme set and its per-level entries. Each PerLevelData
 * resolves its effective difficulty, theme, level, timed-run fraction and duration from its own
 * override when the matching flag is set. Otherwise it uses its plain value or the owning area's.
 * Enumerating the area walks the levels list in order.
 */
using System.Collections.Generic;
using UnityEngine;

// ScriptableObject definition of an area and its levels.
public class AreaDefinition : ScriptableObject, IEnumerable<AreaDefinition.PerLevelData>
{
	public float difficulty;
	
	[System.Serializable]
	public class PerLevelData
	{
		public AreaDefinition area;
		
		public MazeRunner.Level createdLevel;

		public int sequence;

		public bool hasOverrideDifficulty;
		public float overrideDifficulty;

		public bool hasOverrideTheme;
		public ThemeDefinition overrideTheme;

		public MazeRunner.Level overrideLevel;

		public bool hasOverrideDifficultyProfile;
		public DifficultyProfileAsset overrideDifficultyProfile;

		public float frac;
		public bool hasOverrideFrac = false;
		public float overrideFrac = .9f;

		public float duration = 0f;
		public float overrideDuration = 0f;
		public bool hasOverrideDuration = false;

		public PerLevelData(AreaDefinition area)
		{
			this.area = area;
		}

		/// <summary>
		/// There is no flag here: any assigned overrideLevel wins over createdLevel.
		/// </summary>
		public bool hasOverrideLevel
		{
			get
			{
				return overrideLevel != null;
			}
		}

		public float TimedRunFrac
		{
			get
			{
				return hasOverrideFrac ? overrideFrac : frac;
			}
		}

		public float LevelDuration
		{
	        get
	        {
				return hasOverrideDuration ? overrideDuration : duration;
	        }
		}

		public float Difficulty
		{
			get
			{
				return hasOverrideDifficulty ? overrideDifficulty : area.difficulty;
			}
		}
		
		public ThemeDefinition Theme
		{
			get
			{
				return hasOverrideTheme ? overrideTheme : area.GetTheme(this);
			}
		}
		
		public MazeRunner.Level Level
		{
			get
			{
				return hasOverrideLevel ? overrideLevel : createdLevel;
			}
		}
	}

	/// <summary>
	/// Points at the entry in play at runtime and is not saved with the asset.
	/// </summary>
	[System.NonSerialized]
	public PerLevelData currentLevel;

    public List<PerLevelData> levels = new List<PerLevelData>();
	
	public int levelCount = 15;
	
	public List<ThemeDefinition> themeSet = new List<ThemeDefinition>();
	
	/// <summary>
	/// Renames the asset object itself.
	/// </summary>
	public string areaName
	{
		get { return name; }
		set { name = value; }
	}
	
	public IEnumerator<AreaDefinition.PerLevelData> GetEnumerator()
	{
		return levels.GetEnumerator();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
    }

    [System.Serializable]
    public class Themes
    {
        public RandomLevelCreator.ThemeItem[] themes;
        public Themes(RandomLevelCreator.ThemeItem[] themes)
        {
            this.themes = themes;
        }
    }

	/// <summary>
	/// Themes cycle by list position: with four themes, the entry at index 5 gets themeSet[1]. pld
	/// must be in levels and themeSet must not be empty.
	/// </summary>
	public ThemeDefinition GetTheme(PerLevelData pld)
	{
		var idx = levels.IndexOf(pld) % themeSet.Count;
		return themeSet[idx];
	}
}
