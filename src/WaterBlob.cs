/*
 * Draws a water cannon's jet as one mesh: a ribbon through the cannon's flying drops, oldest to
 * newest, built again every frame. Drops that are parked or were taken over by another cannon are
 * left out. The mesh uses the drop's material.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterBlob : MonoBehaviour {
	public float _width = 0.15f;
	Mesh _mesh;

	public void GenerateMesh(WaterCannon cannon, Drop[] drops, int current) {
		if (_mesh == null) {
			_mesh = gameObject.AddComponent<MeshFilter>().mesh;
			gameObject.AddComponent<MeshRenderer>().sharedMaterial = cannon._drop.renderer.sharedMaterial;
		}
		List<Vector3> vertices = new List<Vector3>();
		List<int> triangles = new List<int>();
		for (int i = 0; i < drops.Length; i++) {
			Drop drop = drops[(current + i) % drops.Length];
			if (drop == null || !drop.gameObject.activeSelf || drop.shooter != cannon) {
				continue;
			}
			int n = vertices.Count;
			if (n > 0) {
				triangles.AddRange(new int[] { n - 2, n - 1, n, n - 1, n + 1, n });
			}
			vertices.Add(drop.transform.position + Vector3.up * _width);
			vertices.Add(drop.transform.position - Vector3.up * _width);
		}
		_mesh.Clear();
		_mesh.vertices = vertices.ToArray();
		_mesh.triangles = triangles.ToArray();
	}
}
