/*
 * Drives the hub scene, Glade, as a player would. Each test first shapes a save with Game.Fresh
 * and similar helpers, then opens the scene through Start and sends tap, swipe and type lines
 * through Type. It then checks which InterfaceScreen is active, what the labels show and what the
 * wallet and save hold. Start and Type both run frames afterwards, so the game has reacted before
 * any assertion, and Game.Restart between steps checks that a change lasts. A test also fails if
 * the game logs a line that begins with Exception or Error while it runs.
 */
using System;
using System.Collections.Generic;
using MazeRunner;
using Player;
using Popups;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GladeTests : IDisposable
	{
		/// <summary>
		/// Read once, when the class is first used, and shared by every test to read and write this
		/// user's save records.
		/// </summary>
		static readonly string user = SaveState.GetCurrentUserID();

		/// What the game logs while a test runs; a fault in it fails the test.
		readonly List<string> log = new List<string>();

		public GladeTests()
		{
			// xUnit makes a new instance for each test, so each test collects only its own log
			// lines; Dispose removes the handler again.
			Debug.logged += log.Add;
		}

		public void Dispose()
		{
			Debug.logged -= log.Add;
			// Checked after the test body has finished, so a fault logged in any frame fails the
			// test even when all its assertions passed.
			Assert.DoesNotContain(log, line => line.StartsWith("Exception") || line.StartsWith("Error"));
		}

		/// The Glade started on the save as it stands, after the game's start-up.
		static void Start(IS_GladeOverview.GladeStartLocation at = IS_GladeOverview.GladeStartLocation.None, bool afterRun = false)
		{
			Game.Restart();
			// The static start options are set after Game.Restart and before Engine.Start, so they
			// are in place when the scene starts.
			IS_GladeOverview.StartLocation = at;
			IS_GladeOverview.ReturnToGladeAfterRun = afterRun;
			Engine.Start("Glade");
			// Two seconds of frames let the scene's start-up finish before the caller asserts
			// anything.
			Run(2);
		}

		static void Run(float seconds)
		{
			// The predicate always returns false, so this always runs the full time and calls
			// Program.NextFrame on every frame.
			Engine.RunUntil(() => { Program.NextFrame(); return false; }, seconds);
		}

		/// A typed line, as the player takes it, and the frames after it.
		static void Type(string line, float seconds = 2)
		{
			Program.Command(line);
			Run(seconds);
		}

		static bool Active<T>() where T : InterfaceScreen
		{
			// If no screen of that type is in the scene, this throws instead of returning false.
			return UnityEngine.Object.FindObjectOfType<T>().IsActive;
		}

		static string Shown(string label)
		{
			// Throws if the label is missing; tests that expect something to be absent call
			// GameObject.Find directly and assert null.
			return GameObject.Find(label).GetComponent<UILabel>().text;
		}

		static float Coins { get { return WalletHelper.Wallet.GetCurrency("coin"); } }

		[Fact]
		public void TheHubOpensWhereTheGameLeftItAndLocationButtonsMoveBetweenScreens()
		{
			Game.Fresh();
			Start(IS_GladeOverview.GladeStartLocation.MapRoomDirect);
			Assert.True(Active<IS_MapRoomLocation>());
			// Three seconds are given here, more than Type's default two.
			Type("tap MapBack", 3);
			Assert.True(Active<IS_GladeOverview>());
			Type("tap TheBoxButton");
			Assert.True(Active<IS_TheBoxLocation>());

			// After a run the map room is not where the hub opens; a gift of a row that goes on is.
			Start(IS_GladeOverview.GladeStartLocation.MapRoom, true);
			Assert.True(Active<IS_GladeOverview>());
			// The entrance runs the first level, the tutorial being no level of an area.
			Type("tap EntranceButton");
			Assert.Equal(AreaLibrary.GetAreas()[0].FirstLevel, LevelSelection.currentLevel);
			// The third argument lies GameCore.MINUTES_PER_DAILY minutes, counted in seconds,
			// before PingServer.now; with 1440 minutes, for example, it is now minus 86400.
			SaveState.SavePlayerTime(user, new SaveState.DailyProgress(PingServer.now, 1, PingServer.now - GameCore.MINUTES_PER_DAILY * 60));
			// Saved before Start, because Start's Game.Restart begins again from the save.
			SaveImplementation.Save();
			Start();
			Assert.True(Active<IS_TheBoxLocation>());
		}

		[Fact]
		public void MarkersShowTheAreasAndATapSelectsAnOpenAreaButNotALockedOne()
		{
			Game.Fresh();
			Game.TutorialWon();
			Start();
			Type("tap MapRoomButton", 3);
			Assert.Equal("The Glade", Shown("AreaName"));
			// The area the player is in is marked CURRENT, and the next area, not yet unlocked, is
			// UNAVAILABLE.
			Assert.Equal(AreaMapMarker.State.CURRENT, GameObject.Find("MapArea0").GetComponentInChildren<AreaMapMarker>().MarkerState);
			Assert.Equal(AreaMapMarker.State.UNAVAILABLE, GameObject.Find("MapArea1").GetComponentInChildren<AreaMapMarker>().MarkerState);
			// A tap on the locked area leaves the map room open, where a tap on an open area goes
			// on to mission selection.
			Type("tap MapArea1");
			Assert.True(Active<IS_MapRoomLocation>());
			Type("tap MapArea0");
			Assert.True(Active<IS_MissionSelection>());
			Assert.Equal(AreaLibrary.GetAreas()[0], LevelSelection.CurrentlySelectedArea);
		}

		[Fact]
		public void AnAreaOpensOnTheMapOnceItsCluesAreFoundOrForGemsAndStaysOpen()
		{
			Game.Fresh();
			Game.TutorialWon();
			var clues = new Goods.Product("run");
			// Seven clues are given as an achievement in a gifted product, not bought with
			// currency.
			clues.Benefit.Achievements["clue"] = 7f;
			WalletHelper.Wallet.Gift(clues);
			Start();
			Type("tap MapRoomButton", 3);
			Assert.Equal("New area unlocked!", Shown("UnlockText"));
			// The unlocked flag is checked after a restart, so it must come from the save.
			Game.Restart();
			Assert.True(AreaLibrary.GetAreas()[1].unlocked);

			// With a clue of the four, three are paid in gems; the map room opens the area.
			Game.Fresh();
			Game.TutorialWon();
			WalletHelper.AddCurrency(WalletHelper.CurrencyTypes.Gem, "test", 160);
			SaveImplementation.Save();
			Start(IS_GladeOverview.GladeStartLocation.MissionSelect);
			Type("tap UnlockArea");
			Assert.Equal("Unlock The Narrows now for 75 gems?", Shown("Message"));
			Type("tap PopupOK", 4);
			// The save starts with 20 gems (see the daily gift test) and 160 are added, making
			// 180; paying 75 leaves 105, which is 25 gems for each of the three clues that are
			// missing.
			Assert.Equal(105f, WalletHelper.Wallet.GetCurrency("gem"));
			Assert.True(Active<IS_MapRoomLocation>());
			Game.Restart();
			Assert.True(AreaLibrary.GetAreas()[1].unlocked);
		}

		[Fact]
		public void TilesShowWhichLevelsAreOpenSwipesChangeAreaAndRunStartsTheSelectedLevel()
		{
			Game.Fresh();
			Game.TutorialWon();
			AreaLibrary.GetAreas()[1].unlocked = true;
			Start(IS_GladeOverview.GladeStartLocation.MissionSelect);
			// Mission selection opens on the newest unlocked area.
			Assert.Equal("The Narrows", Shown("AreaTitle"));
			Assert.Equal("CLUES FOUND: 1", Shown("TotalClues"));
			// A swipe from x 300 to x 900 goes back one area, and the reverse swipe at 339 goes
			// forward one.
			Type("swipe 300 300 900 300");
			Assert.Equal("The Glade", Shown("AreaTitle"));
			// The tutorial is no level of an area, so no tile offers it.
			Assert.Null(GameObject.Find("tile_000"));
			Type("swipe 900 300 300 300");
			Assert.Equal("The Narrows", Shown("AreaTitle"));
			Type("swipe 300 300 900 300");
			// tile_001 is the first level of the first area, as the assertion at 345 shows.
			Type("tap tile_001");
			Type("tap Run");
			Assert.Equal("RunnerLoading", Application.loadedLevelName);
			Assert.Equal(AreaLibrary.GetAreas()[0].FirstLevel, LevelSelection.currentLevel);

			// Without the level before it won, a level stays locked.
			Game.Fresh();
			Game.TutorialWon();
			AreaLibrary.GetAreas()[2].unlocked = true;
			Start(IS_GladeOverview.GladeStartLocation.MissionSelect);
			// tile_004 is locked, so the tap leaves the selection on the area's first level, and
			// Run starts that level.
			Type("tap tile_004");
			Type("tap Run");
			Assert.Equal(AreaLibrary.GetAreas()[2].FirstLevel, LevelSelection.currentLevel);
		}

		[Fact]
		public void AnOwnedRunnerBecomesCurrentAndARenameIsFiltered()
		{
			Game.Fresh();
			Game.TutorialWon();
			Start();
			Type("tap RunnersButton", 3);
			Type("tap NextRunner");
			Assert.Equal("Rowan", Shown("RunnerName"));
			// Rowan is not owned yet, so no run button is offered for him.
			Assert.Null(GameObject.Find("RunnerRun"));
			Type("tap PreviousRunner");
			// With no keyboard open, typed text goes nowhere.
			Type("type hello");
			Type("tap RenameRunner");
			Type("type Crap runner, no scrap");
			// Only the whole word is masked, letter for letter: "Crap" becomes four asterisks,
			// while "scrap", which contains it, stays as it is.
			Assert.Equal("**** runner, no scrap", Shown("RunnerName"));

			var pack = new Goods.Product("pack");
			pack.Benefit.Achievements["char_runner_1"] = 1f;
			WalletHelper.Wallet.Gift(pack);
			// Once the gift has made Rowan owned, moving to him shows the run button; the check at
			// 380 shows that this also made him the current runner in the save.
			Type("tap NextRunner");
			Assert.NotNull(GameObject.Find("RunnerRun"));
			Game.Restart();
			Assert.Equal("char_runner_1", SaveState.LoadPlayerData(user).CurrentCharacter.name);
			// The rename was made on the first character and is still there after the restart.
			Assert.Equal("**** runner, no scrap", (string)((MazeRunnerCharacterAsset)CharacterAssetAPI.GetCharacters()[0]).Name);
		}

		[Fact]
		public void TheDaysGiftIsClaimedOnceIntoTheWalletAndNoVideoIsAvailable()
		{
			Game.Fresh();
			Game.TutorialWon();
			Start();
			Type("tap TheBoxButton");
			Assert.Equal("A gift is waiting!", Shown("DailyGiftLabel"));
			Type("tap DailyGift", 5);
			Assert.Equal(600, Coins);
			Type("tap DailyBack");
			Assert.Equal("Daily gifts", Shown("DailyGiftLabel"));
			// A second tap on the same day pays nothing: the balance stays at 600.
			Type("tap DailyGift", 5);
			Assert.Equal(600, Coins);
			Type("tap WatchVideo");
			Assert.Equal("No video is available right now.", Shown("Message"));
			Type("tap PopupOK");
			Assert.Null(GameObject.Find("Message"));
			// The gem balance stays at the 20 the save started with, so the missing video granted
			// nothing.
			Assert.Equal(20, WalletHelper.Wallet.GetCurrency("gem"));
			Game.Restart();
			// The claim moved the daily progress to 1, and this is read back from the save after a
			// restart.
			Assert.Equal(1, SaveState.LoadPlayerTime(user).progress);
			Assert.Equal(600, Coins);

			// On the row's last day, the grand prize's day, the totals of the whole row show.
			SaveState.SavePlayerTime(user, new SaveState.DailyProgress(PingServer.now, 6, PingServer.now - GameCore.MINUTES_PER_DAILY * 60));
			SaveImplementation.Save();
			Start();
			Type("tap DailyGift", 1);
			// The totals for the whole row, 8750 coins and 40 gems, show on the grand prize's day.
			Assert.Equal("8750", Shown("GrandPrizeTotalCoins"));
			Assert.Equal("40", Shown("GrandPrizeTotalGems"));
		}

		[Fact]
		public void AnUpgradeIsBoughtWithCoinsAndSavedAndTheNextWaitsForMoreCoins()
		{
			Game.Fresh();
			// Worked: 600 coins less the first upgrade's price of 500 leaves the 100 asserted at
			// 425.
			Game.TutorialWon(600);
			Start();
			Type("tap RunnerUpgradesButton");
			Assert.Equal("500", Shown("UpgradePrice"));
			Type("tap BuyUpgrade");
			Assert.Equal(100, Coins);
			Assert.Equal("Speed up, level 2", Shown("UpgradeName"));
			Type("tap BuyUpgrade");
			// The second level costs more than 100, so this buy is refused and the balance is
			// unchanged.
			Assert.Equal(100, Coins);
			// Coins come in elsewhere; the shop shown again sells the next.
			WalletHelper.AddCurrency(WalletHelper.CurrencyTypes.Coin, "test", 1500);
			Type("tap UpgradesBack");
			Type("tap RunnerUpgradesButton");
			Type("tap BuyUpgrade");
			// 100 plus 1500 is 1600, and buying the second level leaves 100, so it costs 1500.
			Assert.Equal(100, Coins);
			Game.Restart();
			Assert.Equal(100, Coins);
			// Two levels bought gives level_speedup 2, and it is read after a restart.
			Assert.Equal(2, WalletHelper.Wallet.GetAchievement("level_speedup"));
		}

		[Fact]
		public void GoodsForRealMoneyAreRefusedUnpaidAndGrantNothing()
		{
			Game.Fresh();
			Game.TutorialWon();
			Start(IS_GladeOverview.GladeStartLocation.MissionSelect);
			string cancelled = null;
			// Each popup request for buying currency gets a cancel handler that records its
			// subject, so the test can see which purchase was dropped.
			GlobalEvents.Subscribe<BuyCurrencyPopupRequest>(r => r.onCancel += p => cancelled = p.Subject);
			Type("tap UnlockArea");
			// The save holds 20 gems against a price of 75, so OK leads to the offer to get gems
			// rather than to an unlock.
			Type("tap PopupOK");
			Assert.Equal("Get gems to unlock the area", Shown("Message"));
			// The titles are compared in the order FindObjectsOfType returns the tiles.
			Assert.Equal(new[] { "BAG OF GOODIES", "GEM PACK", "COIN PACK" }, Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(GoodyTile)), t => ((GoodyTile)t).TitleLabel.text.Value));
			Type("tap BuyGoody");
			Assert.Contains("Ooops... can't buy!", log);
			// The balances are the 100 coins and 20 gems the save held before the refused
			// purchase, and no goodie bag was recorded.
			Assert.Equal(100, Coins);
			Assert.Equal(20, WalletHelper.Wallet.GetCurrency("gem"));
			Assert.False(WalletHelper.Wallet.HasAchievement("goodie_bag_bought"));
			Type("tap PopupCancel");
			Assert.Equal("buy_area_unlock", cancelled);
			Assert.False(AreaLibrary.GetAreas()[1].unlocked);
		}

		[Fact]
		public void SettingsPagesLeadToEachOtherAndKeepTheirOptions()
		{
			Game.Fresh();
			Start();
			Type("tap OptionsButton");
			Type("tap ToSettingsCredits");
			Assert.Equal("Made by the game's team.\n\n", Shown("Credits"));
			Type("tap SettingsCreditsBack");
			Type("tap ToSettingsNotifications");
			Type("tap NotifyGift");
			// The single NotifyGift toggle turns off both the available and the expired
			// notification options.
			Assert.False(Options.Manager.Get<Options.NotifyGiftAvailable>().Value || Options.Manager.Get<Options.NotifyGiftExpired>().Value);
			Type("tap SettingsNotificationsBack");
			Type("tap ToSettingsMisc");
			Type("tap Sound");
			Assert.Equal("Sound off", Shown("SoundMode"));
			Type("tap OptionsBack");
			Assert.True(Active<IS_GladeOverview>());

			// The sound stays off after a restart: the hub's music starts silent.
			Engine.Shutdown();
			Start();
			// Engine.Shutdown before Start makes this a full new start, so the silent volume comes
			// from the stored option.
			Assert.Equal(0f, GameObject.Find("glade_music").GetComponent<AudioPlayer>().volume);
		}

		[Fact]
		public void ARequestOpensItsPopupAndItsButtonsCallTheRequesterBack()
		{
			Game.Fresh();
			Start();
			bool? answer = null;
			// The callback records the answer and removes the popup itself; without Remove the
			// popup would stay on screen.
			GlobalEvents.Invoke(new ResetProgressPopupRequest(r => { answer = r.result; r.popup.Remove(); }));
			Run(1);
			Assert.Equal("Start again from the beginning?", Shown("Message"));
			Type("tap PopupCancel");
			// Cancel hands the callback a false result.
			Assert.False(answer.Value);
			Assert.Null(GameObject.Find("Message"));

			bool closed = false;
			// The third argument is called when the popup is closed, as the tap on OK below shows.
			GlobalEvents.Invoke(new ErrorPopupRequest(new UnlocalizedStringItem("The save could not be read."), null, () => closed = true));
			Run(1);
			Assert.Equal("Something went wrong", Shown("ErrorTitle"));
			Type("tap PopupOK");
			Assert.True(closed);
		}
	}
}
