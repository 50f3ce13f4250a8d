/*
 * Saved loadout of one character: its id, one modifier id per ModifierPlacement slot and one kit
 * id per KitCat slot. Stats are not stored; each stat getter looks up the CharacterDef and the
 * three slot modifiers through Game.inst on every read and sums the base value and the bonuses.
 * Save and the DataReader constructor use the same key order, so the reader's sequential matching
 * lines up.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CharacterData
{
    public string id;
	string[] modIds;
	string[] kitIds;

	public CharacterData(CharacterDef def) 
	{
		DebugOnly.Log("Creating new character for def " + def.id);

		this.id = def.id;

		// All slots start null, meaning nothing is equipped. Sizing the arrays to the enum counts
		// keeps every placement or category index in range.
		this.modIds = new string[Enum.GetValues(typeof(ModifierPlacement)).Length];

		this.kitIds = new string[Enum.GetValues(typeof(KitCat)).Length];
    }

    public CharacterData(DataReader dr) {
        this.id = dr.GetString(DataKey.ID, string.Empty);

		// Only HEAD, TORSO, LEGS and the three kit categories are read; any other enum slot stays
		// null.
		modIds = new string[Enum.GetValues(typeof(ModifierPlacement)).Length];
		modIds[(int)ModifierPlacement.HEAD] = dr.GetString(DataKey.ModHeadId, null);
		modIds[(int)ModifierPlacement.TORSO] = dr.GetString(DataKey.ModTorsoId, null);
		modIds[(int)ModifierPlacement.LEGS] = dr.GetString(DataKey.ModLegsId, null);

		kitIds = new string[Enum.GetValues(typeof(KitCat)).Length];
		kitIds[(int)KitCat.DEFENCE] = dr.GetString(DataKey.KitDefenceId, null);
		kitIds[(int)KitCat.OFFENCE] = dr.GetString(DataKey.KitOffenceId, null);
		kitIds[(int)KitCat.DRONE] = dr.GetString(DataKey.KitDroneId, null);

		DebugOnly.Log("Loaded character for def " + this.id);
    }

	public int maxHealth {
		get { 
			// Base value from the CharacterDef plus each slot modifier's bonus; the next three
			// stat getters follow the same pattern.
			return  Game.inst.GetCharacter(id).baseHealth +
					modHead.healthMod + 
					modTorso.healthMod + 
					modLegs.healthMod; 
		}
	}

	public int maxBalloons {
		get { 
			return  Game.inst.GetCharacter(id).baseBalloonCap +
					modHead.balloonCapMod + 
					modTorso.balloonCapMod + 
					modLegs.balloonCapMod; 
		}
	}

	public int maxWater {
		get { 
			return  Game.inst.GetCharacter(id).baseWaterCap +
				modHead.waterTankMod + 
				modTorso.waterTankMod + 
				modLegs.waterTankMod; 
		}
	}

	public int balloonDamage {
		get { 
			return  Game.inst.GetCharacter(id).baseBalloonDamage +
					modHead.balloonDamageMod + 
					modTorso.balloonDamageMod + 
					modLegs.balloonDamageMod; 
		}
	}

	public float multiplier {
		get {
			// Sums only the three modifiers' scoreMultiplierMod, with no base term from the
			// character definition.
			return modHead.scoreMultiplierMod + modTorso.scoreMultiplierMod + modLegs.scoreMultiplierMod;
		}
	}

	//
	// modifiers
	//
    
	public void SetModifierId(ModifierPlacement plc, string id) 
	{
		this.modIds[(int)plc] = id;
	}

	public string GetModifierId(ModifierPlacement plc) 
	{
		return modIds[(int)plc];
	}

	public ModifierDef GetModifier(ModifierPlacement plc)
	{
		// Looks up the stored id through Game.inst on every call; the slot getters below and all
		// stat sums depend on it.
		return Game.inst.GetModifier(modIds[(int)plc]);
	}

	//
	// kits
	//

	public void SetKitId(KitCat cat, string id) 
	{
		this.kitIds[(int)cat] = id;
	}

	public string GetKitId(KitCat cat) 
	{
		return kitIds[(int)cat];
	}

	public KitDef GetKit(KitCat cat)
	{
		return Game.inst.GetKit(kitIds[(int)cat]);
	}

	//
	// currently active modifiers
	//
	public ModifierDef modHead {
		get {
			return GetModifier(ModifierPlacement.HEAD);
		}
	}
	public ModifierDef modTorso {
		get {
			return GetModifier(ModifierPlacement.TORSO);
		}
	}
	public ModifierDef modLegs {
		get {
			return GetModifier(ModifierPlacement.LEGS);
		}
	}
	
    public void Save(DataWriter dw) 
	{
        dw.SetString(DataKey.ID, this.id);

		// Null slot ids are skipped by SetString, so the reader falls back to null for them.
		dw.SetString(DataKey.ModHeadId, modIds[(int)ModifierPlacement.HEAD]);
		dw.SetString(DataKey.ModTorsoId, modIds[(int)ModifierPlacement.TORSO]);
		dw.SetString(DataKey.ModLegsId, modIds[(int)ModifierPlacement.LEGS]);
		
		dw.SetString(DataKey.KitDefenceId, kitIds[(int)KitCat.DEFENCE]);
		dw.SetString(DataKey.KitOffenceId, kitIds[(int)KitCat.OFFENCE]);
		dw.SetString(DataKey.KitDroneId, kitIds[(int)KitCat.DRONE]);
    }
}
