/*
 * Every frame, shifts the renderer's main texture offset by _speed units per second.
 */
using UnityEngine;

public class TextureScroller : MonoBehaviour {
	public Vector2 _speed;
	
	// Update is called once per frame
	void Update () {
		Material mat = renderer.material;
		mat.mainTextureOffset += _speed * Time.deltaTime;
	} 
}
