/*
 * Stores an image as encoded color bytes plus optional separate alpha bytes, and builds a new
 * Texture2D on each LoadTexture call. Without alpha, the color bytes are decoded straight into the
 * returned texture. With alpha, the decoded color pixels are read out, given alpha from the raw or
 * PNG alpha data, and uploaded to a new ARGB32 texture.
 */
using UnityEngine;

namespace DRARITEC.Unity
{
	public class CompactTexture : ScriptableObject
	{
		public enum AlphaCompression
		{
			None,
			Png,
			/// <summary>
			/// Zip has no branch in DecompressAlpha, which logs an error and leaves the alpha from
			/// the color decode.
			/// </summary>
			Zip
		}

		[SerializeField]
		private int _width;

		[SerializeField]
		private int _height;

		[SerializeField]
		private byte[] _rgbData;

		[SerializeField]
		private byte[] _alphaData;

		[SerializeField]
		private AlphaCompression _alphaCompression;

		public bool HasAlpha
		{
			get { return _alphaData != null && _alphaData.Length > 0; }
		}

		public AlphaCompression AlphaCompressionType
		{
			get { return _alphaCompression; }
		}

		public int Width
		{
			get { return _width; }
		}

		public int Height
		{
			get { return _height; }
		}

		public int DataSize
		{
			// This is the stored byte count, not the decoded texture size.
			get { return _rgbData.Length + (_alphaData != null ? _alphaData.Length : 0); }
		}


		public Texture2D LoadTexture()
		{
			if (HasAlpha)
			{
				var rgbSource = new Texture2D(_width, _height, TextureFormat.RGB24, false);
				if (!rgbSource.LoadImage(_rgbData))
					Debug.LogError("Can't load texture data for '" + name + "'");
				var pixels = rgbSource.GetPixels32();
				// The temporary texture is destroyed as soon as its pixels are copied out.
				DestroyImmediate(rgbSource);

				DecompressAlpha(pixels);

				var source = new Texture2D(_width, _height, TextureFormat.ARGB32, false);
				source.SetPixels32(pixels);
				source.Apply();
				return source;
			}
			else
			{
				var source = new Texture2D(_width, _height, TextureFormat.RGB24, false);
				if (!source.LoadImage(_rgbData))
					Debug.LogError("Can't load texture data for '" + name + "'");
				return source;
			}
		}

		private void DecompressAlpha(Color32[] pixels)
		{
			switch (_alphaCompression)
			{
				case AlphaCompression.None:
					DecompressAlphaNone(_width, _height, _alphaData, pixels);
					break;
				case AlphaCompression.Png:
					DecompressAlphaPng(_width, _height, _alphaData, pixels);
					break;
				default:
					Debug.LogError("Unsupported alpha compression type " + _alphaCompression);
					break;
			}
		}


		private static void DecompressAlphaNone(int width, int height, byte[] alpha, Color32[] pixels)
		{
			// Raw alpha is one byte per pixel in GetPixels32 order, so a 4×2 image needs at least
			// 8 bytes.
			for (var i = 0; i < pixels.Length; i++)
				pixels[i].a = alpha[i];
		}

		private static void DecompressAlphaPng(int width, int height, byte[] compressed, Color32[] pixels)
		{
			var alphaTexture = new Texture2D(width, height, TextureFormat.Alpha8, false);
			if (!alphaTexture.LoadImage(compressed))
				Debug.LogError("Can't load alpha channel");
			var alpha = alphaTexture.GetPixels32();
			DestroyImmediate(alphaTexture);

			// Only the alpha channel of the decoded PNG is taken, pixel by pixel in the same
			// order.
			for (var i = 0; i < pixels.Length; i++)
				pixels[i].a = alpha[i].a;
		}
	}
}
