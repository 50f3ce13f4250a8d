/*
 * Purchasable kit definition whose localizedDescription builds stat lines from its own fields and,
 * for water cannons, from the WaterCannon component on its prefab.
 */
using System;
using System.Text;
using UnityEngine;

[System.Serializable]
public class KitDef : Purchasable
{
    public KitType typeOfKit;
    public KitCat category;
    public GameObject prefab;

    public float cooldown;
    public bool autoDeactivate;  // to be called with tap or hold?
    public float initValue;       // water cap
    public bool isInPreview;

	public override string localizedDescription 
	{
		get {
			var sb = new StringBuilder();
			switch (typeOfKit) {
			case KitType.WaterCannon: {
				// Takes the first WaterCannon in the prefab hierarchy, inactive ones included.
				// Rate is 1/_delay truncated, so a _delay of 0.25 shows 4; a _dropDamage of 0.35
				// shows as 35.
				var wc = prefab.GetComponentsInChildren<WaterCannon>(true)[0];
				AppendStat(sb, "SHOP.Ammo_{0}", (int)initValue);
				AppendStat(sb, "SHOP.Rate_{0}", (int)(1/wc._delay));
				AppendStat(sb, "SHOP.Power_{0}", (int)wc._power);
				AppendStat(sb, "SHOP.Damage_{0}", (int)(100 * wc._dropDamage));
				} break;
			case KitType.Drone:
				AppendStat(sb, "SHOP.Bloons_{0}", (int)initValue);
				AppendStat(sb, "SHOP.Cooldown_{0}", (int)cooldown);
				break;
			// Shield, like any type not listed, adds no stats and gives an empty string.
			case KitType.Shield:
				break;
			case KitType.HealthBoost:
				AppendStat(sb, "SHOP.Heal_{0}", (int)initValue);
				break;
			}
			return sb.ToString();
		}
	}
}
