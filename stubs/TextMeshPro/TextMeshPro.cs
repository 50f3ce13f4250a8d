// Stand-in for TextMeshPro's TextMeshPro component (TextMeshPro is not here): holds the text it shows.
namespace TMPro {
	public class TextMeshPro : UnityEngine.MonoBehaviour {
		public string text;
	}
}
