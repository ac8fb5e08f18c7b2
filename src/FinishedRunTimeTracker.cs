/*
 * Records how long a winning run took: a new Timer starts from zero at each run start, and its
 * time is copied into Value only when the run ends in a win.
 */
using System;
using MazeRunner;

public class FinishedRunTimeTracker : Tracker<float>, IDisposable
{
	private Timer gameTime;
	public FinishedRunTimeTracker() {
		GlobalEvents.Subscribe<RunnerBeginEvent>( OnRunnerStart );
		GlobalEvents.Subscribe<RunnerEndEvent>( OnRunnerEnd );

	}

	public void Dispose() {
		GlobalEvents.Unsubscribe<RunnerBeginEvent>( OnRunnerStart );
		GlobalEvents.Unsubscribe<RunnerEndEvent>( OnRunnerEnd );
	}

	void OnRunnerStart(RunnerBeginEvent evt) {
		gameTime = new Timer(0);
		// Resetting here means a run that ends without a win leaves Value at 0.
		Value = 0;
	}
	
	void OnRunnerEnd(RunnerEndEvent evt) {
		if(evt.result == RunnerEndEvent.RESULT.WIN) {
			Value = gameTime.time;
		}
	}
}
