using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MazeMovement;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// The run: the maze that the creator streams and the updater follows, the character spawner, the
		/// camera rig following the runner, the sky, the speed lines and the scene's environment, and the
		/// screens of a run (the pre-game phase, the music, the run itself, the win). Started straight
		/// from the build order with nothing selected, it runs the first level, as from the engine's editor.
		static void Runner()
		{
			if (LevelSelection.currentLevel == null) LevelSelection.SelectLevel(MazeRunner.AreaLibrary.GetAreas()[0].FirstLevel);
			new GameObject("Fader").AddComponent<NGUIFader>();
			new GameObject("Quality").AddComponent<Quality>();
			new GameObject("SwipeManager") { tag = "SwipeManager" }.AddComponent<SwipeManager>();
			new GameObject("DataTracker").AddComponent<DataTracker>();
			new GameObject("GrieverChase") { tag = "GrieverChaseController" }.AddComponent<GrieverChaseController>();
			new GameObject("CharacterSpawner") { tag = "CharacterSpawner" }.AddComponent<CharacterSpawner>();

			var maze = new GameObject("Maze") { tag = "MazeCreator" };
			var mazeConfig = maze.AddComponent<MazeConfiguration>();
			maze.AddComponent<MazeRuntime.MazeCreator>().Set("configuration", mazeConfig);
			maze.AddComponent<RuntimePlayerDataInjector>().Set("maze", maze.AddComponent<MazeUpdater>()).Set("configuration", mazeConfig);

			var environment = new GameObject("Environment") { tag = "EnvironmentSettings" };
			environment.AddComponent<EnvironmentSettings>().Set("looks", new[]
			{
				new EnvironmentSettings.ThemeLook { theme = MazeTheme.GLADE, fogColor = new Color(0.6f, 0.7f, 0.5f, 1) },
				new EnvironmentSettings.ThemeLook { theme = MazeTheme.THE_NARROWS, fogColor = new Color(0.4f, 0.4f, 0.45f, 1) },
			}).Set("lightSetups", new[] { Child(environment, "LightsLow"), Child(environment, "LightsHigh") });

			var rig = new GameObject("CameraRig");
			var camera = Child(rig, "Main Camera");
			camera.tag = "MainCamera";
			var controller = rig.AddComponent<CameraController>();
			controller.camera = camera.AddComponent<Camera>();
			var follow = Child(rig, "Follow").AddComponent<CameraFollowPlayer>();
			var shake = Child(rig, "Shake").AddComponent<CameraShake>().Set("camera", controller.camera);
			controller.Set("layers", new List<CameraLayer> { Child(rig, "FollowLayer").AddComponent<CameraLayer>().Set("behaviour", follow), Child(rig, "ShakeLayer").AddComponent<CameraLayer>().Set("behaviour", shake) });
			Child(rig, "Skydome").AddComponent<Skydome>().Background = Child(rig, "Background");
			var lines = Child(rig, "SpeedLines");
			lines.AddComponent<SpeedLineParticles>().Set("particles", lines.AddComponent<ParticleSystem>());

			var ui = new GameObject("UI Root");
			ui.AddComponent<UICamera>();
			ui.AddComponent<UIPanel>();
			var dimming = Child(ui, "Dimming");
			var dim = Child(dimming, "Dim").AddComponent<UITexture>();
			Child(dim.gameObject, "Spinner").AddComponent<UIAnimationPlayer>();
			dimming.AddComponent<DimmingApi>().Set("txtrDim", dim).Set("pnlPanel", dimming.AddComponent<UIPanel>());
			var init = Child(ui, "Initialize").AddComponent<InitializeState>();
			var labels = Child(init.gameObject, "Labels").AddComponent<UIPanel>();
			var level = Child(labels.gameObject, "LevelLabel").AddComponent<UILabel>().Set("serializedText", new SerializedString { key = "runner_level" });
			var section = Child(labels.gameObject, "SectionLabel").AddComponent<UILabel>();
			var intro = Child(init.gameObject, "IntroCutscene");
			var introAnimation = intro.AddComponent<Animation>();
			introAnimation.clip = new AnimationClip { name = "runner_intro", length = 2.5f };
			init.Set("uiAnimation", labels.gameObject.AddComponent<UIAnimationPlayer>()).Set("introCutscene", intro.AddComponent<GenericCutscene>().Set("animation", introAnimation).Set("cameraController", controller))
				.Set("labelPanel", labels).Set("levelLabel", level).Set("sectionLabel", section).Set("messages", new MessageHook[0]);
			var music = Child(ui, "StartMusic").AddComponent<RunnerGame.StartMusic>();
			music.Set("music", music.gameObject.AddComponent<PlayMusic>().Set("music", Audio("runner_music")));
			var game = Child(ui, "Game").AddComponent<RunnerGame.GameState>();
			var win = Child(ui, "Win").AddComponent<WinState>();
			var confirm = Child(win.gameObject, "WinConfirm");
			Child(confirm, "WinConfirmLabel").AddComponent<UILabel>().Set("serializedText", new SerializedString { key = "runner_win_confirm" });
			win.Set("confirmButton", confirm.AddComponent<UIButton>()).Set("lblTitle", Child(win.gameObject, "WinTitle").AddComponent<UILabel>())
				.Set("randomizedVictoryTitles", new[] { "You made it back!", "The Glade is in sight!", "Out of the maze!" });
			Screens(init, true, ("Next", music));
			Screens(music, false, ("Next", game));
			RunEnds(ui, controller, init, game, win);

			new GameObject("RunReport").AddComponent<RunReport>();
			RunnerPickups(ui, maze, controller.camera, game);
		}

		/// The run's pickups, hazards and tutorial prompts: the catalogues that price the pickups, the singletons
		/// that fly a picked-up item to its counter and pay it into the wallet, the counters on the run's screen,
		/// the tutorial message screen, the debug helpers, and the report of what is picked up and hit.
		static void RunnerPickups(GameObject ui, GameObject maze, Camera mainCamera, RunnerGame.GameState game)
		{
			var init = new GameObject("LevelInitialization") { tag = "LevelInitialization" };
			var catalogues = Child(init, "Catalogues").AddComponent<Goods.Catalogues>().Set("inventories", Assets.Catalogues());
			catalogues.gameObject.tag = "Catalogues";
			init.AddComponent<LevelInitialization>().Set("initializers", new List<Initializer> { catalogues, Child(init, "SyncSaveGame").AddComponent<SyncSaveGame>() });

			var counters = Child(game.gameObject, "Counters");
			var coins = Child(counters, "CoinCounter");
			coins.transform.localPosition = new Vector3(-4, 2.5f, 10);
			coins.AddComponent<CurrencyCounter>().Set("label", Child(coins, "CoinLabel").AddComponent<UILabel>()).Set("animationRoot", coins)
				.Set("currencyCounterProvider", coins.AddComponent<CurrencyCounterProvider>());
			var bars = new List<ResourceAnimation.ResourceAnimationBar>();
			foreach (PickupAnimationType type in Enum.GetValues(typeof(PickupAnimationType)))
			{
				var bar = type == PickupAnimationType.GoldCoin || type == PickupAnimationType.SilverCoin ? coins : Child(counters, type + "Bar");
				bar.transform.localPosition = new Vector3(-4 + 2 * bars.Count, 2.5f, 10);
				bars.Add(new ResourceAnimation.ResourceAnimationBar { Bar = bar.transform, Resource = type });
			}
			var singletons = new GameObject("Singletons") { tag = "Singletons" };
			singletons.AddComponent<ResourceAnimation>().Set("animationBars", bars.ToArray()).Set("uiCam", ui.AddComponent<Camera>())
				.Set("coinCam", Child(mainCamera.gameObject, "CoinCamera").AddComponent<Camera>());
			singletons.AddComponent<PickupMonetizer>();

			var tutorial = Child(ui, "TutorialMessage");
			var arrow = Child(tutorial, "ArrowParticle");
			arrow.AddComponent<ParticleSystem>();
			tutorial.AddComponent<TutorialMessageState>().Set("label", Child(tutorial, "TutorialLabel").AddComponent<UILabel>()).Set("ArrowParticle", arrow.transform)
				.Set("DoubleArrowScale", Child(tutorial, "DoubleArrowScale")).Set("SingleArrowScale", Child(tutorial, "SingleArrowScale"));

			maze.AddComponent<GhostPosition>();
			new GameObject("DebugRunner").AddComponent<DebugRunner>();
			new GameObject("PickupReport").AddComponent<PickupReport>().Set("tutorial", tutorial);
		}

		/// Prints what the runner picks up and hits, the wallet's coins as pickups are paid in, and the
		/// tutorial prompts as they show and hide.
		class PickupReport : MonoBehaviour
		{
			[SerializeField] private GameObject tutorial;
			bool prompt;

			static void Print(string text, params object[] args) { Console.WriteLine("  [{0:0.00}s] {1}", Time.time, string.Format(text, args)); }

			void Awake()
			{
				GlobalEvents.Subscribe<RunnerPickupEvent>(e => Print("picked up: {0}", e.PickupType));
				GlobalEvents.Subscribe<Goods.TransactionEvent>(e => Print("wallet: {0} coins, {1} gems", WalletHelper.GetCurrency(WalletHelper.CurrencyTypes.Coin), WalletHelper.GetCurrency(WalletHelper.CurrencyTypes.Gem)));
				GlobalEvents.Subscribe<CrateBrokenEvent>(e => Print("crate broken"));
				GlobalEvents.Subscribe<TutorialMessageEvent>(e => Print("tutorial prompt shown: {0}, arrow {1}", e.message, e.arrow));
			}

			void Update()
			{
				if (prompt && !tutorial.activeSelf) Print("tutorial prompt hidden");
				prompt = tutorial.activeSelf;
			}
		}

		/// What a run meets on its way to its end and after it: the objective monitor, the run's clock
		/// and its time bonus, the griever chase's camera layer and health bar, the pause button, and the
		/// screens that follow the run.
		static void RunEnds(GameObject ui, CameraController cameraController, InitializeState init, RunnerGame.GameState game, WinState win)
		{
			init.gameObject.tag = "InitializeState";
			new GameObject("LevelObjectiveMonitor") { tag = "LevelObjectiveMonitor" }.AddComponent<LevelObjectiveMonitor>();
			new GameObject("TimedRunTracker") { tag = "TimedRunTracker" }.AddComponent<TimedRunTracker>();
			new GameObject("TimeBonus") { tag = "TimeBonus" }.AddComponent<TimeBonus>();

			var rig = cameraController.gameObject;
			cameraController.camera.gameObject.AddComponent<CameraEvents>();
			var layers = (List<CameraLayer>)typeof(CameraController).GetField("layers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cameraController);
			layers.Insert(1, Child(rig, "GrieverChaseLayer").AddComponent<CameraLayer>().Set("behaviour", Child(rig, "GrieverChaseCamera").AddComponent<GrieverChaseCamera>()));

			var chase = Child(ui, "GrieverChaseUI");
			chase.AddComponent<UIPanel>();
			chase.AddComponent<GrieverChaseUI>();
			var block = Engine.Prefab("HealthBlock");
			block.AddComponent<GrieverChaseHealthBarBlock>().Set("icon", block.AddComponent<UISprite>());
			var bar = Child(chase, "HealthBar");
			bar.AddComponent<GrieverChaseHealthBar>().Set("healthBlockPrefab", block).Set("iconGrid", Child(bar, "Icons").AddComponent<UIGrid>());

			game.Set("pauseButton", Child(ui, "PauseButton").AddComponent<UIButton>());
			Screens(game, false, ("Win", win));
			new GameObject("RunEndReport").AddComponent<RunEndReport>();
		}

		/// Prints the run's objective as it starts and completes, the griever's chase, strikes and
		/// stings, the runner's deaths and revives, and what a won run's time left is worth.
		class RunEndReport : MonoBehaviour
		{
			GrieverController.GrieverMode? mode;

			static void Print(string text, params object[] args) { Console.WriteLine("  [{0:0.00}s] {1}", Time.time, string.Format(text, args)); }

			void Awake()
			{
				GlobalEvents.Subscribe<ObjectiveStartedEvent>(e => Print("objective: {0}", e.Objective.story.Value));
				GlobalEvents.Subscribe<ObjectiveCompletedEvent>(e => Print("objective completed: {0}", e.Objective.assignment.Value));
				GlobalEvents.Subscribe<RunnerDiedEvent>(e => Print("runner died: {0}", e.reason));
				GlobalEvents.Subscribe<RunnerReviveEvent>(e => Print("runner revived: {0}, {1} gems", e.method, e.cost));
				GlobalEvents.Subscribe<RunnerEndEvent>(OnRunnerEnd);
			}

			void OnRunnerEnd(RunnerEndEvent e)
			{
				var bonus = FindObjectOfType<TimeBonus>();
				if (e.result == RunnerEndEvent.RESULT.WIN) Print("time left {0:0.00} s, worth {1} coins; best before {2:0.00} s", bonus.TimeRemaining, bonus.BonusProduct.Benefit.GetCurrency("coin"), PersonalBestTime.GetPersonalBestForLevel(LevelSelection.currentLevel));
			}

			void Update()
			{
				var griever = FindObjectOfType<GrieverController>();
				var now = griever == null ? (GrieverController.GrieverMode?)null : griever.Mode;
				if (now != mode) Print(now == null ? "griever gone" : "griever: {0}", now);
				mode = now;
			}
		}

		/// The count from three to go that a run resumes after.
		static GameObject CountDown()
		{
			var go = Engine.Prefab("CountDown");
			go.tag = "CountDown";
			var label = Engine.Prefab("CountDownLabel", go.transform).AddComponent<UILabel>();
			go.AddComponent<MazeCountDown>().Set("label", label).Set("animation", label.gameObject.AddComponent<UIAnimationPlayer>())
				.Set("three", new SerializedString { text = "3" }).Set("two", new SerializedString { text = "2" }).Set("one", new SerializedString { text = "1" })
				.Set("go", new SerializedString { key = "runner_countdown_go" }).Set("countdownClip", Audio("countdown")).Set("goClip", Audio("countdown_go"));
			return go;
		}

		/// Sets a screen's transitions, as the scene file does.
		static void Screens(InterfaceScreen screen, bool activeOnStart, params (string name, InterfaceScreen target)[] transitions)
		{
			screen.Set("activeOnStart", activeOnStart).Set("transitions", transitions.Select(t => new InterfaceScreen.Transition { eventName = t.name, target = t.target }).ToList());
		}

		/// Prints the run as it goes: the segments the maze builds and drops, the runner's spawn, lane
		/// changes and states, the segments it enters, and how the run ends.
		class RunReport : MonoBehaviour
		{
			readonly HashSet<Segment> segments = new HashSet<Segment>();

			static void Print(string text, params object[] args) { Console.WriteLine("  [{0:0.00}s] {1}", Time.time, string.Format(text, args)); }

			void Awake()
			{
				GlobalEvents.Subscribe<RunnerSpawnedEvent>(e =>
				{
					Print("runner spawned");
					var state = e.runner.GetComponent<CharacterStateProvider>();
					state.onStateChanged += OnStateChanged;
					e.runner.GetComponent<MazeView>().onLaneSwitched += dir => Print("runner moves {0} to lane {1}", dir > 0 ? "right" : "left", e.runner.GetComponent<MazeView>().currentLane.id);
				});
				GlobalEvents.Subscribe<RunnerBeginEvent>(e => Print("run begins: level {0} of {1}, try {2}", e.levelData.level.LevelName.Value, e.area.AreaName.text, e.attempt + 1));
				GlobalEvents.Subscribe<RunnerProgressUpdateEvent>(e => Print("runner enters a segment {0:0} m into the level", e.distanceInLevel));
				GlobalEvents.Subscribe<RunnerEndEvent>(e => Print("run ends: {0}; tries {1}, wins {2}", e.result, LevelSelection.currentLevelData.numberOfTries, LevelSelection.currentLevelData.numberOfWins));
			}

			CharacterState last = (CharacterState)(-1);

			void OnStateChanged(CharacterState state)
			{
				if (state != last) Print("runner {0}", state);
				last = state;
			}

			void Update()
			{
				foreach (Segment s in FindObjectsOfType(typeof(Segment)).Cast<Segment>().Where(s => segments.Add(s)))
					Print("segment built: {0} of {1} at {2:0} m", s.name.Replace("(Clone)", ""), s.runtimeHazardIdentifier, s.entryDistance);
				foreach (var s in segments.Where(s => s == null).ToList())
				{
					segments.Remove(s);
					Print("segment dropped behind the runner");
				}
			}
		}
	}
}
