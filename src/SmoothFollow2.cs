/*
 * Each frame eases this transform toward a point that is height above and distance behind the
 * target, measured in the target's own space. It then turns to face the target using the target's
 * up, either smoothly or at once. target must be assigned.
 */
using UnityEngine;

public class SmoothFollow2 : MonoBehaviour {

	public Transform target;
	public float distance = 3f;
	public float height = 3f;
	public float damping = 5f;
	public bool smoothRotation = true;
	public float rotationDamping = 10f;
	
	void Update () 
	{
		var wantedPosition = target.TransformPoint(0f, height, -distance);
		// The step is deltaTime × damping, so with damping 5 at 60 fps it covers about 8% of the
		// remaining gap each frame.
		transform.position = Vector3.Lerp (transform.position, wantedPosition, Time.deltaTime * damping);
		if(smoothRotation) 	
		{
			var wantedRotation = Quaternion.LookRotation (target.position - transform.position, target.up);
			transform.rotation = Quaternion.Slerp (transform.rotation, wantedRotation, Time.deltaTime * rotationDamping);
		}
		else transform.LookAt (target, target.up);
	}	

}
