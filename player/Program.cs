// The start: does the engine's part and no more. It keeps the scene build order, builds each scene's
// objects as the engine would load them, runs frames with a fixed simulated delta and prints what happens.
// While standard input is open, frames keep to real time, so that a person can type a tap ("tap", or
// "tap NAME" for a named button or thing), a swipe ("swipe X1 Y1 X2 Y2"; in a run "left", "right", "up",
// "down", and "sprint" for a tap that hits no button) or text for the on-screen keyboard ("type TEXT") while
// a scene plays; with no input left the frames run as fast as they can, and where nothing new is printed
// for a while the program taps the one button shown, or stops when there are more or none. An argument
// names the scene to start at.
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
		/// Simulated seconds with nothing printed, once no input is left, before the program taps or stops.
		const float IdleTime = 10;

		static readonly ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
		/// Where a finger that swipes is on the frames to come.
		static readonly Queue<Vector3> drag = new Queue<Vector3>();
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
			Console.SetOut(new Printed(Console.Out));
			new Thread(ReadInput) { IsBackground = true }.Start();
			GlobalEvents.Subscribe<NUFEvent>(e => Console.WriteLine("  [{0:0.00}s] new user flow: {1}", Time.time, e.state), true);
			GlobalEvents.Subscribe<Goods.TransactionEvent>(e => Console.WriteLine("  [{0:0.00}s] {1} ({2}): wallet {3} coins, {4} gems", Time.time, e.Product.Identifier,
				e.Product.Subject, WalletHelper.Wallet.GetCurrency("coin"), WalletHelper.Wallet.GetCurrency("gem")), true);
			Scenes.Install();
			Engine.Start(args.Length > 0 ? args[0] : null);
			float fader = NGUIFader.alpha;
			var shown = new Dictionary<UILabel, string>();
			var drawn = new List<string>();
			var clock = Stopwatch.StartNew();
			bool idle = false;
			while (!Engine.quit)
			{
				int scene = Application.loadedLevel;
				if (!Engine.RunUntil(() =>
				{
					float now = NGUIFader.alpha;
					if (now != fader && (now == 0 || now == 1)) Console.WriteLine("  [{0:0.00}s] screen faded to alpha {1}", Time.time, now);
					else if (now != fader && (fader == 0 || fader == 1)) Console.WriteLine("  [{0:0.00}s] screen fading from alpha {1}", Time.time, fader);
					fader = now;
					PrintLabels(shown, drawn);
					NextFrame();
					string line;
					while (typed.TryDequeue(out line)) Command(line.Trim());
					int wait = (int)(Time.unscaledTime * 1000 - clock.ElapsedMilliseconds);
					if (inputOpen && wait > 0) Thread.Sleep(wait);
					if (!inputOpen && typed.IsEmpty && Time.unscaledTime - Printed.at > IdleTime)
					{
						if (Buttons().Length != 1) return idle = true;
						Console.WriteLine("  [{0:0.00}s] no input left and nothing new for {1} s: tap", Time.time, IdleTime);
						Tap("tap");
					}
					return Application.loadedLevel != scene;
				}, SceneTimeLimit) && !Engine.quit)
				{
					Console.WriteLine("Scene \"{0}\" still running after {1} simulated seconds; stopping.", Application.loadedLevelName, SceneTimeLimit);
					break;
				}
				if (idle)
				{
					Console.WriteLine("No input left and nothing new for {0} simulated seconds in scene \"{1}\", where no one button waits for a tap; stopping.", IdleTime, Application.loadedLevelName);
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

		static void ReadInput()
		{
			string line;
			while ((line = Console.ReadLine()) != null) typed.Enqueue(line);
			inputOpen = false;
		}

		/// Prints the text of each label as it comes into view, and of each GUI label that is new in its
		/// place since the last frame.
		static void PrintLabels(Dictionary<UILabel, string> shown, List<string> drawn)
		{
			for (int i = 0; i < GUILayout.labels.Count; i++)
			{
				string text = GUILayout.labels[i];
				if (text != "" && (i >= drawn.Count || drawn[i] != text)) Console.WriteLine("  [{0:0.00}s] GUI shows \"{1}\"", Time.time, text);
			}
			drawn.Clear();
			drawn.AddRange(GUILayout.labels);
			foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
			{
				string text = label.text, before;
				if (label.alpha <= 0 || string.IsNullOrEmpty(text) || (shown.TryGetValue(label, out before) && before == text)) continue;
				shown[label] = text;
				Console.WriteLine("  [{0:0.00}s] {1} shows \"{2}\"", Time.time, label.name, text);
			}
		}

		/// Moves a swiping finger on, or lifts the finger that tapped; once a frame, before the typed lines.
		public static void NextFrame()
		{
			if (drag.Count > 0) Input.mousePosition = drag.Dequeue();
			else Input.Release(KeyCode.Mouse0);
		}

		/// The runner's swipes a fifth of the screen's height from its middle, and the sprint's tap.
		static readonly string[] directions = { "left", "right", "up", "down", "sprint" };

		/// A typed line: a tap, a swipe or text for the on-screen keyboard.
		public static void Command(string line)
		{
			string[] words = line.Split(' ');
			int direction = Array.IndexOf(directions, line);
			var middle = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			float d = Screen.height * 0.2f;
			if (direction >= 0) Swipe(middle, middle + new Vector3(direction == 0 ? -d : direction == 1 ? d : 0, direction == 2 ? d : direction == 3 ? -d : 0, 0));
			else if (words[0] == "swipe" && words.Length == 5) Swipe(new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0), new Vector3(float.Parse(words[3]), float.Parse(words[4]), 0));
			else if (words[0] == "type" && (TouchScreenKeyboard.current == null || !TouchScreenKeyboard.current.active)) Console.WriteLine("  [{0:0.00}s] no keyboard is open to take \"{1}\"", Time.time, line.Substring(4).Trim());
			else if (words[0] == "type") TouchScreenKeyboard.Type(line.Substring(4).Trim(), true);
			else Tap(line);
		}

		/// A finger put down on the first point, moved to the second over a few frames and lifted.
		static void Swipe(Vector3 from, Vector3 to)
		{
			Console.WriteLine("  [{0:0.00}s] swipe from ({1}, {2}) to ({3}, {4})", Time.time, from.x, from.y, to.x, to.y);
			Input.mousePosition = from;
			UICamera.hoveredObject = null;
			Input.Press(KeyCode.Mouse0);
			for (int i = 1; i <= 4; i++) drag.Enqueue(Vector3.Lerp(from, to, i / 4f));
		}

		/// The buttons shown but a leaderboard's login, which leads nowhere as nobody can sign in; those of
		/// the popups alone while a popup dims what lies behind it.
		static UIButton[] Buttons()
		{
			var shown = Array.FindAll(Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(UIButton)), b => (UIButton)b), b => b.GetComponentInParent<UILeaderboards>() == null);
			var popup = Array.FindAll(shown, b => b.GetComponentInParent<Popups.BasePopup>() != null);
			return popup.Length > 0 ? popup : shown;
		}

		/// A tap on the screen; it lands on the named button, or on the one button there is, or where
		/// the named thing is seen, or else on the GUI button with that text.
		static void Tap(string line)
		{
			if (line != "tap" && !line.StartsWith("tap ")) return;
			string name = line.Substring(3).Trim();
			Input.Press(KeyCode.Mouse0);
			var buttons = Buttons();
			var target = name != "" ? GameObject.Find(name) : buttons.Length == 1 ? buttons[0].gameObject : null;
			var thing = target == null || target.GetComponent<UIButton>() != null ? null : target.GetComponentInChildren<Collider>();
			Input.mousePosition = thing == null ? Vector3.zero : Camera.main.WorldToScreenPoint(thing.bounds.center);
			UICamera.hoveredObject = target != null && target.GetComponent<UIButton>() != null ? target : null;
			bool gui = target == null && GUILayout.buttons.Contains(name);
			if (gui) GUILayout.pressed = name;
			Console.WriteLine("  [{0:0.00}s] tap{1}", Time.time, target != null ? " on " + target.name : gui ? " on GUI button " + name : "");
			if (target != null) target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}

		/// The console, noting the simulated time of the last thing printed.
		class Printed : System.IO.TextWriter
		{
			public static float at;
			readonly System.IO.TextWriter console;

			public Printed(System.IO.TextWriter console) { this.console = console; }

			public override System.Text.Encoding Encoding { get { return console.Encoding; } }

			public override void Write(char value) { console.Write(value); at = Time.unscaledTime; }

			public override void Write(string value) { console.Write(value); at = Time.unscaledTime; }
		}
	}
}
