// The prefabs the game loads by name (maze segments and pickups), built in code as the engine would load
// them from the project, and the bundled catalogues a scene hands to Goods.Catalogues.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
				Segment("StraightSegment", false),
				Segment("SplitSegment", true),
				Runner(),
			};
		}

		/// A runner's model (the characters' prefab): its idle animation and nothing to draw.
		static GameObject Runner()
		{
			var go = Engine.Prefab("Runner");
			go.AddComponent<Animation>().clip = new AnimationClip { name = "Idle" };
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

		/// A 30 m straight of three lanes with a floor; a split one also turns off to the right halfway.
		static GameObject Segment(string name, bool split)
		{
			var go = Engine.Prefab(name);
			go.AddComponent<Segment>().Set("_theme", MazeTheme.THE_NARROWS).Set("_laneRange", new LaneRange { min = -1, max = 1 })
				.Set("_bounds", new Bounds(new Vector3(split ? 7.5f : 0, 0, 15), new Vector3(split ? 21 : 6, 4, 30)));
			var paths = go.AddComponent<SegmentPathContainer>();
			paths.mainPath = new SegmentPath(go.transform, Curve("Main", new Vector3(0, 0, 0), new Vector3(0, 0, 10), new Vector3(0, 0, 20), new Vector3(0, 0, 30)), false, "main");
			var right = new SegmentPath(go.transform, Curve("Right", new Vector3(0, 0, 15), new Vector3(0, 0, 23), new Vector3(7, 0, 30), new Vector3(15, 0, 30)), false, "right");
			paths.sidePaths = split ? new[] { new SideSegmentPath(0.5f, CornerInputDirection.Right, right) } : new SideSegmentPath[0];
			var floor = Engine.Prefab("Floor", go.transform).AddComponent<BoxCollider>();
			floor.center = new Vector3(0, -0.5f, 15);
			floor.size = new Vector3(6, 1, 30);
			return go;
		}

		static CompoundCurve Curve(string name, params Vector3[] points)
		{
			return new CompoundCurve().Set("name", name).Set("points", points);
		}
	}
}
