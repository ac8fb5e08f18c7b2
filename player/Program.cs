// The start: does the engine's part and no more. It keeps the scene build order, builds each scene's
// objects as the engine would load them, runs frames with a fixed simulated delta and prints what happens.
using System;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		/// Simulated seconds a scene may run before the program gives up on it.
		const float SceneTimeLimit = 600;

		public static int Main(string[] args)
		{
			// The game's server stand-in, on this machine, unless the GAME_API_URL setting names a server.
			GameServer server = null;
			if (Environment.GetEnvironmentVariable("GAME_API_URL") == null)
			{
				server = new GameServer(System.IO.Path.Combine(Engine.resourcesFolder, "game_config.json"));
				server.Start();
				Environment.SetEnvironmentVariable("GAME_API_URL", server.Url);
				Console.WriteLine("Game server stand-in listening at {0}", server.Url);
			}
			Scenes.Install();
			Engine.Start();
			float fader = NGUIFader.alpha;
			while (!Engine.quit)
			{
				int scene = Application.loadedLevel;
				if (!Engine.RunUntil(() =>
				{
					float now = NGUIFader.alpha;
					if (now != fader && (now == 0 || now == 1)) Console.WriteLine("  [{0:0.00}s] screen faded to alpha {1}", Time.time, now);
					else if (now != fader && (fader == 0 || fader == 1)) Console.WriteLine("  [{0:0.00}s] screen fading from alpha {1}", Time.time, fader);
					fader = now;
					return Application.loadedLevel != scene;
				}, SceneTimeLimit) && !Engine.quit)
				{
					Console.WriteLine("Scene \"{0}\" still running after {1} simulated seconds; stopping.", Application.loadedLevelName, SceneTimeLimit);
					break;
				}
			}
			Engine.Shutdown();
			if (server != null)
			{
				server.Stop();
				Console.WriteLine("Game server stand-in stopped.");
			}
			return 0;
		}
	}
}
