/*
 * A callback with no arguments.
 */
public delegate void VoidEvent();
