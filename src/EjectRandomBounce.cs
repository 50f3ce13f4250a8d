/*
 * Makes an object pop up and bounce in place from where it was enabled, then removes this script
 * once it settles. On enable it records the current local height as the ground and gives a random,
 * mostly upward velocity. A coroutine then applies gravity, movement and bounces once per physics
 * step, and can also blink the renderer.
 */
using UnityEngine;
using System.Collections;

public class EjectRandomBounce : MonoBehaviour {
	public int blinkFrequency = 0;
	float groundPos;
	
	float sleepThreshold = 0.0025f;
	float bounceCoef = 0.6f;
	float gravity = -9.8f;	
	
	Transform tr;
	Vector3 velocity;

	void OnEnable () {
		groundPos = transform.localPosition.y;
		tr = transform; 
		velocity = new Vector3(Random.Range(0f, 0.5f), 4.5f, Random.Range(0f, 0.5f));  
		StartCoroutine(Bounce());
	}
	
	void OnDisable() {
		Destroy(this); //no need to remain actif anymore
	}
	
	IEnumerator Bounce() {
		// Stops once speed squared falls to 0.0025 or less, which is a speed of about 0.05.
		while(velocity.sqrMagnitude > sleepThreshold) {
			if(tr.localPosition.y > groundPos) 
				velocity.y += gravity * Time.fixedDeltaTime;
			
			tr.position += velocity * Time.fixedDeltaTime;
			
			if(tr.localPosition.y <= groundPos) {
				tr.localPosition = new Vector3(tr.localPosition.x, groundPos, tr.localPosition.z);
				// Each ground hit reverses vertical speed and scales all velocity by 0.6, so the
				// 4.5 launch comes back up at about 2.7, then 1.6.
				velocity.y = -velocity.y;
				velocity *= bounceCoef;
			}

			//handle fade out 
			if (blinkFrequency != 0 && renderer != null) {
				// The renderer flips state every 1/blinkFrequency seconds, so a value of 4 shows
				// it for 0.25 s and hides it for 0.25 s.
				renderer.enabled = ( ((int)(Time.time * blinkFrequency)) % 2 == 0 );
			}

			yield return new WaitForFixedUpdate();
		}
		Destroy(this);
	}
}
