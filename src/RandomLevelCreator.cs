/*
 * Generates a random runner level as a list of hazards drawn from a HazardPool. A theme sequence,
 * chosen at random or given through SetTheme, gives each theme a relative time weight.
 * GetTimeBasedHazards walks the sequence with a seeded System.Random and calls AddHazard.
 * AddHazard uses FindCandidates to keep hazards whose entry and exit themes fit, favouring those
 * the difficulty profile weights and those picked least often. CreateLevel asks the pool to create
 * its hazard counter before building, and hazardPool must be assigned first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MazeRunner;

[ExecuteInEditMode]
public class RandomLevelCreator : MonoBehaviour
{
	#region exposed members
	[SerializeField]
	private int coins = 500;

	[SerializeField]
	private DifficultyProfile difficultyProfile = new DifficultyProfile();

    [SerializeField]
	private int seed;

    [SerializeField]
	private float difficulty;
    public float Difficulty { get { return difficulty; } set { difficulty = value; } }

	[SerializeField]
	private float timeMult = 1f;

    [SerializeField]
	private HazardPool hazardPool;

	[SerializeField]
	private int maxNumberOfIntersectionsPerHazard = 100;

	public DifficultyProfile DifficultyProfile
    {
		get
        {
            return difficultyProfile;
        }
		set
		{
			difficultyProfile = value;
		}
	}

    [SerializeField]
	private Level.Type levelType;

	private int maxIntersections
    {
		get
        {
			// Only BlockHazards levels use the configured limit; every other level type gets 1.
			return levelType == Level.Type.BlockHazards ? maxNumberOfIntersectionsPerHazard : 1;
		}
	}

    [SerializeField]
    private int zeroLevelFrequency = 3;

    [SerializeField]
    private float duration = 100;

	/// <summary>
	/// One step of a theme sequence; time is a relative weight, because each segment's budget is
	/// its time divided by the sum of all times, times duration.
	/// </summary>
	[Serializable]
	public class ThemeItem
	{
		public MazeTheme theme;
		public MazeThemeLabel[] themeLabels;
		public float time;

		public ThemeItem(MazeTheme theme, float time, MazeThemeLabel[] labels = null)
		{
			this.theme = theme;
			this.themeLabels = labels;
			this.time = time;
		}
	}

	/// <summary>
	/// The first and last items only serve as the starting and ending themes; segments are built
	/// just for the interior items.
	/// </summary>
	[SerializeField]
	private ThemeItem[][] themeSequences = new ThemeItem[][]
    {
		new ThemeItem[]
        {
			new ThemeItem(MazeTheme.GLADE, 0),
			new ThemeItem(MazeTheme.THE_NARROWS, 30),
            new ThemeItem(MazeTheme.GRIEVER_HALLS, 45),
			new ThemeItem(MazeTheme.THE_NARROWS, 15),
            new ThemeItem(MazeTheme.GLADE, 0),
		},
		new ThemeItem[]
        {
			new ThemeItem(MazeTheme.GLADE, 0),
			new ThemeItem(MazeTheme.THE_NARROWS, 30),
			new ThemeItem(MazeTheme.HIGHER_GROUNDS, 45),
			new ThemeItem(MazeTheme.THE_NARROWS, 15),
			new ThemeItem(MazeTheme.GLADE, 0),
		},
		new ThemeItem[]
        {
			new ThemeItem(MazeTheme.GLADE, 0),
			new ThemeItem(MazeTheme.THE_NARROWS, 30),
			new ThemeItem(MazeTheme.INNER_RING, 45),
			new ThemeItem(MazeTheme.THE_NARROWS, 15),
			new ThemeItem(MazeTheme.GLADE, 0),
		},
	};

	private ThemeItem[] themeSequence;
	#endregion

	#region init and public get/set
	protected void OnEnable()
    {
		// CreateLevel makes this choice again, so this value is replaced before each build.
		themeSequence = themeSequences.Random();
	}

	public void SetSeed(int seed)
    {
		this.seed = seed;
	}

	public void SetLevelType(Level.Type type)
    {
		levelType = type;
	}

    public void SetDuration(float dur)
    {
        duration = dur;
    }

	public void SetTheme(ThemeItem[] theme, HazardPool pool)
    {
		hazardPool = pool;
		themeSequence = theme;
		// Narrowing the list to this one sequence leaves CreateLevel's reselection nothing else to
		// choose.
		themeSequences = new ThemeItem[][] { theme };
	}
	#endregion

    public Level CreateLevel()
    {
        themeSequence = themeSequences.Random();
		// Must run before hazards are chosen, because AddHazard and FindCandidates index
		// hazardCounter for every candidate.
		hazardPool.CreateHazardCounter();

		List<HazardHandle> hazards = GetTimeBasedHazards();

		Level level = Level.Create(levelType, hazards);
        level.targetNumberOfCoins = coins;
		return level;
    }

    public void PlayLevel()
    {
		Level level = CreateLevel();
        LevelSelection.SelectLevel(level);

		//for testing, just jump into the runner
		Application.LoadLevel("Runner");
	}

	#region time based style
    /// <summary>
    /// Example: weights 0, 30, 45, 15, 0 with timeMult 1 sum to 90; a sum of 0 would make the
    /// segment budgets NaN or infinite.
    /// </summary>
    float GetTotalDesiredTime()
    {
        float time = 0;
        foreach (ThemeItem it in themeSequence)
        {
            time += it.time * timeMult; 
        }
		return time;
    }

    /// <summary>
    /// Chooses one hazard for the transition from a to b, raises its use count, appends it to
    /// sequence and usedHazards, and returns its running time, AverageLength divided by
    /// RUNNER_SPEED. The candidates list is a reused buffer that FindCandidates clears and refills,
    /// and the seeded rand makes choices repeat for the same seed and pool.
    /// </summary>
    float AddHazard( List<HazardHandle> sequence, List<HazardHandle> candidates, HashSet<HazardHandle> usedHazards, MazeTheme a, MazeTheme b, MazeThemeLabel[] labels, System.Random rand, bool useZero )
    {
		HazardHandle last = sequence.Count > 0 ? sequence[sequence.Count - 1] : null;
		candidates = FindCandidates(candidates, last, a, b, labels, useZero);
		// Next() is never negative, so the modulo gives a valid index, and hazards repeated by
		// weighting are proportionally more likely.
		HazardHandle hazard = candidates[rand.Next() % candidates.Count];
		hazardPool.hazardCounter[hazard]++;
		Debug.Log("Selected: " + hazard.difficulty + " count: " + hazardPool.hazardCounter[hazard]);
		sequence.Add(hazard);
		usedHazards.Add(hazard);
		return (float)(hazard.AverageLength / GameCore.RUNNER_SPEED);
	}

    /// <summary>
    /// Builds the hazard list one segment at a time. Segment i gets a budget of time_i /
    /// totalWeight * duration * timeMult, and same-theme hazards are added until timeSoFar reaches
    /// it. Example: weights 0, 30, 45, 15, 0 with duration 100 give budgets of about 33.3, 50 and
    /// 16.7.
    /// </summary>
    List<HazardHandle> GetTimeBasedHazards()
    {
		System.Random rand = new System.Random(seed);
		float timeSoFar = 0;
		float totalTime = 0;
		float minTime = duration;
		float deltaDesiredTime = GetTotalDesiredTime();
		List<HazardHandle> hazards = new List<HazardHandle>();
		List<HazardHandle> candidates = new List<HazardHandle>();
		HashSet<HazardHandle> usedHazards = new HashSet<HazardHandle>();
		MazeTheme lastTheme = themeSequence[0].theme;
		for (int i = 1; i < themeSequence.Length - 1; i++)
        {
			// The counter restarts for each segment, so the zero-difficulty cadence is counted
			// within a segment.
			int zeroCounter = 1;
			MazeTheme currentTheme = themeSequence[i].theme;
			MazeTheme nextTheme = themeSequence[i + 1].theme;
			// we shall ensure we get a hazard with the same transition if we are not getting enough time
			if (timeSoFar >= themeSequence[i - 1].time / deltaDesiredTime * duration * timeMult)
            {
				// This transition hazard starts the new segment's time count, because timeSoFar is
				// set to its length rather than to zero. At i = 1 the first item's weight of 0
				// makes the threshold 0, so a transition is added.
				float added = AddHazard(hazards, candidates, usedHazards, lastTheme, currentTheme, null, rand, false);
				timeSoFar = added;
				totalTime += added;
			}

            while (timeSoFar < themeSequence[i].time / deltaDesiredTime * duration * timeMult)
            {
				bool shouldUseZero = zeroCounter % zeroLevelFrequency == 0;
				zeroCounter++;
				// Only same-theme picks pass the segment's labels; transition picks pass null.
				float added = AddHazard(hazards, candidates, usedHazards, currentTheme, currentTheme, themeSequence[i].themeLabels, rand, shouldUseZero);
				timeSoFar += added;
				totalTime += added;
			}
            // we have finished adding the segment but the last hazard's theme is not the segment's so we must add that hazard
			if (i == themeSequence.Length - 2) {
				float added = AddHazard(hazards, candidates, usedHazards, currentTheme, nextTheme, null, rand, false);
				// This is the last interior item, so only totalTime is used after this reset.
				timeSoFar = added;
				totalTime += added;
			}
			lastTheme = currentTheme;
		}
        // now we should remove one of the hazards if there is 1 of them that has the same entry and exit and is close to the duration
        // therefore, we need to make sure we re-trigger a new hazard before the end for the sake of the segment's theme
		float clampedDuration = totalTime - minTime;
		float minDeltaMin = float.PositiveInfinity;
		HazardHandle bestHazard = null;
		foreach (var hazard in hazards)
            {
            float delta = Mathf.Abs((clampedDuration - (float)(hazard.AverageLength / GameCore.RUNNER_SPEED)));
			if (hazard.entryTheme == hazard.exitTheme && delta < minDeltaMin) {
				minDeltaMin = delta;
				bestHazard = hazard;
			}
		}
		if (bestHazard != null)
        {
			// Remove drops only the first occurrence when a hazard was picked more than once, and
			// nothing is removed if no hazard has matching entry and exit themes.
			hazards.Remove(bestHazard);
		}
		return hazards;
	}

    /// <summary>
    /// Refills candidates with pool hazards whose entry and exit match current and next, enforcing
    /// labels only when the two themes are equal. Each match is weighted: zero-weight matches are
    /// dropped, and so are difficulty-below-1 matches unless zero was requested. The rest are
    /// repeated weight times. Then only copies with the lowest use count are kept, falling back to
    /// the highest-weight hazard when all were dropped. Throws if no hazard fits the themes.
    /// </summary>
    List<HazardHandle> FindCandidates(List<HazardHandle> candidates, HazardHandle last, MazeTheme current, MazeTheme next, MazeThemeLabel[] labels, bool requestZeroDiff)
    {
		bool ignoreLabels = current != next;
		candidates.Clear();
		foreach (HazardHandle hazard in hazardPool)
		{
			bool matchesThemes = hazard.entryTheme == current && hazard.exitTheme == next;
			// disregard labels in case they are null or empty
			bool matchesLabels = labels == null || labels.Length == 0 || Array.IndexOf( labels, hazard.themeLabel ) >= 0;
			if (matchesThemes && ( matchesLabels || ignoreLabels ))
            {
				candidates.Add(hazard);
			}
		}
		if (candidates.Count == 0)
        {
			throw new Exception("No Hazard candidates found for theme transition: " + current + " to " + next);
		}
		else if (candidates.Count == 1) {
			// A single match skips weighting and use-count filtering, so it is returned even with
			// weight 0 or difficulty below 1.
			Debug.Log( "single candidate!" );
			return candidates;
		}
		int bestWeight = -1;
		int min = int.MaxValue;
		HazardHandle bestHandle = null;
		// Iterating backwards means RemoveAt and the copies appended at the end never disturb the
		// lower indices still to be visited.
		for ( int i = candidates.Count - 1; i >= 0; i-- ) {
			HazardHandle hazard = candidates[i];
			// A labelled hazard, outside a zero request, weighs the number of times its label
			// occurs in labels, so null labels give 0 and drop it. Others take the profile weight
			// for their rounded difficulty against the target, or against 0 when requested.
			// Example: labels {A, A, B} give an A-labelled hazard weight 2.
			int weight = ((hazard.themeLabel != MazeThemeLabel.NONE && !requestZeroDiff) ? Array.FindAll( labels ?? new MazeThemeLabel[0], l => l == hazard.themeLabel ).Length : difficultyProfile.GetWeight( Mathf.RoundToInt( hazard.difficulty ), Mathf.RoundToInt( requestZeroDiff ? 0 : difficulty ) ));
			if ( weight < 1 || ( !requestZeroDiff && hazard.difficulty < 1 ) ) {
				candidates.RemoveAt( i );
			} else {
				for ( int r = 1; r < weight; r++ ) {
					candidates.Add( hazard );
                }
				// min ends as the lowest use count among kept hazards; the next loop keeps only
				// copies at that count, which spreads picks across the pool.
				if ( hazardPool.hazardCounter[hazard] < min ) {
					min = hazardPool.hazardCounter[hazard];
				}
            }
			if ( weight > bestWeight ) {
				bestHandle = hazard;
				bestWeight = weight;
            }
        }
		for ( int i = candidates.Count - 1; i >= 0; i-- ) {
			HazardHandle hazard = candidates[i];
			if ( hazardPool.hazardCounter[hazard] != min ) {
				candidates.RemoveAt( i );
            }
        }
		if( candidates.Count == 0) {
			candidates.Add( bestHandle );
        }
		return candidates;
	}
	#endregion

}
