/*
 * Called when a GUIElement animation ends, or is interrupted by another.
 */
public delegate void GUITransitionCallback(GUIElement gui, bool interrupted);
