/*
 * Slides its object two units along x and back forever, easing exponentially.
 */
using UnityEngine;

public class MoveSample : MonoBehaviour {

	void Start () {
		iTween.MoveBy(gameObject, iTween.Hash("x", 2, "easeType", "easeInOutExpo", "loopType", "pingPong", "delay", .1));
	}
}
