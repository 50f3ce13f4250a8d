/*
 * Base shop entry holding id, name, icons, prices, stock limit and unlock rule. Price and unlock
 * state are computed live from Game.inst.playerData and boss definitions.
 */
using UnityEngine;
using System.Text;

[System.Serializable]
public class Purchasable 
{
	public string id;
	public string name;
	public Texture icon;
	public Texture iconLocked;
	public int maxStock = 10;
	public string description;
	public string pricetag;
	public int costFirst;
	public int costOther;
	public int sortKey;
	public string unlockerId;
	public UnlockMethod unlockMethod;

	public int cost
	{
		get
		{
			// The first purchase costs costFirst; once the id is unlocked in the player's gear,
			// every later purchase costs costOther.
			if (Game.inst.playerData.IsGearUnlocked(id))
			{
				return costOther;
			}
			else
			{
				return costFirst;
			}
		}
	}

	public virtual string localizedDescription
	{
		get
		{
			return Localization.Format(description);
		}
	}

	protected void AppendStat(StringBuilder sb, string strId, int value)
	{
		// Zero values are skipped, and entries after the first are separated by a comma and a
		// space.
		if (value != 0)
		{
			if (sb.Length > 0)
			{
				sb.Append(", ");
			}

			sb.Append(Localization.Format(strId, value));
		}
	}

	public bool unlocked
	{
		get
		{
			// Boss-based rules return false when the unlocker boss has no definition. Any method
			// not handled in this switch counts as unlocked.
			switch (unlockMethod)
			{
			case UnlockMethod.UnlockWithBoss:
				if (Game.inst.GetBossDef(unlockerId) != null)
				{
					return Game.inst.playerData.GetBoss(unlockerId).unlocked;
				}
				return false;
			case UnlockMethod.PickAllBossCrowns:
				if (Game.inst.GetBossDef(unlockerId) != null)
				{
					return (Game.inst.playerData.GetBoss(unlockerId).CrownsPicked == Game.inst.GetBossDef(unlockerId).crownsTotal);
				}
				return false;
			case UnlockMethod.UnlockWithGear:
				return Game.inst.playerData.IsGearUnlocked(unlockerId);
			}

			return true;
		}
	}
}
