/*
 * On start, tints each vertex from red at y ≤ 0 to green at y ≥ 1, using its local y.
 */
using UnityEngine;

public class MeshColors : MonoBehaviour {
	private void Start () {
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		Vector3[] vertices = mesh.vertices;
		Color[] colors = new Color[vertices.Length];
		for (int i = 0; i < vertices.Length; i++)
		{
			colors[i] = Color.Lerp(Color.red, Color.green, vertices[i].y);
		}

		mesh.colors = colors;
	}
}
