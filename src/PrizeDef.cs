/*
 * Serializable settings for a prize: its chance, minimum award, key and coin ranges, and
 * celebration prefab.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PrizeDef
{

	public string		id;
	public float		chance;
	public int			minAwarded;
	
	public int			keysMin;
	public int			keysMax;
	public int			coinsMin;
	public int			coinsMax;
	public int			coinsStep;
	
	public Transform	celebrationPrefab;
}
