/// <summary>
/// Phases of a continuous gesture from Started through Updated to Ended, or None.
/// </summary>
public enum ContinuousGesturePhase {
	None,
	Started,
	Updated,
	Ended
}
