/*
 * Keeps process-wide static caches of fonts and of decoded, resized style images, built lazily on
 * first request under a string key and only ever added to, so repeated requests with the same key
 * return the same instance.
 */
using System;
using System.Collections.Generic;
using Imaging;
using LanraVia.Qmv;
using SylaNor.Maps.Export;

namespace SylaNor.Maps.Scene
{
	public class CvCache : IDisposable
	{
		private static Dictionary<string, PixelImage> _imgCache;

		private static Dictionary<string, TextFont> _fontCache;

		public static TextFont GetFont(float size, bool bold)
		{
			string key = size.ToString() + "_" + bold;
			if (!_fontCache.ContainsKey(key))
			{
				// Size 10 gives width 0.6 and height 1.2, and size 20 doubles both.
				float scale = size / 10f;
				float width = 0.6f * scale;
				float height = 1.2f * scale;
				_fontCache.Add(key, new TextFont(FontFace.CV_FONT_HERSHEY_SIMPLEX, width, height, 1));
			}
			return _fontCache[key];
		}

		public static PixelImage LoadImage(object style, float scale = 1.0f)
		{
			SingleStyle singleStyle = (SingleStyle)style;
			string key = singleStyle.ImageSrc + "_" + singleStyle.Size + "_" + scale;
			if (!_imgCache.ContainsKey(key))
			{
				PixelImage image = new PixelImage((byte[])singleStyle.Image, System.Drawing.Rectangle.Empty);
				// Unless the width already equals Size*scale, the image is resized to a square of
				// (int)(Size*scale) pixels, for example Size 16 at scale 1.5 gives 24 by 24.
				if (scale * singleStyle.Size != image.Width)
				{
					image = image.Resize((int)(singleStyle.Size * scale), (int)(singleStyle.Size * scale), true);
				}
				_imgCache.Add(key, image);
			}
			return _imgCache[key];
		}

		public void Dispose()
		{
		}

		static CvCache()
		{
			_imgCache = new Dictionary<string, PixelImage>();
			_fontCache = new Dictionary<string, TextFont>();
		}
	}
}
