/*
 * Pairs a layer mask with the avoidance response an AI takes on collision.
 */
using UnityEngine;

[System.Serializable]
public struct CollisionAvoidance
{
	public LayerMask onCollisionWith;
	public AvoidMethod useMethod;
}

public enum AvoidMethod {
	None,
	Brake,
	TurnRight,
	TurnLeft,
	Jump,
	NextWp,
}
