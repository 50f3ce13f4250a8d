/*
 * Where a modifier (gear) is worn, in the order CharacterData saves them.
 */
public enum ModifierPlacement { HEAD, TORSO, LEGS }
