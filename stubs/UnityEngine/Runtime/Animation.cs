// Stand-in for the game engine's legacy animation: clips play, fade and stop in simulated time and move
// nothing. The art is not here: a clip that the scene did not give is a blank clip of one second.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default, Once, Loop, ClampForever }

	public enum AnimationCullingType { AlwaysAnimate }

	public class AnimationClip : Object
	{
		public float length = 1;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		internal float targetWeight, fadeSpeed;
		internal bool queued;

		public AnimationClip clip { get; internal set; }
		public string name { get { return clip.name; } }
		public bool enabled;
		public float weight, speed = 1, time;
		public WrapMode wrapMode;
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
		public float normalizedSpeed { get { return length > 0 ? speed / length : speed; } set { speed = value * length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		public AnimationCullingType cullingType;
		public List<AnimationClip> clips = new List<AnimationClip>();
		[NonSerialized] Dictionary<string, AnimationState> states;

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (states != null) return states;
				states = new Dictionary<string, AnimationState>();
				foreach (var c in clips.Concat(new[] { clip }).Where(c => c != null)) Add(c);
				return states;
			}
		}

		AnimationState Add(AnimationClip c)
		{
			return states[c.name] = new AnimationState { clip = c, wrapMode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode };
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				// An unknown name gets a new blank state here, unlike Unity, which returns null.
				return States.TryGetValue(name, out s) ? s : Add(new AnimationClip { name = name });
			}
		}

		public IEnumerator GetEnumerator() { return States.Values.ToList().GetEnumerator(); }

		public bool isPlaying { get { return States.Values.Any(s => s.enabled); } }

		public bool IsPlaying(string name) { return this[name].enabled; }

		void Awake() { if (playAutomatically && clip != null) Play(); }

		public bool Play() { return clip != null && Play(clip.name); }

		/// <summary>
		/// Always returns true, even for a name with no clip, unlike Unity, which returns false
		/// when nothing can play; it also stops every state, not only those on the same layer as
		/// Unity does.
		/// </summary>
		public bool Play(string name)
		{
			foreach (var s in States.Values) s.enabled = false;
			var state = this[name];
			state.enabled = true;
			state.weight = state.targetWeight = 1;
			state.fadeSpeed = 0;
			return true;
		}

		public void CrossFade(string name, float fadeLength)
		{
			foreach (var s in States.Values.Where(s => s.name != name)) Fade(s, 0, fadeLength);
			var state = this[name];
			if (!state.enabled) { state.time = 0; state.weight = 0; }
			state.enabled = true;
			Fade(state, 1, fadeLength);
		}

		public AnimationState CrossFadeQueued(string name, float fadeLength)
		{
			var state = this[name];
			if (!isPlaying) CrossFade(name, fadeLength);
			else state.queued = true;
			return state;
		}

		public void Blend(string name, float targetWeight, float fadeLength)
		{
			var state = this[name];
			if (!state.enabled && targetWeight > 0) { state.enabled = true; state.time = 0; state.weight = 0; }
			Fade(state, targetWeight, fadeLength);
		}

		static void Fade(AnimationState s, float weight, float length)
		{
			s.targetWeight = weight;
			s.fadeSpeed = length > 0 ? Math.Abs(weight - s.weight) / length : float.MaxValue;
		}

		public void Rewind() { foreach (var s in States.Values) s.time = 0; }

		public void Rewind(string name) { this[name].time = 0; }

		/// <summary>
		/// Applies nothing here, unlike Unity, which writes the current pose to the object's
		/// transforms.
		/// </summary>
		public void Sample() { }

		public void Stop() { foreach (var s in States.Values) { s.enabled = false; s.time = 0; s.queued = false; } }

		public void SyncLayer(int layer) { }

		/// Moves every playing clip on by the frame's time.
		internal static void Advance()
		{
			foreach (var a in Object.FindObjectsOfType(typeof(Animation)).Cast<Animation>())
				if (a.enabled && a.states != null) a.Tick(Time.deltaTime);
		}

		void Tick(float dt)
		{
			foreach (var s in states.Values.Where(s => s.enabled).ToList())
			{
				s.weight = s.weight < s.targetWeight ? Math.Min(s.targetWeight, s.weight + s.fadeSpeed * dt) : Math.Max(s.targetWeight, s.weight - s.fadeSpeed * dt);
				s.time += dt * s.speed;
				bool ended = s.time >= s.length && (s.wrapMode == WrapMode.Once || s.wrapMode == WrapMode.Default);
				if (s.wrapMode == WrapMode.Loop && s.length > 0) s.time %= s.length;
				if (ended || s.weight <= 0 && s.targetWeight <= 0)
				{
					s.enabled = false;
					s.time = 0;
					var next = states.Values.FirstOrDefault(q => q.queued);
					if (ended && next != null) { next.queued = false; CrossFade(next.name, 0); }
				}
			}
		}
	}
}
