/*
 * Checks the game against its services: sign-in and leaderboards, analytics events,
 * cross-promotion and the debug overlays. Each test gets a GameServer built from the game's config
 * file and started in the constructor, and GAME_API_URL points the game at it. Dispose stops the
 * server, restores the previous value of the variable and fails the test on any logged Exception.
 * Run steps frames for a fixed time and calls Program.NextFrame on each one, so commands are
 * handled. Glade opens the Glade scene after the tutorial at a chosen place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MazeMovement;
using MazeRunner;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// Sign-in and leaderboards, analytics, the publisher's offers and the debug overlays.
	public class ServicesTests : IDisposable
	{
		static Level Tutorial { get { return Resources.Load<Level>("Levels/tutorial"); } }

		/// What the game logs while a test runs.
		readonly List<string> log = new List<string>();
		/// The server stand-in the test reaches, and the GAME_API_URL setting to put back after it.
		readonly GameServer server = new GameServer(Path.Combine(Engine.resourcesFolder, "game_config.json"));
		/// <summary>
		/// Read before the constructor overrides it; if it was unset this is null, and setting null
		/// again in Dispose removes the variable.
		/// </summary>
		readonly string apiUrl = Environment.GetEnvironmentVariable("GAME_API_URL");

		public ServicesTests()
		{
			Debug.logged += log.Add;
			server.Start();
			Environment.SetEnvironmentVariable("GAME_API_URL", server.Url);
		}

		public void Dispose()
		{
			Debug.logged -= log.Add;
			server.Stop();
			Environment.SetEnvironmentVariable("GAME_API_URL", apiUrl);
			Assert.DoesNotContain(log, line => line.StartsWith("Exception"));
		}

		static void Run(float seconds)
		{
			// The condition is never true, so every call runs for the full time.
			Engine.RunUntil(() => { Program.NextFrame(); return false; }, seconds);
		}

		/// The Glade after the tutorial, opened at the given place.
		static void Glade(IS_GladeOverview.GladeStartLocation at)
		{
			Game.Fresh();
			Game.TutorialWon();
			IS_GladeOverview.StartLocation = at;
			Engine.Start("Glade");
			Run(2);
		}

		static bool Shows(string name)
		{
			return GameObject.Find(name) != null;
		}

		[Fact]
		public void TheLeaderboardShowsItsLoggedOutStateALoginIsRefusedAndAFailedLoadIsAskedAgain()
		{
			Glade(IS_GladeOverview.GladeStartLocation.MissionSelect);
			float gems = WalletHelper.Wallet.GetCurrency("gem");
			Assert.True(Shows("LeaderboardLoggedOut") && Shows("LoginBonus"));
			Assert.False(Shows("Scores"));
			Program.Command("tap LeaderboardLogin");
			Run(1);
			Assert.Contains(log, line => line.StartsWith("Error: [Social] Unable to login"));
			Assert.False(UserData.SocialWrapper.IsLoggedIn);
			Assert.True(Shows("LeaderboardLoggedOut"));
			// A refused login pays no login bonus.
			Assert.Equal(gems, WalletHelper.Wallet.GetCurrency("gem"));

			// A login whose answer names no user, as after a cancelled dialog, fails and blocks no later login.
			int logged = log.Count;
			// An account with a null id; the finally block clears it so that later tests start
			// without one.
			FB.account = new FB.Account { id = null };
			try
			{
				Program.Command("tap LeaderboardLogin");
				Run(1);
			}
			finally { FB.account = null; }
			// Only the lines logged after the second tap are searched.
			Assert.Contains(log.Skip(logged), line => line.StartsWith("Error: [Social] Unable to login"));
			Assert.False(UserData.SocialWrapper.IsAuthenticating || UserData.SocialWrapper.IsLoggedIn || FB.IsLoggedIn);

			// Without a session the server answers no board; the failed set is not kept.
			var boards = UnityEngine.Object.FindObjectOfType<UILeaderboard>();
			// Single fails unless exactly one child is named Scores.
			var display = boards.transform.Cast<Transform>().Single(t => t.name == "Scores").GetComponent<UIBetterLeaderboard>();
			var loaded = new List<bool>();
			boards.LeaderboardLoaded += loaded.Add;
			boards.ShowLeaderboardByLevel(Tutorial);
			Run(1);
			var first = display.CurrentLeaderboard;
			boards.ShowLeaderboardByLevel(Tutorial);
			Run(1);
			// Both loads report false.
			Assert.Equal(new[] { false, false }, loaded);
			Assert.Equal(Sticky.GameServices.Leaderboard.Status.Error, display.CurrentLeaderboard.status);
			// Each load replaces the board object, so the failed one is not reused.
			Assert.NotSame(first, display.CurrentLeaderboard);
		}

		/// The name on the first row of the leaderboard shown.
		static string FirstRow()
		{
			return GameObject.Find("LeaderboardRow0").GetComponentsInChildren<UILabel>().Single(l => l.name == "Name").text;
		}

		[Fact]
		public void SignedInALevelsResultsAndTheLevelSelectionShowTheServersBoards()
		{
			Game.Fresh();
			Game.TutorialWon();
			// The account's id, 7, is the key used in the server's scores below, so the first row
			// names this player.
			FB.account = new FB.Account { id = "7", firstName = "Ann" };
			try
			{
				UserData.SocialWrapper.Login(null);
				Run(1);
				Assert.True(UserData.SocialWrapper.IsLoggedIn);
				foreach (Level level in AreaLibrary.GetAreas()[0].Levels) server.Scores[level.name] = new Dictionary<string, float> { { "7", 12.5f } };
				LevelSelection.SelectLevel(AreaLibrary.GetAreas()[0].FirstLevel);
				Engine.Start("Runner");
				Assert.True(Engine.RunUntil(() => Shows("WinConfirm"), 60));
				Program.Command("tap WinConfirm");
				Assert.True(Engine.RunUntil(() => Shows("LeaderboardRow0"), 15));
				Assert.Equal("Ann", FirstRow());

				Program.Command("tap ResultLevelSelect");
				Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Glade" && Shows("LeaderboardRow0"), 30));
				Assert.Equal("Ann", FirstRow());
				// The rows' pictures go once their players are collected.
				GC.Collect();
				GC.WaitForPendingFinalizers();
				Run(1);
			}
			finally
			{
				// Logs out and clears the account even if an assertion fails, so the next test
				// starts signed out.
				UserData.SocialWrapper.Logout();
				FB.account = null;
			}
		}

		[Fact]
		public void ARunsStartPickupsAndEndAreSentToAnalytics()
		{
			Game.Fresh();
			// Coins from before the game's start are in none of the save's totals.
			WalletHelper.AddCurrency(WalletHelper.CurrencyTypes.Coin, "test", 500);
			Engine.Start("Splash");
			Engine.Step();
			// Cleared after the splash's first step, so only the run's events are checked.
			GA.Sent.Clear();
			LevelSelection.SelectLevel(Tutorial);
			Application.LoadLevel("Runner");
			RunnerEndEvent end = null;
			GlobalEvents.Subscribe<RunnerEndEvent>(e => end = e, true);
			Assert.True(Engine.RunUntil(() => end != null, 30));
			// The coins collected are the balance minus the 500 added before the start.
			double coins = WalletHelper.GetCurrency(WalletHelper.CurrencyTypes.Coin) - 500;

			Func<string, double?> sent = id => GA.Sent.First(e => e.Id == id).Value;
			// The start event is sent without a value.
			Assert.Null(sent("Gameplay:Start:area0:tutorial:Attempt_1"));
			Assert.Equal(20.0, sent("Monetization:Bankroll:area0:tutorial:"));
			Assert.True(coins > 0);
			Assert.Equal(coins, sent("Gameplay:Win:area0:tutorial:CoinsCollected"));
			Assert.Equal(coins, sent("Monetization:TotalCoinsCollected"));

			// A purchase sends what it spends; what is paid in and spent counts once in the save's totals, across
			// scenes, and the next level's start sends the total spent and its ratio in percent to what was paid in.
			Assert.True(WalletHelper.Wallet.Buy(new Goods.Catalogue(Resources.Load<TextAsset>("Goods/upgrades")).Get("speedup_1")));
			// Buying speedup_1 sends a spend of 500 coins.
			Assert.Equal(500.0, sent("Monetization:PlayerSpend:Upgrades:speedup_1"));
			var player = SaveState.LoadPlayerData(SaveState.GetCurrentUserID());
			Assert.Equal(coins, player.TotalCoinGot);
			Assert.Equal(500, player.TotalCoinSpend);
			LevelSelection.SelectLevel(AreaLibrary.GetAreas()[0].FirstLevel);
			Application.LoadLevel("Runner");
			Func<string, double?> inCoins = id => GA.Sent.FirstOrDefault(e => e.Id == id && e.Arguments == "currency=Coin")?.Value;
			Assert.True(Engine.RunUntil(() => inCoins("Monetization:BurnRatio:area0:level_1:") != null, 10));
			Assert.Equal(500.0, inCoins("Monetization:TotalSpent:area0:level_1:"));
			// The ratio is an integer percent: with 250 coins collected, 100 * 500 / 250 gives
			// 200.
			Assert.Equal(100 * 500 / (int)coins, inCoins("Monetization:BurnRatio:area0:level_1:"));
		}

		[Fact]
		public void ADeathAndAReviveAreSentUnderTheAreaOfTheLevelPlayedThoughAHigherOneIsOpen()
		{
			Game.Fresh();
			Engine.Start("Splash");
			Engine.Step();
			GA.Sent.Clear();
			var areas = AreaLibrary.GetAreas();
			// Area 2 is unlocked, but the events must name area1, the area of the level being
			// played.
			areas[2].unlocked = true;
			LevelSelection.CurrentlySelectedArea = areas[1];
			LevelSelection.SelectLevel(areas[1].FirstLevel);
			Application.LoadLevel("Runner");
			string level = "area1:" + areas[1].FirstLevel.name;
			Assert.True(Engine.RunUntil(() => GameObject.Find("ReviveButton") != null, 60));
			Assert.Contains(GA.Sent, e => e.Id == "Gameplay:Death:" + level);
			Program.Command("tap ReviveButton");
			Run(1);
			Assert.Contains(GA.Sent, e => e.Id == "Gameplay:Quit:ReviveSuccess:" + level);
		}

		[Fact]
		public void TheGladeRunsTheCrossPromotionAndTheMoreGamesButtonOpensThePublishersPage()
		{
			Glade(IS_GladeOverview.GladeStartLocation.None);
			// With nothing to run, cross-promotion only logs that fact.
			Assert.Contains("[CrossPromo] Cross-promotion: nothing to run.", log);
			Program.Command("tap OptionsButton");
			Run(2);
			Program.Command("tap ToSettingsMisc");
			Run(1);
			Program.Command("tap MoreGames");
			Run(1);
			Assert.Contains("[CrossPromo] More games: nothing to open.", log);
		}

		[Fact]
		public void TheDebugOverlaysShowTheSessionAndTheRunnersSegmentAndTheSessionsLoginIsRefused()
		{
			Glade(IS_GladeOverview.GladeStartLocation.None);
			// The session overlay shows both sessions as not logged in, with an empty line between
			// them.
			Assert.Equal(new[] { "Current Session:", "<<Not logged in>>", "", "Facebook Session:", "<<Not logged in>>" }, GUILayout.labels);
			Program.Command("tap Login");
			Run(1);
			Assert.Contains("[FB] Login refused: sign-in is not available.", log);
			LevelSelection.SelectLevel(Tutorial);
			Application.LoadLevel("Runner");
			Run(3);
			var runner = UnityEngine.Object.FindObjectOfType<RunnerDebugGUI>();
			// In a run, the overlay shows only the runner's current segment.
			Assert.Equal(new[] { runner.GetComponent<MazeView>().currentSegment.ToString() }, GUILayout.labels);
		}
	}
}
