// Stand-in for Unity's WWW (Unity is not here): this program is offline, so every download is over at once
// with the error "offline". A coroutine may yield it (it is done).
using System.Collections;

namespace UnityEngine {
	public class WWW : IEnumerator, System.IDisposable {
		public readonly string url;

		public WWW(string url) { this.url = url; }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

		public bool isDone { get { return true; } }
		public string error { get { return "offline"; } }
		public float progress { get { return 1f; } }
		public AssetBundle assetBundle { get { return null; } }

		public object Current { get { return null; } }
		public bool MoveNext() { return !isDone; }
		public void Reset() { }
		public void Dispose() { }
	}
}
