/*
 * Shows a rotating series of localized hints on a loading screen, fading each in and out with an
 * animation player. While the tutorial-seen key is missing and a tutorial level is selected, it
 * shows only the first-run hint, and the key is written when this component is destroyed.
 * Otherwise hints come from a static list, built once from the serialized generic, post-release
 * and login hints and shuffled, and are stepped through in order, skipping any that IsValidHint
 * rejects. The list and its index are static, so a later loading screen carries on from where the
 * last one stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingScreenHints : MonoBehaviour
{
	/// <summary>
	/// Always false, so every hint whose key matches a post-release hint is rejected by
	/// IsValidHint.
	/// </summary>
	private static bool IsPostRelease
	{
		get
		{
			return false;
		}
	}
	
	/// <summary>
	/// Logs a warning on each read and returns IsPostRelease, so the login hint is currently never
	/// accepted.
	/// </summary>
	private static bool CanShowLogin
	{
		get
		{
			Debug.LogWarning("Can't show Login hint as Social is not yet supported!");
			return IsPostRelease;
		}
	}
	
	/// <summary>
	/// True once the key exists, whatever value it holds. Setting false does nothing, so this code
	/// can set the flag but never clear it.
	/// </summary>
	private static bool TutorialSeen
	{
		get
		{
			return PlayerPrefs.HasKey(k_playerPrefsPlayedKey);
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt(k_playerPrefsPlayedKey, 1);
			}
		}
	}

    [SerializeField]
    private UILabel hintLabel;
    [SerializeField]
    private UIAnimationPlayer fadePlayer;

    /// <summary>
    /// Seconds a hint stays fully shown before the next one is fetched and the current one fades
    /// out.
    /// </summary>
    [SerializeField]
    private float hintCycleTime = 2.0f;

    [SerializeField]
    private SerializedString hint_firstRun;
    [SerializeField]
    private SerializedString hint_login;
    [SerializeField]
    private SerializedString hint_goodiebag;

    [SerializeField]
    private List<SerializedString> hints_generic = new List<SerializedString>();
    [SerializeField]
    private List<SerializedString> hints_postrelease = new List<SerializedString>();

    private const string k_playerPrefsPlayedKey = "__fr__";

    /// <summary>
    /// Shared with the static members below. Awake sets it, so the most recently awoken component
    /// supplies the hints.
    /// </summary>
    private static LoadingScreenHints instance;
    private static List<SerializedString> _hintList;
    /// <summary>
    /// Index of the next list entry to read. It wraps with modulo, so it always stays below the
    /// list count.
    /// </summary>
    private static int hintInt = 0;
    private static List<SerializedString> hintsList
    {
        get
        {
            // Built only on first use from the instance current at that time; later components
            // reuse the same shuffled order.
            if (_hintList == null)
            {
                _hintList = new List<SerializedString>();
                _hintList.AddRange(instance.hints_generic);
                _hintList.AddRange(instance.hints_postrelease);
                _hintList.Add(instance.hint_login);

                SerializedString[] stringArray = _hintList.ToArray();
                // Shuffles the list by sorting with a comparer that returns a random sign, so the
                // order changes from run to run.
                Sorting.QuickSort(stringArray, SortFunc);

                _hintList = new List<SerializedString>(stringArray);
            }
            return _hintList;
        }
    }

    static int SortFunc(SerializedString a, SerializedString b)
    {
        // Ignores both arguments and never returns 0; each comparison is -1 or 1 with even odds.
        return (UnityEngine.Random.value > 0.5f) ? -1 : 1;
    }

    void Awake()
    {
        instance = this;
        // Starts with the label invisible, so nothing shows until the first fade-in.
        hintLabel.alpha = 0.0f;
    }

    void OnDestroy()
    {
        // The key is written only when the component is destroyed, so the first tutorial loading
        // screen keeps the first-run hint for its whole lifetime.
        TutorialSeen = true;
    }
    private static SerializedString GetNextHint()
    {
        // This path returns before touching hintInt, so the rotation position is kept for later
        // screens.
        if (!TutorialSeen && LevelSelection.IsTutorial)
        {
            return instance.hint_firstRun;
        }

        SerializedString returnHint;

        // Reads the current entry, then advances and wraps: with 5 hints and hintInt at 4, it
        // reads index 4 and sets hintInt to 0.
        do
        {
            returnHint = hintsList[hintInt];
            hintInt++;
            hintInt %= hintsList.Count;
        } while (!IsValidHint(returnHint));

        return returnHint;
    }

    private static bool IsValidHint(SerializedString hint)
    {
        // Hints are matched by LocalizedKey rather than by reference, so separate copies of the
        // same hint are treated alike.
        string hintKey = hint.LocalizedKey;

        foreach (SerializedString postReleaseHint in instance.hints_postrelease)
        {
            if (postReleaseHint.LocalizedKey == hintKey)
            {
                return IsPostRelease;
            }
        }

        if (hintKey == instance.hint_login.LocalizedKey)
        {
            Debug.LogWarning("Please verify that this is working!");
            return CanShowLogin;
        }
        else if (hintKey == instance.hint_goodiebag.LocalizedKey)
        {
            // Accepted only while the wallet lacks the "goodie_bag_bought" achievement.
            return !WalletHelper.Wallet.HasAchievement("goodie_bag_bought");
        }

        return true;
    }

    public void StartShow()
    {
        // Stops any running loop by name before starting a new one, so repeated calls never run
        // two loops on one label.
        StopCoroutine("DoShowHints");
        StartCoroutine("DoShowHints");
    }

    IEnumerator DoShowHints()
    {
        // The first hint is fetched before the loop, and each pass fetches the following one.
        SerializedString hintToShow = GetNextHint();

        while(true)
        {
            hintLabel.alpha = 0.0f;
            hintLabel.text = hintToShow;

            //Fade stuff in.
            fadePlayer.SetPlayDirection(UIAnimationPlayer.PlayDirection.Forward);
            yield return fadePlayer.Play(true);

            //Wait for the hint cycle time.
            yield return new WaitForSeconds(hintCycleTime);
            
            SerializedString currentHint = hintToShow;
            // The next hint is chosen while the current one is still visible.
            hintToShow = GetNextHint();

            // If the same hint comes back, as the first-run hint always does, this waits every
            // frame with no end, so that hint stays on screen and never fades out.
            while (hintToShow == currentHint)
            {
                yield return null;
            }

            //Fade stuff away.
            fadePlayer.SetPlayDirection(UIAnimationPlayer.PlayDirection.Backward);
            // Waits for the fade-out to finish before the loop swaps the text and fades back in.
            yield return fadePlayer.Play(true);
        }
    }
}
