// Stand-in for Unity's Random (Unity is not here): random numbers from a System.Random, re-seeded by `seed`.
namespace UnityEngine {
	public static class Random {
		static System.Random _rng = new System.Random();
		static int _seed;

		public static int seed { get { return _seed; } set { _seed = value; _rng = new System.Random(value); } }

		// Between 0 and 1, both included.
		public static float value { get { return (float)(_rng.Next(0x1000001) / (double)0x1000000); } }

		// Integers: max excluded (min when max <= min). Floats: both ends included.
		public static int Range(int min, int max) { return max > min ? min + _rng.Next(max - min) : min; }
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}
}
