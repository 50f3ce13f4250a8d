/*
 * Difficulty of a run, rising from EASY; bosses index their per-mode arrays by it.
 */
public enum GameMode { EASY, NORMAL, HARD }
