/*
 * Assembles the maze runner's scene in code. Runner makes the level selection, the objects found
 * by tag, the maze, the environment, the camera rig and the UI root, then calls RunnerPickups,
 * RunEnds and RunScreens to add the rest. Components are wired by Set calls that name a field and
 * return the component, so the calls chain and one component's result feeds the next. The call
 * order matters: RunEnds inserts into the camera layer list Runner built, and RunScreens finds the
 * CoinCamera that RunnerPickups adds under the main camera. Three report components, PickupReport,
 * RunEndReport and RunReport, print a timestamped log of the run to the console from global events
 * and per-frame polling.
 */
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
			// A level is picked only when none is selected, and then it is the first area's first
			// level; an empty area library would make the [0] index throw.
			if (LevelSelection.currentLevel == null) LevelSelection.SelectLevel(MazeRunner.AreaLibrary.GetAreas()[0].FirstLevel);
			new GameObject("Fader").AddComponent<NGUIFader>();
			new GameObject("Quality").AddComponent<Quality>();
			// Each tag is set in the object initializer, before the component is added, so lookups
			// by these tags can find the objects.
			new GameObject("SwipeManager") { tag = "SwipeManager" }.AddComponent<SwipeManager>();
			new GameObject("DataTracker").AddComponent<DataTracker>();
			new GameObject("GrieverChase") { tag = "GrieverChaseController" }.AddComponent<GrieverChaseController>();
			new GameObject("CharacterSpawner") { tag = "CharacterSpawner" }.AddComponent<CharacterSpawner>();

			var maze = new GameObject("Maze") { tag = "MazeCreator" };
			// One MazeConfiguration is shared: both the creator and the data injector are given
			// it, and the injector also gets the MazeUpdater added in the same statement.
			var mazeConfig = maze.AddComponent<MazeConfiguration>();
			maze.AddComponent<MazeRuntime.MazeCreator>().Set("configuration", mazeConfig);
			maze.AddComponent<RuntimePlayerDataInjector>().Set("maze", maze.AddComponent<MazeUpdater>()).Set("configuration", mazeConfig);

			var environment = new GameObject("Environment") { tag = "EnvironmentSettings" };
			// Each look pairs a MazeTheme with its fog colour. The two light setups are empty
			// children named LightsLow and LightsHigh.
			environment.AddComponent<EnvironmentSettings>().Set("looks", new[]
			{
				new EnvironmentSettings.ThemeLook { theme = MazeTheme.GLADE, fogColor = new Color(0.6f, 0.7f, 0.5f, 1) },
				new EnvironmentSettings.ThemeLook { theme = MazeTheme.THE_NARROWS, fogColor = new Color(0.4f, 0.4f, 0.45f, 1) },
			}).Set("lightSetups", new[] { Child(environment, "LightsLow"), Child(environment, "LightsHigh") });

			var rig = new GameObject("CameraRig");
			var camera = Child(rig, "Main Camera");
			camera.tag = "MainCamera";
			// The controller's camera is the Camera on the child tagged MainCamera, and the shake
			// component below is handed that same camera.
			var controller = rig.AddComponent<CameraController>();
			controller.camera = camera.AddComponent<Camera>();
			var follow = Child(rig, "Follow").AddComponent<CameraFollowPlayer>();
			var shake = Child(rig, "Shake").AddComponent<CameraShake>().Set("camera", controller.camera);
			// The layer list starts as follow, then shake. RunEnds later inserts the griever chase
			// layer at index 1, between them.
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
			// A bare clip named runner_intro, 2.5 seconds long, becomes the intro animation's
			// clip.
			introAnimation.clip = new AnimationClip { name = "runner_intro", length = 2.5f };
			// Set returns the component it was called on, so the whole initialize-screen wiring is
			// one chain.
			init.Set("uiAnimation", labels.gameObject.AddComponent<UIAnimationPlayer>()).Set("introCutscene", intro.AddComponent<GenericCutscene>().Set("animation", introAnimation).Set("cameraController", controller))
				.Set("labelPanel", labels).Set("levelLabel", level).Set("sectionLabel", section).Set("messages", FirstVisit(init, "message_run"));
			var music = Child(ui, "StartMusic").AddComponent<RunnerGame.StartMusic>();
			music.Set("music", music.gameObject.AddComponent<PlayMusic>().Set("music", Audio("runner_music")));
			var game = Child(ui, "Game").AddComponent<RunnerGame.GameState>();
			var win = Child(ui, "Win").AddComponent<WinState>();
			var confirm = Child(win.gameObject, "WinConfirm");
			Child(confirm, "WinConfirmLabel").AddComponent<UILabel>().Set("serializedText", new SerializedString { key = "runner_win_confirm" });
			win.Set("confirmButton", confirm.AddComponent<UIButton>()).Set("lblTitle", Child(win.gameObject, "WinTitle").AddComponent<UILabel>())
				.Set("randomizedVictoryTitles", new[] { "You made it back!", "The Glade is in sight!", "Out of the maze!" });
			// Only the initialize screen is active on start. Its Next event leads to the music
			// screen, and the music screen's Next leads to the game.
			Screens(init, true, ("Next", music));
			Screens(music, false, ("Next", game));
			// This call must come after the layer list is set above, because RunEnds reads that
			// list and changes it.
			RunEnds(ui, controller, init, game);

			new GameObject("RunReport").AddComponent<RunReport>();
			// RunnerPickups runs before RunScreens, which looks up by name the CoinCamera this
			// call creates.
			RunnerPickups(ui, maze, controller.camera, game);
			RunScreens(ui, controller, game, win);
		}

		/// The run's pickups, hazards and tutorial prompts: the catalogues that price the pickups, the singletons
		/// that fly a picked-up item to its counter and pay it into the wallet, the counters on the run's screen,
		/// the tutorial message screen, the debug helpers, and the report of what is picked up and hit.
		static void RunnerPickups(GameObject ui, GameObject maze, Camera mainCamera, RunnerGame.GameState game)
		{
			var init = new GameObject("LevelInitialization") { tag = "LevelInitialization" };
			var catalogues = Catalogues();
			// The level's initializers are the catalogues and then a SyncSaveGame on a child, in
			// that order.
			init.AddComponent<LevelInitialization>().Set("initializers", new List<Initializer> { catalogues, Child(init, "SyncSaveGame").AddComponent<SyncSaveGame>() });

			var counters = Child(game.gameObject, "Counters");
			var coins = Child(counters, "CoinCounter");
			coins.transform.localPosition = new Vector3(-4, 2.5f, 10);
			coins.AddComponent<CurrencyCounter>().Set("label", Child(coins, "CoinLabel").AddComponent<UILabel>()).Set("animationRoot", coins)
				.Set("currencyCounterProvider", coins.AddComponent<CurrencyCounterProvider>());
			var bars = new List<ResourceAnimation.ResourceAnimationBar>();
			// Enum.GetValues yields the types in value order. Each type gets a bar at x = -4 + 2 ×
			// (bars so far), so the first sits at -4, the second at -2 and the third at 0. Gold
			// and silver coins reuse the coin counter instead of a new child, so that counter is
			// moved to each coin type's slot in turn and ends at the last one's.
			foreach (PickupAnimationType type in Enum.GetValues(typeof(PickupAnimationType)))
			{
				var bar = type == PickupAnimationType.GoldCoin || type == PickupAnimationType.SilverCoin ? coins : Child(counters, type + "Bar");
				bar.transform.localPosition = new Vector3(-4 + 2 * bars.Count, 2.5f, 10);
				bars.Add(new ResourceAnimation.ResourceAnimationBar { Bar = bar.transform, Resource = type });
			}
			var singletons = new GameObject("Singletons") { tag = "Singletons" };
			// uiCam is a Camera added to the UI root itself. coinCam is a new child of the main
			// camera named CoinCamera.
			singletons.AddComponent<ResourceAnimation>().Set("animationBars", bars.ToArray()).Set("uiCam", ui.AddComponent<Camera>())
				.Set("coinCam", Child(mainCamera.gameObject, "CoinCamera").AddComponent<Camera>());
			singletons.AddComponent<PickupMonetizer>();

			var tutorial = Child(ui, "TutorialMessage");
			var arrow = Child(tutorial, "ArrowParticle");
			arrow.AddComponent<ParticleSystem>();
			// The tutorial screen gets its label, the arrow particle's transform and two empty
			// children for the double and single arrow scales.
			tutorial.AddComponent<TutorialMessageState>().Set("label", Child(tutorial, "TutorialLabel").AddComponent<UILabel>()).Set("ArrowParticle", arrow.transform)
				.Set("DoubleArrowScale", Child(tutorial, "DoubleArrowScale")).Set("SingleArrowScale", Child(tutorial, "SingleArrowScale"));

			maze.AddComponent<GhostPosition>();
			new GameObject("DebugRunner").AddComponent<DebugRunner>();
			// The report is handed the tutorial object so it can tell when the prompt hides.
			new GameObject("PickupReport").AddComponent<PickupReport>().Set("tutorial", tutorial);
		}

		/// Prints what the runner picks up and hits, the wallet's coins as pickups are paid in, the tutorial
		/// prompts as they show and hide, the switches thrown, the camera's shakes and the clips the obstacles
		/// play.
		class PickupReport : MonoBehaviour
		{
			[SerializeField] private GameObject tutorial;
			bool prompt;
			readonly Dictionary<Animation, string> clips = new Dictionary<Animation, string>();

			/// <summary>
			/// Each line starts with Time.time to two decimals, for example "[12.35s] crate
			/// broken".
			/// </summary>
			static void Print(string text, params object[] args) { Console.WriteLine("  [{0:0.00}s] {1}", Time.time, string.Format(text, args)); }

			void Awake()
			{
				// All subscriptions are made once, in Awake. The transaction handler reads both
				// balances afresh each time it fires.
				GlobalEvents.Subscribe<RunnerPickupEvent>(e => Print("picked up: {0}", e.PickupType));
				GlobalEvents.Subscribe<Goods.TransactionEvent>(e => Print("wallet: {0} coins, {1} gems", WalletHelper.GetCurrency(WalletHelper.CurrencyTypes.Coin), WalletHelper.GetCurrency(WalletHelper.CurrencyTypes.Gem)));
				GlobalEvents.Subscribe<CrateBrokenEvent>(e => Print("crate broken"));
				GlobalEvents.Subscribe<TutorialMessageEvent>(e => Print("tutorial prompt shown: {0}, arrow {1}", e.message, e.arrow));
				GlobalEvents.Subscribe<SwitchTriggeredEvent>(e => Print("switch thrown: what the runner meets within {0} s turns {1}", e.time, e.state));
				GlobalEvents.Subscribe<CameraShakeEvent>(e => Print("camera shakes for {0} s", e.duration));
			}

			void Update()
			{
				// prompt holds last frame's activeSelf, so "hidden" prints once, on a change from
				// true to false. Showing is printed by the TutorialMessageEvent handler instead.
				if (prompt && !tutorial.activeSelf) Print("tutorial prompt hidden");
				prompt = tutorial.activeSelf;
				// Obstacles are found again every frame; those without an Animation are skipped.
				foreach (RuntimeObstacleData obstacle in FindObjectsOfType(typeof(RuntimeObstacleData)))
				{
					var animation = obstacle.GetComponent<Animation>();
					if (animation == null) continue;
					// playing joins the names of the enabled states, for example "open, glow", and
					// is empty when none is enabled. before is declared here for the TryGetValue
					// below.
					string playing = string.Join(", ", animation.Cast<AnimationState>().Where(s => s.enabled).Select(s => s.name)), before;
					// Prints when something plays and it differs from what was last stored for
					// that animation, including the first time the animation is seen. "(Clone)" is
					// stripped from instantiated names.
					if (playing != "" && (!clips.TryGetValue(animation, out before) || before != playing)) Print("{0} plays {1}", obstacle.name.Replace("(Clone)", ""), playing);
					// The empty string is stored too, so a clip that stops and starts again prints
					// twice: "open", then "", then "open" gives two lines.
					clips[animation] = playing;
				}
			}
		}

		/// What a run meets on its way to its end and after it: the objective monitor, the run's clock
		/// and its time bonus, the griever chase's camera layer and health bar, and the pause button.
		static void RunEnds(GameObject ui, CameraController cameraController, InitializeState init, RunnerGame.GameState game)
		{
			// Tagging the initialize screen's object lets it be found by the InitializeState tag.
			init.gameObject.tag = "InitializeState";
			new GameObject("LevelObjectiveMonitor") { tag = "LevelObjectiveMonitor" }.AddComponent<LevelObjectiveMonitor>();
			new GameObject("TimedRunTracker") { tag = "TimedRunTracker" }.AddComponent<TimedRunTracker>();
			new GameObject("TimeBonus") { tag = "TimeBonus" }.AddComponent<TimeBonus>();

			var rig = cameraController.gameObject;
			cameraController.camera.gameObject.AddComponent<CameraEvents>();
			// Reads CameraController's non-public instance field layers by reflection. If no such
			// field exists, GetField returns null and the GetValue call throws.
			var layers = (List<CameraLayer>)typeof(CameraController).GetField("layers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cameraController);
			// Index 1 places the griever chase layer after the first entry, which in the list
			// Runner built is the follow layer.
			layers.Insert(1, Child(rig, "GrieverChaseLayer").AddComponent<CameraLayer>().Set("behaviour", Child(rig, "GrieverChaseCamera").AddComponent<GrieverChaseCamera>()));

			var chase = Child(ui, "GrieverChaseUI");
			chase.AddComponent<UIPanel>();
			chase.AddComponent<GrieverChaseUI>();
			var block = Engine.Prefab("HealthBlock");
			// The block from Engine.Prefab gets its own sprite as icon and is handed to the health
			// bar as healthBlockPrefab.
			block.AddComponent<GrieverChaseHealthBarBlock>().Set("icon", block.AddComponent<UISprite>());
			var bar = Child(chase, "HealthBar");
			bar.AddComponent<GrieverChaseHealthBar>().Set("healthBlockPrefab", block).Set("iconGrid", Child(bar, "Icons").AddComponent<UIGrid>());

			game.Set("pauseButton", Button(game.gameObject, "PauseButton", "runner_pause"));
			new GameObject("RunEndReport").AddComponent<RunEndReport>();
		}

		/// Prints the run's objective as it starts and completes, the griever's chase, strikes and
		/// stings, the runner's deaths and revives, what a won run's time left is worth, and the game's
		/// time as it stops and runs again.
		class RunEndReport : MonoBehaviour
		{
			/// <summary>
			/// Null before any griever exists and after it is gone. It is compared with the polled
			/// mode each frame.
			/// </summary>
			GrieverController.GrieverMode? mode;
			/// <summary>
			/// The last exact scale seen. It starts at 1, so a run that begins at normal speed
			/// prints nothing.
			/// </summary>
			float timeScale = 1;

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
				// Only a win prints. The TimeBonus is found by type, which gives the one RunEnds
				// created.
				var bonus = FindObjectOfType<TimeBonus>();
				if (e.result == RunnerEndEvent.RESULT.WIN) Print("time left {0:0.00} s, worth {1} coins; best before {2:0.00} s", bonus.TimeRemaining, bonus.BonusProduct.Benefit.GetCurrency("coin"), PersonalBestTime.GetPersonalBestForLevel(LevelSelection.currentLevel));
			}

			void Update()
			{
				var griever = FindObjectOfType<GrieverController>();
				var now = griever == null ? (GrieverController.GrieverMode?)null : griever.Mode;
				// Prints on every change, including from null to a mode and back again. For
				// "griever gone", string.Format ignores the unused argument.
				if (now != mode) Print(now == null ? "griever gone" : "griever: {0}", now);
				mode = now;
				// Only an exact 0 or 1 counts. A scale of 0.5 is neither printed nor stored, so 1
				// → 0.5 → 1 prints nothing, while 1 → 0 → 1 prints a stop and then a run.
				if ((Time.timeScale == 0 || Time.timeScale == 1) && Time.timeScale != timeScale)
				{
					timeScale = Time.timeScale;
					Print(timeScale == 0 ? "game time stops" : "game time runs");
				}
			}
		}

		/// The screens a run goes to: the pause (with the count to resume), the revive offer and the run
		/// resumed from the last position, the upgrade shop after giving up (its run button runs the level
		/// again, its back button leaves for the Glade), the time-up screen, the results after the win, the
		/// ways back to the Glade or into the next run; the popups and the sound's pause.
		static void RunScreens(GameObject ui, CameraController controller, RunnerGame.GameState game, WinState win)
		{
			new GameObject("AudioChannelManager") { tag = "AudioChannelManager" }.AddComponent<AudioChannelManager>();
			// The catalogues are looked up by the Catalogues tag, so an object with that tag must
			// exist by now.
			var popups = new GameObject("PopupManager").AddComponent<Popups.PopupManager>().Set("catalogues", Hierarchy.GetComponentWithTag<Goods.Catalogues>("Catalogues"));
			Asset(() => PopupPrefabs(popups));
			// One countdown object is shared by the pause screen and the resume-from-last-position
			// screen.
			var countDown = CountDown();

			var pause = Child(ui, "Pause").AddComponent<RunnerGame.PauseState>();
			var pausePanel = Panel(pause.gameObject, "PausePanel");
			Label(pausePanel, "PauseTitle", "runner_paused");
			var simple = Child(pausePanel, "PauseTutorial");
			Label(simple, "PauseTutorialLabel", "runner_pause_tutorial");
			var clues = Child(pausePanel, "PauseClues");
			clues.AddComponent<PauseScreenDisplayClues>().Set("displayLabel", Label(clues, "PauseCluesLabel", "runner_pause_clues"));
			var objective = Child(pausePanel, "PauseObjective");
			pause.gameObject.AddComponent<PauseScreenDisplayObjectives>().Set("displayLabel", Label(objective, "PauseObjectiveLabel")).Set("icon", Child(objective, "PauseObjectiveIcon").AddComponent<UISprite>());
			// First throws if no camera named CoinCamera is under the main camera, which is why
			// RunnerPickups must run before this.
			pause.Set("quitButton", Button(pausePanel, "QuitButton", "runner_quit")).Set("pauseButton", Button(pausePanel, "ContinueButton", "runner_continue"))
				.Set("coinCam", controller.camera.GetComponentsInChildren<Camera>().First(c => c.name == "CoinCamera")).Set("countDownPrefab", countDown)
				.Set("elements_Tutorial", simple).Set("elements_Regular", clues).Set("elements_Objectives", objective);

			var revive = Child(ui, "Revive").AddComponent<RevivePopup>();
			var revivePanel = Panel(revive.gameObject, "RevivePanel");
			var cost = Child(revivePanel, "ReviveCost");
			// The game-over titles are passed as keys. pnlContainer is the UIPanel on the object
			// Panel returned for the revive screen.
			revive.Set("sldrCountdown", Child(revivePanel, "ReviveCountdown").AddComponent<UISlider>()).Set("lblCost", Label(cost, "ReviveCostLabel")).Set("lblTitle", Label(revivePanel, "ReviveTitle"))
				.Set("buttonRevive", Button(revivePanel, "ReviveButton", "runner_revive")).Set("buttonQuit", Button(revivePanel, "ReviveQuit", "runner_revive_quit")).Set("cost", cost)
				.Set("backgroundElements_main", Child(revivePanel, "ReviveBackground")).Set("backgroundElements_tutorial", Child(revivePanel, "ReviveBackgroundTutorial"))
				.Set("randomizedGamoverTitles", new[] { "runner_gameover_1", "runner_gameover_2" }).Set("pnlContainer", revivePanel.GetComponent<UIPanel>());
			var resume = Child(ui, "PlayFromLastPosition").AddComponent<PlayFromLastPosition>().Set("countDownPrefab", countDown);
			var upgrade = Child(ui, "Upgrade").AddComponent<UpgradeState>();

			var timeUp = Child(ui, "TimeUp").AddComponent<TimeUpState>();
			var timeUpPanel = Panel(timeUp.gameObject, "TimeUpPanel");
			Label(timeUpPanel, "TimeUpTitle", "runner_time_up");
			timeUp.Set("tryAgainButton", Button(timeUpPanel, "TimeUpTryAgain", "timeup_try_again")).Set("upgradeButton", Button(timeUpPanel, "TimeUpUpgrade", "timeup_upgrade"))
				.Set("confirmButton", Button(timeUpPanel, "TimeUpConfirm", "runner_win_confirm")).Set("cutscene", Cutscene("DoorCutscene", "runner_doors_close", controller)).Set("messages", FirstVisit(timeUp, "message_time_up"));

			var toGlade = Child(ui, "LoadingToGlade").AddComponent<LoadingToGlade>().Set("pauseState", pause);
			var toUpgrades = Child(ui, "LoadingToGladeUpgrade").AddComponent<LoadingToGladeUpgrade>().Set("pauseState", pause);
			var results = Results(ui, controller);
			var loadRunner = Child(ui, "LoadRunner").AddComponent<IS_LoadRunner>();
			// The game screen's four events lead to pause, win, revive and time-up. Pause's
			// Continue returns to the game, and Quit leaves for the Glade.
			Screens(game, false, ("Pause", pause), ("Win", win), ("Died", revive), ("TimeUp", timeUp));
			Screens(pause, false, ("Continue", game), ("Quit", toGlade));
			// Reviving goes through the resume screen back to the game. Cancelling goes to the
			// upgrade shop, whose Next loads the runner again.
			Screens(revive, false, ("Next", resume), ("Cancel", upgrade));
			Screens(resume, false, ("Next", game));
			Screens(upgrade, false, ("Next", loadRunner));
			// Time-up leads to the upgrade loader or to the Glade. The win leads to the results,
			// which lead to the Glade or to another run. The two loaders and the runner load get
			// no transitions here.
			Screens(timeUp, false, ("Upgrade", toUpgrades), ("Next", toGlade));
			Screens(win, false, ("Next", results));
			Screens(results, false, ("ToGlade", toGlade), ("PlayAgain", loadRunner));
		}

		/// The results: the time left against the best, the clues and the objective, the top runners, the
		/// end cutscene and the ways on (the Glade, the map room, the levels, again or the next level).
		static IS_ResultScreen Results(GameObject ui, CameraController controller)
		{
			var results = Child(ui, "Results").AddComponent<IS_ResultScreen>();
			var panel = Panel(results.gameObject, "ResultsPanel");

			var time = Child(panel, "TimeSlide").AddComponent<ResultScreenTotalTime>();
			var times = Child(time.gameObject, "Times");
			var first = Child(times, "FirstRun");
			var again = Child(times, "SubsequentRun");
			// Two roots: the first-run one shows only the time left, and the subsequent-run one
			// shows the time left, the best time and the new-record label. The improved, regressed
			// and default colours are green, red and white.
			time.Set("inAnimation", time.gameObject.AddComponent<UIAnimationPlayer>()).Set("lblTimeLeftFirst", TimeDisplay(first, "TimeLeftFirst"))
				.Set("lblTimeLeftSubsequent", TimeDisplay(again, "TimeLeft")).Set("lblBestTime", TimeDisplay(again, "BestTime"))
				.Set("lblCoins", Label(time.gameObject, "TimeBonusCoins")).Set("lblGems", Label(time.gameObject, "TimeBonusGems"))
				.Set("newRecord", Label(again, "NewRecord", "result_new_record").gameObject).Set("firstRunRoot", first).Set("subsequentRunRoot", again)
				.Set("coinCountAudio", Audio("coin_count")).Set("improvedColor", Color.green).Set("regressedColor", Color.red).Set("defaultColor", Color.white);

			var clues = Child(panel, "CluesSlide").AddComponent<ResultScreenClues>();
			var congrats = Child(clues.gameObject, "Congrats");
			congrats.AddComponent<UIAnimationPlayer>();
			// Displays for four and for seven clues are both built; each is given its own slice
			// count.
			clues.Set("inAnimation", clues.gameObject.AddComponent<UIAnimationPlayer>()).Set("clueDisplay4Clues", ClueDisplay(clues.gameObject, "Clues4", 4))
				.Set("clueDisplay7Clues", ClueDisplay(clues.gameObject, "Clues7", 7)).Set("objectiveDescriptionLabel", Label(clues.gameObject, "ResultObjective"))
				.Set("congratsObject", congrats).Set("objectiveCompletedLabel", Label(congrats, "ResultObjectiveCompleted"))
				.Set("currentObjectiveTitle", Text("result_objective")).Set("completedObjectiveTitle", Text("result_objective_completed"))
				.Set("nextObjectiveTitle", Text("result_next_objective")).Set("completedCurrentCongrats", Text("result_objective_completed"))
				.Set("completedAllCongrats", Text("result_all_objectives")).Set("clueCountBoom", Audio("clue_boom")).Set("boomPlayer", Child(clues.gameObject, "Boom").AddComponent<UIAnimationPlayer>());

			var topRunners = Child(panel, "TopRunnersSlide").AddComponent<ResultScreenTopRunners>();
			topRunners.Set("inAnimation", topRunners.gameObject.AddComponent<UIAnimationPlayer>());
			Label(topRunners.gameObject, "TopRunnersTitle", "result_top_runners");

			// The Glade button reuses the runner_win_confirm key and is anchored with a UIAnchor.
			var toGlade = Button(panel, "ResultToGlade", "runner_win_confirm");
			toGlade.gameObject.AddComponent<UIAnchor>();
			var remaining = Child(panel, "CluesRemaining");
			Label(remaining, "CluesRemainingLabel", "maproom_clues_remaining");
			results.Set("timePanel", time).Set("cluesPanel", clues).Set("topRunnersPanel", topRunners).Set("wooshSound", Audio("woosh")).Set("resultMusic", Audio("result_music"))
				.Set("btn_quitToGlade", toGlade).Set("btn_retry", Button(panel, "ResultRetry", "result_retry")).Set("btn_nextLevel", Button(panel, "ResultNextLevel", "result_next_level"))
				.Set("btn_mapRoom", Button(panel, "ResultMapRoom", "location_maproom")).Set("btn_levelSelect", Button(panel, "ResultLevelSelect", "result_levels"))
				.Set("cluesRemainingMessage", remaining).Set("victorymessages", new List<SerializedString> { Text("result_victory_1"), Text("result_victory_2") })
				.Set("myPanel", panel.GetComponent<UIPanel>()).Set("endCutscene", Cutscene("EndCutscene", "runner_end", controller))
				.Set("uiLeaderboards", Leaderboard<UILeaderboardsResultScreen>(Child(topRunners.gameObject, "Leaderboard"), out _)).Set("titlelabel", Label(panel, "ResultTitle")).Set("labelLevelNumberLabel", Label(panel, "ResultLevel"))
				.Set("labelLevelNum", Text("runner_level")).Set("labelTutorial", Text("result_tutorial")).Set("popupMessages", FirstVisit(results, "message_results"));
			// Runs after every button under the panel has been made. Each button's id comes from
			// its object name, so ResultRetry gets "UI:Result:ResultRetry".
			foreach (var button in panel.GetComponentsInChildren<UIButton>()) button.Set("analyticsId", "UI:Result:" + button.name).Set("analyticsType", GA_ButtonType.Result);
			return results;
		}

		/// A time in minutes, seconds and hundredths, each a label.
		static FormattedTimeDisplay TimeDisplay(GameObject parent, string name)
		{
			var go = Child(parent, name);
			// Label names extend the given name, so "TimeLeftFirst" gives TimeLeftFirstMinutes,
			// TimeLeftFirstSeconds and TimeLeftFirstHundredths.
			return go.AddComponent<FormattedTimeDisplay>().Set("lblMinutes", Label(go, name + "Minutes")).Set("lblSeconds", Label(go, name + "Seconds")).Set("lblHundredths", Label(go, name + "Hundredths"));
		}

		/// The level's clues as slices that light one by one, with their count.
		static ResultScreenCluesDisplay ClueDisplay(GameObject parent, string name, int slices)
		{
			var go = Child(parent, name);
			var complete = go.AddComponent<UIAnimationPlayer>();
			return go.AddComponent<ResultScreenCluesDisplay>().Set("clueCompleteAnimation", complete).Set("clueCountLabel", Label(go, name + "Count", "result_clue_count"))
				.Set("clueSlices", Enumerable.Range(1, slices).Select(i =>
				{
					var slice = Child(go, name + "Slice" + i);
					Child(slice, "Glow").AddComponent<UIAnimationPlayer>();
					return slice;
				}).ToList()).Set("clueCountIn", Audio("clue_in")).Set("clueCountBoom", Audio("clue_boom")).Set("clueCountComplete", Audio("clue_complete"));
		}

		/// A cutscene the camera rig stands aside for while its animation plays.
		static GenericCutscene Cutscene(string name, string clip, CameraController controller)
		{
			// The cutscene object is a root, not under the UI or the rig.
			var go = new GameObject(name);
			var animation = go.AddComponent<Animation>();
			animation.clip = new AnimationClip { name = clip, length = 2 };
			// With automatic play off, the 2-second clip waits until something plays it.
			animation.playAutomatically = false;
			return go.AddComponent<GenericCutscene>().Set("animation", animation).Set("cameraController", controller);
		}

		/// The count from three to go that a run resumes after.
		static GameObject CountDown()
		{
			var go = Engine.Prefab("CountDown");
			go.tag = "CountDown";
			var label = Engine.Prefab("CountDownLabel", go.transform).AddComponent<UILabel>();
			// Three, two and one are literal text, while go is given as a key.
			go.AddComponent<MazeCountDown>().Set("label", label).Set("animation", label.gameObject.AddComponent<UIAnimationPlayer>())
				.Set("three", new SerializedString { text = "3" }).Set("two", new SerializedString { text = "2" }).Set("one", new SerializedString { text = "1" })
				.Set("go", new SerializedString { key = "runner_countdown_go" }).Set("countdownClip", Audio("countdown")).Set("goClip", Audio("countdown_go"));
			return go;
		}

		/// Sets a screen's transitions, as the scene file does.
		static void Screens(InterfaceScreen screen, bool activeOnStart, params (string name, InterfaceScreen target)[] transitions)
		{
			// Each (name, target) pair becomes a Transition with that eventName and target. With
			// no pairs passed, an empty list is set.
			screen.Set("activeOnStart", activeOnStart).Set("transitions", transitions.Select(t => new InterfaceScreen.Transition { eventName = t.name, target = t.target }).ToList());
		}

		/// Prints the run as it goes: the segments the maze builds and drops, the runner's spawn, lane
		/// changes and states, the segments it enters, and how the run ends.
		class RunReport : MonoBehaviour
		{
			/// <summary>
			/// Segments already reported. Update removes destroyed ones again.
			/// </summary>
			readonly HashSet<Segment> segments = new HashSet<Segment>();

			static void Print(string text, params object[] args) { Console.WriteLine("  [{0:0.00}s] {1}", Time.time, string.Format(text, args)); }

			void Awake()
			{
				GlobalEvents.Subscribe<RunnerSpawnedEvent>(e =>
				{
					Print("runner spawned");
					var state = e.runner.GetComponent<CharacterStateProvider>();
					// The state and lane handlers are attached to the components of each runner as
					// it spawns.
					state.onStateChanged += OnStateChanged;
					// A dir above 0 prints right, and anything else prints left. The lane id is
					// read from MazeView at the moment the handler runs.
					e.runner.GetComponent<MazeView>().onLaneSwitched += dir => Print("runner moves {0} to lane {1}", dir > 0 ? "right" : "left", e.runner.GetComponent<MazeView>().currentLane.id);
				});
				// The try is printed as attempt + 1, so an attempt of 0 shows as try 1.
				GlobalEvents.Subscribe<RunnerBeginEvent>(e => Print("run begins: level {0} of {1}, try {2}", e.levelData.level.LevelName.Value, e.area.AreaName.text, e.attempt + 1));
				GlobalEvents.Subscribe<RunnerProgressUpdateEvent>(e => Print("runner enters a segment {0:0} m into the level", e.distanceInLevel));
				GlobalEvents.Subscribe<RunnerEndEvent>(e => Print("run ends: {0}; tries {1}, wins {2}", e.result, LevelSelection.currentLevelData.numberOfTries, LevelSelection.currentLevelData.numberOfWins));
			}

			/// <summary>
			/// Starts at -1 cast to CharacterState so the first reported state prints, unless some
			/// member has that value.
			/// </summary>
			CharacterState last = (CharacterState)(-1);

			void OnStateChanged(CharacterState state)
			{
				// Repeated reports of the same state are dropped.
				if (state != last) Print("runner {0}", state);
				last = state;
			}

			void Update()
			{
				// HashSet.Add returns false for a segment already known, so the Where passes only
				// new segments and records them in the same step.
				foreach (Segment s in FindObjectsOfType(typeof(Segment)).Cast<Segment>().Where(s => segments.Add(s)))
					Print("segment built: {0} of {1} at {2:0} m", s.name.Replace("(Clone)", ""), s.runtimeHazardIdentifier, s.entryDistance);
				// A destroyed segment compares equal to null under Unity's == operator. ToList
				// copies the matches first so the set is not changed while it is being enumerated,
				// and each dropped segment prints once.
				foreach (var s in segments.Where(s => s == null).ToList())
				{
					segments.Remove(s);
					Print("segment dropped behind the runner");
				}
			}
		}
	}
}
