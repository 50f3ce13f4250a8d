/*
 * The three kit slots of a character, in the order CharacterData saves them.
 */
public enum KitCat { DEFENCE, OFFENCE, DRONE }
