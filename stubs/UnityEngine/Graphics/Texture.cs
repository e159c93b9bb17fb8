// Stand-in for UnityEngine.Texture, Texture2D and RenderTexture: sizes and real pixels kept in memory (no GPU);
// LoadImage decodes PNG/JPG with StbImageSharp.
using System;
using StbImageSharp;

namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public partial class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		protected Texture() { }

		public virtual int width { get { return m_Width; } set { throw new NotSupportedException("Texture.width can't be set on " + GetType().Name); } }
		public virtual int height { get { return m_Height; } set { throw new NotSupportedException("Texture.height can't be set on " + GetType().Name); } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
		public int anisoLevel { get; set; } = 1;
		public Vector2 texelSize { get { return new Vector2(m_Width == 0 ? 0f : 1f / m_Width, m_Height == 0 ? 0f : 1f / m_Height); } }
	}

	public sealed partial class Texture2D : Texture
	{
		// Rows from the bottom up, as Unity stores them: pixel (x, y) is m_Pixels[y * width + x].
		private Color32[] m_Pixels;
		private TextureFormat m_Format;
		private bool m_MipChain;
		private bool m_Readable = true;
		// Instantiate copies an asset member by member: a copy takes its own pixels before its first change.
		private Texture2D m_PixelsOwner;

		// A blank placeholder (Resources.Load of an image that is not there).
		private Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			if (width < 0 || height < 0) throw new ArgumentException("Texture dimensions must be positive");
			m_Format = format;
			m_MipChain = mipmap;
			Allocate(width, height);
		}

		private void Allocate(int w, int h)
		{
			m_Width = w;
			m_Height = h;
			m_PixelsOwner = this;
			m_Pixels = new Color32[w * h];
			// Unity fills a new texture with opaque white (grey in some versions); white is its documented default.
			for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = new Color32(255, 255, 255, 255);
		}

		public TextureFormat format { get { return m_Format; } }
		public int mipmapCount { get { return m_MipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(m_Width, m_Height)), 2)) : 1; } }
		public bool isReadable { get { return m_Readable; } }

		private void CheckReadable()
		{
			if (!m_Readable) throw new InvalidOperationException("Texture '" + name + "' is not readable, the texture memory can not be accessed from scripts.");
		}

		private void OwnPixels()
		{
			if (ReferenceEquals(m_PixelsOwner, this)) return;
			m_PixelsOwner = this;
			m_Pixels = (Color32[])m_Pixels.Clone();
		}

		private int Index(int x, int y)
		{
			if (m_Width == 0 || m_Height == 0) return -1;
			if (wrapMode == TextureWrapMode.Clamp)
			{
				x = Math.Min(Math.Max(x, 0), m_Width - 1);
				y = Math.Min(Math.Max(y, 0), m_Height - 1);
			}
			else
			{
				x = ((x % m_Width) + m_Width) % m_Width;
				y = ((y % m_Height) + m_Height) % m_Height;
			}
			return y * m_Width + x;
		}

		public Color GetPixel(int x, int y)
		{
			CheckReadable();
			int i = Index(x, y);
			return i < 0 ? Color.clear : (Color)m_Pixels[i];
		}

		public Color GetPixelBilinear(float u, float v)
		{
			CheckReadable();
			float fx = u * m_Width - 0.5f, fy = v * m_Height - 0.5f;
			int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
			float tx = fx - x0, ty = fy - y0;
			Color a = Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
			Color b = Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
			return Lerp(a, b, ty);
		}

		private static Color Lerp(Color a, Color b, float t)
		{
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public void SetPixel(int x, int y, Color color)
		{
			CheckReadable();
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
			OwnPixels();
			m_Pixels[y * m_Width + x] = color;
		}

		public Color[] GetPixels() { return GetPixels(0, 0, m_Width, m_Height); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			CheckReadable();
			CheckBlock(x, y, blockWidth, blockHeight);
			Color[] result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					result[j * blockWidth + i] = m_Pixels[(y + j) * m_Width + x + i];
			return result;
		}

		public void SetPixels(Color[] colors) { SetPixels(0, 0, m_Width, m_Height, colors); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			CheckReadable();
			CheckBlock(x, y, blockWidth, blockHeight);
			if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
			OwnPixels();
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					m_Pixels[(y + j) * m_Width + x + i] = colors[j * blockWidth + i];
		}

		public Color32[] GetPixels32()
		{
			CheckReadable();
			return (Color32[])m_Pixels.Clone();
		}

		public void SetPixels32(Color32[] colors)
		{
			CheckReadable();
			if (colors == null || colors.Length < m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
			OwnPixels();
			Array.Copy(colors, m_Pixels, m_Pixels.Length);
		}

		private void CheckBlock(int x, int y, int w, int h)
		{
			if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > m_Width || y + h > m_Height)
				throw new ArgumentException("Texture rectangle is out of bounds (" + x + "+" + w + " > " + m_Width + " or " + y + "+" + h + " > " + m_Height + ")");
		}

		// Unity reallocates: the old content is gone.
		public bool Resize(int width, int height)
		{
			CheckReadable();
			Allocate(width, height);
			return true;
		}
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			m_Format = format;
			m_MipChain = hasMipMap;
			return Resize(width, height);
		}

		// There is no GPU copy to upload to; only the readable flag changes.
		public void Apply() { Apply(true, false); }
		public void Apply(bool updateMipmaps) { Apply(updateMipmaps, false); }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
			CheckReadable();
			if (makeNoLongerReadable) m_Readable = false;
		}

		// Decodes PNG or JPG bytes into the texture (its size becomes the image's); false when the bytes are not an image.
		public bool LoadImage(byte[] data) { return LoadImage(data, false); }
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (data == null || data.Length == 0) return false;
			ImageResult image;
			// StbImageSharp also decodes formats such as BMP, TGA and GIF, so bytes that Unity's
			// LoadImage would reject can load successfully here.
			try { image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { image = null; }
			if (image == null)
			{
				// Unity shows a broken-image 8x8 texture and returns false.
				Allocate(8, 8);
				return false;
			}
			m_Format = TextureFormat.RGBA32;
			m_Readable = true;
			Allocate(image.Width, image.Height);
			for (int row = 0; row < image.Height; row++)
			{
				int src = row * image.Width * 4;
				int dst = (image.Height - 1 - row) * image.Width;
				for (int x = 0; x < image.Width; x++, src += 4)
					m_Pixels[dst + x] = new Color32(image.Data[src], image.Data[src + 1], image.Data[src + 2], image.Data[src + 3]);
			}
			if (markNonReadable) m_Readable = false;
			return true;
		}
	}

	public partial class RenderTexture : Texture
	{
		private int m_Depth;
		private bool m_Created;

		private RenderTexture() : this(256, 256, 24) { }
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width;
			m_Height = height;
			m_Depth = depth;
			this.format = format;
		}

		/// <summary>
		/// On a created texture this logs the error and still stores the new size, whereas Unity
		/// logs the same error and leaves the size unchanged.
		/// </summary>
		public override int width { get { return m_Width; } set { CheckNotCreated(); m_Width = value; } }
		public override int height { get { return m_Height; } set { CheckNotCreated(); m_Height = value; } }
		public int depth { get { return m_Depth; } set { CheckNotCreated(); m_Depth = value; } }
		public RenderTextureFormat format { get; set; }
		public int antiAliasing { get; set; } = 1;
		public bool IsCreated() { return m_Created; }
		public bool Create() { m_Created = true; return true; }
		public void Release() { m_Created = false; }

		private void CheckNotCreated()
		{
			if (m_Created) Debug.LogError("Setting the size of an already created render texture is not supported.");
		}
	}
}
