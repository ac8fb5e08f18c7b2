using System.Linq;
using MazeMovement;
using MazeRunner;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RunEndTests
	{
		/// Starts the run of a level as the game opens it.
		static void Run(Level level)
		{
			Game.Fresh();
			LevelSelection.SelectLevel(level);
			Engine.Start("Runner");
		}

		[Fact]
		public void AGrieverChaseStartsAtItsTriggerAndAStingInTheRunnersLaneKillsIt()
		{
			Run(AreaLibrary.GetAreas()[1].FirstLevel);
			RunnerDiedEvent died = null;
			GlobalEvents.Subscribe<RunnerDiedEvent>(e => died = e);
			var chase = Object.FindObjectOfType<GrieverChaseController>();
			Assert.True(Engine.RunUntil(() => chase.Griever != null, 30));
			string last = "";
			Assert.True(Engine.RunUntil(() => { var g = chase.Griever; string now = g == null ? "none" : g.Mode + " " + g.IndicatorLane + " lives " + g.PlayerView.GrieverChaseLives; if (now != last) System.Console.WriteLine(Time.time + " " + now); last = now; return died != null; }, 20));
			Assert.Equal(RunnerDiedEvent.Reason.GRIEVER_HIT, died.reason);
		}
	}
}
