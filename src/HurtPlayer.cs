/*
 * Holds a damage amount and an instant-death flag for other code.
 */
using UnityEngine;

public class HurtPlayer	: MonoBehaviour {
	public float _damage;
	public bool _instaDeath;
}
