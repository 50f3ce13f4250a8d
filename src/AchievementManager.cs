/*
 * Lists achievement kinds, with COUNT last equal to their number, plus delegates for detecting and
 * rewarding achievements.
 */
using UnityEngine;

public delegate void AchievementDetectedEvent(AchievementType achievement, string bossId, float value);
public delegate void AchievementRewardedEvent(Achievement achievement);

public enum AchievementType
{
	Surfer,
	Marksman,
	Runner,
	Millionaire,
    COUNT,
}
