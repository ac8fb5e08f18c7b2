// Stand-in for the game engine's coroutines and message calls (Awake, Start, Update, SendMessage...), plain.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		/// <summary>
		/// This flag is only stored; nothing in this file reads it. In Unity, a scene load waits
		/// before activating while this flag is false.
		/// </summary>
		public bool allowSceneActivation = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal readonly string methodName;
		object waitingOn;
		float resumeAt;
		int steppedFrame;
		internal bool done;

		Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var c = new Coroutine(owner, routine, methodName);
			// On an inactive object the routine is dropped without a message and returned already
			// marked done. In that case Unity logs an error that the coroutine could not be
			// started.
			if (routine == null || !owner.gameObject.activeInHierarchy) { c.done = true; return c; }
			owner.routines.Add(c);
			Engine.routines.Add(c);
			c.Step();
			return c;
		}

		internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }

		internal void Stop()
		{
			done = true;
			owner.routines.Remove(this);
			Engine.routines.Remove(this);
		}

		/// Whether the routine waits for the end of the frame (true) or for the next frame's update (false).
		internal bool AtEndOfFrame { get { return waitingOn is WaitForEndOfFrame; } }

		internal bool Ready
		{
			get
			{
				if (done) return false;
				if (waitingOn is WaitForEndOfFrame) return true;
				if (steppedFrame == Time.frameCount) return false;
				if (waitingOn == null) return true;
				if (waitingOn is WaitForSeconds) return Time.time >= resumeAt;
				if (waitingOn is Coroutine) return ((Coroutine)waitingOn).done;
				if (waitingOn is AsyncOperation) return ((AsyncOperation)waitingOn).isDone;
				if (waitingOn is WWW) return ((WWW)waitingOn).isDone;
				return true;
			}
		}

		internal void Step()
		{
			steppedFrame = Time.frameCount;
			while (!done)
			{
				var top = stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				waitingOn = top.Current;
				if (waitingOn is IEnumerator) { stack.Push((IEnumerator)waitingOn); continue; }
				if (waitingOn is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)waitingOn).seconds;
				return;
			}
		}
	}

	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			MethodInfo found;
			if (cache.TryGetValue((type, name), out found)) return found;
			for (var t = type; t != null && found == null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract) { found = m; break; }
			return cache[(type, name)] = found;
		}

		/// Calls a message on a behaviour; an IEnumerator result runs as a coroutine.
		internal static bool Call(object c, string name, object arg = null)
		{
			var m = Find(c.GetType(), name);
			if (m == null) return false;
			object result = Invoke(c, m, arg);
			if (result is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
			return true;
		}

		internal static object Invoke(Component c, string name, object arg)
		{
			var m = Find(c.GetType(), name);
			if (m == null)
			{
				Debug.LogError("StartCoroutine: " + c.GetType().Name + " has no method " + name);
				return null;
			}
			return Invoke(c, m, arg);
		}

		static object Invoke(object c, MethodInfo m, object arg)
		{
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}
	}
}
