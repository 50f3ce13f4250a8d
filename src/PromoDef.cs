/*
 * Serializable promotion setup: reward currency and amount, type, frequency and social channel.
 */
using UnityEngine;

[System.Serializable]
public class PromoDef 
{
	public	string id;
	public CreditsType currency;
	public int amount;
	public PromoType type;
	public PromoFrequency freq;
	public SocialConnectType social;
}
