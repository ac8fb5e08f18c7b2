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
		public static void Fresh()
		{
			PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "game-tests-" + Path.GetRandomFileName(), "PlayerPrefs.json");
			Restart();
		}

		/// The game's static caches of what it loaded, empty when the program starts.
		static readonly (Type type, string field)[] caches =
		{
			(typeof(SaveImplementation), "hash"), (typeof(MazeRunner.AreaLibrary), "_instance"), (typeof(CoinLibrary), "_instance"),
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
			Player.Scenes.Install();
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
