/*
 * What unlocks a purchasable: nothing (always unlocked), beating a boss, picking all of a boss crowns,
 * or buying a piece of gear.
 */
public enum UnlockMethod { None, UnlockWithBoss, PickAllBossCrowns, UnlockWithGear }
