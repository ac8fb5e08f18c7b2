// Starts the game afresh for a test: an empty engine, its own preferences file and the player's scenes.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	static class Game
	{
		/// A new profile; one whose screens' first-visit messages (the "message_" strings) were shown
		/// before, unless the test is of the first visits.
		public static void Fresh(bool firstVisits = false)
		{
			PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "game-tests-" + Path.GetRandomFileName(), "PlayerPrefs.json");
			Restart();
			if (firstVisits) return;
			foreach (string key in ((System.Collections.Hashtable)JSON.JsonDecode(File.ReadAllText(Path.Combine(Engine.resourcesFolder, "Localization", "runner.json")))).Keys)
				if (key.StartsWith("message_")) PlayerPrefs.SetInt("Message." + key, 1);
			PlayerPrefs.Save();
		}

		/// The game's static caches of what it loaded, empty when the program starts.
		static readonly (Type type, string field)[] caches =
		{
			(typeof(SaveImplementation), "hash"), (typeof(MazeRunner.AreaLibrary), "_instance"), (typeof(CoinLibrary), "_instance"),
			(typeof(LoadingScreenHints), "_hintList"),
		};

		/// Starts the program again on the same preferences file.
		public static void Restart()
		{
			Engine.Reset();
			LevelSelection.ResetAllData();
			SaveState.ResetAllData();
			MazeRunner.GameCore.Set(new MazeRunner.GameCore.SerializedCore());
			WalletHelper.ResetAllData();
			foreach (var (type, field) in caches) type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			// The time modifiers that the last run's screens held.
			((System.Collections.IDictionary)typeof(TimeManager).GetField("modifiers", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
			IS_GladeOverview.ResetAllData();
			IS_GladeOverview.ReturnToGladeAfterRun = false;
			typeof(IS_GladeNavigator).GetField("firstRun", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
			DailyGiftManager.NeedToShowFailure = false;
			UICamera.hoveredObject = null;
			Player.Scenes.Install();
		}

		/// A save where the tutorial is won: its level won with the clue found, and the run's coins
		/// and clue in the wallet.
		public static void TutorialWon(int coins = 100)
		{
			var tutorial = Resources.Load<MazeRunner.Level>("Levels/tutorial");
			var data = SaveState.LoadLevelData(SaveState.GetCurrentUserID(), tutorial);
			data.numberOfTries = data.numberOfWins = 1;
			data.Pickup<PickupClue>(0, 0);
			SaveState.SaveLevelData(SaveState.GetCurrentUserID(), data);
			var run = new Goods.Product("tutorial");
			run.Benefit.Currency["coin"] = (float)coins;
			run.Benefit.Currency["clue"] = 1f;
			run.Benefit.Achievements["clue"] = 1f;
			WalletHelper.Wallet.Gift(run);
		}

		/// Starts at the scene and runs until the game asks for another one.
		public static string RunScene(string scene, float maxSeconds)
		{
			Fresh();
			Engine.Start(scene);
			int index = Application.loadedLevel;
			Engine.RunUntil(() => Application.loadedLevel != index, maxSeconds);
			return Application.loadedLevelName;
		}
	}
}
