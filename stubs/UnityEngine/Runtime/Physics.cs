// Stand-in for the game engine's physics: axis-aligned box colliders for triggers, raycasts and
// CharacterController.Move, plain. A rotated box counts as the box around its corners.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public struct LayerMask
	{
		/// The project's layers, by index.
		public static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Player", "Coin", "SlideOccluder", "SlideSurface", "SlipperySlope" };

		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		public static int NameToLayer(string name) { return Array.IndexOf(layers, name); }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual void GetBox(out Vector3 min, out Vector3 max) { min = max = transform.position; }

		public Bounds bounds
		{
			get
			{
				Vector3 min, max;
				GetBox(out min, out max);
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void GetBox(out Vector3 min, out Vector3 max)
		{
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++)
			{
				var corner = center + new Vector3(size.x * ((i & 1) == 0 ? -0.5f : 0.5f), size.y * ((i & 2) == 0 ? -0.5f : 0.5f), size.z * ((i & 4) == 0 ? -0.5f : 0.5f));
				var p = transform.TransformPoint(corner);
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
		}
	}

	/// A kinematic body: it makes its colliders report triggers, as the character controller does.
	public class Rigidbody : Component { }

	public class CharacterController : Collider
	{
		const float Skin = 0.01f;

		public Vector3 center;
		/// <summary>
		/// slopeLimit is never read here, unlike Unity, which uses it to limit the slopes the
		/// controller climbs.
		/// </summary>
		public float height = 2, radius = 0.5f, slopeLimit = 45;
		public bool isGrounded { get; private set; }

		internal override void GetBox(out Vector3 min, out Vector3 max)
		{
			var s = transform.lossyScale;
			var c = transform.position + Vector3.Scale(center, s);
			var half = new Vector3(radius * s.x, height * 0.5f * s.y, radius * s.z);
			min = c - half;
			max = c + half;
		}

		public CollisionFlags Move(Vector3 motion)
		{
			var flags = CollisionFlags.None;
			var solids = Physics.Colliders().Where(c => !c.isTrigger && c != this && Physics.Body(c) != this).ToList();
			// Moves one axis at a time, vertical first, unlike Unity, which sweeps a capsule along
			// the whole motion at once.
			foreach (int axis in new[] { 1, 0, 2 })
			{
				float step = motion[axis];
				if (step == 0) continue;
				Vector3 min, max;
				GetBox(out min, out max);
				Collider blocker = null;
				foreach (var s in solids)
				{
					Vector3 smin, smax;
					s.GetBox(out smin, out smax);
					if (!Overlaps(min, max, smin, smax, axis)) continue;
					bool ahead = step > 0 ? smin[axis] >= max[axis] - Skin : smax[axis] <= min[axis] + Skin;
					float allowed = step > 0 ? smin[axis] - max[axis] - Skin : smax[axis] - min[axis] + Skin;
					if (ahead && (step > 0 ? allowed < step : allowed > step))
					{
						step = step > 0 ? Math.Max(0, allowed) : Math.Min(0, allowed);
						blocker = s;
					}
				}
				var delta = Vector3.zero;
				delta[axis] = step;
				transform.position += delta;
				if (blocker == null) continue;
				var normal = Vector3.zero;
				normal[axis] = motion[axis] > 0 ? -1 : 1;
				flags |= axis != 1 ? CollisionFlags.Sides : motion.y < 0 ? CollisionFlags.Below : CollisionFlags.Above;
				var hit = new ControllerColliderHit { collider = blocker, normal = normal, point = transform.position };
				foreach (var b in gameObject.components.OfType<MonoBehaviour>().ToList()) Messages.Call(b, "OnControllerColliderHit", hit);
			}
			isGrounded = (flags & CollisionFlags.Below) != 0;
			return flags;
		}

		/// Whether two boxes overlap across the axes other than the one moved along.
		static bool Overlaps(Vector3 min, Vector3 max, Vector3 smin, Vector3 smax, int axis)
		{
			for (int i = 0; i < 3; i++)
				if (i != axis && (min[i] >= smax[i] - Skin || max[i] <= smin[i] + Skin)) return false;
			return true;
		}
	}

	public class ControllerColliderHit
	{
		public Collider collider;
		public Vector3 normal, point;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static List<Collider> Colliders()
		{
			return Engine.SceneObjects().SelectMany(o => o.components.OfType<Collider>()).Where(c => c.Live).ToList();
		}

		internal static Component Body(Collider c)
		{
			for (var t = c.transform; t != null; t = t.parent)
			{
				var body = (Component)t.gameObject.GetComponent<CharacterController>() ?? t.gameObject.GetComponent<Rigidbody>();
				if (body != null) return body;
			}
			return null;
		}

		/// Sends OnTriggerEnter/OnTriggerExit for pairs that began or stopped touching since the last frame.
		internal static void Simulate()
		{
			var all = Colliders();
			var boxes = all.ToDictionary(c => c, c => { Vector3 a, b; c.GetBox(out a, out b); return (a, b); });
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					Component ba = Body(a), bb = Body(b);
					if (ba == null && bb == null || ba == bb) continue;
					var (amin, amax) = boxes[a];
					var (bmin, bmax) = boxes[b];
					if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
					now.Add((a, b));
				}
			foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Notify(pair, "OnTriggerEnter");
			foreach (var pair in touching.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live).ToList()) Notify(pair, "OnTriggerExit");
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Notify((Collider a, Collider b) pair, string message)
		{
			Send(pair.a, pair.b, message);
			Send(pair.b, pair.a, message);
		}

		static void Send(Collider to, Collider other, string message)
		{
			if (!to.Live || !other.Live) return;
			var targets = new List<GameObject> { to.gameObject };
			var body = Body(to);
			if (body != null && body.gameObject != to.gameObject) targets.Add(body.gameObject);
			// Disabled behaviours are skipped here, unlike Unity, which sends trigger messages to
			// disabled MonoBehaviours too.
			foreach (var go in targets)
				foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
					if (b.enabled && !b.destroyed) Messages.Call(b, message, other);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			return Cast(origin, direction, 0, out hit, distance, layerMask);
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float distance, int layerMask)
		{
			return Cast(ray.origin, ray.direction, radius, out hit, distance, layerMask);
		}

		/// The nearest non-trigger box on the layers in the mask that the ray, grown by the radius, meets;
		/// a box the ray starts inside is not met.
		static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			float nearest = float.MaxValue;
			var dir = direction.normalized;
			// The box is grown by the radius on every axis, so its corners are hit where Unity's
			// round sphere would pass by.
			var grow = new Vector3(radius, radius, radius);
			foreach (var c in Colliders())
			{
				// Triggers are always skipped here, unlike Unity, where queries hit triggers
				// unless Physics.queriesHitTriggers is turned off.
				if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 min, max;
				c.GetBox(out min, out max);
				min -= grow;
				max += grow;
				float enter = float.NegativeInfinity, exit = distance;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					if (Math.Abs(dir[i]) < 1e-6f) { miss = origin[i] < min[i] || origin[i] > max[i]; continue; }
					float t1 = (min[i] - origin[i]) / dir[i], t2 = (max[i] - origin[i]) / dir[i];
					if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
					enter = Math.Max(enter, t1);
					exit = Math.Min(exit, t2);
					miss = enter > exit;
				}
				if (miss || enter < 0 || enter >= nearest) continue;
				nearest = enter;
				hit = new RaycastHit { collider = c, point = origin + dir * enter };
			}
			return hit.collider != null;
		}
	}
}
