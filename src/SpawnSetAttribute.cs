/*
 * Marks a SpawnSet field for its inspector drawer.
 */
[System.Serializable]
public class SpawnSetAttribute : UnityEngine.PropertyAttribute {
}
