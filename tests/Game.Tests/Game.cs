// Starts the game afresh for a test: an empty engine, its own preferences file and the player's scenes.
using System.IO;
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
			Engine.Reset();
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
