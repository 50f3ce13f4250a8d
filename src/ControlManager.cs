/*
 * Enumerates selectable control schemes and input actions, each ending with a _COUNT entry.
 */
using UnityEngine;

public delegate void SpecialMoveEvent();


public enum ControlScheme
{
	GYRO,
	SWIPE,
	BUTTONS,
	KEYBOARD,
	
	_COUNT,
}


public enum ControlInput
{
	LEFT,
	RIGHT,
	JUMP,
	SHOOT,
	ALL,
	
	_COUNT,
}
