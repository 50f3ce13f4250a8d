/*
 * Purchasable character definition with slot permissions, the base stats CharacterData adds
 * modifier bonuses to, and its prefabs.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CharacterDef : Purchasable
{
	public bool allowHeadMod;
	public bool allowTorsoMod;
	public bool allowLegsMod;

    public int baseHealth;
    public int baseBalloonCap;
    public int baseWaterCap;
    public int baseBalloonDamage;
    public bool isInPreview;

	public Transform prefab;
	public Transform prefabHair;
}
