/*
 * Shows the level's clue-and-objective total on a clue meter and the current objective's text on
 * the result screen. InitializeSlide snapshots the saved totals and subscribes to pickup events,
 * so clues picked up afterwards count in CluesPickedUpThisRun. OnEnable shows the start total.
 * DoDisplay animates the meter to the present total, then runs the congratulation and
 * next-objective steps. SampleDisplayEnd jumps straight to the final total. Objective text fades
 * in through a separate coroutine that runs alongside the meter animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultScreenClues : ResultScreenSlide {
	private LevelObjectiveMonitor levelObjectiveMonitor;

	private int CluesPickedUpThisRun {
		get;
		set;
	}

	private int CluesPickedUpAtStart {
		get;
		set;
	}

	private int CluesAndObjectivesTotalAtStart {
		get;
		set;
	}

	/// <summary>
	/// Sums completed objectives with clues from before and during this run; e.g. 1 objective done,
	/// 2 clues at start and 3 picked up now gives 6. Without level data the objective part is 0.
	/// </summary>
	private int CluesAndObjectivesTotalAtPresent {
		get {
			int objectivesComplete = LevelSelection.currentLevelData != null ? LevelSelection.currentLevelData.GetCompletedObjectiveCount() : 0;

			return objectivesComplete + CluesPickedUpThisRun + CluesPickedUpAtStart;
		}
	}

	[SerializeField]
	private ResultScreenCluesDisplay clueDisplay4Clues = null;

	[SerializeField]
	private ResultScreenCluesDisplay clueDisplay7Clues = null;

	[SerializeField]
	private UILabel objectiveDescriptionLabel = null;

	[SerializeField]
	private GameObject congratsObject = null;

	[SerializeField]
	private UILabel objectiveCompletedLabel = null;

	[SerializeField]
	private SerializedString currentObjectiveTitle;

	[SerializeField]
	private SerializedString completedObjectiveTitle;

	[SerializeField]
	private SerializedString nextObjectiveTitle;

	[SerializeField]
	private SerializedString completedCurrentCongrats;

	[SerializeField]
	private SerializedString completedAllCongrats;

	[SerializeField]
	private AudioAsset clueCountBoom;

	[SerializeField]
	private UIAnimationPlayer boomPlayer;

	private LevelObjectiveMonitor ObjectiveMonitor {
		get {	if (levelObjectiveMonitor == null) {
					levelObjectiveMonitor = Hierarchy.GetComponentWithTag<LevelObjectiveMonitor>("LevelObjectiveMonitor");
				} return levelObjectiveMonitor; }
	}

	// wrapper to componenent finding to avoid repared comp searches
	private LevelData levelData;
	/// <summary>
	/// Caches the first non-null level data; a later change to LevelSelection.currentLevelData is
	/// not picked up here.
	/// </summary>
	private LevelData CurrentLevelData {
		get { if (levelData == null) {
					levelData = LevelSelection.currentLevelData;
				} return levelData; }
	}

	private InitializeState initState;
	private InitializeState InitState {
		get { if (initState == null) {
					initState = Hierarchy.GetComponentWithTag<InitializeState>("InitializeState");
				} return initState; }
	}

	private bool ObjectivesAllowed {
		get { return true; }
	}

	/// <summary>
	/// Picks the 7-slot meter while ObjectivesAllowed is true, else the 4-slot one;
	/// DestroyUnneededClueDisplay removes whichever is not picked.
	/// </summary>
	private ResultScreenCluesDisplay clueDisplay {
		get { return ObjectivesAllowed ? clueDisplay7Clues : clueDisplay4Clues; }
	}

	/// <summary>
	/// The start values are read only here, and OnPickupEvent counts only from this subscription
	/// on, so this must run before the run's pickups. Without level data both start values stay 0.
	/// </summary>
	public override void InitializeSlide() {
		if (LevelSelection.currentLevelData != null) {
			CluesAndObjectivesTotalAtStart = CurrentLevelData.GetTotalNumberOfCluesAwarded(); // accounts for completded objectives as well
			CluesPickedUpAtStart = CurrentLevelData.GetNumberOfObjectsPickedup<PickupClue>(); // avoids problems if objectives data is meddled with
		}

		GlobalEvents.Subscribe<RunnerPickupEvent>(OnPickupEvent);

		congratsObject.SetActive(false);

		DestroyUnneededClueDisplay();
	}

	/// <summary>
	/// Removes the handler added in InitializeSlide; until this is called, clue pickups keep
	/// raising CluesPickedUpThisRun.
	/// </summary>
	public void OnDestroyCallback() {
		GlobalEvents.Unsubscribe<RunnerPickupEvent>(OnPickupEvent);
	}

	protected override IEnumerator DoAnimateIn() {

		if(!ObjectivesAllowed) {
			Destroy(objectiveDescriptionLabel.gameObject);
			Destroy(congratsObject);
			Destroy(objectiveCompletedLabel.gameObject);
		}


		return base.DoAnimateIn();
	}

	private void DestroyUnneededClueDisplay() {
		if (clueDisplay != clueDisplay4Clues) {
			Destroy(clueDisplay4Clues.gameObject);
		}

		if (clueDisplay != clueDisplay7Clues) {
			Destroy(clueDisplay7Clues.gameObject);
		}
	}

	private void OnPickupEvent(RunnerPickupEvent evt) {
		if (evt.PickupType == Pickup.Type.Clue) {
			CluesPickedUpThisRun++;
		}
	}

	/// <summary>
	/// Base OnEnable hides the children first; the meter is then set to the start total and the
	/// current objective's caption begins to fade in.
	/// </summary>
	protected override void OnEnable() {
		base.OnEnable();

		clueDisplay.ForceDisplayValue(CluesAndObjectivesTotalAtStart);
		if (ObjectivesAllowed) {
			LevelObjectiveMonitor.LevelObjectiveDescription objective = ObjectiveMonitor.CurrentObjectiveDescription;
			SetupObjectiveDisplay(objective, currentObjectiveTitle);
		}
	}

	/// <summary>
	/// Starts the fade without waiting for it, so callers carry on at once.
	/// </summary>
	private void SetupObjectiveDisplay(LevelObjectiveMonitor.LevelObjectiveDescription objective, StringItem caption) {
		StartCoroutine(DoSetupObjectiveDisplay(objective, caption));
	}

	/// <summary>
	/// Without an objective the label keeps its old text but is still faded in. The fade starts
	/// from the label's present alpha. After ShowCongratsMessage sets it to 0, it rises to 1 over
	/// 0.1 seconds; a label already at 1 stays there.
	/// </summary>
	private IEnumerator DoSetupObjectiveDisplay(LevelObjectiveMonitor.LevelObjectiveDescription objective, StringItem caption) {
		congratsObject.SetActive(false);

		if (objective != null) {
			Localization.LocalizedStringItem content = objective.assignment;
			content.SetParameter("value", new UnlocalizedStringItem(objective.TotalValue.ToString()));
			string combi = caption.Value.ToString() + "\n" + content.Value.ToString();
			UnlocalizedStringItem message = new UnlocalizedStringItem(combi);

			objectiveDescriptionLabel.text = message;
		}


		float fromAlpha = objectiveDescriptionLabel.alpha;
		Timer t = new Timer (0.1f,true);
		while (t) {
			objectiveDescriptionLabel.alpha = Mathf.Lerp(fromAlpha,1f,t.progress);
			yield return null;
		}
		objectiveDescriptionLabel.alpha = 1f;
	}

	/// <summary>
	/// Completed is checked twice on purpose. A finished objective first gets its own
	/// congratulation, then either the next objective or, when none is left, the all-done message.
	/// An unfinished one only gets the meter animation. The closing half-second wait runs in every
	/// case.
	/// </summary>
	protected override IEnumerator DoDisplay() {

		if(ObjectivesAllowed) {
			LevelObjectiveMonitor.LevelObjectiveDescription currentObjective = ObjectiveMonitor.CurrentObjectiveDescription;
			if (currentObjective != null) {
				yield return StartCoroutine(DisplayCurrentObjective(currentObjective));
				if(currentObjective.Completed && ObjectivesAllowed) {
					yield return StartCoroutine(ShowCongratsMessage(completedCurrentCongrats));
				}
				if(currentObjective.Completed) { // not else
					if( ObjectiveMonitor.NextObjectiveDescription != null) {
						yield return StartCoroutine(DisplayNextObjective(ObjectiveMonitor.NextObjectiveDescription));
					} else {
						yield return StartCoroutine(ShowCongratsMessage(completedAllCongrats));
					}

				} else {
					Debug.Log("Still working on CurrentObjective - nothing to do ATM");
				}
			}
		}
		yield return new WaitForSeconds(0.5f);
	}

	private IEnumerator DisplayCurrentObjective(LevelObjectiveMonitor.LevelObjectiveDescription objective) {
		if(ObjectivesAllowed) {
			SetupObjectiveDisplay(objective, currentObjectiveTitle);
		}

		// Waits for the meter while the objective caption fades in alongside it.
		yield return clueDisplay.AnimateFromTo(CluesAndObjectivesTotalAtStart, CluesAndObjectivesTotalAtPresent);
	}

	private IEnumerator DisplayNextObjective(LevelObjectiveMonitor.LevelObjectiveDescription objective) {
		SetupObjectiveDisplay(objective, nextObjectiveTitle);

		Timer t = new Timer (2f,true);
		while(t) {
			yield return null;
		}
	}

	/// <summary>
	/// Hides the description, shows the congrats object and waits for its animation. It then plays
	/// the boom sound, a frame later starts the boom animation without waiting for it, and holds
	/// for 1 second. The next DoSetupObjectiveDisplay deactivates the congrats object and fades the
	/// description back in.
	/// </summary>
	private IEnumerator ShowCongratsMessage(StringItem message) {
		objectiveDescriptionLabel.alpha = 0f;
		objectiveCompletedLabel.text = message;
		congratsObject.SetActive(true);
		UIAnimationPlayer anim = congratsObject.GetComponentInChildren<UIAnimationPlayer>();
		yield return anim.Play();
		AudioPlayer.Blast(clueCountBoom);
		yield return null;

		boomPlayer.Play();

		Timer t = new Timer (1f,true);
		while(t) {
			yield return null;
		}

	}

	/// <summary>
	/// Sets only the meter to the present total; the objective label and congrats object are left
	/// as they are.
	/// </summary>
	public override void SampleDisplayEnd() {
		base.SampleDisplayEnd();
		clueDisplay.ForceDisplayValue(CluesAndObjectivesTotalAtPresent);
	}
}
