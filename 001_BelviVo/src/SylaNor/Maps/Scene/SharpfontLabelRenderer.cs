/*
 * Renders text labels into pixel images glyph by glyph with FreeType through SharpFont, with an
 * optional stroked outline and a rotation. SetStyle and RenderGlyph only record the size, outline
 * and rotation and mark them pending. The FreeType library, face and stroker are created on the
 * first uncached glyph, and the pending settings are applied there. Each finished glyph goes into
 * a static cache shared by all instances, keyed by character, color hash and the current style.
 * RenderText lays one line of glyphs along a shared baseline, and RenderMultiline stacks such
 * lines into rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imaging;
using LanraVia;
using SharpFont;

namespace SylaNor.Maps.Scene
{
	public class SharpfontLabelRenderer : IDisposable
	{
		/// <summary>
		/// Library, face and stroker stay null until SetCurrentRenderingFont first runs, then are
		/// created together.
		/// </summary>
		private Library _lib;
		private Face _fontFace;
		private Stroker _stroker;
		private float _fontSize;
		private float _rotationDegree;
		private int _outline;
		/// <summary>
		/// Set on any style change, so the next uncached glyph reapplies char size, stroke radius
		/// and transform before loading.
		/// </summary>
		private bool _needSetProperties;
		/// <summary>
		/// The key carries size, rotation and outline, so instances with different styles share the
		/// cache without colliding.
		/// </summary>
		private static ObjectCache<string, BitmapEx> _cache = new ObjectCache<string, BitmapEx>();

		public SharpfontLabelRenderer() { }

		public void Dispose()
		{
			if (_lib == null || !_lib.IsDisposed) _lib?.Dispose();
		}

		/// <summary>
		/// Sizes below 8 are raised to 8, so 6 becomes 8; FreeType is not touched until a glyph is
		/// rendered.
		/// </summary>
		public void SetStyle(float fontSize, int outline, float rotationDegree)
		{
			_fontSize = fontSize;
			if (_fontSize < 8)
				_fontSize = 8;

			_outline = outline;
			_rotationDegree = rotationDegree;
			_needSetProperties = true;
		}

		/// <summary>
		/// Splitting on both '\n' and '\r' with empty entries removed turns "a\r\nb" into two
		/// lines. Each row is as tall as the tallest line image, plus a third when there are
		/// several lines: a height of 30 gives rows of 40, so two lines make an image 80 tall.
		/// Returns null when no line yields an image.
		/// </summary>
		public PixelImage RenderMultiline(string label, RgbaColor<byte> color)
		{
			string[] lines = label.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
			List<PixelImage> labelBitmaps = new List<PixelImage>();
			foreach (string line in lines)
			{
				PixelImage bitmap = RenderText(line, color);
				if (bitmap != null)
					labelBitmaps.Add(bitmap);
			}

			if (labelBitmaps.Count == 0)
				return null;

			int newWidth = labelBitmaps.Max(p => p.Width);
			int aboveBaseline = labelBitmaps.Max(p => p.GetHeight());
			if (labelBitmaps.Count > 1)
				aboveBaseline += aboveBaseline / 3;
			int newHeight = aboveBaseline * labelBitmaps.Count;

			PixelImage bitmap2 = new PixelImage(newWidth, newHeight);
			int offsetY = 0;
			foreach (PixelImage p2 in labelBitmaps)
			{
				bitmap2.DrawCentered(p2, 0, offsetY, false);
				offsetY += aboveBaseline;
			}
			return bitmap2;
		}

		/// <summary>
		/// Returns null when no glyph is produced, and a lone glyph's bitmap as is. Otherwise
		/// height is the largest ascent plus the largest descent plus room for the outline on both
		/// sides, and width is the sum of horizontal advances.
		/// </summary>
		public PixelImage RenderText(string label, RgbaColor<byte> color)
		{
			List<BitmapEx> labelBitmaps = new List<BitmapEx>();
			for (int i = 0; i < label.Length; ++i)
			{
				BitmapEx bmp = GetCharacterBitmap(label[i], color, false);
				if (bmp != null)
					labelBitmaps.Add(bmp);
			}

			if (labelBitmaps.Count == 0)
				return null;

			if (labelBitmaps.Count == 1)
				return labelBitmaps.First().Bitmap;

			int aboveBaseline = labelBitmaps.Max(p => p.AboveBaseline);
			int belowBaseline = labelBitmaps.Max(p => p.BelowBaseline);
			int newHeight = aboveBaseline + belowBaseline + 2 * _outline;
			int newWidth = labelBitmaps.Sum(p => p.AdvanceX);

			int x = 0;
			int y = aboveBaseline;
			PixelImage bitmap = new PixelImage(newWidth, newHeight);
			foreach (BitmapEx p in labelBitmaps)
			{
				// The pen position plus the left bearing and the baseline minus the top bearing
				// place the glyph. Glyphs without a bitmap, such as blank ones, still move the
				// pen.
				int centerX = x + p.BitmapLeft;
				int centerY = y - p.BitmapTop;
				if (p.Bitmap != null)
					bitmap.DrawCentered(p.Bitmap, centerX, centerY, false);

				x += p.AdvanceX;
			}
			return bitmap;
		}

		/// <summary>
		/// The rotation is stored before the lookup because it is part of the cache key. charWidth
		/// is the length of the advance vector, so an advance of (3,4) gives 5 at any angle. The
		/// offset raises the glyph by its ascent minus half the font size.
		/// </summary>
		public PixelImage RenderGlyph(char c, RgbaColor<byte> color, float rotationDegree, out double charWidth, out IntPoint offset)
		{
			if (_rotationDegree != rotationDegree)
			{
				_rotationDegree = rotationDegree;
				_needSetProperties = true;
			}

			BitmapEx bitmap = GetCharacterBitmap(c, color, false);
			charWidth = Math.Sqrt(bitmap.AdvanceX * bitmap.AdvanceX + bitmap.AdvanceY * bitmap.AdvanceY);
			offset = new IntPoint(0, -(bitmap.AboveBaseline - (int)_fontSize / 2));

			return bitmap.Bitmap;
		}

		private void SetCurrentRenderingFont()
		{
			if (_lib == null)
			{
				string exePath = StringResources.aJl2(50338);
				_lib = new Library();
				_fontFace = new Face(_lib, exePath);
				_stroker = new Stroker(_lib);
			}

			if (_needSetProperties)
			{
				// Width 0 tells FreeType to use the height, and vertical resolution 0 to use the
				// horizontal 96 dpi.
				_fontFace.SetCharSize((Fixed26Dot6)0, (Fixed26Dot6)_fontSize, 0, 96);
				// The radius is in 26.6 fixed point, so 64 times outline equals outline pixels.
				_stroker.Set(64 * _outline, StrokerLineCap.Round, StrokerLineJoin.Round, (Fixed16Dot16)0);
				if (_rotationDegree != 0)
				{
					// Standard rotation matrix: 90 degrees gives cos 0 and sin 1.
					double angle = _rotationDegree * Math.PI / 180.0;
					double cos = Math.Cos(angle);
					double sin = Math.Sin(angle);
					FTMatrix matrix = new FTMatrix(new FTVector(new Fixed16Dot16(cos), new Fixed16Dot16(sin)), new FTVector(new Fixed16Dot16(-sin), new Fixed16Dot16(cos)));
					_fontFace.SetTransform(matrix);
				}
				else
				{
					_fontFace.SetTransform();
				}

				_needSetProperties = false;
			}
		}

		private BitmapEx GetCharacterBitmap(char c, RgbaColor<byte> color, bool checkFiteCharIndexZero = true)
		{
			string txtCacheKey = c + "×" + color.GetHashCode() + "×" + _fontSize + "×" + _rotationDegree.ToString(StringResources.aJl2(31478)) + "×" + _outline;
			if (_cache.ContainsKey(txtCacheKey))
				return _cache[txtCacheKey];

			SetCurrentRenderingFont();

			// Every call in this class passes false, so this early null return is not taken.
			if (checkFiteCharIndexZero && _fontFace.GetCharIndex(c) == 0)
				return null;

			BitmapEx bitmap = null;
			// The outline is loaded as vectors, stroked, then rendered. Built with onlyAlpha set,
			// every covered pixel becomes solid white.
			if (_outline > 0)
			{
				_fontFace.LoadChar((uint)c, LoadFlags.NoBitmap, LoadTarget.Normal);
				Glyph outlineGlyph = _fontFace.Glyph.GetGlyph().Stroke(_stroker, true);
				outlineGlyph.ToBitmap(RenderMode.Normal, default(FTVector26Dot6), true);
				FTBitmap outlineBitmap = outlineGlyph.ToBitmapGlyph().Bitmap;
				bitmap = new BitmapEx(_fontFace.Glyph, outlineBitmap, RgbaColor<byte>.White, true);
			}


			// Loading the fill replaces the glyph slot, so it must follow the outline step.
			_fontFace.LoadChar((uint)c, LoadFlags.Render, LoadTarget.Normal);
			FTBitmap glyphBitmap = _fontFace.Glyph.Bitmap;
			BitmapEx charBitmap = new BitmapEx(_fontFace.Glyph, glyphBitmap, color, false);

			bitmap = Center(bitmap, charBitmap);
			_cache.AddItem(txtCacheKey, bitmap);
			return bitmap;
		}

		/// <summary>
		/// Without an outline image the fill glyph is returned unchanged. Otherwise the fill is
		/// shifted by half the size difference: a 20x24 outline and a 14x18 fill give dx 3 and dy
		/// 3. The result is a shallow copy of the fill's metrics with only Bitmap replaced.
		/// </summary>
		private BitmapEx Center(BitmapEx outlineConverted, BitmapEx cb)
		{
			if (outlineConverted == null || outlineConverted.Bitmap == null)
				outlineConverted = cb;
			else
			{
				PixelImage normalCharBitmap = new PixelImage(outlineConverted.Bitmap.Width, outlineConverted.Bitmap.GetHeight());
				normalCharBitmap.CopyTo(outlineConverted.Bitmap);
				int dx = (outlineConverted.Bitmap.Width - cb.Bitmap.Width) / 2;
				int dy = (outlineConverted.Bitmap.GetHeight() - cb.Bitmap.GetHeight()) / 2;
				normalCharBitmap.DrawCentered(cb.Bitmap, dx, dy, false);
				BitmapEx newConvertedBitmap = cb.Clone() as BitmapEx;
				newConvertedBitmap.Bitmap = normalCharBitmap;
				return newConvertedBitmap;
			}
			return outlineConverted;
		}

		/// <summary>
		/// Holds a glyph image together with the metrics layout needs, taken from the glyph slot
		/// when it is built.
		/// </summary>
		internal class BitmapEx
		{
			internal PixelImage Bitmap;
			internal int BitmapTop;
			internal int BitmapLeft;
			internal int AdvanceX;
			internal int AdvanceY;
			internal int AboveBaseline;
			internal int BelowBaseline;

			internal BitmapEx() { }

			internal BitmapEx(GlyphSlot glyph, FTBitmap bmp, RgbaColor<byte> color, bool onlyAlpha)
			{
				Bitmap = ConvertFreeTypeBitmapToWideImage(bmp, color, onlyAlpha);
				BitmapLeft = glyph.BitmapLeft;
				BitmapTop = glyph.BitmapTop;
				AdvanceX = (int)glyph.Advance.X;
				AdvanceY = (int)glyph.Advance.Y;
				AboveBaseline = (int)glyph.Metrics.HorizontalBearingY;
				// Rows minus the top bearing: 20 rows with a bearing of 15 leave 5 below the
				// baseline.
				BelowBaseline = bmp.Rows - (int)glyph.Metrics.HorizontalBearingY;
			}

			public object Clone()
			{
				object clone = MemberwiseClone();
				return clone;
			}

			/// <summary>
			/// Only 8-bit gray bitmaps with non-negative pitch are converted. Each row starts at
			/// row index times pitch, so any padding past the width is skipped. With onlyAlpha, any
			/// nonzero coverage takes the full color. Otherwise every channel is scaled by
			/// coverage, so 128 with red 255 gives red and alpha near 128.
			/// </summary>
			private PixelImage ConvertFreeTypeBitmapToWideImage(FTBitmap bmp, RgbaColor<byte> pix, bool onlyAlpha)
			{
				if (bmp.Width == 0 || bmp.Rows == 0)
					return null;

				if (bmp.PixelMode != PixelMode.Gray || bmp.IsDisposed || bmp.Pitch < 0)
					return null;
				RgbaColor<byte>[,] imageByteArray = new RgbaColor<byte>[bmp.Rows, bmp.Width];
				int g = 0;
				byte[] bmpBufferData = bmp.BufferData;
				for (int i = 0; i < bmp.Rows; ++i)
				{
					g = i * bmp.Pitch;
					for (int j = 0; j < bmp.Width; ++j)
					{
						if (onlyAlpha)
						{
							if (bmpBufferData[g++] != 0)
								imageByteArray[i, j] = pix;
						}
						else
						{
							float alpha = bmpBufferData[g++] / 255f; // alpha is 0-1
							imageByteArray[i, j].Blue = (byte)(alpha * pix.Blue);
							imageByteArray[i, j].Green = (byte)(alpha * pix.Green);
							imageByteArray[i, j].Red = (byte)(alpha * pix.Red);
							imageByteArray[i, j].Alpha = (byte)(alpha * pix.Alpha);
						}
					}
				}
				return new PixelImage(imageByteArray);
			}
		}
	}
}
