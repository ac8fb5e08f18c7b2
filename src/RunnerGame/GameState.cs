using UnityEngine;

namespace RunnerGame
{
	/// <summary>
	/// The run itself, from the start signal to its end: the pause button hands on to the "Pause"
	/// screen; a won run keeps its time as the level's best when it beats it and hands on to the "Win"
	/// screen; a dead runner is taken off the maze and the run hands on to the "TimeUp" screen when
	/// its time ran out, else to the "Died" screen.
	/// </summary>
	public class GameState : GUIInterfaceScreen
	{
		[SerializeField] private UIButton pauseButton;

		/// <summary>
		/// True from the start of the scene's run until the scene is left.
		/// </summary>
		public static bool IsPlaying { get; private set; }

		protected override void Activate()
		{
			base.Activate();
			IsPlaying = true;
			GlobalEvents.Subscribe<RunnerEndEvent>(OnRunnerEnd);
			GlobalEvents.Subscribe<RunnerDiedEvent>(OnRunnerDied);
			pauseButton.onClick += OnPause;
		}

		protected override void Deactivate()
		{
			base.Deactivate();
			GlobalEvents.Unsubscribe<RunnerEndEvent>(OnRunnerEnd);
			GlobalEvents.Unsubscribe<RunnerDiedEvent>(OnRunnerDied);
			pauseButton.onClick -= OnPause;
		}

		protected void OnDestroy()
		{
			IsPlaying = false;
		}

		private void OnPause()
		{
			SendEvent("Pause");
		}

		private void OnRunnerEnd(RunnerEndEvent evt)
		{
			if (evt.result == RunnerEndEvent.RESULT.WIN)
			{
				PersonalBestTime.Record(LevelSelection.currentLevel, Hierarchy.GetComponentWithTag<TimedRunTracker>("TimedRunTracker").remaining);
				SendEvent("Win");
			}
		}

		private void OnRunnerDied(RunnerDiedEvent evt)
		{
			Destroy(Hierarchy.GetComponentWithTag<CharacterSpawner>("CharacterSpawner").currentPlayer);
			SendEvent(evt.reason == RunnerDiedEvent.Reason.TIMEOUT ? "TimeUp" : "Died");
		}
	}
}
