/*
 * When OnPopMoveComplete runs, the object waits 0.5 s, then slides to x -2.5 over 0.5 s with
 * easeOutExpo, keeping its y and z.
 */
using UnityEngine;

public class PopTextAnim : MonoBehaviour {
	
	void OnPopMoveComplete() {
		iTween.MoveTo(gameObject,iTween.Hash(
			"position",new Vector3(-2.5f, transform.position.y, transform.position.z),
			"easetype",iTween.EaseType.easeOutExpo,
			"time",0.5f,
			"delay",0.5f));
	}

}
