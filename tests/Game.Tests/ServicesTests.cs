using System;
using System.Collections.Generic;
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
		static Level Tutorial { get { return AreaLibrary.GetAreas()[0].FirstLevel; } }

		/// What the game logs while a test runs.
		readonly List<string> log = new List<string>();

		public ServicesTests()
		{
			Debug.logged += log.Add;
		}

		public void Dispose()
		{
			Debug.logged -= log.Add;
			Assert.DoesNotContain(log, line => line.StartsWith("Exception"));
		}

		static void Run(float seconds)
		{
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
			Assert.Equal(gems, WalletHelper.Wallet.GetCurrency("gem"));

			// Without a session the server answers no board; the failed set is not kept.
			var boards = UnityEngine.Object.FindObjectOfType<UILeaderboard>();
			var display = boards.transform.Cast<Transform>().Single(t => t.name == "Scores").GetComponent<UIBetterLeaderboard>();
			var loaded = new List<bool>();
			boards.LeaderboardLoaded += loaded.Add;
			boards.ShowLeaderboardByLevel(Tutorial);
			Run(1);
			var first = display.CurrentLeaderboard;
			boards.ShowLeaderboardByLevel(Tutorial);
			Run(1);
			Assert.Equal(new[] { false, false }, loaded);
			Assert.Equal(Sticky.GameServices.Leaderboard.Status.Error, display.CurrentLeaderboard.status);
			Assert.NotSame(first, display.CurrentLeaderboard);
		}

		[Fact]
		public void ARunsStartPickupsAndEndAreSentToAnalytics()
		{
			Game.Fresh();
			Engine.Start("Splash");
			Engine.Step();
			GA.Sent.Clear();
			LevelSelection.SelectLevel(Tutorial);
			Application.LoadLevel("Runner");
			RunnerEndEvent end = null;
			GlobalEvents.Subscribe<RunnerEndEvent>(e => end = e, true);
			Assert.True(Engine.RunUntil(() => end != null, 30));
			double coins = WalletHelper.GetCurrency(WalletHelper.CurrencyTypes.Coin);

			Func<string, double?> sent = id => GA.Sent.First(e => e.Id == id).Value;
			Assert.Null(sent("Gameplay:Start:area0:tutorial:Attempt_1"));
			Assert.Equal(20.0, sent("Monetization:Bankroll:area0:tutorial:"));
			Assert.True(coins > 0);
			Assert.Equal(coins, sent("Gameplay:Win:area0:tutorial:CoinsCollected"));
			Assert.Equal(coins, sent("Monetization:TotalCoinsCollected"));
		}

		[Fact]
		public void TheGladeRunsTheCrossPromotionAndTheMoreGamesButtonOpensThePublishersPage()
		{
			Glade(IS_GladeOverview.GladeStartLocation.None);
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
			Assert.Equal(new[] { "Current Session:", "<<Not logged in>>", "", "Facebook Session:", "<<Not logged in>>" }, GUILayout.labels);
			Program.Command("tap Login");
			Run(1);
			Assert.Contains("[FB] Login refused: sign-in is not available.", log);
			LevelSelection.SelectLevel(Tutorial);
			Application.LoadLevel("Runner");
			Run(3);
			var runner = UnityEngine.Object.FindObjectOfType<RunnerDebugGUI>();
			Assert.Equal(new[] { runner.GetComponent<MazeView>().currentSegment.ToString() }, GUILayout.labels);
		}
	}
}
