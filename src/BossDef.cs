/*
 * Designer-set definition of a boss level, serialized by Unity: icons, coin cap, music, spawn set
 * and per-mode enemy tuning. After Unity deserializes it, OnAfterDeserialize pads the achievement
 * thresholds to AchievementType.COUNT and each enemy modifier array to the number of GameMode
 * values. The mode-indexed getters then work as long as the mode's int value is below that count.
 */
using UnityEngine;
using System;

[System.Serializable]
public class BossDef : ISerializationCallbackReceiver
{
	public string id;
	public string name;
	public int sortKey;
	public Texture icon;				// used on boss selection panel
	public Texture iconLocked;			// shown when boss still locked
	public int crownsTotal = 6;

	/// <summary>
	/// The allowance that BossData.coinsAvailable refills to each day.
	/// </summary>
	public int maxCoins = 10000;
	public bool endless = true;			// inifinite number of waves

	public bool isInPreview;			// can be used to show off something?

	public float[] enemyHpModifiers;
	public float[] enemyDamageModifiers;
	public float[] enemyScoreModifiers;

	[AchievementThresholdsAttribute]
	public AchievementThresholds[] achievementThresholds;

	public AudioClip music;

	[SpawnSetAttribute]
	public SpawnSet blockSequence;

	public Transform celebrationPrefab;

	public float enemyHpModifier {
		get {
			// Indexes by the current mode's int value; the three getters share this pattern.
			return enemyHpModifiers[(int)Game.inst.mode];
		}
	}
	public float enemyScoreModifier {
		get {
			return enemyScoreModifiers[(int)Game.inst.mode];
		}
	}
	public float enemyDamageModifier {
		get {
			return enemyDamageModifiers[(int)Game.inst.mode];
		}
	}

	public void OnBeforeSerialize() { }
	public void OnAfterDeserialize()
	{
		// Existing entries are kept and missing ones are appended. Marksman, Millionaire, Runner
		// and Surfer get built-in values; any other type keeps the three zeros from the
		// AchievementThresholds field initializer.
		if (achievementThresholds == null || achievementThresholds.Length < (int)AchievementType.COUNT) {
			var newats = new AchievementThresholds[(int)AchievementType.COUNT];
			int i=0;
			for (; achievementThresholds != null && i < achievementThresholds.Length; i++) {
				newats[i] = achievementThresholds[i];
			}
			for (; i < newats.Length; i++) {
				newats[i] = new AchievementThresholds();
				switch ((AchievementType)i) {
				case AchievementType.Marksman: newats[i].thresholds = new[] { 5f, 10f, 18f }; break;
				case AchievementType.Millionaire: newats[i].thresholds = new[] { 0.25f, 0.50f, 0.75f }; break;
				case AchievementType.Runner: newats[i].thresholds = new[] { 100f, 150f, 250f }; break;
				case AchievementType.Surfer: newats[i].thresholds = new[] { 0.40f, 0.75f, 1.25f }; break;
				}
			}
			achievementThresholds = newats;
		}

		enemyScoreModifiers = InitModifiers(enemyScoreModifiers);
		enemyHpModifiers = InitModifiers(enemyHpModifiers);
		enemyDamageModifiers = InitModifiers(enemyDamageModifiers);
	}

	private float[] InitModifiers(float[] mods)
	{
		// Arrays at least as long as the GameMode count are returned unchanged; null or shorter
		// ones are copied into a new array padded with 1. If GameMode had three values, {1.5}
		// would become {1.5, 1, 1}.
		if (mods == null || mods.Length < Enum.GetValues(typeof(GameMode)).Length) {
			var newmods = new float[Enum.GetValues(typeof(GameMode)).Length];
			for (int i=0; i < newmods.Length; i++) {
				newmods[i] = (mods != null && i < mods.Length) ? mods[i] : 1;
			}
			mods = newmods;
		}
		return mods;
	}
}
