// Stand-in for Unity's RectTransform (Unity is not here): the Transform of a UI element, holding its size.
namespace UnityEngine {
	public class RectTransform : Transform {
		public enum Axis { Horizontal, Vertical }

		public Vector2 sizeDelta;

		// Anchors are kept together here, so the size is the size delta.
		public void SetSizeWithCurrentAnchors(Axis axis, float size) {
			if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
		}
	}
}
