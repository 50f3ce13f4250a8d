/*
 * Describes an equippable item that changes health, water tank, balloon cap, balloon damage and
 * score multiplier. Its shop description joins the non-zero stats into one localized list through
 * the inherited AppendStat.
 */
using System.Text;
using UnityEngine;

[System.Serializable]
public class ModifierDef : Purchasable
{
	
	public ModifierPlacement	placement;
	
	public int			healthMod;
	public int			waterTankMod;
	public int			balloonCapMod;
	public int			balloonDamageMod;
	public float		scoreMultiplierMod;

	public Transform prefab;
	
	public bool			filterExclude;
	public string[]	characterFilter;
	
	public bool			isInPreview;
	
	public override string localizedDescription
	{
		get
		{
			StringBuilder result = new StringBuilder();
			AppendStat(result, "SHOP.Health_{0}", healthMod);
			AppendStat(result, "SHOP.Capacity_{0}", waterTankMod);
			AppendStat(result, "SHOP.Damage_{0}", balloonDamageMod);
			AppendStat(result, "SHOP.Bloons_{0}", balloonCapMod);
			// The multiplier is truncated to an int, so 1.5 shows as 1, and anything below 1
			// counts as zero and is left out.
			AppendStat(result, "SHOP.Multiplier_{0}", (int)scoreMultiplierMod);
			
			return result.ToString();
		}
	}
	
}
