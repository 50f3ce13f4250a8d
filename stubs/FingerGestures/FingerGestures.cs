/*
 * Stands in for FingerGestures, the touch gesture library: the finger events, the drag recognizer
 * and finger-down detector components and the global finger event that the game subscribes to.
 * This port has no touch screen, so nothing raises them.
 */
using UnityEngine;

#pragma warning disable 0067 // events the SDK would raise; nothing raises them here

public class FingerGestures {
	public static event FingerEventDetector<FingerEvent>.FingerEventHandler OnFingerEvent;
}

public class Finger {
	public Vector2 Position;
	public bool IsDown;
	public bool WasDown;
}

public class FingerEvent {
	public Finger Finger;
	public Vector2 Position;
}

public class FingerDownEvent : FingerEvent {
}

public class FingerUpEvent : FingerEvent {
}

public class DragGesture {
	public Vector2 Position;
	public Vector2 DeltaMove;
	public Vector2 TotalMove;
	public ContinuousGesturePhase Phase;
}

public class GestureRecognizer<T> : MonoBehaviour {
	public delegate void GestureEventHandler(T gesture);
	public event GestureEventHandler OnGesture;
}

public class DragRecognizer : GestureRecognizer<DragGesture> {
}

public class FingerEventDetector<T> : MonoBehaviour where T : FingerEvent {
	public delegate void FingerEventHandler(T eventData);
}

public class FingerDownDetector : FingerEventDetector<FingerDownEvent> {
	public event FingerEventHandler OnFingerDown;
}
