/*
 * A prefab and its chance in percent of being picked from a SpawnSet.
 */
using UnityEngine;

[System.Serializable]
public class SpawnChance {
	public GameObject prefab;
	public float chance;
}
