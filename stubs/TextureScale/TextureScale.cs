/*
 * Stands in for TextureScale, the texture resizing helper: Bilinear resamples a texture's pixels
 * to a new size, each new pixel mixing the four source pixels around its centre.
 */
using System;
using UnityEngine;

public class TextureScale {

	public static void Bilinear(Texture2D tex, int newWidth, int newHeight) {
		Color[] src = tex.GetPixels();
		int w = tex.width, h = tex.height;
		Color[] dst = new Color[newWidth * newHeight];
		for (int y = 0; y < newHeight; y++) {
			float fy = Math.Max(0f, (y + 0.5f) * h / newHeight - 0.5f);
			int y0 = Math.Min((int)fy, h - 1), y1 = Math.Min(y0 + 1, h - 1);
			for (int x = 0; x < newWidth; x++) {
				float fx = Math.Max(0f, (x + 0.5f) * w / newWidth - 0.5f);
				int x0 = Math.Min((int)fx, w - 1), x1 = Math.Min(x0 + 1, w - 1);
				Color top = Color.Lerp(src[y0 * w + x0], src[y0 * w + x1], fx - x0);
				Color bottom = Color.Lerp(src[y1 * w + x0], src[y1 * w + x1], fx - x0);
				dst[y * newWidth + x] = Color.Lerp(top, bottom, fy - y0);
			}
		}
		tex.Resize(newWidth, newHeight);
		tex.SetPixels(dst);
		tex.Apply();
	}
}
