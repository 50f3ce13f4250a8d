/*
 * Lists the screens and phases the game moves through; PlayerData keeps per-state arrays by index.
 */
public enum GameState { LAUNCH, COMIC, INTRO, APPSTORE_PROMO, MESSAGE, PROFILE, ACCOUNT, CUTSCENE, CROWNSCOLLECTED, SHOP, PROMO, TASKLIST, HIGHSCORE, SETTINGS, BOSSHIGHSCORE, PAUSE, RUNNING, GAME_OVER, BOSSDEFEATED }
