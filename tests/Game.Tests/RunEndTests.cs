using System.Linq;
using MazeMovement;
using MazeRunner;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RunEndTests
	{
		static Level Tutorial { get { return AreaLibrary.GetAreas()[0].FirstLevel; } }

		/// Starts the run of a level as the game opens it.
		static void Run(Level level)
		{
			LevelSelection.SelectLevel(level);
			Engine.Start("Runner");
		}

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
			SaveState.LoadLevelData(SaveState.GetCurrentUserID(), Tutorial).Pickup<PickupClue>(0, 3);
			Run(Tutorial);
			var started = Await<ObjectiveStartedEvent>(1);
			var completed = Await<ObjectiveCompletedEvent>(30);
			Assert.Same(started.Objective, completed.Objective);
			Assert.True(Object.FindObjectOfType<LevelObjectiveMonitor>().CurrentObjectiveDescription.Completed);

			SaveImplementation.Save();
			PlayerPrefs.Save();
			Game.Restart();
			Assert.True(SaveState.LoadLevelData(SaveState.GetCurrentUserID(), Tutorial).IsObjectiveCompleted(started.Objective.Identifier));
		}

		[Fact]
		public void ALevelOffersOnlyTheObjectivesItCanHoldAndAnUnfinishedOneFirst()
		{
			Game.Fresh();
			var chase = AreaLibrary.GetAreas()[1].FirstLevel;
			var creator = LevelObjectiveCreator.Create(chase);
			Assert.Null(creator.Random());

			var data = SaveState.LoadLevelData(SaveState.GetCurrentUserID(), chase);
			data.Pickup<PickupClue>(0, 0);
			data.Pickup<PickupClue>(1, 1);
			Assert.IsNotType<BeatTimeObjective>(LevelObjectiveCreator.Create(chase).Random());
			Assert.Null(LevelObjectiveCreator.Create(chase, typeof(BeatTimeObjective)).Random());
			Assert.NotNull(LevelObjectiveCreator.Create(chase, typeof(SurviveGrieverObjective)).Random());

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
			Assert.Equal(1, (int)view.GrieverChaseLives);
			var died = Await<RunnerDiedEvent>(20);
			Assert.Equal(RunnerDiedEvent.Reason.GRIEVER_HIT, died.reason);
			Assert.Equal("narrows_griever", died.hazardName);
			Assert.Equal(0, (int)view.GrieverChaseLives);
			Engine.Step();
			Assert.Null(Object.FindObjectOfType<GrieverController>());
			Assert.Null(Object.FindObjectOfType<MazeView>());
		}

		[Fact]
		public void ATimedRunThatRunsOutOfTimeEndsAndAWonRunPaysItsTimeLeftInCoins()
		{
			Game.Fresh();
			Run(AreaLibrary.GetAreas()[2].FirstLevel);
			Await<RunnerBeginEvent>(10);
			Engine.Step();
			Engine.Step();
			var tracker = Object.FindObjectOfType<TimedRunTracker>();
			Assert.True(tracker.timerValid);
			float duration = tracker.duration;
			GlobalEvents.Invoke(new RunnerPickupEvent(Pickup.Type.Clock));
			Assert.Equal(duration + 1, tracker.duration);
			tracker.SetTimerBack(-tracker.remaining);
			Assert.Equal(RunnerDiedEvent.Reason.TIMEOUT, Await<RunnerDiedEvent>(1).reason);

			Game.Fresh();
			Run(Tutorial);
			Await<RunnerBeginEvent>(10);
			Engine.Step();
			Engine.Step();
			for (int i = 0; i < 5; i++) GlobalEvents.Invoke(new RunnerPickupEvent(Pickup.Type.Clock));
			Await<RunnerEndEvent>(30);
			var bonus = Object.FindObjectOfType<TimeBonus>();
			float coins = WalletHelper.GetCurrency(WalletHelper.CurrencyTypes.Coin);
			Assert.True(bonus.TimeRemaining > 0);
			Assert.Equal(Mathf.Round(bonus.TimeRemaining * 10), bonus.BonusProduct.Benefit.GetCurrency("coin"));
			bonus.ClaimBonus();
			Assert.Equal(coins + bonus.BonusProduct.Benefit.GetCurrency("coin"), WalletHelper.GetCurrency(WalletHelper.CurrencyTypes.Coin));
		}

		[Fact]
		public void APersonalBestIsTheMostTimeLeftAndOnlyABetterTimeReplacesIt()
		{
			Game.Fresh();
			Assert.Equal(PersonalBestTime.ResultState.FirstRun, PersonalBestTime.GetResultState(float.PositiveInfinity, 3));
			PersonalBestTime.Record(Tutorial, 10);
			PersonalBestTime.Record(Tutorial, 8);
			Assert.Equal(10, PersonalBestTime.GetPersonalBestForLevel(Tutorial));
			Assert.Equal(PersonalBestTime.ResultState.Regressed, PersonalBestTime.GetResultState(10, 8));
			Assert.Equal(PersonalBestTime.ResultState.Improved, PersonalBestTime.GetResultState(10, 12));
			PersonalBestTime.Record(Tutorial, 12);
			Assert.Equal(12, PersonalBestTime.GetPersonalBestForLevel(Tutorial));
			Assert.Equal(1, PersonalBestTime.GetTimesPersonalBestWasBeatenForLevel(Tutorial));
		}
	}
}
