/*
 * Tile for level selection. It shows a level's name, the player's personal best time and a clue
 * count, and it relays its child UIToggle's checked and click events as onChecked and onClicked
 * along with its Level. Initialize must run first, because it sets the Level that GetClues and
 * both events read. Other code can disable the tile through RequestDisable and ReleaseDisable,
 * which keep a set of requesters. The clue display is created lazily under displayParent the first
 * time anything uses it.
 */
using MazeRunner;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionTile : MonoBehaviour
{
	/// <summary>
	/// Both events start with empty handlers, so raising them needs no null check when nothing has
	/// subscribed.
	/// </summary>
	public event Action<bool, Level> onChecked = delegate (bool isChecked, Level checkedLevel) { };
	public event Action<Level> onClicked = delegate (Level clickedLevel) { };


	[SerializeField]
	private UILabel numLabel;
	[SerializeField]
	private UILabel timeLabel;
	[SerializeField]
	private UISprite lockSprite;
	[SerializeField]
	private Color color_enabled;
	[SerializeField]
	private Color color_disabled;

	[SerializeField]
	private Color color_clock_selected;
	[SerializeField]
	private Color color_clock_unselected;

	[SerializeField]
	private GameObject display4Clues;
	[SerializeField]
	private GameObject display7Clues;
	[SerializeField]
	private Transform displayParent;

	[SerializeField]
	private Color bgColorSelected;
	[SerializeField]
	private UISprite background_unlocked;
	[SerializeField]
	private Color selectedOverlayColor;

	private UIToggle Toggle
	{
		get
		{
			// Looked up in the children on first use and cached after that.
			return toggle ?? (toggle = GetComponentInChildren<UIToggle>());
		}
	}
	private UIToggle toggle;

	public Level Level
	{
		get { return level; }
		set { level = value; }
	}
	private Level level;

	/// <summary>
	/// Always returns the seven-clue prefab; display4Clues is not used here.
	/// </summary>
	private GameObject ClueDisplayPrefab
	{
		get { return display7Clues; }
	}

	private ClueDisplay clueDisplay;
	private ClueDisplay ClueDisplay
	{
		get
		{
			if (clueDisplay == null)
			{
				// The clone is created at the origin and then parented, and its local scale and
				// position are reset, so it sits at displayParent's origin at unit scale whatever
				// that parent's transform is.
				GameObject clueDisplayGO = (GameObject)Instantiate(ClueDisplayPrefab, Vector3.zero, Quaternion.identity);
				clueDisplayGO.transform.parent = displayParent;
				clueDisplayGO.transform.localScale = new Vector3(1f, 1f, 1f);
				clueDisplayGO.transform.localPosition = Vector3.zero;
				clueDisplay = clueDisplayGO.GetComponentInChildren<ClueDisplay>();
			}
			return clueDisplay;
		}
	}



	public void RequestDisable(object requester)
	{
		// Each child button receives the same requester, so the buttons keep their own disable
		// bookkeeping alongside this tile's set.
		foreach (UIButton button in GetComponentsInChildren<UIButton>())
		{
			button.RequestDisable(requester);
		}
		// Hides the clue display on every call, creating it first if needed, even when the
		// requester is already registered.
		ClueDisplay.Hide();
		if (!disablers.Contains(requester)) {
            disablers.Add(requester);
        }
        if (disablers.Count > 0) {
            timeLabel.gameObject.SetActive(false);
        }
        // Hides the unlocked background; FadeLock ramps it back to full alpha.
        background_unlocked.alpha = 0;
    }
    /// <summary>
    /// The clue display is shown again once the last disabler is released.
    /// </summary>
    public void ReleaseDisable(object requester) {
		// Child buttons are released even when this tile's set does not hold the requester.
		foreach (UIButton button in GetComponentsInChildren<UIButton>())
		{
			button.ReleaseDisable(requester);
		}
		if (!disablers.Contains(requester)) {
            return;
        }
        disablers.Remove(requester);
        // With two requesters, releasing one leaves the tile disabled. Only the clue display, the
        // number label and the lock sprite are restored here.
        if (disablers.Count == 0) {
            ClueDisplay.Show();
            numLabel.gameObject.SetActive(true);
            lockSprite.gameObject.SetActive(false);
        }
    }
    public Coroutine FadeLock(float time) {
        // Started by name with an argument, and the Coroutine is returned so callers can yield
        // until the fade ends.
        return StartCoroutine("FadeLockImpl", time);
    }
    private IEnumerator FadeLockImpl(float time) {
        Timer t = new Timer(time);
        while (t) {
            // Alpha rises from 0 toward 1 with progress and is then set to exactly 1 once the
            // timer ends.
            background_unlocked.alpha = t.progress;
            yield return null;
        }
        background_unlocked.alpha = 1;
    }

    /// <summary>
    /// A set, so adding the same requester twice has no effect and one release removes it.
    /// </summary>
    private HashSet<object> disablers = new HashSet<object>();

    void Awake()
	{
	}
	void OnEnable()
	{
		// Handlers are attached in OnEnable and detached in OnDisable, so a disabled tile does not
		// react and re-enabling does not add them twice.
		Toggle.onCheckedChanged += OnCheckedChanged;
		Toggle.onEnabledChanged += OnEnabledChanged;
		Toggle.onClick += OnClicked;
	}
	void OnDisable()
	{
		Toggle.onCheckedChanged -= OnCheckedChanged;
		Toggle.onEnabledChanged -= OnEnabledChanged;
		Toggle.onClick -= OnClicked;
	}

	/// <summary>
	/// Assigns Level, puts the level name on the number label, then fills the time label and the
	/// clue display, both of which read the level.
	/// </summary>
	public void Initialize(Level level)
	{
		// set the tile's level
		Level = level;
		
		// set the tile's label
		numLabel.text = level.LevelName;
		
		// set pb time
		DisplayPersonalBest(level);
		
		// set our clue number
		GetClues();
	}

	/// <summary>
	/// Formats only the minutes, seconds and hundredths of a TimeSpan: 83.456 seconds gives
	/// "01:23.45", and the hours part is dropped, so 3725 seconds shows as "02:05.00".
	/// </summary>
	private void DisplayPersonalBest(Level level)
	{
		PlayerData playerData = SaveState.LoadPlayerData(SaveState.GetCurrentUserID());
		float personalBestInSeconds = playerData.GetPersonalBestForLevel(level);	// this is in seconds.
		
		// PositiveInfinity is the value used when no best time exists, and it is shown as
		// 00:00.00.
		if (personalBestInSeconds == float.PositiveInfinity)
		{
			personalBestInSeconds = 0;
		}
		
		// convert time to mins and seconds
		TimeSpan timeSpan = TimeSpan.FromSeconds (personalBestInSeconds);	
		
		// output time
		string personalBest = string.Format("{0}:{1}.{2}", timeSpan.Minutes.ToString ("00"), timeSpan.Seconds.ToString ("00"), Mathf.Floor(timeSpan.Milliseconds / 10f).ToString("00"));
		
		// slap it on the label
		timeLabel.text = new UnlocalizedStringItem(personalBest, StringItem.Effect.NoEffect);
	}

	private void GetClues()
	{
		// Reads the awarded clue count from the current user's saved data for this tile's Level,
		// so Level must already be set.
		LevelData levelData = SaveState.LoadLevelData(SaveState.GetCurrentUserID(), Level);
		int totalAvailableClues = levelData.GetTotalNumberOfCluesAwarded();
		ClueDisplay.SetClues(totalAvailableClues);
	}

	private void OnEnabledChanged(bool enabled)
	{
        // The enabled state tints the number label and shows or hides the time label.
        numLabel.color = enabled ? color_enabled : color_disabled;
		timeLabel.gameObject.SetActive(enabled);
    }

	private void OnCheckedChanged(bool newValue)
	{
		// Subscribers are notified before the background and clock colors change.
		onChecked(newValue, Level);
        background_unlocked.color = newValue ? selectedOverlayColor : Color.white;
		timeLabel.color = newValue ? color_clock_selected : color_clock_unselected;
	}

	private void OnClicked()
	{
		onClicked(Level);
	}

	public void Select()
	{
		// The selection state lives only in the child UIToggle; the tile keeps no flag of its own.
		Toggle.value = true;
	}

	public void Deselect()
	{
		Toggle.value = false;
	}
}
