/*
 * Steps of loading reported to a progress callback; the names feed the "PROGRESS.{0}" texts.
 */
public enum LoadState { Login, LoadAddOns, LoadSettings, Done }
