/*
 * Keys of the values in the saved data files. DataWriter writes each as a short before its value,
 * and DataReader uses -1 for "no key read yet", so every key is 0 or more.
 */
public enum DataKey : short {
	CRC, ID, AuthMethod, Name, ActiveCharacter, ActiveHeadGear, ActiveBodyGear, ActiveLegsGear,
	BackendUser, BackendPassword, Following, Followers, Achievement, AchievementType, BossId, Level,
	PickCount, ResetDate, PickedDate, AwardedDate, Streak, UnclaimedPrize, Progress, PrizeCount, Today,
	PlayCounter, HasMadeIAP, HasUsedShop, HasOpenedShop, HasSeenComic, BalloonProduction, Credits,
	Keys, CoinMultiplier, EveryplayEnabled, FacecamEnabled, MusicEnabled, SoundFxEnabled,
	ControlScheme, ControlSchemeCount, ControlInputCount, HasCompletedTutorial, HintStateCount,
	HasSeenHintForState, HintPauseDelay, PushToken, PushRegistration, UnlockedCharacters, StockedGear,
	StockCount, Bosses, Promotions, PromoDate, Tasks, TaskType, ScheduledNotificationDays, Day,
	HiddenHints, HintId, PlayerId, HiScore, Country, Distance, BossKills, TotalKills, Throws,
	WaterUsed, CoinsPicked, ContinueCost, ModHeadId, ModTorsoId, ModLegsId, KitDefenceId, KitOffenceId,
	KitDroneId, SceneID, Unlocked, Played, Killed, CoinsAvailable, CoinsReset, CrownsAwarded,
	CrownsPicked, HighScores, TimeLoot, PrizeData, UnreadAchievements
}
