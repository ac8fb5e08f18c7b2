// Stand-in for the game engine's Plane: plain math written from the game's calls.
namespace UnityEngine
{
	public struct Plane
	{
		Vector3 normal;
		float distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			normal = inNormal.normalized;
			distance = -Vector3.Dot(normal, inPoint);
		}

		// True on the side the normal points to.
		public bool GetSide(Vector3 point) { return Vector3.Dot(normal, point) + distance > 0; }
	}
}
