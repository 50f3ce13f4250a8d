/*
 * What an actor does on reaching a waypoint.
 */
public enum WayPointType { Move, Wait, WaitUntilHit, Jump, Shoot }
