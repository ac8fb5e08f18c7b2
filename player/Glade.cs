/*
 * Builds the whole hub scene in code. Glade first makes the camera rig and its views, the
 * scene-wide managers and the UI root. It then adds every screen and links screens by event name,
 * so that moving to a location first runs a camera transition and then opens that location's
 * screen. The location builders (MapRoom, Missions, TheBox, Runners, SettingsPages) each fill one
 * screen's panel and hand that screen its parts through chained Set calls; they share the one
 * CameraLayer and 3D camera made first. Small helpers make panels, buttons, labels, text keys and
 * popup prefabs, and two MonoBehaviours print the leaderboard's state and the music heard to the
 * console.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Popups;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// Layers of the hub's things that taps and swipes are cast at.
		const int MarkerLayer = 6, MapSurfaceLayer = 7, RunnerTriggerLayer = 3;

		/// The hub: its screens on one machine (the navigator picks the first), the camera rig with a
		/// view for each location, the map room's map, the runner display with the runners, the daily
		/// gift, the shops, the popups, and the maze's entrance that runs the player's current level.
		static void Glade()
		{
			// The scene's 3D camera; the MainCamera tag is the one Unity's Camera.main looks for.
			var camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			var cam = camera.AddComponent<Camera>();
			// One CameraLayer serves every location: each view and camera transition below is
			// handed this same layer, and the controller gets it as its only layer.
			var layer = new GameObject("CameraRig").AddComponent<CameraLayer>();
			var controller = camera.AddComponent<CameraController>().Set("layers", new List<CameraLayer> { layer });
			controller.camera = cam;
			// Each view sits at its location's point on the x axis (map room at 100, box at -50,
			// upgrades at 50, with the runner display at -100) and looks down by its pitch. The
			// map table view sits 2 units above the table at (100, 0, 0), pitched 90 degrees, so
			// it looks straight down on the map.
			var overviewView = View("OverviewView", new Vector3(0, 30, -40), 30);
			var mapRoomView = View("MapRoomView", new Vector3(100, 3, -6), 20);
			var mapTableView = View("MapTableView", new Vector3(100, 2, 0), 90);
			var boxView = View("BoxView", new Vector3(-50, 3, -6), 10);
			var upgradesView = View("UpgradesView", new Vector3(50, 3, -6), 10);
			// The layer starts on the overview view.
			layer.Set("behaviour", overviewView);

			// Found or made once and shared: level initialization and the popup manager both get
			// this same instance.
			var catalogues = Catalogues();
			var store = new GameObject("WaitForInitIAP").AddComponent<WaitForInitIAP>();
			// Tagged names the object after its tag; the catalogues and the store wait are the
			// initializers handed over.
			Tagged<LevelInitialization>("LevelInitialization").Set("initializers", new List<Initializer> { catalogues, store });
			Tagged<DailyGiftManager>("Dailies");
			Tagged<SwipeManager>("SwipeManager");
			new GameObject("CrossPromotion").AddComponent<RunMelriLorOnStart>();
			new GameObject("SocialDebugger").AddComponent<UserData.SocialDebugger>();
			new GameObject("MusicReport").AddComponent<MusicReport>();

			var ui = new GameObject("UI Root");
			ui.AddComponent<UICamera>();
			ui.AddComponent<UICanvas>();
			var uiCamera = ui.AddComponent<Camera>();
			uiCamera.orthographic = true;
			// Half the screen's height makes one world unit one pixel: a 1080-pixel-high screen
			// gives a size of 540, spanning 1080 units.
			uiCamera.orthographicSize = Screen.height * 0.5f;
			ui.AddComponent<ThreeFingerHideHUD>();
			// The dimming texture starts fully transparent (alpha 0), and the spinner sits under
			// it.
			var dim = Child(ui, "Dimming").AddComponent<DimmingApi>();
			var dimTexture = Child(dim.gameObject, "DimTexture").AddComponent<UITexture>();
			dimTexture.alpha = 0;
			Child(dimTexture.gameObject, "Spinner").AddComponent<UIAnimationPlayer>();
			dim.Set("txtrDim", dimTexture).Set("pnlPanel", dim.gameObject.AddComponent<UIPanel>());
			var popups = new GameObject("PopupManager").AddComponent<PopupManager>().Set("catalogues", catalogues);
			// The popups are built inside Asset, so Engine.buildingAssets is set for the whole
			// call; they are handed to the manager, which also holds the catalogues.
			Asset(() => PopupPrefabs(popups));

			// The screens, and the camera moves between the locations.
			var navigator = AddScreen<IS_GladeNavigator>(ui, "GladeNavigator").Set("activeOnStart", true);
			var overview = AddScreen<IS_GladeOverview>(ui, "Overview");
			var mapRoom = AddScreen<IS_MapRoomLocation>(ui, "MapRoom");
			var missions = AddScreen<IS_MissionSelection>(ui, "MissionSelection");
			var loadRunner = AddScreen<IS_LoadRunner>(ui, "LoadRunner");
			// Running straight from the overview's entrance goes through this screen, which gets
			// the area library and leads on to the runner loading screen.
			var runImmediate = AddScreen<MazeRunner.IS_RunImmediate>(ui, "RunImmediate").Set("areaLibrary", MazeRunner.AreaLibrary.Instance);
			var box = AddScreen<IS_TheBoxLocation>(ui, "TheBox");
			var runners = AddScreen<IS_RunnerSelection>(ui, "Runners");
			runners.gameObject.tag = "RunnerSelection";
			var upgrades = AddScreen<IS_RunnerUpgrades>(ui, "Upgrades");
			var options = AddScreen<OptionsState>(ui, "Options");
			var runnersRoot = new GameObject("RunnerDisplay");
			runnersRoot.tag = "RunnerDisplay";
			// The runner display stands apart at x = -100; its camera root carries the view the
			// runner transition moves the layer to.
			runnersRoot.transform.position = new Vector3(-100, 0, 0);
			var runnersCamera = Child(runnersRoot, "RunnersCameraRoot");
			var runnersView = runnersCamera.AddComponent<CameraBehaviour>();
			// Each transition screen moves the shared layer to its view and, on its Next event,
			// opens the location's screen, so linking an event to toBox rather than box is what
			// adds the camera move.
			var toMapRoom = CameraTransition(ui, "ToMapRoom", layer, mapRoomView, mapRoom);
			var toBox = CameraTransition(ui, "ToTheBox", layer, boxView, box);
			var toRunners = CameraTransition(ui, "ToRunners", layer, runnersView, runners);
			var toUpgrades = CameraTransition(ui, "ToUpgrades", layer, upgradesView, upgrades);
			var toOverview = CameraTransition(ui, "ToOverview", layer, overviewView, overview);
			// Several names may lead to one screen: Glade and Entrance both open the overview, and
			// MissionSelect and LevelSelect both open the mission selection. MapRoomDirect opens
			// the map room with no camera transition.
			Link(navigator, "Glade", overview, "Entrance", overview, "MapRoom", toMapRoom, "MapRoomDirect", mapRoom, "MissionSelect", missions,
				"LevelSelect", missions, "TheBox", toBox, "Runners", toRunners, "RunnerUpgrades", toUpgrades);
			// These event names must match the eventName values of the overview buttons built
			// below. Here Entrance runs the current level through runImmediate, unlike the
			// navigator's Entrance, which opens the overview.
			Link(overview, "MapRoom", toMapRoom, "TheBox", toBox, "Runners", toRunners, "RunnerUpgrades", toUpgrades, "Options", options, "Entrance", runImmediate);
			Link(runImmediate, "Next", loadRunner);
			// Back and Glade both go back to the overview through its transition; Next opens the
			// mission selection with no camera move.
			Link(mapRoom, "Back", toOverview, "Glade", toOverview, "Next", missions);
			// MapRoom here opens the map-room screen directly, not through toMapRoom, so no camera
			// transition runs.
			Link(missions, "Back", toOverview, "MapRoom", mapRoom, "Next", loadRunner);
			Link(box, "Back", toOverview);
			Link(runners, "Back", toOverview, "Play", missions);
			Link(upgrades, "Back", toOverview);
			// Options has no view of its own, so Previous returns to the overview screen without a
			// transition.
			Link(options, "Previous", overview);

			// The overview: a button for each location, its label following the location in view.
			var locations = new GameObject("GladeLocations");
			locations.AddComponent<GladeLocations>();
			var overviewPanel = Panel(overview.gameObject, "OverviewPanel");
			// Each place is an event name, its button label's text key and its view. Options and
			// Entrance have no view, so their buttons get no floating label.
			var places = new[] { ("MapRoom", "location_maproom", mapRoomView), ("TheBox", "location_box", boxView), ("Runners", "location_runners", runnersView),
				("RunnerUpgrades", "location_upgrades", upgradesView), ("Options", "location_options", null), ("Entrance", "location_entrance", null) };
			// ToArray runs the lazy Select at once, in the order of places, before the array is
			// set.
			overview.Set("locations", places.Select(p =>
			{
				var button = Button(overviewPanel, p.Item1 + "Button", p.Item2);
				if (p.Item3 != null)
				{
					// A marker under GladeLocations, copied to the view's position, gives the
					// LocationLabel a transform to follow; the view's own transform is not used as
					// the target.
					var place = Child(locations, p.Item1);
					place.transform.position = p.Item3.transform.position;
					button.gameObject.AddComponent<LocationLabel>().Set("label", button.GetComponentInChildren<UILabel>()).Set("targetTransform", place.transform);
				}
				// The eventName is the same string as the button's name prefix and as the
				// overview's Link events, so renaming one breaks the link.
				return new IS_GladeOverview.LocationInfo { button = button, eventName = p.Item1 };
			}).ToArray());
			// The overview gets the same camera, layer and overview view as the rig, plus its own
			// first-visit message.
			overview.Set("areaLibrary", MazeRunner.AreaLibrary.Instance).Set("camera", cam).Set("cameraBehaviour", overviewView).Set("cameraLayer", layer)
				.Set("overviewMusic", Audio("glade_music")).Set("messages", FirstVisit(overview, "message_glade"));

			// Each builder fills one screen made above; they share the layer and camera, and
			// Missions is handed the map room screen itself.
			MapRoom(mapRoom, layer, mapRoomView, mapTableView, cam);
			Missions(missions, mapRoom);
			TheBox(box, layer, boxView);
			Runners(runners, runnersRoot, runnersCamera, layer, runnersView, cam);

			var upgradesPanel = Panel(upgrades.gameObject, "UpgradesPanel");
			// The back button sends SendEvent with Back to the screen, which the Link above turns
			// into the transition to the overview.
			OnTap(Button(upgradesPanel, "UpgradesBack", "back"), upgrades, "SendEvent", "Back");
			// This shop front and the one in the shopping popup each get their own UpgradeTile
			// prefab.
			Child(upgradesPanel, "UpgradeShop").AddComponent<ShopFront>().Set("tilePrefab", UpgradeTile()).Set("catalogue", Goods.Keys.SUBJECT_UPGRADES)
				.Set("grid", Child(upgradesPanel, "UpgradeGrid").AddComponent<UIGrid>());
			upgrades.Set("upgradeMusic", Audio("upgrades_music"));

			var optionsPanel = Panel(options.gameObject, "OptionsPanel");
			options.Set("backButton", Button(optionsPanel, "OptionsBack", "back"));
			// The settings pages hang under the options panel.
			SettingsPages(optionsPanel);

			// The wallet is printed once the whole hub is built.
			PrintWallet();
		}

		/// The map room: the map with a marker for each area, seen from above, and its title and
		/// unlock animation; a tap on a marker selects its area.
		static void MapRoom(IS_MapRoomLocation mapRoom, CameraLayer layer, CameraBehaviour mapRoomView, CameraBehaviour mapTableView, Camera cam)
		{
			var panel = Panel(mapRoom.gameObject, "MapRoomPanel");
			var back = Button(panel, "MapBack", "back");
			var markerRoot = Child(panel, "MarkerRoot");
			// The unlock text and glow start hidden, each with an animation player, and both are
			// handed to the map room screen for its unlock effect.
			var unlockText = Label(panel, "UnlockText", "maproom_area_unlocked").gameObject;
			unlockText.AddComponent<UIAnimationPlayer>();
			unlockText.SetActive(false);
			var unlockGlow = Child(panel, "UnlockGlow");
			unlockGlow.AddComponent<UIAnimationPlayer>();
			unlockGlow.SetActive(false);
			var title = Child(panel, "TitleBar").AddComponent<MapRoomTitleBar>();
			title.Set("textLabel", Label(title.gameObject, "Title")).Set("cluesRemainingText", Text("maproom_clues_remaining"))
				.Set("areaSelectText", Text("maproom_select_area")).Set("animPlayer", title.gameObject.AddComponent<UIAnimationPlayer>());
			var lockedMessage = Child(panel, "AreaLockedMessage").AddComponent<MessageHook>().Set("message", Message("maproom_area_locked"));

			// The map: an area's marker a unit from the next along a line through the table's centre.
			var table = new GameObject("MapTable");
			// The table sits at (100, 0, 0), 2 units under the map table view.
			table.transform.position = new Vector3(100, 0, 0);
			var map = Child(table, "MapModel");
			var scaler = map.AddComponent<ScaleOnAwake>().Set("scaleMultiplier", 1f);
			var marker = AreaMarker();
			// There is one location per area, at local x = i - 1. With three areas they sit at -1,
			// 0 and 1, so the second area is at the map's centre; sequence is the area's index.
			for (int i = 0; i < MazeRunner.AreaLibrary.GetAreas().Length; i++)
			{
				var location = Child(map, "MapArea" + i);
				location.transform.localPosition = new Vector3(i - 1, 0, 0);
				// All locations share one marker prefab, both as their marker and as their child
				// marker.
				location.AddComponent<AreaMapLocation>().Set("markerPrefab", marker).Set("childMarkerPrefab", marker).sequence = i;
			}
			// The surface's collider spans x 90 to 110 and z -10 to 10, with its top at y = 0
			// (centre -0.05, height 0.1). The object stays at the origin, so the centre works as a
			// world position. It is on the map surface layer, so casts with that layer's mask hit
			// it.
			var surface = new GameObject("MapSurface");
			surface.layer = MapSurfaceLayer;
			var box = surface.AddComponent<BoxCollider>();
			box.center = new Vector3(100, -0.05f, 0);
			box.size = new Vector3(20, 0.1f, 20);
			// The click manager's mask is 1 << 6 = 64, which only matches MarkerLayer, the layer
			// AreaMarker puts every marker on.
			new GameObject("MapRoomClicks").AddComponent<MapRoomMarkerClickManager>().Set("maproom", mapRoom).Set("referenceCamera", cam)
				.Set("clickLayer", (LayerMask)(1 << MarkerLayer));

			// The marker label prefab nests AreaName under LabelRoot, under AreaMarkerLabel.
			var label = Engine.Prefab("AreaMarkerLabel");
			var labelRoot = Engine.Prefab("LabelRoot", label.transform);
			label.AddComponent<AreaLabel>().Set("areaLabel", Engine.Prefab("AreaName", labelRoot.transform).AddComponent<UILabel>()).Set("labelRoot", labelRoot);

			// swipeLayer is 1 << 7 = 128, the surface's layer. The unlock text fades in with a
			// default animation and out from alpha 1 to 0.
			mapRoom.Set("mapLocation", mapTableView).Set("swipeLayer", (LayerMask)(1 << MapSurfaceLayer)).Set("mapModel", map.transform).Set("scaler", scaler)
				.Set("mapMarkerPrefab", label).Set("markerRoot", markerRoot.transform).Set("referenceCamera", cam).Set("areaLibrary", MazeRunner.AreaLibrary.Instance)
				.Set("unlockSound", Audio("area_unlock")).Set("backButton", back).Set("unlockText", unlockText).Set("unlockAnimIn", new UIAnimation())
				.Set("unlockAnimOut", new UIAnimation { alphaFrom = 1, alphaTo = 0 }).Set("unlockGlowAnim", unlockGlow).Set("titleBar", title)
				.Set("areaLockedMessage", lockedMessage).Set("messages", FirstVisit(mapRoom, "message_maproom")).Set("cameraBehaviour", mapRoomView).Set("cameraLayer", layer)
				.Set("locationMusic", Audio("maproom_music"));
		}

		/// A map marker: a box to tap on the marker layer, a graphic for each state (a flag on the
		/// current area's), its glows and the toggle animation.
		static AreaMapMarker AreaMarker()
		{
			var go = Engine.Prefab("AreaMarker");
			// The marker goes on MarkerLayer, so the click manager's mask finds its 0.5-unit box
			// collider.
			go.layer = MarkerLayer;
			var box = go.AddComponent<BoxCollider>();
			box.size = new Vector3(0.5f, 0.5f, 0.5f);
			var glow = Engine.Prefab("ToggleGlow", go.transform);
			var toggle = glow.AddComponent<Animation>();
			toggle.clip = new AnimationClip { name = "marker_toggle" };
			var states = new List<AreaMapMarker.StateObject>();
			// Enum.GetValues yields the states in the order of their underlying values, giving one
			// graphic named after each state; only the CURRENT graphic gets the flag.
			foreach (AreaMapMarker.State state in System.Enum.GetValues(typeof(AreaMapMarker.State)))
			{
				var graphic = Engine.Prefab("Marker_" + state);
				if (state == AreaMapMarker.State.CURRENT) graphic.AddComponent<MapRoomFlag>();
				states.Add(new AreaMapMarker.StateObject { state = state, prefab = graphic });
			}
			// The toggle glow object carries both the toggle animation and the toggle glow
			// renderer.
			return go.AddComponent<AreaMapMarker>().Set("stateMaterials", states).Set("graphicLocator", Engine.Prefab("Graphic", go.transform).transform)
				.Set("highlightGlowRenderer", Engine.Prefab("Highlight", go.transform).AddComponent<Renderer>()).Set("toggleAnim", toggle)
				.Set("toggleGlowRenderer", glow.AddComponent<Renderer>()).Set("clickLocked", Audio("marker_locked")).Set("clickavailable", Audio("marker_click"))
				.Set("clickCollider", box);
		}

		/// Level selection: a page of tiles for the area shown (a spare page slides in for the next
		/// one), the area's title and clues, its leaderboard, and the buttons to move between areas,
		/// unlock the next one and run.
		static void Missions(IS_MissionSelection missions, IS_MapRoomLocation mapRoom)
		{
			var panel = Panel(missions.gameObject, "MissionPanel");
			var display = Child(panel, "Display").AddComponent<MissionSelectionDisplay>();
			// One tile prefab is shared by both pages.
			var tile = MissionTile();
			var unlockButtons = new List<UIButton>();
			// Builds one page. The unlock button's name depends on how many unlock buttons exist
			// when it is called, so the first page gets UnlockArea and the second UnlockAreaAlt.
			MissionSelectionAreaDisplay Page(string name)
			{
				var page = Child(display.gameObject, name);
				page.AddComponent<UIPanel>();
				var unlock = Child(page, name + "Unlock");
				var button = Button(unlock, unlockButtons.Count == 0 ? "UnlockArea" : "UnlockAreaAlt", "levels_unlock_area");
				unlockButtons.Add(button);
				var areaDisplay = page.AddComponent<MissionSelectionAreaDisplay>();
				button.gameObject.AddComponent<MissionSelectionUnlockButtonAlignment>().Set("areaDisplay", areaDisplay)
					.Set("rightPosition", Child(unlock, "Right").transform).Set("centerPosition", Child(unlock, "Center").transform);
				// The unlock elements start hidden and are handed to the page as its
				// unlockElements.
				unlock.SetActive(false);
				return areaDisplay.Set("missionTilePrefab", tile).Set("missionGrid", Child(page, "Tiles").AddComponent<UIGrid>()).Set("unlockSound", Audio("level_unlock"))
					.Set("cluesForNextLabel", Label(unlock, "CluesForNext", "levels_clues_for_next")).Set("unlockElements", unlock);
			}
			// Two pages, so one can slide in while the other shows; the horizontal translation
			// gets them in the same order as the display.
			var page1 = Page("AreaPage");
			var page2 = Page("AreaPageAlt");
			display.Set("areaDisplay", page1).Set("areaDisplay_alt", page2).Set("titleLabel", Label(panel, "AreaTitle")).Set("cluesLabel", Label(panel, "TotalClues"))
				.Set("totalCluesText", Text("levels_total_clues"));
			display.gameObject.AddComponent<MissionSelectionHorizontalTranslation>().Set("display1", page1).Set("display2", page2);

			// The swipe bounds take the screen's size when the scene is built, e.g. 1920 by 1080.
			var bounds = Child(panel, "SwipeArea").AddComponent<UIWidget>();
			bounds.Width = Screen.width;
			bounds.Height = Screen.height;
			var swipe = panel.AddComponent<SwipeNavigation>().Set("swipeBoundsWidget", bounds);
			// unlockButtons is copied with ToArray here, after both pages have added their
			// buttons, so the controller gets both.
			panel.AddComponent<MissionSelectionAreaController>().Set("Swipe", swipe).Set("missionSelection", missions).Set("display", display)
				.Set("button_nextArea", Button(panel, "NextArea", "levels_next_area")).Set("button_prevArea", Button(panel, "PrevArea", "levels_previous_area"))
				.Set("unlockButtons", unlockButtons.ToArray());

			// Leaderboard hands back the scores object through its out parameter, and the toggles
			// and draggable panel hang on it.
			var leaderboard = Leaderboard<UILeaderboardsMaproom>(Child(panel, "Leaderboard"), out GameObject scores)
				.Set("globalToggle", Child(scores, "Global").AddComponent<UIToggle>()).Set("friendsToggle", Child(scores, "Friends").AddComponent<UIToggle>())
				.Set("panel", scores.AddComponent<UIDraggablePanel>());

			missions.Set("areaLibrary", MazeRunner.AreaLibrary.Instance).Set("button_back", Button(panel, "LevelsBack", "back"))
				.Set("button_mapRoom", Button(panel, "LevelsMapRoom", "levels_map_room")).Set("button_run", Button(panel, "Run", "run"))
				.Set("missionSelectMusic", Audio("levels_music")).Set("maproom", mapRoom).Set("uiLeaderboards", leaderboard).Set("messages", FirstVisit(missions, "message_levels"))
				.Set("display", display);
		}

		/// Prints the state the leaderboard panel shows when it changes, and again after a login fails.
		class LeaderboardReport : MonoBehaviour
		{
			/// <summary>
			/// The panel's states in priority order: the first active one is the one printed.
			/// </summary>
			public GameObject[] states;
			/// <summary>
			/// The last printed state name; null makes the next Update print even if nothing
			/// changed.
			/// </summary>
			string last;

			/// <summary>
			/// Subscribing in Awake and unsubscribing in OnDestroy keeps the static event from
			/// calling into a destroyed component.
			/// </summary>
			void Awake() { UserData.SocialWrapper.OnUserAuthenticationFailed += Reprint; }

			void OnDestroy() { UserData.SocialWrapper.OnUserAuthenticationFailed -= Reprint; }

			void Reprint() { last = null; }

			void Update()
			{
				// With none active it prints "no". With LoggedOut and Loading both active,
				// LoggedOut is printed, because it comes first.
				var shown = states.FirstOrDefault(s => s.activeSelf);
				string state = shown == null ? "no" : shown.name;
				// Time.time is printed to two decimals, e.g. 3.456 as 3.46s.
				if (state != last) System.Console.WriteLine("  [{0:0.00}s] leaderboard panel shows its {1} state", Time.time, state);
				last = state;
			}
		}

		/// Prints each piece of music as it comes to be heard.
		class MusicReport : MonoBehaviour
		{
			/// <summary>
			/// The players heard now. One drops out when its volume falls to 0, so it is printed
			/// again when it comes back.
			/// </summary>
			readonly HashSet<AudioPlayer> heard = new HashSet<AudioPlayer>();

			void Update()
			{
				// Every frame, all AudioPlayers under a Music component are checked; players
				// outside music are ignored.
				foreach (var piece in FindObjectsOfType(typeof(AudioPlayer)).Cast<AudioPlayer>().Where(p => p.GetComponentInParent<Music>() != null))
				{
					// HashSet.Add returns false for a player already held, so each player is
					// printed once per stretch of being heard.
					if (piece.volume <= 0) heard.Remove(piece);
					else if (heard.Add(piece)) System.Console.WriteLine("  [{0:0.00}s] music plays: {1}", Time.time, piece.name);
				}
			}
		}

		/// A leaderboard panel of the game's kind T: the logged-out state with the login and its bonus, the
		/// scores (hidden until the panel shows them) with their rows, and the loading state.
		static T Leaderboard<T>(GameObject board, out GameObject scores) where T : UILeaderboards
		{
			var loggedOut = Child(board, "LoggedOut");
			Label(loggedOut, "LeaderboardLoggedOut", "leaderboard_logged_out");
			var bonus = Child(loggedOut, "LoginBonus");
			// The out parameter is assigned here, before the rows and the report use it.
			scores = Child(board, "Scores");
			scores.SetActive(false);
			var loading = Child(board, "Loading");
			var rows = Child(scores, "Rows");
			// Five rows, numbered 0 to 4.
			var display = scores.AddComponent<UIBetterLeaderboard>().Set("leaderboardEntries", Enumerable.Range(0, 5).Select(i => LeaderboardRow(rows, i)).ToArray())
				.Set("unavailableState", Label(scores, "LeaderboardUnavailable", "leaderboard_unavailable").gameObject).Set("visibleState", rows)
				.Set("loadingState", Child(scores, "RowsLoading"));
			board.AddComponent<UserData.SocialDisabler>();
			// The order loggedOut, scores, loading decides which state the report prints when more
			// than one is active.
			board.AddComponent<LeaderboardReport>().states = new[] { loggedOut, scores, loading };
			// The panel of kind T gets the three states and an inner leaderboard that wraps the
			// rows display.
			return board.AddComponent<T>().Set("bonusContainer", bonus).Set("bonusLabel", Label(bonus, "LoginBonusLabel", "leaderboard_login_bonus"))
				.Set("loginButton", Button(loggedOut, "LeaderboardLogin", "leaderboard_login")).Set("uiLeaderboard", board.AddComponent<UILeaderboard>().Set("leaderboard", display))
				.Set("loggedOutState", loggedOut).Set("visibleState", scores).Set("loadingState", loading);
		}

		/// A leaderboard's row: the place, name, time left and picture of a player.
		static UILeaderboardEntry LeaderboardRow(GameObject parent, int i)
		{
			var row = Child(parent, "LeaderboardRow" + i);
			// The time is split into minutes, seconds and hundredths labels.
			var time = Child(row, "Time").AddComponent<FormattedTimeDisplay>();
			time.Set("lblMinutes", Label(time.gameObject, "Minutes")).Set("lblSeconds", Label(time.gameObject, "Seconds")).Set("lblHundredths", Label(time.gameObject, "Hundredths"));
			return row.AddComponent<UILeaderboardEntry>().Set("rankLabel", Label(row, "Rank")).Set("nameLabel", Label(row, "Name")).Set("scoreDisplay", time)
				.Set("pictureTexture", Child(row, "Picture").AddComponent<UITexture>());
		}

		/// A level's tile: its number, best time, lock and the clues found (seven pips).
		static GameObject MissionTile()
		{
			var go = Engine.Prefab("MissionTile");
			// Group 1 puts all tiles in one NGUI toggle group, so selecting one unselects the
			// others.
			go.AddComponent<UIToggle>().Set("group", 1);
			go.AddComponent<UIAnimationPlayer>();
			var clues = Engine.Prefab("ClueDisplay");
			// Each of the seven pips has a hidden Found child that its toggle activates; its
			// deactivate list is empty.
			var pips = Enumerable.Range(0, 7).Select(i =>
			{
				var pip = Engine.Prefab("Pip" + i, clues.transform);
				var found = Engine.Prefab("Found", pip.transform);
				found.SetActive(false);
				var toggle = pip.AddComponent<ToggleCluePip>();
				toggle.activate = new List<GameObject> { found };
				toggle.deactivate = new List<GameObject>();
				return toggle;
			}).ToList();
			clues.AddComponent<ClueDisplay>().Set("pips", pips).Set("pipsBackground", clues.AddComponent<UITexture>());
			var lockSprite = Engine.Prefab("Lock", go.transform).AddComponent<UISprite>();
			// The four-clue and seven-clue fields both get the same seven-pip display. The colours
			// pair white for enabled or selected with gray otherwise.
			go.AddComponent<MissionTile>().Set("numLabel", Engine.Prefab("Number", go.transform).AddComponent<UILabel>())
				.Set("timeLabel", Engine.Prefab("BestTime", go.transform).AddComponent<UILabel>()).Set("lockSprite", lockSprite)
				.Set("color_enabled", Color.white).Set("color_disabled", Color.gray).Set("color_clock_selected", Color.white).Set("color_clock_unselected", Color.gray)
				.Set("display4Clues", clues).Set("display7Clues", clues).Set("displayParent", Engine.Prefab("Clues", go.transform).transform)
				.Set("bgColorSelected", Color.white).Set("background_unlocked", Engine.Prefab("Background", go.transform).AddComponent<UISprite>())
				.Set("selectedOverlayColor", Color.yellow);
			return go;
		}

		/// The box: the lift and crate that open when a gift waits, the daily gift button, and the
		/// daily panel with a day's entry for each day of the row.
		static void TheBox(IS_TheBoxLocation box, CameraLayer layer, CameraBehaviour boxView)
		{
			var main = Panel(box.gameObject, "BoxPanel");
			// Back reaches the overview through SendEvent and the box's Link.
			OnTap(Button(main, "BoxBack", "back"), box, "SendEvent", "Back");
			var indicator = Child(main, "GiftIndicator").AddComponent<DailyGiftIndicator>();
			// The gift button is made without a text key, so its label starts empty; the indicator
			// is given that label.
			var giftButton = Button(indicator.gameObject, "DailyGift");
			indicator.Set("button", giftButton).Set("label", giftButton.GetComponentInChildren<UILabel>());

			var daily = Panel(box.gameObject, "DailyPanel");
			var back = Button(daily, "DailyBack", "back");
			// The video button carries its analytics id and is marked a monetization button.
			var video = Button(daily, "WatchVideo", "daily_watch_video").Set("analyticsId", "UI:Monetization:DailyWatchVideo").Set("analyticsType", GA_ButtonType.Monetization);
			var screen = Child(daily, "DailyScreen").AddComponent<DailyScreenVisualOld>();
			var normal = Child(screen.gameObject, "NormalElements");
			var grandPrize = Child(screen.gameObject, "GrandPrizeElements");
			var counter = Child(grandPrize, "GrandPrizeCounter").AddComponent<DailyScreenGrandPrizeTotalCounter>();
			// Makes a named child with an animation player, used for the glows and the in and out
			// animations.
			UIAnimationPlayer Animated(GameObject parent, string name) { return Child(parent, name).AddComponent<UIAnimationPlayer>(); }
			counter.Set("coinsCounter", Label(counter.gameObject, "GrandPrizeCoins")).Set("gemsCounter", Label(counter.gameObject, "GrandPrizeGems"))
				.Set("keyLabel", Label(counter.gameObject, "GrandPrizeKey")).Set("coinsGlowAnimation", Animated(counter.gameObject, "CoinsGlow"))
				.Set("gemsGlowAnimation", Animated(counter.gameObject, "GemsGlow")).Set("animationIn", Animated(counter.gameObject, "In"))
				.Set("animationOut", Animated(counter.gameObject, "Out")).Set("subCountSound", Audio("daily_count")).Set("totalCountSound", Audio("daily_total"));
			// Seven days, each from its own DayEntry prefab; only the seventh (i == 6) is the big
			// reward.
			var entries = Enumerable.Range(0, 7).Select(i => new DailyScreenVisualOld.DayEntry { entryPrefab = DayEntry(), isBigReward = i == 6 }).ToList();
			var totalCoins = Label(normal, "TotalCoins");
			var totalGems = Label(normal, "TotalGems");
			screen.Set("entries", entries).Set("timeRemaining", Label(normal, "NextGiftIn", "daily_time_remaining")).Set("entryGrid", Child(screen.gameObject, "Days").AddComponent<UIGrid>())
				.Set("color_yesterday", Color.white).Set("color_tomorrow", Color.gray).Set("color_later", Color.gray).Set("hlColor", Color.yellow)
				.Set("labelTotalCoins", totalCoins).Set("labelTotalGems", totalGems).Set("labelTotalCoins_GrandPrize", Label(grandPrize, "GrandPrizeTotalCoins"))
				.Set("labelTotalGems_GrandPrize", Label(grandPrize, "GrandPrizeTotalGems")).Set("elements_normal", normal).Set("elements_grandPrize", grandPrize)
				.Set("sound_coin", Audio("daily_coin")).Set("sound_gem", Audio("daily_gem")).Set("redemptionSound", Audio("daily_redeem"))
				.Set("glow_coins", totalCoins.gameObject.AddComponent<UIAnimationPlayer>()).Set("glow_gems", totalGems.gameObject.AddComponent<UIAnimationPlayer>())
				.Set("GrandPrizeCongratulationsBar", Animated(grandPrize, "Congratulations").gameObject).Set("GrandPrizeDescription", Animated(grandPrize, "Description").gameObject)
				.Set("GrandPrizeTotalCounter", counter.gameObject);

			// The goody bag panel is built as a standalone object and handed to the box as its
			// panel prefab.
			var goodyBag = Engine.Prefab("GoodyBagPanel");
			goodyBag.AddComponent<GoodyBagScreen>().Set("costLabel", Engine.Prefab("Cost", goodyBag.transform).AddComponent<UILabel>())
				.Set("buyButton", Engine.Prefab("BuyGoodyBag", goodyBag.transform).AddComponent<UIButton>()).Set("cancelButton", Engine.Prefab("Cancel", goodyBag.transform).AddComponent<UIButton>())
				.Set("coinLabel", Engine.Prefab("Coins", goodyBag.transform).AddComponent<UILabel>()).Set("gemsLabel", Engine.Prefab("Gems", goodyBag.transform).AddComponent<UILabel>());

			var lift = new GameObject("Lift").AddComponent<Animation>();
			var crate = new GameObject("Crate").AddComponent<Animation>();
			// ClampForever holds the open transition's last frame, so the lift stays open after it
			// plays.
			lift.clips.Add(new AnimationClip { name = "Elevator_OpenTransition", wrapMode = WrapMode.ClampForever });
			box.Set("elevatorAnimation", lift).Set("crateAnimation", crate).Set("dailyButton", giftButton.gameObject).Set("dailyBackButton", back)
				.Set("dailyWatchVideoButton", video).Set("dailyPanel", daily.GetComponent<UIPanel>()).Set("giftAvailable", Text("daily_gift_available"))
				.Set("giftUnavailable", Text("daily_gift_unavailable")).Set("mainPanel", main.GetComponent<UIPanel>()).Set("goodyBagPanelPrefab", goodyBag.AddComponent<UIPanel>())
				.Set("messages", FirstVisit(box, "message_box")).Set("cameraBehaviour", boxView).Set("cameraLayer", layer).Set("locationMusic", Audio("box_music"));
		}

		/// A day on the daily panel: its day and gift, and the looks for a day to come, a day done
		/// and today (with their glows); the last day's gift is a present.
		static GameObject DayEntry()
		{
			var go = Engine.Prefab("DayEntry");
			// Parts go under the entry unless a parent is given.
			GameObject Part(string name, Transform parent = null) { return Engine.Prefab(name, parent ?? go.transform); }
			var done = Part("Done");
			var selected = Part("Selected");
			selected.AddComponent<UIAnimationPlayer>();
			// The glows are the first children of done and selected, which the GetChild(0) lookups
			// below rely on. A child added to either before its glow would change what they find.
			Part("DoneGlow", done.transform).AddComponent<UIAnimationPlayer>();
			Part("SelectedGlow", selected.transform).AddComponent<UIAnimationPlayer>();
			var presentSelected = Part("PresentSelected");
			presentSelected.AddComponent<UIAnimationPlayer>();
			var entry = go.AddComponent<DailyScreenEntry>();
			// Each look and label of the day is a separate part. The entry is given the objects,
			// and each gets the NGUI widget it needs.
			entry.normal = Part("Normal");
			entry.done = done;
			entry.done_glow = done.transform.GetChild(0).gameObject;
			entry.selected = selected;
			entry.selected_glow = selected.transform.GetChild(0).gameObject;
			entry.currencyIcon = Part("CurrencyIcon");
			entry.currencyIcon.AddComponent<UISprite>();
			entry.currencyLabel = Part("CurrencyLabel");
			entry.currencyLabel.AddComponent<UILabel>();
			entry.dayLabel = Part("DayLabel");
			entry.dayLabel.AddComponent<UILabel>();
			entry.present = Part("Present");
			entry.present.AddComponent<UISprite>();
			entry.present_selected = presentSelected;
			entry.presentLabel = Part("PresentLabel");
			entry.presentLabel.AddComponent<UILabel>();
			return go;
		}

		/// The runners: a spot for each runner in the display with the camera's places, the clicks
		/// on them, and the selection screen with the stats, rename and the buttons to page through.
		static void Runners(IS_RunnerSelection runners, GameObject root, GameObject cameraRoot, CameraLayer layer, CameraBehaviour runnersView, Camera cam)
		{
			// One spot per character, 3 units apart along x from the display's root at -100, so
			// spot 2 is at x = -94 in the world.
			var spots = Enumerable.Range(0, CharacterAssetAPI.GetCharacters().Count).Select(i =>
			{
				var spot = Child(root, "Spot" + i);
				spot.transform.localPosition = new Vector3(3 * i, 0, 0);
				var view = Child(spot, "CameraPosition");
				// The body view stands 4 units behind at 1.5 up; the head view stands 1.5 behind
				// at 1.7 up.
				view.transform.localPosition = new Vector3(0, 1.5f, -4);
				var head = Child(spot, "CameraPositionHead");
				head.transform.localPosition = new Vector3(0, 1.7f, -1.5f);
				return spot.AddComponent<CharacterAndCameraSpot>().Set("cameraPosition", view.transform).Set("cameraPositionHead", head.transform);
			}).ToArray();
			// spots[0] is the player spot, so at least one character is needed or the index
			// throws.
			var display = root.AddComponent<RunnerDisplay>().Set("cameraRootTransform", cameraRoot.transform).Set("playerSpot", spots[0].transform).Set("playerSpots", spots);
			// The trigger is a 1 by 2 by 1 box on layer 3, which the detector's mask 1 << 3 = 8
			// matches.
			var trigger = Engine.Prefab("RunnerTrigger");
			trigger.layer = RunnerTriggerLayer;
			trigger.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
			new GameObject("RunnerClicks").AddComponent<RunnerDisplayClickDetector>().Set("activeScreen", runners).Set("runnerDisplay", display)
				.Set("referenceCamera", cam).Set("triggerPrefab", trigger).Set("triggerLayer", (LayerMask)(1 << RunnerTriggerLayer));

			var panel = Panel(runners.gameObject, "RunnersPanel");
			var animIn = panel.AddComponent<UIAnimationPlayer>();
			// The in animation keeps its default clip, and the out one fades alpha from 1 to 0;
			// both sit on the panel.
			var animOut = panel.AddComponent<UIAnimationPlayer>().Set("clip", new UIAnimation { alphaFrom = 1, alphaTo = 0 });
			var info = Child(panel, "RunnerInfo");
			var name = Label(info, "RunnerName");
			var stats = Child(info, "Stats").AddComponent<RunnerStatsUnit>();
			stats.Set("nameLabel", name).Set("staminaLabel", Label(stats.gameObject, "Stamina", "runner_stamina")).Set("speedLabel", Label(stats.gameObject, "Speed", "runner_speed"));
			// Next and previous send their messages to the screen with no argument.
			OnTap(Button(info, "NextRunner", "runner_next"), runners, "ToNextRunner");
			OnTap(Button(info, "PreviousRunner", "runner_previous"), runners, "ToPreviousRunner");
			var rename = Child(panel, "Rename");
			// The runner objects and rename objects are one group each: the info group and the
			// rename group.
			runners.Set("button_run", Button(info, "RunnerRun", "run")).Set("button_close", Button(info, "RunnersBack", "back")).Set("label_runner_name", name)
				.Set("run_label_run", Text("run")).Set("button_rename", Button(info, "RenameRunner", "runner_rename")).Set("label_new_name", Label(rename, "NewName"))
				.Set("button_rename_back", Button(rename, "RenameBack", "back")).Set("button_rename_ok", Button(rename, "RenameOK", "ok"))
				.Set("statsSpecialRoot", Child(stats.gameObject, "Special")).Set("runnerObjects", new[] { info }).Set("renameObjects", new[] { rename })
				.Set("anim_in", animIn).Set("anim_out", animOut).Set("messages", FirstVisit(runners, "message_runners")).Set("statsUnit", stats)
				.Set("cameraBehaviour", runnersView).Set("cameraLayer", layer).Set("locationMusic", Audio("runners_music"));
		}

		/// An upgrade shop's tile: the next upgrade of a set, its price and the button that buys it.
		static GameObject UpgradeTile()
		{
			// Every call builds a new tile prefab with its name, price and buy button.
			var go = Engine.Prefab("UpgradeTile");
			go.AddComponent<ShopTile>().Set("nameLabel", Engine.Prefab("UpgradeName", go.transform).AddComponent<UILabel>())
				.Set("priceLabel", Engine.Prefab("UpgradePrice", go.transform).AddComponent<UILabel>())
				.Set("upgradeButton", Engine.Prefab("BuyUpgrade", go.transform).AddComponent<UIButton>()).Set("maxedText", Text("upgrade_maxed"));
			return go;
		}

		/// The goodies shop (goods for real money): a tile for each goody.
		static GoodyShopFront GoodyShop()
		{
			var go = Engine.Prefab("GoodyShop");
			// Builds each tile kind with the same parts; only the component type T differs.
			GameObject Tile<T>(string name) where T : GoodyTile
			{
				var tile = Engine.Prefab(name);
				UILabel TileLabel(string part) { return Engine.Prefab(part, tile.transform).AddComponent<UILabel>(); }
				tile.AddComponent<T>().Set("titleLabel", TileLabel("GoodyTitle")).Set("descriptionLabel", TileLabel("GoodyDescription"))
					.Set("imageHolder", Engine.Prefab("GoodyImage", tile.transform).AddComponent<UITexture>())
					.Set("buyButton", Engine.Prefab("BuyGoody", tile.transform).AddComponent<UIButton>()).Set("currencyValueLabel", TileLabel("GoodyPrice"));
				return tile;
			}
			// Each call makes a new shop with new tile prefabs.
			return go.AddComponent<GoodyShopFront>().Set("tilePrefab", Tile<GoodyTile>("GoodyTile")).Set("runnerPackTilePrefab", Tile<GoodyTileRunnerPack>("RunnerPackTile"))
				.Set("goodybagTilePrefab", Tile<GoodyTileValueBundle>("GoodyBagTile")).Set("catalogue", Goods.Keys.SUBJECT_GOODIES)
				.Set("grid", Engine.Prefab("GoodyGrid", go.transform).AddComponent<UIGrid>());
		}

		/// The settings' pages: the main one leads to the others, each of which leads back.
		static void SettingsPages(GameObject parent)
		{
			var pages = Child(parent, "Pages");
			var main = Child(pages, "SettingsMain").AddComponent<IS_SettingsMain>();
			// Adds a page, a button on the main page that sends Activate to it, and a back button
			// on the page that sends Activate to the main page. The page starts inactive.
			T Page<T>(string name, string key) where T : SettingsScreen
			{
				var page = Child(pages, name).AddComponent<T>();
				// The main page's button is named To plus the page's name.
				OnTap(Button(main.gameObject, "To" + name, key), page, "Activate");
				OnTap(Button(page.gameObject, name + "Back", "back"), main, "Activate");
				page.gameObject.SetActive(false);
				return page;
			}
			var misc = Page<IS_SettingsMisc>("SettingsMisc", "settings_misc");
			var moreGames = Button(misc.gameObject, "MoreGames", "settings_more_games");
			moreGames.gameObject.AddComponent<MelriLorMoreGamesButton>().Set("menuButton", moreGames);
			var sound = Child(misc.gameObject, "SoundNotice");
			// The sound notice shows one of two texts, chosen by the sound mode On or Off.
			misc.gameObject.AddComponent<LabelOnSoundToggle>().Set("states", new[]
			{
				new LabelOnSoundToggle.SoundModeToString().Set("mode", Options.AudioMode.Mode.On).Set("labelText", Text("settings_sound_on")),
				new LabelOnSoundToggle.SoundModeToString().Set("mode", Options.AudioMode.Mode.Off).Set("labelText", Text("settings_sound_off")),
			}).Set("animationPlayer", sound.AddComponent<UIAnimationPlayer>()).Set("panel", sound.AddComponent<UIPanel>()).Set("label", Label(sound, "SoundMode"));
			// The sound setting is a UIToggle button with its label.
			misc.Set("toggle_Sound", Button<UIToggle>(misc.gameObject, "Sound", "settings_sound"));
			var language = Page<IS_SettingsLanguage>("SettingsLanguage", "settings_language");
			Child(language.gameObject, "Languages").AddComponent<UIDraggablePanel>();
			var credits = Page<IS_SettingsCredits>("SettingsCredits", "settings_credits");
			var scroll = Child(credits.gameObject, "CreditsScroll");
			scroll.AddComponent<UIDraggablePanel>();
			credits.Set("creditsLabel", Label(scroll, "Credits")).Set("copyrightNotices", new List<SerializedString> { Text("credits_notice") });
			var notifications = Page<IS_SettingsNotification>("SettingsNotifications", "settings_notifications");
			notifications.Set("toggle_NotifyAvailable", Button<UIToggle>(notifications.gameObject, "NotifyGift", "settings_notify_gift"));
		}

		/// The popups the popup manager makes, each a panel with the popup's parts.
		static PopupManager PopupPrefabs(PopupManager manager)
		{
			// A confirm popup gets OK always and Cancel only when cancel is true. Otherwise the
			// field is set to null, and no button is made, since the conditional only evaluates
			// Button when cancel is true.
			UIPanel Confirm<T>(string name, string key, bool cancel = true) where T : ConfirmCancelPopup
			{
				var go = PopupPanel(name, key);
				go.AddComponent<T>().Set("confirmButton", Button(go, "PopupOK", "ok")).Set("cancelButton", cancel ? Button(go, "PopupCancel", "cancel") : null);
				return go.GetComponent<UIPanel>();
			}
			// An info popup: one OK button as its close button.
			UIPanel Info<T>(string name, string key) where T : InfoPopup
			{
				var go = PopupPanel(name, key);
				go.AddComponent<T>().Set("closeButton", Button(go, "PopupOK", "ok"));
				return go.GetComponent<UIPanel>();
			}
			var objective = PopupPanel("ObjectivePopup", null);
			// GetComponentInChildren finds the Message label, the first child PopupPanel made.
			objective.AddComponent<ObjectivePopup>().Set("messageLabel", objective.GetComponentInChildren<UILabel>())
				.Set("titleLabel", Label(objective, "ObjectiveTitle")).Set("icon", Engine.Prefab("Icon", objective.transform).AddComponent<UISprite>());
			var tutorial = Info<TutorialPopup>("TutorialPopup", null);
			tutorial.GetComponent<TutorialPopup>().Set("messageLabel", tutorial.GetComponentInChildren<UILabel>())
				.Set("narratorTexture", Engine.Prefab("Narrator", tutorial.transform).AddComponent<UITexture>());
			var error = Info<ErrorPopup>("ErrorPopup", null);
			error.GetComponent<ErrorPopup>().Set("messageLabel", error.GetComponentInChildren<UILabel>()).Set("titleLabel", Label(error.gameObject, "ErrorTitle", "error_title"));
			var restore = Info<RestorePurchasesResultPopup>("RestorePurchasesPopup", null);
			restore.GetComponent<RestorePurchasesResultPopup>().Set("showOnSuccess", new[] { Label(restore.gameObject, "Restored", "restore_success").gameObject })
				.Set("showOnError", new[] { Label(restore.gameObject, "NotRestored", "restore_failed").gameObject });
			// The settings popup is a plain info popup with the settings text.
			var settings = Info<InfoPopup>("SettingsPopup", "settings");
			var unlock = Confirm<UnlockNextAreaPopup>("UnlockNextAreaPopup", "popup_unlock_area");
			unlock.GetComponent<UnlockNextAreaPopup>().Set("offerLabel", unlock.GetComponentInChildren<UILabel>());
			// The video reward popup has no cancel button.
			var reward = Confirm<WatchAdsRewardPopup>("WatchAdsRewardPopup", "popup_video_reward", false);
			reward.GetComponent<WatchAdsRewardPopup>().Set("rewardLabel", reward.GetComponentInChildren<UILabel>());

			var buyCurrency = PopupPanel("BuyCurrencyPopup", null);
			// This goody shop is its own instance, separate from the one in the shopping popup.
			GoodyShop().transform.parent = buyCurrency.transform;
			buyCurrency.AddComponent<BuyCurrencyPopup>().Set("titleLabel", buyCurrency.GetComponentInChildren<UILabel>()).Set("closeButton", Button(buyCurrency, "PopupCancel", "cancel"));

			var shop = PopupPanel("ShoppingPopup", null);
			var upgradeShop = Engine.Prefab("UpgradeShop");
			upgradeShop.AddComponent<ShopFront>().Set("tilePrefab", UpgradeTile()).Set("catalogue", Goods.Keys.SUBJECT_UPGRADES)
				.Set("grid", Engine.Prefab("UpgradeGrid", upgradeShop.transform).AddComponent<UIGrid>());
			// The shopping popup holds both an upgrade shop and a goody shop, plus the texts for
			// their titles.
			shop.AddComponent<PurchasePopup>().Set("btn_run", Button(shop, "ShopRun", "run")).Set("btn_close", Button(shop, "ShopClose", "close"))
				.Set("btn_back", Button(shop, "ShopBack", "back")).Set("contentRoot", Engine.Prefab("Content", shop.transform).transform)
				.Set("upgradeShopFront", upgradeShop.GetComponent<ShopFront>()).Set("goodyShopFront", GoodyShop()).Set("titleLabel", shop.GetComponentInChildren<UILabel>())
				.Set("goodiesString", Text("shop_goodies")).Set("upgradesString", Text("shop_upgrades"));

			// The objective panel is both the prefab and the popup. The reset, quit and claim
			// popups can be cancelled, while missed gift, no video and home entertainment only
			// confirm.
			return manager.Set("buyCurrencyPopupPrefab", buyCurrency.GetComponent<UIPanel>()).Set("objectivePopupPrefab", objective.GetComponent<UIPanel>())
				.Set("objectivePopup", objective.GetComponent<UIPanel>()).Set("settingsScreenPopup", settings)
				.Set("progressResetPopup", Confirm<ConfirmCancelPopup>("ResetProgressPopup", "popup_reset_progress"))
				.Set("quitRunningPopup", Confirm<ConfirmCancelPopup>("QuitRunningPopup", "popup_quit_running"))
				.Set("claimDailyRewardPopup", Confirm<ConfirmCancelPopup>("ClaimDailyRewardPopup", "popup_claim_daily"))
				.Set("tutorialPopup", tutorial).Set("shoppingPopup", shop.GetComponent<UIPanel>())
				.Set("dailyGiftMissedPopup", Confirm<ConfirmCancelPopup>("DailyGiftMissedPopup", "popup_daily_missed", false))
				.Set("noV4VCAvailablePopup", Confirm<ConfirmCancelPopup>("NoVideoPopup", "popup_no_video", false)).Set("watchAdsRewardPopup", reward)
				.Set("restorePurchasesResultPopup", restore).Set("unlockNextAreaPopup", unlock)
				.Set("homeEntertainmentPopup", Confirm<ConfirmCancelPopup>("HomeEntertainmentPopup", "popup_home_entertainment", false)).Set("errorPopup", error);
		}

		/// A popup's panel with its message (a key in the runner table).
		static GameObject PopupPanel(string name, string key)
		{
			var go = new GameObject(name);
			// A null key leaves the message label without text.
			go.AddComponent<UIPanel>();
			Label(go, "Message", key);
			return go;
		}

		static CameraBehaviour View(string name, Vector3 position, float pitch)
		{
			var go = new GameObject(name);
			go.transform.position = position;
			// Pitch turns about x only: 90 looks straight down, 30 looks down at 30 degrees.
			go.transform.rotation = Quaternion.Euler(pitch, 0, 0);
			return go.AddComponent<CameraBehaviour>();
		}

		/// The catalogues that the loading scene filled, which live on across scenes; where there are none (a
		/// scene started by name, or a start-up that dropped the last ones), new ones from the bundled files.
		static Goods.Catalogues Catalogues()
		{
			// A new one gets the tag this lookup searches for, so the next scene finds it.
			return Hierarchy.GetComponentWithTag<Goods.Catalogues>("Catalogues") ?? Tagged<Goods.Catalogues>("Catalogues").Set("inventories", Assets.Catalogues());
		}

		static T Tagged<T>(string tag) where T : Component
		{
			var go = new GameObject(tag);
			// Name and tag are the same string; Unity throws if the tag is not defined in the
			// project.
			go.tag = tag;
			return go.AddComponent<T>();
		}

		static T AddScreen<T>(GameObject parent, string name) where T : InterfaceScreen
		{
			return Child(parent, name).AddComponent<T>();
		}

		static IS_CameraTransition CameraTransition(GameObject parent, string name, CameraLayer layer, CameraBehaviour view, InterfaceScreen next)
		{
			var transition = AddScreen<IS_CameraTransition>(parent, name).Set("cameraLayer", layer).Set("cameraBehaviour", view).Set("easingType", IS_CameraTransition.EasingType.EaseInOut);
			Link(transition, "Next", next);
			return transition;
		}

		/// Adds the screen's transitions: pairs of an event's name and the screen it leads to.
		static void Link(InterfaceScreen from, params object[] pairs)
		{
			// The private transitions list is read by reflection and appended to, so earlier links
			// stay. pairs must have an even length, since pairs[i + 1] is read, and a value of the
			// wrong type in a slot throws on the cast.
			var transitions = (List<InterfaceScreen.Transition>)typeof(InterfaceScreen).GetField("transitions", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(from);
			for (int i = 0; i < pairs.Length; i += 2)
			{
				transitions.Add(new InterfaceScreen.Transition { eventName = (string)pairs[i], target = (InterfaceScreen)pairs[i + 1] });
			}
		}

		/// A tap on the button sends the message to the target, as the scene's button message does.
		static void OnTap(UIButton button, Component target, string message, object argument = null)
		{
			// The handler keeps target and argument; with no argument, SendMessage gets null.
			button.onClick += () => target.SendMessage(message, argument);
		}

		static GameObject Panel(GameObject parent, string name)
		{
			var go = Child(parent, name);
			go.AddComponent<UIPanel>();
			return go;
		}

		static UIButton Button(GameObject parent, string name, string key = null)
		{
			// With no key, the button's label is made empty.
			return Button<UIButton>(parent, name, key);
		}

		/// A button with its label.
		static T Button<T>(GameObject parent, string name, string key) where T : UIButton
		{
			var button = Child(parent, name).AddComponent<T>();
			// The label is named after the button plus Label.
			Label(button.gameObject, name + "Label", key);
			return button;
		}

		/// A label showing the text of the key in the runner table, or nothing.
		static UILabel Label(GameObject parent, string name, string key = null)
		{
			var label = Child(parent, name).AddComponent<UILabel>();
			if (key != null) label.Set("serializedText", Text(key));
			return label;
		}

		/// Builds prefabs: objects made meanwhile are assets, outside the scene.
		static T Asset<T>(System.Func<T> build)
		{
			// The flag is reset in finally, so a build that throws does not leave it set.
			Engine.buildingAssets = true;
			try { return build(); }
			finally { Engine.buildingAssets = false; }
		}

		static SerializedString Text(string key)
		{
			return new SerializedString { key = key };
		}

		static NarratedMessage Message(string key)
		{
			var message = ScriptableObject.CreateInstance<NarratedMessage>();
			// The key is stored as Message. plus the key, e.g. Message.message_glade.
			message.playerPrefsKey = "Message." + key;
			message.message = Text(key);
			return message;
		}

		/// A screen's message for a first visit: shown once, through the tutorial popup.
		static MessageHook[] FirstVisit(Component screen, string key)
		{
			// Each call adds a FirstVisitMessage child with one hook to the screen.
			return new[] { Child(screen.gameObject, "FirstVisitMessage").AddComponent<MessageHook>().Set("message", Message(key)) };
		}

		static void PrintWallet()
		{
			// Coins and gems are read as currencies, and clues as an achievement count.
			System.Console.WriteLine("  wallet: {0} coins, {1} gems, {2} clues", WalletHelper.Wallet.GetCurrency("coin"), WalletHelper.Wallet.GetCurrency("gem"),
				WalletHelper.Wallet.GetAchievement("clue"));
		}
	}
}
