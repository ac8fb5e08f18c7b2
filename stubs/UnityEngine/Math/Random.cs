// Stand-in for the game engine's Random: plain math written from the game's calls.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		// A fresh start in the same process draws the same numbers each time.
		internal static void Reseed() { rng = new System.Random(0); }

		// 0..1, both ends included.
		public static float value { get { return rng.Next(int.MaxValue) / (float)(int.MaxValue - 1); } }

		// min included, max excluded; min when the range is empty.
		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }

		// Both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1) return p;
				}
			}
		}
	}
}
