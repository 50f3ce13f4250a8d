/*
 * A bundle of game content (the default one in the scene, or one loaded from an add-on): bosses,
 * characters, kits, modifiers and time loot that Game registers.
 */
using UnityEngine;

public class AddOnContent : MonoBehaviour {
	public BossDef[] bosses;
	public CharacterDef[] characters;
	public KitDef[] kits;
	public ModifierDef[] modifiers;
	public TimeLootDef[] timeLoot;
}
