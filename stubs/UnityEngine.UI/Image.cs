// Stand-in for Unity UI's Image (Unity is not here): a UI graphic holding its colour; nothing is drawn.
namespace UnityEngine.UI {
	public class Image : Behaviour {
		public Color color = Color.white;

		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
	}
}
