// Stand-in for the game engine's Input: keys, mouse and touches fed by the player or a test.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Mouse0, Q, X, Space }

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static int downFrame = -1;

		public static Vector3 mousePosition;
		public static int touchCount { get { return held.Contains(KeyCode.Mouse0) ? 1 : 0; } }

		/// Feeds a key (or the mouse button / a finger as Mouse0) going down at the next frame.
		public static void Press(KeyCode key)
		{
			held.Add(key);
			down.Add(key);
			downFrame = Time.frameCount + 1;
		}

		/// Feeds a key going up.
		public static void Release(KeyCode key) { held.Remove(key); }

		static bool Down(KeyCode key) { return downFrame == Time.frameCount && down.Contains(key); }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Down(key); }
		public static bool GetKeyDown(string name) { return Down((KeyCode)System.Enum.Parse(typeof(KeyCode), name, true)); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Down(KeyCode.Mouse0); }
		public static bool GetMouseButton(int button) { return button == 0 && held.Contains(KeyCode.Mouse0); }

		internal static void EndFrame() { if (downFrame <= Time.frameCount) down.Clear(); }

		internal static void Reset()
		{
			held.Clear();
			down.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
