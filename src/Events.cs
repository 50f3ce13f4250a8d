/*
 * Declares callback signatures for content downloads, boss crowns, boss high scores and boss mode,
 * and balloon and credit counts.
 */
using UnityEngine;

public delegate void ContentLoadedEvent(WWW www);
public delegate void BossCrownsCollectedEvent(BossDef bossdef, BossData bossdata, Purchasable unlocked);
public delegate void BossHighScoreEvent(BossDef boss, int score);
public delegate void BossModeEvent(Enemy bossman);
public delegate void BalloonEvent(int balloons);
public delegate void CreditEvent(int credits);
