// Stand-in for Unity's AssetBundle (Unity is not here): downloaded content; none is ever downloaded.
namespace UnityEngine {
	public class AssetBundle : Object {
		public Object mainAsset;
	}
}
