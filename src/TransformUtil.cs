/*
 * Tests which side of a transform's position a point lies on, either in front of it or to its
 * right. A point on the dividing plane counts as neither.
 */
using UnityEngine;

public static class TransformUtil {
	
	public static bool IsFacing(this Transform t1, Vector3 pt) {
		return Vector3.Dot(t1.forward, pt - t1.transform.position)>0;
	}
	
	public static bool IsToTheRightOf(this Transform t1, Vector3 pt) {
		return Vector3.Dot(t1.right, pt - t1.transform.position)>0;
	}
}
