// Stand-in for Unity's Texture2D and TextureFormat (Unity is not here): a real array of pixels, rows from the
// bottom up as in Unity. Nothing reaches a GPU, and the screen has no pixels to read.
namespace UnityEngine {
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture2D : Texture {
		int _width, _height;
		Color[] _pixels;
		public TextureFormat format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			this.format = format;
			Resize(width, height);
		}

		public override int width { get { return _width; } }
		public override int height { get { return _height; } }

		public bool Resize(int width, int height) {
			_width = width; _height = height;
			_pixels = new Color[width * height];
			return true;
		}
		public Color[] GetPixels() { return (Color[])_pixels.Clone(); }
		public void SetPixels(Color[] colors) { colors.CopyTo(_pixels, 0); }
		public void Apply() { }

		// Reads from the screen, which draws nothing here: the pixels stay as they are.
		public void ReadPixels(Rect source, int destX, int destY) { }

		// No JPEG codec here: the pixels as 8-bit RGB, rows from the bottom up.
		public byte[] EncodeToJPG() {
			byte[] b = new byte[_pixels.Length * 3];
			for (int i = 0; i < _pixels.Length; i++) {
				b[i * 3] = (byte)(Mathf.Clamp01(_pixels[i].r) * 255f + 0.5f);
				b[i * 3 + 1] = (byte)(Mathf.Clamp01(_pixels[i].g) * 255f + 0.5f);
				b[i * 3 + 2] = (byte)(Mathf.Clamp01(_pixels[i].b) * 255f + 0.5f);
			}
			return b;
		}
	}
}
