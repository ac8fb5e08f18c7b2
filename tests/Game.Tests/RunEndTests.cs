/*
 * Drives whole runs of levels through the engine and checks how they end: an objective tracked and
 * saved, herbs gathered, a griever's sting killing the runner, a timer gaining time and running
 * out, and a timed level won. Each test starts from Game.Fresh and seeds save data where it needs
 * a given clue or objective state. It does this before calling Run, since the level reads that
 * data as it starts. Await subscribes to a global event and steps the engine until the event
 * fires, and it fails the test if the time limit passes first.
 */
using System.Linq;
using MazeMovement;
using MazeRunner;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RunEndTests
	{
		static Level Tutorial { get { return Resources.Load<Level>("Levels/tutorial"); } }

		/// Starts the run of a level as the game opens it.
		static void Run(Level level)
		{
			LevelSelection.SelectLevel(level);
			Engine.Start("Runner");
		}

		/// <summary>
		/// Subscribes before stepping, so an event raised on the very first frame is still caught.
		/// The handler keeps the latest event, and a timeout fails the assertion instead of
		/// returning null.
		/// </summary>
		static T Await<T>(float seconds) where T : class
		{
			T evt = null;
			GlobalEvents.Subscribe<T>(e => evt = e);
			Assert.True(Engine.RunUntil(() => evt != null, seconds));
			return evt;
		}

		[Fact]
		public void OnceTheCluesAreTakenARunTracksAnObjectiveAndItsCompletionIsSaved()
		{
			Game.Fresh();
			// Marks clue 3 of split 0 as already taken, so the tutorial has an objective to start.
			SaveState.LoadLevelData(SaveState.GetCurrentUserID(), Tutorial).Pickup<PickupClue>(0, 3);
			Run(Tutorial);
			var started = Await<ObjectiveStartedEvent>(1);
			var completed = Await<ObjectiveCompletedEvent>(30);
			// The objective that starts and the one that completes must be the same instance.
			Assert.Same(started.Objective, completed.Objective);
			Assert.True(Object.FindObjectOfType<LevelObjectiveMonitor>().CurrentObjectiveDescription.Completed);

			// Both save layers are flushed so that the restarted game reads the completion back
			// from storage and not from memory.
			SaveImplementation.Save();
			PlayerPrefs.Save();
			Game.Restart();
			Assert.True(SaveState.LoadLevelData(SaveState.GetCurrentUserID(), Tutorial).IsObjectiveCompleted(started.Objective.Identifier));
		}

		[Fact]
		public void TheHerbsOnTheWayBackAreGatheredAndMeetTheHerbObjective()
		{
			Game.Fresh();
			var level = AreaLibrary.GetAreas()[0].FirstLevel;
			var data = SaveState.LoadLevelData(SaveState.GetCurrentUserID(), level);
			// Clues 0, 1 and 2 of split 0 are taken and the herb objective is marked unfinished,
			// so it is the one the run starts with.
			for (int i = 0; i < 3; i++) data.Pickup<PickupClue>(0, i);
			data.SetObjectiveCompleted(typeof(GatherHerbsObjective).ToString(), false);
			Run(level);
			Assert.IsType<GatherHerbsObjective>(Await<ObjectiveStartedEvent>(1).Objective);
			Assert.IsType<GatherHerbsObjective>(Await<ObjectiveCompletedEvent>(30).Objective);
		}

		[Fact]
		public void ALevelOffersOnlyTheObjectivesItCanHoldAndAnUnfinishedOneFirst()
		{
			Game.Fresh();
			var chase = AreaLibrary.GetAreas()[1].FirstLevel;
			var creator = LevelObjectiveCreator.Create(chase);
			// With no clues taken on the chase level, no objective is offered at all.
			Assert.Null(creator.Random());

			var data = SaveState.LoadLevelData(SaveState.GetCurrentUserID(), chase);
			data.Pickup<PickupClue>(0, 0);
			data.Pickup<PickupClue>(1, 1);
			// Two clues open objectives, but a beat-time objective is never offered here, not even
			// when asked for by type, while the griever one is.
			Assert.IsNotType<BeatTimeObjective>(LevelObjectiveCreator.Create(chase).Random());
			Assert.Null(LevelObjectiveCreator.Create(chase, typeof(BeatTimeObjective)).Random());
			Assert.NotNull(LevelObjectiveCreator.Create(chase, typeof(SurviveGrieverObjective)).Random());

			// An unfinished objective comes ahead of any random choice.
			data.SetObjectiveCompleted(typeof(DoNotDieObjective).ToString(), false);
			Assert.IsType<DoNotDieObjective>(LevelObjectiveCreator.Create(chase).Random());
		}

		[Fact]
		public void AGrieverChaseStartsAtItsTriggerAndAStingInTheRunnersLaneKillsIt()
		{
			Game.Fresh();
			Run(AreaLibrary.GetAreas()[1].FirstLevel);
			var chase = Object.FindObjectOfType<GrieverChaseController>();
			Assert.True(Engine.RunUntil(() => chase.Griever != null, 30));
			var view = chase.Griever.PlayerView;
			// The chase gives the runner one life, and the sting takes it down to 0.
			Assert.Equal(1, (int)view.GrieverChaseLives);
			// The sting's clip has faded in fully by the time it kills.
			var animation = chase.Griever.GetComponent<Animation>();
			float sting = 0;
			// At the kill, the handler records the highest weight among the animation states named
			// Sting_, then returns null.
			chase.Griever.StingKill += lane => { sting = animation.Cast<AnimationState>().Where(s => s.name.StartsWith("Sting_")).Max(s => s.weight); return null; };
			var died = Await<RunnerDiedEvent>(20);
			Assert.Equal(1f, sting);
			Assert.Equal(RunnerDiedEvent.Reason.GRIEVER_HIT, died.reason);
			Assert.Equal("narrows_griever", died.hazardName);
			Assert.Equal(0, (int)view.GrieverChaseLives);
			// One more step lets the death remove the griever and the runner's maze view.
			Engine.Step();
			Assert.Null(Object.FindObjectOfType<GrieverController>());
			Assert.Null(Object.FindObjectOfType<MazeView>());
		}

		[Fact]
		public void ATimedRunGainsTimeFromAClockAndEndsWhenItRunsOut()
		{
			Game.Fresh();
			Run(AreaLibrary.GetAreas()[2].FirstLevel);
			Await<RunnerBeginEvent>(10);
			// Two steps after the begin event let the tracker start its timer before timerValid is
			// read.
			Engine.Step();
			Engine.Step();
			var tracker = Object.FindObjectOfType<TimedRunTracker>();
			Assert.True(tracker.timerValid);
			float duration = tracker.duration;
			GlobalEvents.Invoke(new RunnerPickupEvent(Pickup.Type.Clock));
			// A clock pickup adds one second, so a duration of 30 becomes 31.
			Assert.Equal(duration + 1, tracker.duration);
			// Setting the timer back by minus the time remaining leaves none, so the run dies with
			// TIMEOUT within a second.
			tracker.SetTimerBack(-tracker.remaining);
			Assert.Equal(RunnerDiedEvent.Reason.TIMEOUT, Await<RunnerDiedEvent>(1).reason);
		}

		[Fact]
		public void ATimedLevelRunAroundItsCrateAndUnderItsBatsIsWonWithTimeLeft()
		{
			Game.Fresh();
			Run(AreaLibrary.GetAreas()[2].FirstLevel);
			Await<RunnerBeginEvent>(10);
			var runner = Object.FindObjectOfType<MazeView>().transform;
			// Each tuple is a z the runner must pass, then a swipe of dx, dy: left past 10, right
			// past 22, down past 119.
			foreach (var (z, dx, dy) in new[] { (10f, -200f, 0f), (22f, 200f, 0f), (119f, 0f, -200f) })
			{
				Assert.True(Engine.RunUntil(() => runner.position.z > z, 20));
				RunnerTests.Touch(dx, dy);
			}
			Assert.Equal(RunnerEndEvent.RESULT.WIN, Await<RunnerEndEvent>(10).result);
			Assert.True(Object.FindObjectOfType<TimeBonus>().TimeRemaining > 0);
			// The clock stops at the win: no time runs out after it.
			bool died = false;
			GlobalEvents.Subscribe<RunnerDiedEvent>(e => died = true);
			Engine.RunUntil(() => died, 3);
			Assert.False(died);
		}
	}
}
