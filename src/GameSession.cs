/*
 * The player's state in one life of a game: health, water, balloons, streaks, the supply drone
 * timer, immortality after a start and the cooldown left on each piece of gear. Reset starts a new
 * game with full health and balloons and no water; Continue gives a new life with full health.
 * Both make the player immortal for Game._startImmortality seconds.
 */
using System.Collections.Generic;

public class GameSession {
	public int balloons;
	public int killStreak;
	public int consecutiveKills;
	public int supplyCount;
	public int water;
	public float hp;
	public float supplyTimer;
	public float immortality;
	public float coveredDistanceSinceLastThrow;

	Dictionary<string, float> _gearCooldowns = new Dictionary<string, float>();

	public void Reset() {
		Continue();
		balloons = Game.inst.playerData.character.maxBalloons;
		killStreak = consecutiveKills = supplyCount = water = 0;
		supplyTimer = coveredDistanceSinceLastThrow = 0;
		_gearCooldowns.Clear();
	}

	public void Continue() {
		hp = Game.inst.playerData.character.maxHealth;
		immortality = Game.inst._startImmortality;
	}

	/// <summary>
	/// Counts every gear cooldown down by dt, stopping at exactly 0 (ready).
	/// </summary>
	public void Cooldown(float dt) {
		foreach (string id in new List<string>(_gearCooldowns.Keys)) {
			_gearCooldowns[id] = UnityEngine.Mathf.Max(0, _gearCooldowns[id] - dt);
		}
	}

	public float GetGearCooldown(string gearId) {
		float left;
		return _gearCooldowns.TryGetValue(gearId, out left) ? left : 0;
	}

	public void SetGearCooldown(string gearId, float cooldown) {
		_gearCooldowns[gearId] = cooldown;
	}
}
