// Stand-in for Unity's Caching (Unity is not here): the download cache, which holds nothing.
namespace UnityEngine {
	public static class Caching {
		public static bool IsVersionCached(string url, int version) { return false; }
	}
}
