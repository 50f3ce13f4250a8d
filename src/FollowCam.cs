/*
 * Sets this object's z to _centerZ plus _follow times the main camera's offset from _centerZ, so
 * it trails the camera slowly. For example, a camera at z 3 gives -7 + 10 × 0.15 = -5.5.
 */
using UnityEngine;

public class FollowCam : MonoBehaviour {
	public float _centerZ = -7.0f;
	public float _follow = 0.15f;
	
	void Update () {
		float pos = (Camera.main.transform.position.z - _centerZ) * _follow;
		transform.position = new Vector3(transform.position.x, 
		                              	 transform.position.y,
		                              	 _centerZ + pos);
	}
}
