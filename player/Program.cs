// The start: does the engine's part and no more. It keeps the scene build order, builds each scene's
// objects as the engine would load them, runs frames with a fixed simulated delta and prints what happens.
// While standard input is open, frames keep to real time, so that a person can type a tap ("tap", or
// "tap NAME" for a named button) or swipe ("left", "right", "up", "down"; "sprint" is a tap that hits no button)
// while a scene plays; with no input left the frames run as fast as they can. A scene named as the first
// argument starts the game there.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		/// Simulated seconds a scene may run before the program gives up on it.
		const float SceneTimeLimit = 600;

		static readonly ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
		static volatile bool inputOpen = true;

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
			new Thread(ReadInput) { IsBackground = true }.Start();
			GlobalEvents.Subscribe<NUFEvent>(e => Console.WriteLine("  [{0:0.00}s] new user flow: {1}", Time.time, e.state), true);
			Scenes.Install();
			Engine.Start(args.Length > 0 ? args[0] : null);
			float fader = NGUIFader.alpha;
			var shown = new Dictionary<UILabel, string>();
			var clock = Stopwatch.StartNew();
			while (!Engine.quit)
			{
				int scene = Application.loadedLevel;
				if (!Engine.RunUntil(() =>
				{
					float now = NGUIFader.alpha;
					if (now != fader && (now == 0 || now == 1)) Console.WriteLine("  [{0:0.00}s] screen faded to alpha {1}", Time.time, now);
					else if (now != fader && (fader == 0 || fader == 1)) Console.WriteLine("  [{0:0.00}s] screen fading from alpha {1}", Time.time, fader);
					fader = now;
					PrintLabels(shown);
					if (swipeEnd != null) Input.mousePosition = swipeEnd.Value;
					swipeEnd = null;
					Input.Release(KeyCode.Mouse0);
					string line;
					while (typed.TryDequeue(out line)) { Tap(line.Trim()); Swipe(line.Trim()); }
					int wait = (int)(Time.unscaledTime * 1000 - clock.ElapsedMilliseconds);
					if (inputOpen && wait > 0) Thread.Sleep(wait);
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

		static readonly string[] swipes = { "left", "right", "up", "down", "sprint" };
		static Vector3? swipeEnd;

		/// A finger going down mid-screen and, for a swipe, moving a fifth of the screen's height that way
		/// by the next frame, where it lifts.
		static void Swipe(string line)
		{
			int i = Array.IndexOf(swipes, line);
			if (i < 0) return;
			float d = Screen.height * 0.2f;
			Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			Input.Press(KeyCode.Mouse0);
			swipeEnd = Input.mousePosition + new Vector3(i == 0 ? -d : i == 1 ? d : 0, i == 2 ? d : i == 3 ? -d : 0, 0);
			Console.WriteLine("  [{0:0.00}s] {1}", Time.time, line);
		}

		static void ReadInput()
		{
			string line;
			while ((line = Console.ReadLine()) != null) typed.Enqueue(line);
			inputOpen = false;
		}

		/// Prints the text of each label as it comes into view.
		static void PrintLabels(Dictionary<UILabel, string> shown)
		{
			foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
			{
				string text = label.text, before;
				if (label.alpha <= 0 || string.IsNullOrEmpty(text) || (shown.TryGetValue(label, out before) && before == text)) continue;
				shown[label] = text;
				Console.WriteLine("  [{0:0.00}s] {1} shows \"{2}\"", Time.time, label.name, text);
			}
		}

		/// A tap on the screen; it lands on the named button, or on the one button there is.
		static void Tap(string line)
		{
			if (line != "tap" && !line.StartsWith("tap ")) return;
			string name = line.Substring(3).Trim();
			Input.Press(KeyCode.Mouse0);
			var buttons = UnityEngine.Object.FindObjectsOfType(typeof(UIButton));
			var target = name != "" ? GameObject.Find(name) : buttons.Length == 1 ? ((UIButton)buttons[0]).gameObject : null;
			Console.WriteLine("  [{0:0.00}s] tap{1}", Time.time, target == null ? "" : " on " + target.name);
			if (target != null) target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
