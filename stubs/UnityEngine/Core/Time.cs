// Stand-in for the game engine's Time, Application and Debug, plain: simulated time, scene requests, console log.
using System;

namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1;

		public static float deltaTime { get; private set; }
		/// <summary>
		/// Returns the plain frame delta here, unlike Unity, which smooths it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float time { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return scale; }
			set { scale = Math.Max(0, value); }
		}

		internal static void Advance(float delta)
		{
			frameCount++;
			unscaledDeltaTime = delta;
			unscaledTime += delta;
			deltaTime = delta * scale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			scale = 1;
			deltaTime = time = unscaledDeltaTime = unscaledTime = 0;
			frameCount = 0;
		}
	}

	public enum RuntimePlatform { LinuxPlayer }

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static void LoadLevel(int index) { LoadLevel(index >= 0 && index < Engine.scenes.Length ? Engine.scenes[index] : "#" + index); }

		public static void LoadLevel(string name) { Engine.RequestScene(name, null); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation();
			Engine.RequestScene(name, op);
			return op;
		}

		/// <summary>
		/// Only logs the address here, where Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

		public static void Quit() { Engine.quit = true; }
	}

	public static class Debug
	{
		public static event Action<string> logged = Console.WriteLine;

		public static void Log(object message) { logged?.Invoke(message?.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { logged?.Invoke("Warning: " + message); }
		public static void LogError(object message) { logged?.Invoke("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { logged?.Invoke("Exception: " + e); }
		/// <summary>
		/// Both this and DrawRay draw nothing here, unlike Unity, which shows the lines in the
		/// Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
