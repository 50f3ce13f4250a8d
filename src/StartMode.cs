/*
 * How a run starts: from scratch, continued after a death, or on a new meadow.
 */
public enum StartMode { Restart, Continue, NEW_MEADOW }
