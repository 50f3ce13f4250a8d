/*
 * Makes the object fall freely from height 50 while it is above zero, driving a kinematic body's
 * height from the elapsed time.
 */
using UnityEngine;

public class FallSim : MonoBehaviour {

    public float _time = 0;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void FixedUpdate () {
        if(transform.position.y > 0) {
            _time += Time.fixedDeltaTime;
            if(rigidbody.isKinematic) {
                // 4.905 is half of 9.81; after 2 s this gives 50 - 19.62 = 30.38.
                float h = 50 - 4.905f * _time*_time;
                transform.position = new Vector3(transform.position.x,
                                                 h, 
                                                 transform.position.z);
            }
        }
	}
}
