// Stand-in for Unity's SpriteAlignment (Unity is not here): where a sprite's pivot lies.
namespace UnityEngine {
	public enum SpriteAlignment { Center, TopLeft, TopCenter, TopRight, LeftCenter, RightCenter, BottomLeft, BottomCenter, BottomRight, Custom }
}
