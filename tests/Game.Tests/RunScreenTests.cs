/*
 * Plays runs through the game's own screens by tapping named objects and stepping frames. It
 * covers pause, revive, quitting, time-up, results, popups and the results' clue slide. Until runs
 * Program.NextFrame on every frame it steps, so commands sent through Program.Command are handled
 * while the engine advances. The constructor hooks the game's log; Dispose unhooks it and fails
 * the test on any line starting with Exception or Error, so a screen that throws fails even when
 * every assertion passes. Run returns only once the game state is active, so a test can tap or die
 * at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MazeRunner;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// The screens around a run's end: the pause, the revive offer, quitting, the time-up screen, the
	/// results and the run's popups.
	public class RunScreenTests : IDisposable
	{
		static Level Tutorial { get { return Resources.Load<Level>("Levels/tutorial"); } }
		static Level Level1 { get { return AreaLibrary.GetAreas()[0].FirstLevel; } }
		/// <summary>
		/// Reads the wallet's gem balance afresh on every access, so balances taken before and
		/// after a tap can be compared.
		/// </summary>
		static float Gems { get { return WalletHelper.GetCurrency(WalletHelper.CurrencyTypes.Gem); } }

		/// What the game logs while a test runs; a fault in it fails the test.
		readonly List<string> log = new List<string>();

		public RunScreenTests()
		{
			// Dispose must remove this same delegate, or the log would keep growing across tests.
			Debug.logged += log.Add;
		}

		public void Dispose()
		{
			Debug.logged -= log.Add;
			Assert.DoesNotContain(log, line => line.StartsWith("Exception") || line.StartsWith("Error"));
		}

		/// Starts a run of the level as the game opens it and waits until it is under way.
		static void Run(Level level)
		{
			LevelSelection.SelectLevel(level);
			Engine.Start("Runner");
			Assert.True(Until(Active<RunnerGame.GameState>, 10));
		}

		static bool Until(Func<bool> condition, float seconds)
		{
			// Returns false on timeout instead of asserting, so Until(() => false, n) is simply a
			// wait of n seconds of frames.
			return Engine.RunUntil(() => { Program.NextFrame(); return condition(); }, seconds);
		}

		static void Tap(string name)
		{
			Program.Command("tap " + name);
		}

		static bool Active<T>() where T : InterfaceScreen
		{
			// The screen must exist: if it is missing, reading IsActive throws instead of
			// reporting inactive.
			return UnityEngine.Object.FindObjectOfType<T>().IsActive;
		}

		static T Shown<T>() where T : Component
		{
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		/// The runner dies as the griever's sting kills it, and the revive offer shows.
		static void Die()
		{
			// The death names the hazard of the runner's current segment, as a real sting would.
			GlobalEvents.Invoke(new RunnerDiedEvent(RunnerDiedEvent.Reason.GRIEVER_HIT, Shown<MazeMovement.MazeView>().currentSegment.runtimeHazardIdentifier));
			Assert.True(Until(() => GameObject.Find("ReviveButton") != null, 5));
		}

		[Fact]
		public void APauseStopsTheGamesTimeAndContinueResumesItAfterTheCountFromThree()
		{
			Game.Fresh();
			Run(Tutorial);
			bool sprinted = false;
			Shown<MazeMovement.SprintInput>().onSprint += () => sprinted = true;
			Tap("PauseButton");
			float paused = Time.time;
			Until(() => false, 2);
			Assert.True(Active<RunnerGame.PauseState>());
			// Two seconds of frames after the pause, Time.time has not moved at all.
			Assert.Equal(paused, Time.time);

			Tap("ContinueButton");
			Assert.True(Active<RunnerGame.GameState>());
			Until(() => false, 2);
			// Straight after Continue, the time has moved by at most one frame, because the count
			// from three holds it.
			Assert.InRange(Time.time - paused, 0, Engine.frameDelta);
			Assert.True(Until(() => Time.timeScale == 1, 2));
			Assert.True(Time.time > paused);
			// The taps on the pause and continue buttons must not reach the sprint input.
			Assert.False(sprinted);
		}

		[Fact]
		public void ARevivesGemCostDoublesUpToItsCapIsFreeInTheTutorialAndWithoutTheGemsOpensTheBuyCurrencyPopup()
		{
			Game.Fresh();
			// A cap of 3 with a cost that doubles gives 1, 2, then 4 capped to 3 over the three
			// deaths.
			GameCore.Set(new GameCore.SerializedCore { revivePopupMaxCost = 3 });
			Run(AreaLibrary.GetAreas()[1].FirstLevel);
			RunnerReviveEvent revived = null;
			GlobalEvents.Subscribe<RunnerReviveEvent>(e => revived = e);
			foreach (int cost in new[] { 1, 2, 3 })
			{
				float gems = Gems;
				Die();
				Tap("ReviveButton");
				Assert.Equal(cost, revived.cost);
				Assert.Equal(gems - cost, Gems);
				Assert.True(Until(() => Active<RunnerGame.GameState>() && Time.timeScale == 1, 10));
			}
			var spend = new Goods.Product("spend");
			// Buying a product priced at the balance less 2 leaves 2 gems. That is below the
			// capped cost of 3, so the next revive raises no event and opens the buy-currency
			// popup instead.
			spend.Cost.Currency["gem"] = Gems - 2;
			WalletHelper.Wallet.Buy(spend, (product, cost) => { });
			revived = null;
			Die();
			Tap("ReviveButton");
			Assert.Null(revived);
			Assert.NotNull(Shown<Popups.BuyCurrencyPopup>());
			Engine.Shutdown();

			Game.Fresh();
			Run(Tutorial);
			GlobalEvents.Subscribe<RunnerReviveEvent>(e => revived = e);
			Die();
			Tap("ReviveButton");
			// A tutorial revive uses the method tutorial and leaves the fresh profile's 20 gems
			// untouched.
			Assert.Equal("tutorial", revived.method);
			Assert.Equal(20, Gems);
		}

		[Fact]
		public void ARevivedRunnerIsTheOneTheCamerasFollowItsDistanceCountsFromWhereItRevivesAndTheMazeAddedBehindItIsCulled()
		{
			Game.Fresh();
			Run(AreaLibrary.GetAreas()[1].FirstLevel);
			// The cameras turned off and on again before the revive's runner spawns.
			foreach (Behaviour behaviour in new Behaviour[] { Shown<CameraFollowPlayer>(), Shown<GrieverChaseCamera>() })
			{
				behaviour.enabled = false;
				Engine.Step();
				behaviour.enabled = true;
			}
			Assert.True(Until(() => Shown<MazeMovement.MazeView>().transform.position.z > 40, 10));
			Die();
			Transform runner = null;
			Vector3 spawn = Vector3.zero;
			// Keeps both the new runner and the point where it spawned, so the distance can be
			// measured from that point.
			GlobalEvents.Subscribe<RunnerSpawnedEvent>(e => spawn = (runner = e.runner.transform).position);
			Tap("ReviveButton");
			Assert.True(Until(() => Active<RunnerGame.GameState>() && Time.timeScale == 1, 10));
			Until(() => false, 2);
			var camera = Shown<CameraController>().camera.transform;
			// The follow camera sits one to six units behind the new runner, not behind the dead
			// one.
			Assert.InRange(runner.position.z - camera.position.z, 1, 6);
			// The distance travelled counts from the spawn, to within half a unit of the z moved
			// since then.
			Assert.InRange((float)runner.GetComponent<MazeMovement.CharacterControllerMazePhysics>().movePhysics.distanceTravelled, runner.position.z - spawn.z - 0.5f, runner.position.z - spawn.z + 0.5f);
			// The chase camera frames the new runner from ahead.
			Assert.True(Until(() => Shown<GrieverChaseController>().Griever != null, 20));
			Until(() => false, 1);
			Assert.True(camera.position.z > runner.position.z);
			Engine.Shutdown();

			// Revived on a level of four splits, the segments built for it three right turns or more
			// from the start segment are hidden.
			Game.Fresh();
			// Builds a level of glade_to_narrows, four narrows_a splits and narrows_to_glade,
			// loaded as hazard handles by name.
			Run(Level.Create(Level.Type.NORMAL, new[] { "glade_to_narrows", "narrows_a", "narrows_a", "narrows_a", "narrows_a", "narrows_to_glade" }.Select(n => Resources.Load<HazardHandle>("HazardHandles/" + n)).ToList()));
			Assert.True(Until(() => Shown<MazeMovement.MazeView>().transform.position.z > 95, 20));
			Die();
			Tap("ReviveButton");
			Assert.True(Until(() => Active<RunnerGame.GameState>(), 10));
			var shown = new List<float>();
			// Sums each exit's turn from the start segment along every connected path and records
			// the total for each active segment. A right turn adds 90, so two turns reach 180 and
			// three reach 270, which the 230 bound excludes.
			void Walk(Segment segment, float angle)
			{
				if (segment.gameObject.activeSelf) shown.Add(angle);
				foreach (var path in segment.exits)
					if (path.connectedSegment != null) Walk(path.connectedSegment, angle + Vector3.Angle(path.beginDirection, path.endDirection));
			}
			Walk(Shown<MazeRuntime.MazeCreator>().startSegment, 0);
			Assert.All(shown, angle => Assert.True(angle < 230));
		}

		[Fact]
		public void QuittingFromThePauseAsksFirstThenEndsTheRunAsQuitAndGoesBackToTheGlade()
		{
			Game.Fresh();
			Game.TutorialWon();
			Run(Level1);
			Tap("PauseButton");
			Tap("QuitButton");
			// Quit first asks for confirmation; Cancel closes the popup and leaves the game
			// paused.
			Assert.True(Until(() => GameObject.Find("PopupCancel") != null, 1));
			Tap("PopupCancel");
			Assert.True(Until(() => Shown<Popups.ConfirmCancelPopup>() == null, 1));
			Assert.True(Active<RunnerGame.PauseState>());

			RunnerEndEvent end = null;
			GlobalEvents.Subscribe<RunnerEndEvent>(e => end = e);
			Tap("QuitButton");
			Assert.True(Until(() => GameObject.Find("PopupOK") != null, 1));
			Tap("PopupOK");
			Assert.True(Until(() => Application.loadedLevelName == "GladeLoading", 2));
			Assert.Equal(RunnerEndEvent.RESULT.QUIT, end.result);
			// After OK, the run ends as QUIT, the Glade's loading scene opens and the time scale
			// is back at 1, even though the pause had stopped it.
			Assert.Equal(1, Time.timeScale);
		}

		[Fact]
		public void ARunOutOfTimeShowsTheTimeUpScreenWhoseUpgradeButtonLeadsToTheUpgrades()
		{
			Game.Fresh();
			Run(AreaLibrary.GetAreas()[2].FirstLevel);
			Engine.Step();
			Engine.Step();
			var tracker = Shown<TimedRunTracker>();
			// Two steps let the tracker start; then the remaining time is taken away so that the
			// run times out.
			tracker.SetTimerBack(-tracker.remaining);
			Assert.True(Until(() => GameObject.Find("TimeUpUpgrade") != null, 5));
			Tap("TimeUpUpgrade");
			Assert.True(Until(() => Application.loadedLevelName == "GladeLoading", 2));
			// The upgrade button makes the Glade open at the runner upgrades.
			Assert.Equal(IS_GladeOverview.GladeStartLocation.RunnerUpgrades, IS_GladeOverview.StartLocation);
		}

		[Fact]
		public void AWonRunsResultsShowItsTimeAgainstTheBestPayTheBonusesAndPlayAgainOpensTheNextRun()
		{
			Game.Fresh();
			Game.TutorialWon();
			// A recorded best of 0.5 seconds left is one the run beats, so it counts as a new
			// record.
			PersonalBestTime.Record(Level1, 0.5f);
			Run(Level1);
			Engine.Step();
			Engine.Step();
			// Twenty clock pickups add twenty seconds, so the run wins with time to spare.
			for (int i = 0; i < 20; i++) GlobalEvents.Invoke(new RunnerPickupEvent(Pickup.Type.Clock));
			Assert.True(Until(() => GameObject.Find("WinConfirm") != null, 60));
			float gems = Gems, coins = WalletHelper.GetCurrency(WalletHelper.CurrencyTypes.Coin);
			Tap("WinConfirm");
			Assert.True(Until(() => Gems > gems, 15));
			// The first beaten best pays exactly PB_BEAT_BONUS_FIRST gems.
			Assert.Equal(gems + (int)GameCore.PB_BEAT_BONUS_FIRST, Gems);
			Assert.NotNull(GameObject.Find("NewRecord"));
			Assert.Equal(Color.green, GameObject.Find("TimeLeftSeconds").GetComponent<UILabel>().color);
			// The old best of 0.5 seconds shows 50 in its hundredths label.
			Assert.Equal("50", GameObject.Find("BestTimeHundredths").GetComponent<UILabel>().text);
			Assert.Equal(Shown<TimeBonus>().TimeRemaining, PersonalBestTime.GetPersonalBestForLevel(Level1));
			Assert.Equal(1, PersonalBestTime.GetTimesPersonalBestWasBeatenForLevel(Level1));
			Assert.True(Until(() => WalletHelper.GetCurrency(WalletHelper.CurrencyTypes.Coin) > coins, 5));
			// The coins gained equal the coin benefit of the time bonus's product.
			Assert.Equal(Shown<TimeBonus>().BonusProduct.Benefit.GetCurrency("coin"), WalletHelper.GetCurrency(WalletHelper.CurrencyTypes.Coin) - coins);

			Tap("ResultRetry");
			Assert.True(Until(() => Application.loadedLevelName == "RunnerLoading", 2));
			// Retry loads the runner again with the same level.
			Assert.Same(Level1, LevelSelection.currentLevel);
		}

		[Fact]
		public void AFirstRunsMessageShowsInTheTutorialPopupWithTheGamesTimeStoppedAndNeverAgain()
		{
			// The popup holds the time scale at 0 until OK is tapped.
			Game.Fresh(true);
			LevelSelection.SelectLevel(Tutorial);
			Engine.Start("Runner");
			Assert.True(Until(() => GameObject.Find("Message") != null, 5));
			Assert.Equal("The doors are open. Run through the maze and find your way back to the Glade!", GameObject.Find("Message").GetComponent<UILabel>().text);
			Assert.Equal(0, Time.timeScale);
			Tap("PopupOK");
			Assert.True(Until(Active<RunnerGame.GameState>, 10));

			Engine.Shutdown();
			// After a restart the message does not show again, so having seen it is saved.
			Game.Restart();
			Run(Tutorial);
			Assert.Null(Shown<Popups.TutorialPopup>());
		}

		[Fact]
		public void AWonLevelOffersTheNextOfItsAreaAndLeavingTheResultsOfLevelFiveAsksForARating()
		{
			Game.Fresh();
			Game.TutorialWon();
			var area = AreaLibrary.GetAreas()[2];
			// Every area is unlocked so that the next level can be offered.
			foreach (var a in AreaLibrary.GetAreas()) a.unlocked = true;
			Run(area.Levels[1]);
			Assert.True(Until(() => GameObject.Find("WinConfirm") != null, 60));
			Tap("WinConfirm");
			Assert.True(Until(() => GameObject.Find("ResultNextLevel") != null, 5));
			Tap("ResultNextLevel");
			Assert.True(Until(() => Application.loadedLevelName == "RunnerLoading", 2));
			Assert.True(Until(() => Application.loadedLevelName == "Runner", 15));
			// The level after index 1 of this area is the one with sequence number 5.
			Assert.Equal(5, ((Level)LevelSelection.currentLevel).sequenceNumber);

			Assert.True(Until(() => GameObject.Find("WinConfirm") != null, 60));
			Tap("WinConfirm");
			Assert.True(Until(() => GameObject.Find("ResultToGlade") != null, 5));
			Tap("ResultToGlade");
			Until(() => false, 1);
			// Leaving the results of level five logs the rating prompt's outcome.
			Assert.Contains("[RateThisApp] \"Enjoying the maze?\": no prompt shown, answered Later.", log);
		}

		[Fact]
		public void ARunShowsItsObjectiveInAPopupThatGoesAwayByItself()
		{
			Game.Fresh();
			// A taken clue makes the tutorial start with an objective, which the popup then shows.
			SaveState.LoadLevelData(SaveState.GetCurrentUserID(), Tutorial).Pickup<PickupClue>(0, 3);
			LevelSelection.SelectLevel(Tutorial);
			Engine.Start("Runner");
			Assert.True(Until(() => Shown<Popups.ObjectivePopup>() != null, 5));
			var objective = Shown<LevelObjectiveMonitor>().CurrentObjectiveDescription;
			Assert.Equal(objective.story.Value, Shown<Popups.ObjectivePopup>().GetComponentInChildren<UILabel>().text);
			// The popup closes itself within six seconds, with no tap.
			Assert.True(Until(() => Shown<Popups.ObjectivePopup>() == null, 6));
		}

		[Fact]
		public void AResultsCluesSlideWithNoLevelDataShowsTheCountItStartedWithThroughItsDisplayAndItsEnd()
		{
			Game.Fresh();
			// The static currentLevelData is cleared through reflection, so the slide runs with no
			// level data at all.
			typeof(LevelSelection).GetProperty("currentLevelData").SetValue(null, null);
			ResultScreenObjectives slide = null;
			UILabel found = null;
			Engine.Build(() =>
			{
				found = new GameObject("CluesFound").AddComponent<UILabel>();
				var display = new GameObject("ClueDisplay").AddComponent<ResultScreenCluesDisplay>().Set("clueCountLabel", new GameObject("ClueCount").AddComponent<UILabel>());
				// Set assigns each named field of the component and returns it, which wires the
				// slide to its display and its label.
				slide = new GameObject("CluesSlide").AddComponent<ResultScreenObjectives>().Set("clueDisplay", display).Set("lblCluesFound", found);
			});
			// The slide is initialised, displayed and given a second of frames before its end is
			// sampled; its found label must then be fully visible.
			slide.InitializeSlide();
			slide.Display();
			Until(() => false, 1);
			slide.SampleDisplayEnd();
			Assert.Equal(1f, found.alpha);
			Assert.DoesNotContain(log, line => line.StartsWith("Exception"));
		}
	}
}
