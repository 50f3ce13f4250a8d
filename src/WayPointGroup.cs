/*
 * Groups waypoints belong to, so an actor follows only its own group.
 */
public enum WayPointGroup { NoGroup, Vehicle1, Vehicle2, Vehicle3, All }
