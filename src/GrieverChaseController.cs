/*
 * Runs a griever chase for the runner named by RunnerSpawnedEvent. Once that runner's dispatcher
 * exists, a begin event does three things: it starts the chase on the MazeView, plays the optional
 * intro and spawns a griever from Resources. ControlGriever then calls Attack at the chase data's
 * interval while grieverChaseActive holds. An end event clears that flag, waits for the griever's
 * retreat and the outro, then destroys the griever and stops the chase. A killing sting goes to
 * OnRunnerStung instead, and a revive stops the lose cutscene.
 */
using UnityEngine;
using System;
using System.Collections;
using MazeMovement;

/// <summary>
/// Controls the griever that will chase and attack the runner.
/// </summary>
public class GrieverChaseController:MonoBehaviour {
	#region Game Inspector Variables

	[SerializeField] private GenericCutscene introCutscene = null;
	[SerializeField] private GenericCutscene outroCutscene = null;
	[SerializeField] private GenericCutscene loseCutscene = null;

	#endregion
	#region Internal Variables

	private EventDispatcher runnerEvents;
	private MazeView runnerView;
	private CharacterStateProvider runnerState;
	private GrieverController griever;
	private bool grieverChaseActive;
	/// <summary>
	/// The hazard of the segment where the killing sting landed, as the runner runs on during it.
	/// </summary>
	private string stungHazard;

	#endregion


	// The griever spawned by this controller.
	public GrieverController Griever {
		get {
			return griever;
		}
	}

	protected void Awake() {
		GlobalEvents.Subscribe<RunnerSpawnedEvent>(OnPlayerSpawn);
		GlobalEvents.Subscribe<RunnerReviveEvent>(OnRunnerRevive);
	}

	protected void OnDestroy() {
		Debug.Log("Destroying Griever!");
		GlobalEvents.Unsubscribe<RunnerSpawnedEvent>(OnPlayerSpawn);
		GlobalEvents.Unsubscribe<RunnerReviveEvent>(OnRunnerRevive);

		if(runnerEvents != null) {
			runnerEvents.Unsubscribe<GrieverChaseBeginEvent>(OnGrieverChaseBegin);
			runnerEvents.Unsubscribe<GrieverChaseEndEvent>(OnGrieverChaseEnd);
		}
	}

	#region Event Handlers

	private void OnPlayerSpawn(RunnerSpawnedEvent evt) {
		runnerView = evt.runner.GetComponent<MazeView>();
		runnerState = evt.runner.GetComponent<CharacterStateProvider>();

		LocalEventSystem localEvents = evt.runner.GetComponent<LocalEventSystem>();
		// Chase events are heard only after this dispatcher callback fires. Until then,
		// runnerEvents stays null.
		localEvents.EventDispatcherCreated += dispatcher => {
			runnerEvents = dispatcher;
			dispatcher.Subscribe<GrieverChaseBeginEvent>(OnGrieverChaseBegin);
			dispatcher.Subscribe<GrieverChaseEndEvent>(OnGrieverChaseEnd);
		};
	}

	private void OnRunnerRevive(RunnerReviveEvent evt) {
		if(loseCutscene != null) {
			loseCutscene.Stop();
		}
	}

	private void OnGrieverChaseBegin(GrieverChaseBeginEvent beginEvent) {
		// A second begin event during a chase is ignored, so only one griever is spawned.
		if(grieverChaseActive) {
			return;
		}

		var chaseData = beginEvent.chaseData;
		runnerView.BeginGrieverChase(chaseData);
		grieverChaseActive = true;

		StartCoroutine(SpawnGriever());
	}

	private IEnumerator SpawnGriever() {
		if(introCutscene != null) {
			// Places the intro 5 units behind the runner, facing the runner's direction.
			introCutscene.transform.position = runnerView.data.position - (runnerView.data.forward * 5);
			introCutscene.transform.forward = runnerView.data.forward;
			introCutscene.Play();
			while(introCutscene.IsPlaying) {
				yield return null;
			}
		}

		var grieverPrefab = Resources.Load<GameObject>("Griever");
		var grieverObj = Instantiate(grieverPrefab) as GameObject;
		griever = grieverObj.GetComponent<GrieverController>();
		griever.Initialize(runnerView.CurrentGrieverChase, runnerView, runnerState, OnRunnerStung);
		// DoAttack dispatches StingKill before it calls OnRunnerStung, so stungHazard is already
		// set for RunnerDiedEvent. Returning null gives the dispatcher nothing to wait on.
		griever.StingKill += lane => { stungHazard = runnerView.currentSegment.runtimeHazardIdentifier; return null; };

		// The coroutine is started by name so that OnRunnerStung can stop it with
		// StopCoroutine(string).
		StartCoroutine("ControlGriever", runnerView.CurrentGrieverChase);
	}

	private IEnumerator ControlGriever(IGrieverChaseData chaseData) {
		yield return new WaitForSeconds(chaseData.GrieverAttackInterval);

		while(grieverChaseActive) {
			// Yielding on each attack keeps attacks from overlapping. The flag is checked only
			// between attacks, so an end event lets the current attack finish.
			yield return griever.Attack();

			yield return new WaitForSeconds(chaseData.GrieverAttackInterval);
		}
	}

	private void OnGrieverChaseEnd(GrieverChaseEndEvent endEvent) {
		StartCoroutine(GrieverEndCinematic());
	}

	#endregion

	private IEnumerator GrieverEndCinematic() {
		// Clearing the flag first makes ControlGriever exit at its next check.
		grieverChaseActive = false;

		yield return griever.Retreat();

		if(outroCutscene != null) {
			outroCutscene.Play();
			while(outroCutscene.IsPlaying) {
				yield return null;
			}
		}

		DestroyGriever();
		runnerView.StopGrieverChase();
	}

	private void OnRunnerStung() {
		grieverChaseActive = false;

		StopCoroutine("ControlGriever");
		DestroyGriever();

		// stungHazard is the value written by the StingKill handler during this same attack.
		GlobalEvents.Invoke(new RunnerDiedEvent(RunnerDiedEvent.Reason.GRIEVER_HIT, stungHazard));

		if(loseCutscene != null) {
			loseCutscene.transform.position = runnerView.data.position;
			loseCutscene.transform.forward = runnerView.data.forward;
			loseCutscene.Play();
		}
	}

	private void DestroyGriever() {
		if(griever != null) {
			Destroy(griever.gameObject);
		}
	}
}
