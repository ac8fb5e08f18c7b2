// The prefabs the game loads by name (maze segments, pickups, obstacles, the runner and its character's model), built in
// code as the engine would load them from the project, and the bundled catalogues a scene hands to
// Goods.Catalogues.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MazeMovement;
using UnityEngine;

namespace Player
{
	public static class Assets
	{
		/// The catalogue files under src/Resources/Goods, one a subject.
		public static readonly string[] CatalogueSubjects = { "upgrades", "pickups", "goodies", "areas", "gifts" };

		static List<GameObject> prefabs;

		/// Registers the prefabs where Resources.Load finds them: by name, at the resources root.
		public static void Register()
		{
			if (prefabs == null) prefabs = Build();
			foreach (var prefab in prefabs) Engine.assets[prefab.name] = prefab;
		}

		public static List<TextAsset> Catalogues()
		{
			return CatalogueSubjects.Select(s => Resources.Load<TextAsset>("Goods/" + s)).ToList();
		}

		static List<GameObject> Build()
		{
			var coin = Pickup<PickupCoin>("Coin", global::Pickup.Type.Coin);
			var clue = Pickup<PickupClue>("Clue", global::Pickup.Type.Clue);
			// A clue above the level's target becomes one of its alternatives.
			var alternatives = (IList)typeof(PickupClue).GetField("alternativePickups", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(clue.GetComponent<PickupClue>());
			var alternative = Activator.CreateInstance(alternatives.GetType().GetGenericArguments()[0], true);
			alternative.GetType().GetField("gameObject").SetValue(alternative, coin);
			alternatives.Add(alternative);
			return new List<GameObject>
			{
				coin, clue,
				Pickup<PickupCoin>("Ruby", global::Pickup.Type.Coin_Red),
				Pickup<PickupGem>("Gem", global::Pickup.Type.Gem),
				Pickup<PickupBoost>("CoinMagnet", global::Pickup.Type.CoinMagnet),
				Pickup<PickupBoost>("ClueMagnet", global::Pickup.Type.ClueMagnet),
				Pickup<PickupBoost>("PowerRevive", global::Pickup.Type.PowerRevive),
				Pickup<PickupBoostClock>("Clock", global::Pickup.Type.Clock),
				Pickup<PickupSupply>("Herb", global::Pickup.Type.Supply),
				Segment("StraightSegment", false),
				Segment("SplitSegment", true),
				GladeEntrySegment(),
				Runner(),
				RunnerModel(),
			}.Concat(Hazards()).Concat(Obstacles()).Concat(GrieverChase()).ToList();
		}

		/// The griever chase: the griever that hangs back behind the runner and strikes at lanes, and the
		/// triggers that start and end a chase. Its one-shot clips hold their last frame, as a strike or
		/// sting waits for its clip's end.
		static List<GameObject> GrieverChase()
		{
			var griever = Engine.Prefab("Griever");
			var controller = griever.AddComponent<GrieverController>();
			var animation = griever.AddComponent<Animation>();
			animation.wrapMode = WrapMode.ClampForever;
			griever.AddComponent<GrieverAnimator>().Set("controller", controller).Set("animation", animation);
			griever.AddComponent<GrieverMovement>().Set("controller", controller);
			griever.AddComponent<GrieverIndicator>().Set("controller", controller).Set("material", new Material((Shader)null));
			var lanes = new Vector3(6, 2, 1);
			return new List<GameObject> { griever, Trigger<GrieverChaseBeginTrigger>("GrieverChaseBegin", lanes), Trigger<GrieverChaseEndTrigger>("GrieverChaseEnd", lanes) };
		}

		/// A trigger box of this size that the runner runs through, and what it does.
		static GameObject Trigger<T>(string name, Vector3 size) where T : Component
		{
			var go = Engine.Prefab(name);
			var box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = size;
			go.AddComponent<T>();
			return go;
		}

		static GameObject Pickup<T>(string name, Pickup.Type type) where T : Pickup
		{
			var go = Engine.Prefab(name);
			go.AddComponent<BoxCollider>().isTrigger = true;
			go.AddComponent<T>().Set("type", type);
			Engine.Prefab("Graphic", go.transform).AddComponent<PickupGraphic>();
			return go;
		}

		/// A 30 m straight of three lanes with a floor; a split one also turns off to the right halfway, over
		/// a floor of its own.
		static GameObject Segment(string name, bool split)
		{
			var go = Engine.Prefab(name);
			go.AddComponent<Segment>().Set("_theme", MazeTheme.THE_NARROWS).Set("_laneRange", new LaneRange { min = -1, max = 1 })
				.Set("_bounds", new Bounds(new Vector3(split ? 7.5f : 0, 0, 15), new Vector3(split ? 21 : 6, 4, 30)));
			go.AddComponent<SpawnPickups>();
			var paths = go.AddComponent<SegmentPathContainer>();
			paths.mainPath = new SegmentPath(go.transform, Curve("Main", new Vector3(0, 0, 0), new Vector3(0, 0, 10), new Vector3(0, 0, 20), new Vector3(0, 0, 30)), false, "main");
			var right = new SegmentPath(go.transform, Curve("Right", new Vector3(0, 0, 15), new Vector3(0, 0, 23), new Vector3(7, 0, 30), new Vector3(15, 0, 30)), false, "right");
			paths.sidePaths = split ? new[] { new SideSegmentPath(0.5f, CornerInputDirection.Right, right) } : new SideSegmentPath[0];
			var floor = Engine.Prefab("Floor", go.transform).AddComponent<BoxCollider>();
			floor.center = new Vector3(0, -0.5f, 15);
			floor.size = new Vector3(6, 1, 30);
			if (split)
			{
				var turn = Engine.Prefab("TurnFloor", go.transform).AddComponent<BoxCollider>();
				turn.center = new Vector3(6, -0.5f, 24);
				turn.size = new Vector3(18, 1, 18);
			}
			return go;
		}

		/// The way back into the Glade: a straight that leads nowhere further, whose last five metres end
		/// the run.
		static GameObject GladeEntrySegment()
		{
			var go = Segment("GladeEntrySegment", false);
			var paths = go.GetComponent<SegmentPathContainer>();
			paths.mainPath = new SegmentPath(go.transform, paths.mainPath.curve, true, "main");
			var end = Engine.Prefab("LevelEnd", go.transform).AddComponent<BoxCollider>();
			end.isTrigger = true;
			end.center = new Vector3(0, 1, 27.5f);
			end.size = new Vector3(6, 2, 5);
			end.gameObject.AddComponent<LevelEndTrigger>();
			return go;
		}

		/// The runner: its place in the maze, the swipes and taps that steer it, its physics and animator,
		/// and the events of the triggers it runs through. The character's model is put in when it spawns.
		static GameObject Runner()
		{
			var go = Engine.Prefab("Runner");
			go.tag = "Runner";
			go.layer = LayerMask.NameToLayer("Player");
			var config = go.AddComponent<RunnerConfiguration>();
			var horizontal = go.AddComponent<HorizontalInput>();
			var vertical = go.AddComponent<VerticalInput>();
			var analog = go.AddComponent<HorizontalAnalogInput>();
			var sprint = go.AddComponent<SprintInput>();
			var view = go.AddComponent<MazeView>();
			go.AddComponent<MazeTraveller>().Set("view", view).Set("configuration", config);
			var physics = go.AddComponent<CharacterControllerMazePhysics>().Set("targetPosition", view).Set("verticalInput", vertical).Set("horInput", horizontal)
				.Set("horAnalogInput", analog).Set("sprintInput", sprint).Set("configuration", config).Set("view", view);
			view.Set("horizontalInput", horizontal).Set("stateProvider", physics);
			go.AddComponent<RunnerAnimator>().Set("targetState", physics).Set("analogInput", analog).Set("mazeView", view).Set("config", config);
			go.AddComponent<LocalEventSystem>();
			go.AddComponent<RunnerDebugGUI>();
			RunnerPickups(go);
			return go;
		}

		/// The character's model: its animation with blank clips, the bones the shadow and the footsteps
		/// follow, the shadow and the footstep sounds.
		static GameObject RunnerModel()
		{
			var go = Engine.Prefab("RunnerModel");
			go.AddComponent<Animation>();
			go.AddComponent<AnimationProperties>();
			var bones = go.AddComponent<BoneLookup>().Set("root", go.transform);
			var pelvis = Engine.Prefab("Bip001 Pelvis", go.transform);
			pelvis.transform.localPosition = new Vector3(0, 1, 0);
			foreach (var side in new[] { "L", "R" })
			{
				var foot = Engine.Prefab("Bip001 " + side + " Foot", pelvis.transform);
				foot.transform.position = new Vector3(side == "L" ? -0.15f : 0.15f, 0.05f, 0);
				Engine.Prefab("Bip001 " + side + " Toe0", foot.transform).transform.localPosition = new Vector3(0, 0, 0.15f);
			}
			Engine.Prefab("Shadow", go.transform).AddComponent<ShadowFollowBip>().Set("boneLookup", bones);
			var steps = Engine.Prefab("FootSteps", go.transform);
			var footStep = ScriptableObject.CreateInstance<AudioAsset>();
			footStep.name = "footstep";
			var system = steps.AddComponent<FootStepRayCastSystem>().Set("bones", bones).Set("footStep", footStep);
			steps.AddComponent<FootStepSoundManager>().Set("footStepSystem", system);
			return go;
		}

		/// What a pickup does to the runner for a while: the coin and clue magnets, each with the box it moves
		/// ahead of the runner and its sound, and the power revive.
		static void RunnerPickups(GameObject go)
		{
			var audio = Engine.Prefab("MagnetAudio");
			audio.AddComponent<AudioPlayer>();
			go.AddComponent<RunnerPickupCoinMagnet>().Set("pickupType", global::Pickup.Type.CoinMagnet).Set("magnetPrefab", MagnetBox("CoinMagnetBox"))
				.Set("magnetAudio", Sound("coin_magnet")).Set("magnetAudioPlayerPrefab", audio);
			go.AddComponent<RunnerPickupClueMagnet>().Set("pickupType", global::Pickup.Type.ClueMagnet).Set("magnetPrefab", MagnetBox("ClueMagnetBox"))
				.Set("magnetAudio", Sound("clue_magnet")).Set("magnetAudioPlayerPrefab", audio);
			go.AddComponent<RunnerPickupPowerRevive>().Set("pickupType", global::Pickup.Type.PowerRevive);
			go.AddComponent<DebugPosition>();
		}

		static AudioAsset Sound(string name)
		{
			var sound = ScriptableObject.CreateInstance<AudioAsset>();
			sound.name = name;
			return sound;
		}

		static GameObject MagnetBox(string name)
		{
			var go = Engine.Prefab(name);
			go.AddComponent<BoxCollider>().isTrigger = true;
			go.AddComponent<Rigidbody>();
			go.AddComponent<ForwardCollision>();
			return go;
		}

		/// The pickups a crate gives and the obstacles the hazards place: the crate, the bats that make the
		/// runner stumble, the box that shows a tutorial message while the runner is in it and the one that
		/// shows it when the runner sprints in it.
		static IEnumerable<GameObject> Hazards()
		{
			yield return Pickup<PickupGem>("PickUp_Gem", global::Pickup.Type.Gem);
			var sapphire = Pickup<PickupCoin>("PickUp_CoinSapphire", global::Pickup.Type.Coin_Blue);
			sapphire.AddComponent<PickupMegaCoin>();
			yield return sapphire;

			var crate = Engine.Prefab("Crate");
			crate.AddComponent<BoxCollider>().size = new Vector3(1.6f, 1.5f, 1);
			var animation = crate.AddComponent<Animation>();
			animation.clip = new AnimationClip { name = "crate_break" };
			animation.playAutomatically = false;
			var particles = Engine.Prefab("Splinters", crate.transform).AddComponent<ParticleSystem>();
			crate.AddComponent<Crate>().Set("breakSound", Sound("crate_break")).Set("breakParticles", particles)
				.Set("destroyer", crate.AddComponent<WaitAndDestroy>().Set("runOnStart", false));
			yield return crate;

			var bats = Engine.Prefab("Bats");
			bats.AddComponent<BoxCollider>().size = new Vector3(1.6f, 1, 1);
			bats.AddComponent<StumbleObject>();
			yield return bats;

			var message = new Vector3(6, 3, 8);
			yield return Trigger<TutorialMessageBehaviour>("TutorialMessage", message);
			yield return Trigger<BoostTutorialMessageBehaviour>("BoostTutorialMessage", message);
		}

		/// The obstacles that the runner sets off as it comes: the switch in a lane and the gate it turns,
		/// the slippery slope of a lane that slows the runner, the trap that springs as the runner runs into
		/// its lane, the short and the long shake of the ground, the wall the runner may run along, and coins
		/// laid out by the level editor's grid and sine patterns.
		static IEnumerable<GameObject> Obstacles()
		{
			var lane = new Vector3(1.6f, 1, 1);
			var lever = Trigger<SwitchBehaviour>("Switch", lane);
			lever.GetComponent<SwitchBehaviour>().Set("state", TriggerState.red).Set("switchSound", Sound("switch"));
			lever.AddComponent<Animation>().Set("clip", new AnimationClip { name = "switch_press" }).playAutomatically = false;
			yield return lever;

			var gate = Engine.Prefab("Gate");
			gate.AddComponent<Animation>();
			gate.AddComponent<TriggeredObstacleBehaviour>().Set("neutralClips", new[] { new AnimationClip { name = "gate_idle" } })
				.Set("greenClips", new[] { new AnimationClip { name = "gate_open" } }).Set("redClips", new[] { new AnimationClip { name = "gate_close" } });
			yield return gate;

			var slope = Engine.Prefab("SlipperySlope");
			slope.layer = LayerMask.NameToLayer("SlipperySlope");
			var surface = slope.AddComponent<BoxCollider>();
			surface.center = new Vector3(0, -0.5f, 0);
			surface.size = new Vector3(2, 1, 16);
			slope.AddComponent<SlipperySlopeBehaviour>();
			yield return slope;

			var trap = Engine.Prefab("Trap");
			trap.AddComponent<Animation>().Set("clip", new AnimationClip { name = "trap_spring" }).playAutomatically = false;
			var trigger = Trigger<AnimationOnTriggerBehaviour>("TrapTrigger", lane);
			trigger.transform.parent = trap.transform;
			trigger.transform.localPosition = new Vector3(0, 1, -4);
			yield return trap;

			yield return Engine.Prefab("Quake").AddComponent<CameraShakeBehaviour>().gameObject;
			yield return Engine.Prefab("Rumble").AddComponent<CameraShakeLongBehaviour>().gameObject;

			var wall = Trigger<WallrunArea>("WallrunArea", new Vector3(6, 2, 16));
			wall.GetComponent<WallrunArea>().Set("allowJump", true);
			wall.GetComponent<BoxCollider>().center = new Vector3(-3, 1, 0);
			wall.AddComponent<WallrunAnimationTrigger>();
			yield return wall;

			var grid = ScriptableObject.CreateInstance<GridPattern>();
			grid.width = 2f / 3;
			yield return Pattern("CoinGrid", grid);
			var sine = ScriptableObject.CreateInstance<SinePattern>();
			sine.xSine = new SinePattern.SineSettings { amplitude = 1f / 3, frequency = 2 };
			sine.ySine = new SinePattern.SineSettings { amplitude = 0 };
			yield return Pattern("CoinSine", sine);
		}

		/// Coins where a pickup pattern puts them, as the level editor lays them out: the pattern's width
		/// across the segment's 6 m and its length along 20 m.
		static GameObject Pattern(string name, PickupPattern pattern)
		{
			var go = Engine.Prefab(name);
			foreach (var point in pattern.GetSpawnPoints())
			{
				var coin = Pickup<PickupCoin>("Coin", global::Pickup.Type.Coin);
				coin.transform.parent = go.transform;
				coin.transform.localPosition = Vector3.Scale(point, new Vector3(6, 6, 20));
			}
			return go;
		}

		static CompoundCurve Curve(string name, params Vector3[] points)
		{
			return new CompoundCurve().Set("name", name).Set("points", points);
		}
	}
}
