using UnityEngine;

namespace RunnerGame
{
	/// <summary>
	/// The run itself, from the start signal to its end: a won run hands on to the "Win" screen.
	/// </summary>
	public class GameState : GUIInterfaceScreen
	{
		protected override void Activate()
		{
			base.Activate();
			GlobalEvents.Subscribe<RunnerEndEvent>(OnRunnerEnd);
		}

		protected override void Deactivate()
		{
			base.Deactivate();
			GlobalEvents.Unsubscribe<RunnerEndEvent>(OnRunnerEnd);
		}

		private void OnRunnerEnd(RunnerEndEvent evt)
		{
			if (evt.result == RunnerEndEvent.RESULT.WIN)
			{
				SendEvent("Win");
			}
		}
	}
}
