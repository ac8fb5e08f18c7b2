// Stand-in for the game engine's rendering, particles, sound output, immediate GUI and devices: they hold
// their state and draw, play or open nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public enum TextureFormat { ARGB32 }

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		public Color32[] GetPixels32() { return pixels.Select(c => (Color32)c).ToArray(); }
		public void SetPixels32(Color32[] colors) { pixels = colors.Select(c => (Color)c).ToArray(); }
		public void Apply() { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material(Shader shader) { name = shader == null ? "" : shader.name; }
		public Material(Material source) { name = source.name; colors = new Dictionary<string, Color>(source.colors); }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string property) { Color c; return colors.TryGetValue(property, out c) ? c : Color.white; }
		public void SetColor(string property, Color value) { colors[property] = value; }
		public bool SetPass(int pass) { return true; }
		public void SetTextureOffset(string property, Vector2 offset) { }
	}

	public class Mesh : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;

		/// The renderer's own material, a blank one made on first use.
		public Material material
		{
			get
			{
				if (ownMaterial == null) ownMaterial = new Material((Shader)null);
				return ownMaterial;
			}
			set { ownMaterial = value; }
		}

		[NonSerialized] Material ownMaterial;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		/// An orthographic camera (the interface's) sees orthographicSize units up from its centre at any depth.
		public bool orthographic;
		public float orthographicSize = 5;

		public static Camera main
		{
			get { return (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).tag == "MainCamera"); }
		}

		float Tan { get { return (float)Math.Tan(fieldOfView * Math.PI / 360); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float depth = orthographic ? orthographicSize : p.z * Tan;
			float x = p.x / (depth * Aspect), y = p.y / depth;
			return new Vector3((x + 1) * 0.5f * Screen.width, (y + 1) * 0.5f * Screen.height, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float x = position.x / Screen.width * 2 - 1, y = position.y / Screen.height * 2 - 1;
			var p = new Vector3(x * position.z * Tan * Aspect, y * position.z * Tan, position.z);
			return transform.position + transform.rotation * p;
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			var far = ScreenToWorldPoint(new Vector3(position.x, position.y, 1));
			return new Ray(transform.position, far - transform.position);
		}
	}

	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera) { }
	}

	public static class RenderSettings
	{
		public static float fogDensity;
		public static Color fogColor;
	}

	public static class GL
	{
		public const int QUADS = 7;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex3(float x, float y, float z) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public class GUIStyle
	{
		public int fontSize;
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle();
	}

	public class GUILayoutOption { }

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
	}

	/// Keeps the labels and buttons that the behaviours' OnGUI drew in the last frame; a button is
	/// pressed by its text on the frame after it is asked for.
	public static class GUILayout
	{
		public static readonly List<string> labels = new List<string>(), buttons = new List<string>();
		/// The text of the button to press on the next frame.
		public static string pressed;

		/// Runs a frame's OnGUI calls on a blank frame; the press they saw is spent.
		internal static void Draw(Action onGUI)
		{
			labels.Clear();
			buttons.Clear();
			onGUI();
			pressed = null;
		}

		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void Label(string text) { labels.Add(text); }
		public static bool Button(string text, params GUILayoutOption[] options) { buttons.Add(text); return text == pressed; }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}

	public class ParticleSystem : Component
	{
		public float duration = 1;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Emit(int count) { }
	}

	public class ParticleEmitter : Component
	{
		public void Emit() { }
	}

	public static class AudioListener
	{
		public static float volume = 1;
		public static bool pause;
	}

	public enum TouchScreenKeyboardType { ASCIICapable }

	/// The on-screen keyboard: what a person types reaches it through Type.
	public class TouchScreenKeyboard
	{
		public static bool hideInput;
		/// The keyboard opened last.
		public static TouchScreenKeyboard current;

		public string text;
		public bool active = true, done, wasCanceled;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure)
		{
			return current = new TouchScreenKeyboard { text = text };
		}

		/// Feeds typed text to the open keyboard, and whether it was confirmed.
		public static void Type(string text, bool done)
		{
			current.text = text;
			current.done = done;
		}
	}

	public enum iPhoneGeneration { }

	/// The device's Java side: there is none, so calls reach nothing.
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
	}
}
