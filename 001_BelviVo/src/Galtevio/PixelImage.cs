using Eto.Drawing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static System.Math;

namespace Galtevio
{
	public partial class PixelImage
	{
		/// <summary>
		/// Returns the live backing array rather than a copy, so writes made through it, as
		/// DrawPixels and the per-pixel passes below do, change this image directly. Arrays are
		/// indexed [row, column].
		/// </summary>
		public L40<byte>[,] AO6() { return pixels; }
		private L40<byte>[,] pixels;
		public void oOG(L40<byte>[,] a) { pixels = a; }

		public int Width => CCS.Width(AO6());

		/// <summary>
		/// Used as the image height everywhere in this class; QOD compares it with a rectangle's
		/// Height.
		/// </summary>
		public int MO4() { return CCS.skA(AO6()); }

		public int OOg() { return 4; }

		public PixelImage(L40<byte>[,] a)
		{
			oOG(a);
		}

		public PixelImage(byte[] a)
		{
			oOG((L40<byte>[,])ria.O5O(a));
		}

		/// <summary>
		/// Each enabled step replaces the pixel array with the array that step returns; the flip
		/// runs before the channel swap.
		/// </summary>
		public void POd(bool flip, bool swapRedBlue)
		{
			if (flip)
				oOG(upr.rbJ(AO6(), opx.FlipVertical));
			if (swapRedBlue)
				oOG(Xp2.Kk2<L40<byte>, L40<byte>>(AO6(), new npK<L40<byte>, L40<byte>>(SwapRedBlue)));
		}

		/// <summary>
		/// Exchanges the KQz and dQx channels and copies XQZ and MnN unchanged.
		/// </summary>
		private void SwapRedBlue(L40<byte> source, ref L40<byte> target)
		{
			target.dQx = source.KQz;
			target.XQZ = source.XQZ;
			target.KQz = source.dQx;
			target.MnN = source.MnN;
		}

		/// <summary>
		/// Fills every pixel of the new a-by-b image with c.
		/// </summary>
		public PixelImage(int a, int b, L40<byte> c)
			: this(a, b)
		{
			jOf(c);
		}

		public PixelImage EO7()
		{
			return new PixelImage(CCS.xkT(AO6()));
		}

		/// <summary>
		/// Draws a over this whole image, resized through QOD when a's size differs from this
		/// image's size.
		/// </summary>
		public void oOW(PixelImage a)
		{
			QOD(a, new RectangleF(0, 0, Width, MO4()));
		}

		public void kOm(PixelImage a, viE b, bool c = false)
		{
			EOs(a, b.X, b.Y, c);
		}

		// Optionally centers the source on the specified location.
		public void EOs(PixelImage a, int b, int c, bool d = false)
		{
			// Example: a 7x6 source centred on (20, 20) has its top-left corner at (17, 17),
			// because integer division gives 7 / 2 = 3.
			if (d)
			{
				b -= a.Width / 2;
				c -= a.MO4() / 2;
			}
			DrawPixels(a.AO6(), b, c);
		}

		public void QOD(PixelImage a, RectangleF b)
		{
			L40<byte>[,] d = default;
			// Resizing happens only when the size differs. Rectangle values are truncated to int,
			// so a width of 100.7 requests 100 columns.
			if (a.Width == b.Width && a.MO4() == b.Height)
				d = a.AO6();
			else
				d = a.FOh((int)b.Width, (int)b.Height, true).AO6();
			DrawPixels(d, (int)b.Left, (int)b.Top);
		}

		/// <summary>
		/// Clips the source against this image, then blends it in row by row. The two offsets are
		/// flat indices that are split back into a row and a column each pass. Example: a 20x10
		/// source drawn at (-5, 45) on a 100x50 image gives sourceOffset 5, 15 columns, destOffset
		/// 4500 and rows cut to 5, so source rows 0 to 4 from column 5 land on rows 45 to 49 from
		/// column 0.
		/// </summary>
		private void DrawPixels(L40<byte>[,] source, int x, int y)
		{
			int destOffset = 0;
			int destHeight = MO4();
			int destWidth = Width;
			int sourceOffset = 0;
			int sourceHeight = CCS.skA(source);
			int sourceWidth = CCS.Width(source);
			int columns = sourceWidth;
			int rows = sourceHeight;

			if (y < 0)
			{
				sourceOffset += Abs(y) * sourceWidth;
				rows -= Abs(y);
			}
			else if (y > 0)
			{
				destOffset += y * destWidth;
				if (y + rows > destHeight)
					rows = destHeight - y;
			}

			if (x < 0)
			{
				sourceOffset += Abs(x);
				columns -= Abs(x);
			}
			else if (x > 0)
			{
				destOffset += x;
				if (x + sourceWidth > destWidth)
					columns = destWidth - x;
			}

			// The source lies wholly outside this image, so nothing is drawn.
			if (columns < 1 || rows < 1)
				return;
			if (rows > MO4())
				rows = MO4();
			if (columns > Width)
				columns = Width;

			for (int row = 0; row < rows; row++)
			{
				int destRow = destOffset / destWidth;
				int destColumn = destOffset % destWidth;
				int sourceRow = sourceOffset / sourceWidth;
				int sourceColumn = sourceOffset % sourceWidth;

				for (int column = 0; column < columns; column++)
				{
					var pixel = source[sourceRow, sourceColumn + column];

					// Opaque source pixels overwrite, zero-alpha pixels leave the destination as
					// it is, and partly transparent pixels are composited over it with kOp.
					if (pixel.MnN == 255)
						AO6()[destRow, destColumn + column] = pixel;
					else if (pixel.MnN > 0)
						AO6()[destRow, destColumn + column] = kOp(pixel, AO6()[destRow, destColumn + column]);
				}

				sourceOffset += sourceWidth;
				destOffset += destWidth;
			}
		}

		/// <summary>
		/// Composites a over b using integer math. For colour, a contributes by a's alpha, and b
		/// contributes by b's alpha times (255 - a's alpha), and the sum is divided by that
		/// combined coverage. For example, a.MnN = 128 and b.MnN = 255 give MnN = 128 + 255 * 127
		/// / 255 = 255.
		/// </summary>
		public static L40<byte> kOp(L40<byte> a, L40<byte> b)
		{
			// The Max(..., 1) keeps the divisor above zero. When both alphas are 0, every
			// numerator is 0, so the result is fully zero.
			return new L40<byte>() { KQz = (byte)((a.KQz * a.MnN * 255 + b.KQz * b.MnN * (255 - a.MnN)) / System.Math.Max(a.MnN * 255 + b.MnN * (255 - a.MnN), 1)), XQZ = (byte)((a.XQZ * a.MnN * 255 + b.XQZ * b.MnN * (255 - a.MnN)) / System.Math.Max(a.MnN * 255 + b.MnN * (255 - a.MnN), 1)), dQx = (byte)((a.dQx * a.MnN * 255 + b.dQx * b.MnN * (255 - a.MnN)) / System.Math.Max(a.MnN * 255 + b.MnN * (255 - a.MnN), 1)), MnN = (byte)(a.MnN + b.MnN * (255 - a.MnN) / 255) };
		}

		/// <summary>
		/// For each non-transparent pixel, sets each colour channel to the mean of its four
		/// neighbours, each weighted 0.25. At the borders the row or column index is clamped, so
		/// the pixel itself stands in for a missing neighbour. Alpha is kept. Example: neighbour
		/// values 100, 100, 200 and 200 give 150. Pixels are read from and written to the same
		/// array.
		/// </summary>
		public void eOj(PixelImage a)
		{
			spR.VJV((thread) =>
			   {
				   var y = thread.FJ3;
				   var x = thread.BJI;

				   var p = AO6()[y, x];

				   if (p.MnN == 0) { return; }

				   var pn = AO6()[(int)Math.Max(0, y - 1), x];//up
				   var np = AO6()[(int)Math.Min(y + 1, MO4() - 1), x];//down
				   var pp = AO6()[y, (int)Max(0, x - 1)];//left
				   var nn = AO6()[y, (int)Min(x + 1, Width - 1)];//right

				   p.KQz = (byte)(pn.KQz * (1 - 0.5) * (1 - 0.5) + pp.KQz * 0.5 * (1 - 0.5) + nn.KQz * 0.5 * (1 - 0.5) + np.KQz * (0.5 * 0.5));
				   p.XQZ = (byte)(pn.XQZ * (1 - 0.5) * (1 - 0.5) + pp.XQZ * 0.5 * (1 - 0.5) + nn.XQZ * 0.5 * (1 - 0.5) + np.XQZ * (0.5 * 0.5));
				   p.dQx = (byte)(pn.dQx * (1 - 0.5) * (1 - 0.5) + pp.dQx * 0.5 * (1 - 0.5) + nn.dQx * 0.5 * (1 - 0.5) + np.dQx * (0.5 * 0.5));
				   p.MnN = p.MnN;
				   AO6()[y, x] = p;
			   }, Width, CCS.skA(AO6()));

		}

		/// <summary>
		/// Moves a's colour toward b's by 1 - a.MnN / 255 and keeps b's alpha. An opaque a returns
		/// a's colour, and an a with zero alpha returns b's colour.
		/// </summary>
		public L40<byte> xOr(L40<byte> a, L40<byte> b)
		{
			float d = 1.0f - (a.MnN / 255f); return new L40<byte>() { KQz = (byte)(a.KQz + d * (b.KQz - a.KQz)), XQZ = (byte)(a.XQZ + d * (b.XQZ - a.XQZ)), dQx = (byte)(a.dQx + d * (b.dQx - a.dQx)), MnN = b.MnN };
		}

		/// <summary>
		/// Round-trips through a temporary file named from this object's hash code with a as its
		/// extension. The file is written by ria.hYE, read back and deleted. Any exception in these
		/// steps makes the method return null.
		/// </summary>
		public byte[] sOP(string a = "png")
		{
			try
			{
				var path = Path.Combine(BelviVo.QvxApp.TempDir, ("bmp" + GetHashCode() + ".") + a);

				ria.hYE(AO6(), path);

				var bytes = File.ReadAllBytes(path);
				File.Delete(path);

				return bytes;
			}
			catch (Exception)
			{
			}

			return null;
		}

		public void SO9(string a = "")
		{

		}

		/// <summary>
		/// When either size is 0 or the size is unchanged, returns this same instance rather than a
		/// copy, so later changes to the result also change this image.
		/// </summary>
		public PixelImage FOh(int a, int b, bool c = true)
		{
			if (a == 0 || b == 0)
				return this;
			if (a == Width && b == MO4())
				return this;
			return Resample(a, b);
		}

		/// <summary>
		/// Sizes are truncated, so a factor of 0.5 turns 101x51 into 50x25. A factor small enough
		/// to truncate a side to 0 returns this unchanged, through FOh.
		/// </summary>
		public PixelImage NOF(double factor, bool b = true)
		{
			if (factor == 1.0)
				return this;
			return FOh((int)(Width * factor), (int)(MO4() * factor));
		}

		public PixelImage oOl(float a) { if (a == 1f) return this; return FOh((int)(Width * a), (int)(MO4() * a)); }

		/// <summary>
		/// Both pixel arrays are wrapped by CCS.Oku in using blocks, so the wrappers are disposed
		/// before the new image is returned. SOX and XOu follow the same pattern at the source's
		/// own size.
		/// </summary>
		private PixelImage Resample(int a, int b)
		{
			var result = new PixelImage(a, b);

			using (var source = CCS.Oku(AO6()))
			{
				var sourceView = Apb.RbS(source);
				using (var target = CCS.Oku(result.AO6()))
					XFB.vqg(sourceView, Apb.RbS(target), mFx.Default);
			}

			return result;
		}

		public PixelImage SOX(double amount)
		{
			var result = new PixelImage(Width, MO4());

			using (var source = CCS.Oku(AO6()))
			{
				var sourceView = Apb.RbS(source);
				using (var target = CCS.Oku(result.AO6()))
					XFB.qq4(sourceView, Apb.RbS(target), amount);
			}

			return result;
		}

		public PixelImage XOu(uiV[] first, uiV[] second)
		{
			var result = new PixelImage(Width, MO4());

			using (var source = CCS.Oku(AO6()))
			{
				var sourceView = Apb.RbS(source);
				using (var target = CCS.Oku(result.AO6()))
					XFB.wqB(sourceView, Apb.RbS(target), first, second);
			}

			return result;
		}

		/// <summary>
		/// The output takes its size from the Hiu built from the four arguments, and only that
		/// region of the source is wrapped for copying.
		/// </summary>
		public PixelImage bOe(int a, int b, int c, int d)
		{
			var k = new Hiu(a, b, c, d);

			var result = new PixelImage(k.Width, k.f7l());

			using (var source = CCS.Gke(AO6(), k))
			using (var target = CCS.Oku(result.AO6()))
				DpY.tbV(source, target);

			return result;
		}

		public void rO8(Color a)
		{
			// Eto's byte components go into the L40 constructor in the order blue, green, red,
			// alpha. The whole image is filled with that value.
			CCS.ekK(AO6(), new L40<byte>((byte)a.Bb, (byte)a.Gb, (byte)a.Rb, (byte)a.Ab));
		}

		/// <summary>
		/// Returns true only when all four channels of every pixel are zero. An image with no
		/// pixels also returns true.
		/// </summary>
		public bool mOS()
		{
			var input = AO6();

			var max = input.GetUpperBound(0);
			var maxx = input.GetUpperBound(1);

			for (var x = input.GetLowerBound(0); x <= max; x++)
				for (var y = input.GetLowerBound(1); y <= maxx; y++)
				{
					var pixel = input[x, y];

					if (pixel.MnN != 0) { return false; }

					if (pixel.KQz != 0) { return false; }

					if (pixel.XQZ != 0) { return false; }

					if (pixel.dQx != 0) { return false; }
				}

			return true;
		}

		public void jOf(L40<byte> a) { CCS.ekK(AO6(), a); }

		/// <summary>
		/// Lowers any alpha above a down to a and keeps colours. Example: with a = 128, alpha 200
		/// becomes 128 and alpha 50 stays.
		/// </summary>
		public void GOT(byte a)
		{
			spR.VJV((thread) =>
			{
				var alpha = AO6()[thread.FJ3, thread.BJI].MnN;

				if (alpha == 0)
					return;

				if (alpha > a)
					AO6()[thread.FJ3, thread.BJI].MnN = a;
			}, Width, CCS.skA(AO6()));
		}

		/// <summary>
		/// Only fully opaque pixels that Q1F.Jn3 matches against some listed colour become
		/// transparent. Their colour channels are kept, and an empty list changes nothing.
		/// </summary>
		public void hOa(List<L40<byte>> colors)
		{
			spR.VJV((thread) =>
			{
				var p = AO6()[thread.FJ3, thread.BJI];

				if (p.MnN != 255) { return; }

				if (colors.Any((c) => Q1F.Jn3(p, c)))
					AO6()[thread.FJ3, thread.BJI].MnN = 0;

			}, Width, CCS.skA(AO6()));
		}

		/// <summary>
		/// Visible pixels get the mask ORed into all four channels; for example, a channel of 0x30
		/// with mask 0x0F becomes 0x3F. Transparent pixels take the fill colour only when its alpha
		/// is non-zero. A null fill goes through pQF(0).
		/// </summary>
		public void LOi(int mask, int? fill)
		{
			var maskColor = L40<byte>.pQF(mask);
			var fillColor = L40<byte>.pQF(fill.HasValue ? fill.Value : 0);

			spR.VJV((thread) =>
			{
				var color = AO6()[thread.FJ3, thread.BJI];

				if (color.MnN != 0)
				{
					color.KQz = (byte)(color.KQz | maskColor.KQz);
					color.XQZ = (byte)(color.XQZ | maskColor.XQZ);
					color.dQx = (byte)(color.dQx | maskColor.dQx);
					color.MnN = (byte)(color.MnN | maskColor.MnN);
				}
				else if (fillColor.MnN != 0)
				{
					color.KQz = fillColor.KQz;
					color.XQZ = fillColor.XQZ;
					color.dQx = fillColor.dQx;
					color.MnN = fillColor.MnN;
				}

				AO6()[thread.FJ3, thread.BJI] = color;
			}, Width, CCS.skA(AO6()));
		}

		#region ogl 

		public int wOv(bool linear, bool b = false)
		{
			// A texture name of 0 gets one more GenTexture attempt. As with any GL call, an OpenGL
			// context has to be current on this thread.
			var texture = OpenTK.Graphics.OpenGL.GL.GenTexture();

			if (texture == 0)
				texture = OpenTK.Graphics.OpenGL.GL.GenTexture();

			OpenTK.Graphics.OpenGL.GL.BindTexture(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, texture);

			float anisotropy;
			// Anisotropic filtering is set to the largest value the driver reports.
			OpenTK.Graphics.OpenGL.GL.GetFloat(OpenTK.Graphics.OpenGL.GetPName.MaxTextureMaxAnisotropy, out anisotropy);

			OpenTK.Graphics.OpenGL.GL.TexParameter(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D,
				OpenTK.Graphics.OpenGL.TextureParameterName.TextureMaxAnisotropy, anisotropy);

			// The same filter is used for both magnification and minification. No mipmaps are
			// uploaded.
			var filter = linear
				? (int)OpenTK.Graphics.OpenGL.TextureMinFilter.Linear
				: (int)OpenTK.Graphics.OpenGL.TextureMinFilter.Nearest;

			OpenTK.Graphics.OpenGL.GL.TexParameter(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D,
				OpenTK.Graphics.OpenGL.TextureParameterName.TextureMagFilter,
				filter);

			OpenTK.Graphics.OpenGL.GL.TexParameter(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D,
				OpenTK.Graphics.OpenGL.TextureParameterName.TextureMinFilter,
				filter);

			OpenTK.Graphics.OpenGL.GL.TexParameter(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D,
				OpenTK.Graphics.OpenGL.TextureParameterName.TextureWrapS,
				(int)OpenTK.Graphics.OpenGL.TextureWrapMode.ClampToEdge);

			OpenTK.Graphics.OpenGL.GL.TexParameter(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D,
				OpenTK.Graphics.OpenGL.TextureParameterName.TextureWrapT,
				(int)OpenTK.Graphics.OpenGL.TextureWrapMode.ClampToEdge);

			using (gp0<L40<byte>> data = CCS.Oku(AO6()))
			{
				OpenTK.Graphics.OpenGL.GL.TexImage2D(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D,
					0,
					SylaNor.Maps.OTK.HelperOGL.sLy(32),
					Width,
					MO4(), 0, SylaNor.Maps.OTK.HelperOGL.hL3(32),
					OpenTK.Graphics.OpenGL.PixelType.UnsignedByte,
					data.ImageData);
			}

			// Returns the GL texture name. Nothing here deletes the texture.
			return texture;
		}

		#endregion

		#region statics

		public static PixelImage wO1(int a, int b)
		{
			var image = new PixelImage(a, b);
			using (var data = CCS.Oku(image.AO6()))
				OpenTK.Graphics.OpenGL.GL.ReadPixels(0, 0,
					a, b, SylaNor.Maps.OTK.HelperOGL.hL3(32), OpenTK.Graphics.OpenGL.PixelType.UnsignedByte, data.ImageData);

			return new PixelImage(upr.rbJ(image.AO6(), opx.FlipVertical));
		}

		#endregion 

		#region osmand

		/// <summary>
		/// When c is true, resizes with ResizeBilinear. Otherwise the resize goes through nFH.uc8.
		/// An unchanged size returns this same instance.
		/// </summary>
		public PixelImage HOE(int width, int height, bool c = true)
		{
			if (width == Width)
				if (height == MO4())
					return this;
			if (c)
				return ResizeBilinear(width, height);
			return new PixelImage(nFH.uc8(AO6(), new si0(width, height), default(fF1)));
		}

		private PixelImage ResizeBilinear(int width, int height)
		{
			if (width == Width && height == MO4())
				return this;

			PixelImage result;

			result = new PixelImage(width, height);
			// Ratios use size minus one, so ratio * (width - 1) stays below Width - 1 and the +1
			// neighbours stay inside the source. Example: a 5-wide source scaled to 10 gives a
			// ratio of 0.4, and column 9 maps to 3.6, blending source columns 3 and 4 by 0.4 and
			// 0.6.
			var xRatio = (float)(Width - 1) / (float)width;
			var yRatio = (float)(MO4() - 1) / (float)height;
			spR.VJV((thread) =>
				   {
					   // VJV is given (height, width), so BJI runs over rows and FJ3 over columns
					   // here.
					   var row = thread.BJI; var column = thread.FJ3;

					   int sourceColumn;
					   int sourceRow;

					   sourceColumn = (int)(xRatio * column);
					   sourceRow = (int)(yRatio * row);

					   float xFraction;
					   float yFraction;

					   xFraction = xRatio * column - sourceColumn;

					   yFraction = yRatio * row - sourceRow;

					   L40<byte>
					   topLeft = this.AO6()[sourceRow, sourceColumn],
					   topRight = this.AO6()[sourceRow, sourceColumn + 1], bottomLeft = this.AO6()[sourceRow + 1, sourceColumn],
					   bottomRight = this.AO6()[sourceRow + 1, sourceColumn + 1], pixel = default(L40<byte>);

					   pixel.KQz = (byte)(topLeft.KQz * (1 - xFraction) * (1 - yFraction) + topRight.KQz * xFraction * (1 - yFraction) + bottomLeft.KQz * yFraction * (1 - xFraction) + bottomRight.KQz * (xFraction * yFraction));
					   pixel.XQZ = (byte)(topLeft.XQZ * (1 - xFraction) * (1 - yFraction) + topRight.XQZ * xFraction * (1 - yFraction) + bottomLeft.XQZ * yFraction * (1 - xFraction) + bottomRight.XQZ * (xFraction * yFraction));
					   pixel.dQx = (byte)(topLeft.dQx * (1 - xFraction) * (1 - yFraction) + topRight.dQx * xFraction * (1 - yFraction) + bottomLeft.dQx * yFraction * (1 - xFraction) + bottomRight.dQx * (xFraction * yFraction));
					   // Alpha is not interpolated; it is copied from the top-left sample.
					   pixel.MnN = topLeft.MnN;

					   result.AO6()[row, column] = pixel;
				   }, height, width);
			return result;
		}

		#endregion
	}
}
