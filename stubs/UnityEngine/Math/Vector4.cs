// Stand-in for the game engine's Vector4: plain math written from the game's calls.
namespace UnityEngine
{
	public struct Vector4
	{
		public float x, y, z, w;

		public static Vector4 zero { get { return new Vector4(); } }

		public static implicit operator Vector3(Vector4 v) { return new Vector3(v.x, v.y, v.z); }
	}
}
