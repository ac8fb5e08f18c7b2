using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MazeMovement;

/// <summary>
/// Contains the event-dispatch logic of the griever chase sequence.
/// </summary>
public class GrieverController:MonoBehaviour {
	#region Constants

	/// <summary>
	/// The chance of targeting the runner's lane after a hit; each miss adds 0.4, so the second try
	/// after a miss reaches 0.9 and the next one is certain.
	/// </summary>
	private const float TARGET_PLAYER_CHANCE_STANDARD = 0.5f;
	private const float TARGET_PLAYER_CHANCE_INCREASE = 0.4f;

	#endregion

	#region Types

	public enum GrieverMode {
		HangBack,
		Attack,
		StungPlayer
	}

	#endregion
	#region Variables

	private IGrieverChaseData chaseData;
	private System.Action runnerStung;
	private float targetPlayerChance = TARGET_PLAYER_CHANCE_STANDARD;

	#endregion


	#region Properties

	/// <summary>
	/// Determines the type of movement/attack the griever is doing
	/// </summary>
	/// <value>The Griever's current state.</value>
	public GrieverMode Mode {
		get;
		private set;
	}

	/// <summary>
	/// If the griever is attacking, returns the mze lane it will attack
	/// </summary>
	/// <value>The attack lane.</value>
	public Lane? IndicatorLane {
		get;
		private set;
	}

	/// <summary>
	/// True if the griever is aware the player is no longer in the grieverchase, and can retreat
	/// </summary>
	/// <value><c>true</c> if retreating; otherwise, <c>false</c>.</value>
	public bool Retreating {
		get;
		private set;
	}

	/// <summary>
	/// Direct reference to the runner's mazeview.
	/// </summary>
	/// <value>The player view.</value>
	public MazeView PlayerView {
		get;
		private set;
	}

	/// <summary>
	/// Direct reference to the runner's state.
	/// </summary>
	/// <value>The state of the player.</value>
	public CharacterStateProvider PlayerState {
		get;
		private set;
	}

	/// <summary>
	/// Dispatched when the griever is switching between it's hangback and attack states.
	/// </summary>
	public event System.Func<GrieverMode, YieldInstruction> SwitchMode;

	/// <summary>
	/// Dispatched when the griever attacks a single mze lane. Not dispatched when stinging.
	/// </summary>
	public event System.Func<Lane, YieldInstruction> Strike;

	/// <summary>
	/// Dispatched when the griever begins a sting that could be a miss or an instakill.
	/// </summary>
	public event System.Func<Lane, YieldInstruction> StingBegin;

	/// <summary>
	/// Dispatched when the griever begins a sting and the runner is not in the marked lane. 
	/// </summary>
	public event System.Func<Lane, YieldInstruction> StingMiss;

	/// <summary>
	/// Dispatched when the griever begins a sting and the runner is in the marked lane. 
	/// </summary>
	public event System.Func<Lane, YieldInstruction> StingKill;

	#endregion

	public void Initialize(IGrieverChaseData chaseData, MazeView playerView, CharacterStateProvider playerState, System.Action runnerStung) {
		this.chaseData = chaseData;
		PlayerView = playerView;
		PlayerState = playerState;
		this.runnerStung = runnerStung;

		Mode = GrieverMode.HangBack;
	}

	/// <summary>
	/// Tells the griever to begin a set of attacks. It will end on it's own.
	/// </summary>
	public YieldInstruction Attack() {
		return StartCoroutine(DoAttack());
	}

	/// <summary>
	/// Clears the subscribers so that handlers on destroyed objects are not called.
	/// </summary>
	private void OnDestroy() {
		Debug.Log("Removing griever dude!");
		SwitchMode = null;
		Strike = null;
		StingBegin = null;
		StingMiss = null;
		StingKill = null;
	}

	#region Attack Sequence Methods

	private IEnumerator DoAttack() {
		// Overall group of attacks
		Mode = GrieverMode.Attack;
		yield return ExecuteEvent(SwitchMode, Mode);

		for(int i = 0;i < chaseData.GrieverStrikesPerAttack;i++) {
			Lane attackLane = GetAttackLane();
			IndicatorLane = attackLane;
			yield return new WaitForSeconds(RandomiseTime(chaseData.GrieverAttackIndicatorTime));

			// With more than one life left the attack is a normal strike; on the last life it
			// becomes a sting that can kill.
			if(PlayerView.GrieverChaseLives > 1) {
				// Normal attack.
				yield return ExecuteEvent(Strike, attackLane);
			}
			else {
				// Sting
				yield return ExecuteEvent(StingBegin, attackLane);
				IndicatorLane = null;

				Lane closestLane = GetClosestPlayerLane();
				// Compares with the lane worked out from the runner's position, not currentLane,
				// so a runner in the middle of a lane change is judged by where the runner
				// actually is.
				if(attackLane.id == closestLane.id) {
					Mode = GrieverMode.StungPlayer;
					// Snaps the runner into the stung lane so the kill animation lines up.
					PlayerView.currentLane = closestLane;
					PlayerView.transform.position = PlayerView.data.position + PlayerView.data.laneOffset;
					PlayerView.TakeGrieverLife();
					PlayerState.SignalSting();
					
					yield return ExecuteEvent(StingKill, attackLane);

					// Runner death condition
					runnerStung();
					// Mode stays StungPlayer and SwitchMode is never raised, so the griever
					// freezes in place until destroyed.
					yield break;
				}
				else {
					yield return ExecuteEvent(StingMiss, attackLane);
				}
			}

			if(Retreating) {
				break;
			}

			yield return new WaitForSeconds(RandomiseTime(chaseData.GrieverStrikeInterval));
		}

		Mode = GrieverMode.HangBack;
		yield return ExecuteEvent(SwitchMode, Mode);
	}

	private Lane GetAttackLane() {
		// The griever has a (50 + 40 for each miss)% chance to hit the player's current lane
		if(Random.value < targetPlayerChance) {
			targetPlayerChance = TARGET_PLAYER_CHANCE_STANDARD;
			return PlayerView.currentLane;
		}
		else {
			targetPlayerChance += TARGET_PLAYER_CHANCE_INCREASE;
			// On a miss, a runner in the middle lane is sent a random lane from the segment range,
			// which can still be the middle; a runner in a side lane is sent the middle lane.
			int lane = (PlayerView.currentLane.id == 0)? Random.Range(PlayerView.currentSegment.laneRange.min, PlayerView.currentSegment.laneRange.max + 1) : 0;
			return new Lane(lane, PlayerView.currentLane.laneSize);
		}
	}

	/// <summary>
	/// Returns the time with some variance to mix things up a bit.
	/// </summary>
	/// <param name="time">Time.</param>
	private float RandomiseTime(float time) {
		// Gives a spread of plus or minus 60%, so 0.5 becomes a value between 0.2 and 0.8.
		float variance = time * 0.6f;
		return Random.Range(time - variance, time + variance);
	}

	/// <summary>
	/// Gets the lane closest to the Runner, used to resolve griever strikes / stings.
	/// </summary>
	/// <returns>The closest player lane.</returns>
	private Lane GetClosestPlayerLane() {
		return Lane.CalculateNewLane(PlayerView.transform.position, PlayerView);
	}

	#endregion
	#region 'Infinite Running'

	// Resolves a strike on the given lane.
	public void OnStrike(string lane) {
		IndicatorLane = null;
		if(int.Parse(lane) == GetClosestPlayerLane().id) {
			PlayerState.SignalStumble();
			PlayerView.TakeGrieverLife();
		}

		// Does not call runnerStung(), has no chance of an instakill
	}

	public YieldInstruction Retreat() {
		return StartCoroutine(DoRetreat());
	}

	private IEnumerator DoRetreat() {
		Retreating = true;

		// Retreat ends only when the current attack returns the griever to HangBack.
		while(Mode != GrieverMode.HangBack) {
			yield return null;
		}
	}

	#endregion

	#region Event Dispatching

	/// <summary>
	/// Subscribers return a coroutine if they need some time executing, and null if not.
	/// </summary>
	private YieldInstruction ExecuteEvent<T>(System.Func<T,YieldInstruction> evt, T arg) {
		return StartCoroutine(DoExecuteEvent(evt, arg));
	}

	private IEnumerator DoExecuteEvent<T>(System.Func<T,YieldInstruction> evt, T arg) {
		List<YieldInstruction> runs = new List<YieldInstruction>();
		// Throws if nothing has subscribed, since evt is then null.
		var subs = evt.GetInvocationList();
		for(int i = 0;i < subs.Length;i++) {
			var sub = (System.Func<T,YieldInstruction>)subs[i];
			// Every subscriber starts before any is waited on, so their animations play side by
			// side.
			var functionRun = sub(arg);
			if(functionRun != null) {
				runs.Add(functionRun);
			}
		}

		foreach(var item in runs) {
			yield return item;
		}
	}

	#endregion
}
