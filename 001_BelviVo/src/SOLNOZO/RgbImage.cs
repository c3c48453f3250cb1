/*
 * Holds an RGB image as a two-dimensional pixel array and produces new images from it. Pasting
 * another image's pixels at an offset writes into the current array, clipping to the overlap.
 * Resampling, rotation and cropping each allocate a fresh RgbImage, wrap both arrays in disposable
 * KGt handles, and let an external routine fill the result. The TextFont struct measures text by
 * passing itself by reference to wpq.THY.
 */
using System;
using QvLoc;
using QvLoc.tW4;
using QvLoc.rRe;
using SOLNOZO;
using QvLoc.lk4;
using cip4_1_3_0;

namespace SOLNOZO
{
public partial class RgbImage{
		/// <summary>
		/// Indexed [row, column]: CopyBlock writes qq6()[targetRow, targetColumn + i].
		/// </summary>
		private qv1<byte>[,] pixels;
		public qv1<byte>[,] qq6()
		{
			return pixels;
		}

		public void eqe(qv1<byte>[,] value)
		{
			pixels = value;
		}

		public int Width{ get {
				return PixelArray.Width<qv1<byte>>(qq6());
			}}
		public int mqc()
		{
			return PixelArray.Height<qv1<byte>>(qq6());
		}

		public int iqA()
		{
			return 3;
		}

		public RgbImage(byte[] data)
		{
			eqe((qv1<byte>[,])rMZ.eVY(data));
		}

		public void vqj(PixelImage source, int x, int y)
		{
			CopyBlock((Hvt<byte>[,])source.ICg(), x, y);
		}

		/// <summary>
		/// Works with linear offsets (row * width + column) into both arrays. Example: a 10x10
		/// destination and 4x4 source at x=-1, y=8 gives destination 80 and rows 2 (clipped at the
		/// bottom edge), then sourceOffset 1 and columns 3. That copies two rows of three pixels,
		/// from source column 1 to destination row 8, column 0.
		/// </summary>
		private void CopyBlock(Hvt<byte>[,] source, int x, int y)
		{
			int destination = 0;
			int height = mqc();
			int destinationWidth = Width;
			int sourceOffset = 0;
			int sourceHeight = PixelArray.Height<Hvt<byte>>(source);
			int sourceWidth = PixelArray.Width<Hvt<byte>>(source);
			int columns = sourceWidth;
			int rows = sourceHeight;
			// A negative y only skips leading source rows. The row count is capped later by the
			// image-height check.
			if(y < 0)
			{
				sourceOffset += Math.Abs(y) * sourceWidth;
				rows -= Math.Abs(y);
			}
			else if(y > 0)
			{
				destination += y * destinationWidth;
				if(y + rows > height)
				{
					rows = height - y;
				}
			}
			if(x < 0)
			{
				sourceOffset += Math.Abs(x);
				columns -= Math.Abs(x);
			}
			else if(x > 0)
			{
				destination += x;
				if(x + sourceWidth > destinationWidth)
				{
					columns = destinationWidth - x;
				}
			}
			// The source lies wholly outside the destination, so there is nothing to copy.
			if(columns < 1 || rows < 1)
			{
				return;
			}
			if(rows > mqc())
			{
				rows = mqc();
			}
			if(columns > Width)
			{
				columns = Width;
			}
			// Converts each linear offset back to a row and column, using that array's own width.
			Action<int, int, int> copyRow = (destptr, srcptr, count) =>
			{
				int targetRow = destptr / destinationWidth;
				int targetColumn = destptr % destinationWidth;
				int sourceRow = srcptr / sourceWidth;
				int sourceColumn = srcptr % sourceWidth;
				for(int i = 0; i < count; i++)
				{
					Hvt<byte> pixel = source[sourceRow, sourceColumn + i];
					// Each target pixel is a new qv1 built from the source pixel's fm9, nmB and
					// UmZ fields.
					qq6()[targetRow, targetColumn + i] = new qv1<byte>(pixel.fm9, pixel.nmB, pixel.UmZ);
				}
			};
			for(int row = 0; row < rows; row++)
			{
				copyRow(destination, sourceOffset, columns);
				sourceOffset += sourceWidth;
				destination += destinationWidth;
			}
		}

		/// <summary>
		/// Returns this same instance, not a copy, when the size already matches or either
		/// requested dimension is zero.
		/// </summary>
		public RgbImage Qqi(int width, int height)
		{
			if(width == this.Width && height == this.mqc())
			{
				return this;
			}
			if(width == 0 || height == 0)
			{
				return this;
			}
			return this.Resample(width, height);
		}

		/// <summary>
		/// Sets the longer side to size and keeps the aspect ratio. Example: 200x100 with size 50
		/// gives ratio 2, so the result is 50x25. Square images take the else branch.
		/// </summary>
		public RgbImage Wq9(int size)
		{
			int width;
			int height;
			float ratio = (float)this.Width / (float)this.mqc();
			if(this.Width > this.mqc())
			{
				width = size;
				height = (int)(size / ratio);
			}
			else
			{
				height = size;
				width = (int)(size * ratio);
			}
			return this.Resample(width, height);
		}

		private RgbImage Resample(int width, int height)
		{
			RgbImage result = new RgbImage(width, height);
			using(KGt<qv1<byte>> source = PixelArray.g3G<qv1<byte>>(this.qq6()))
			{
				QGH sourceView = kG1.jv8(source);
				using(KGt<qv1<byte>> target = PixelArray.g3G<qv1<byte>>(result.qq6()))
				{
					QGH targetView = kG1.jv8(target);
					cpP.yHL(sourceView, targetView, UpS.Bilinear);
				}
			}
			return result;
		}

		/// <summary>
		/// The result keeps the original dimensions, so rotated content that falls outside them is
		/// not kept.
		/// </summary>
		public RgbImage gqZ(double angle)
		{
			RgbImage result = new RgbImage(this.Width, this.mqc());
			using(KGt<qv1<byte>> source = PixelArray.g3G<qv1<byte>>(this.qq6()))
			{
				QGH sourceView = kG1.jv8(source);
				using(KGt<qv1<byte>> target = PixelArray.g3G<qv1<byte>>(result.qq6()))
				{
					QGH targetView = kG1.jv8(target);
					cpP.WH0(sourceView, targetView, angle);
				}
			}
			return result;
		}

		/// <summary>
		/// The inner rectangle is derived from this image's angle, with the rotated size equal to
		/// the original size.
		/// </summary>
		public RgbImage vqD(double angle)
		{
			RgbImage rotated = this.gqZ(angle);
			PixelRect bounds = this.GetInnerRectangle(angle, rotated.Width, rotated.mqc());
			return rotated.IqJ(bounds.hw9(), bounds.Qwx(), bounds.Width, bounds.GetHeight());
		}

		private PixelRect GetInnerRectangle(double angle, int width, int height)
		{
			double radians;
			double folded;
			double rotatedWidth;
			double rotatedHeight;
			double cornerAngle;
			double inset;
			double offset;
			double side;
			double remainingAngle;
			int innerWidth;
			int innerHeight;
			radians = angle * 0.017453292519943295;
			if(((int)Math.Floor(radians / 1.5707963267948966) & 3 & 1) != 0)
			{
				folded = 3.141592653589793 - radians;
			}
			else
			{
				folded = radians;
			}
			folded = ((folded % 3.141592653589793) + 3.141592653589793) % 3.141592653589793;
			// These give the bounding box of the rectangle rotated by folded.
			rotatedWidth = (width * Math.Cos(folded)) + (height * Math.Sin(folded));
			rotatedHeight = (width * Math.Sin(folded)) + (height * Math.Cos(folded));
			if(width >= height)
			{
				cornerAngle = Math.Atan2(rotatedHeight, rotatedWidth);
			}
			else
			{
				cornerAngle = Math.Atan2(rotatedWidth, rotatedHeight);
			}
			remainingAngle = 3.141592653589793 - folded - cornerAngle;
			if(width >= height)
			{
				side = width;
			}
			else
			{
				side = height;
			}
			// Inset is later removed twice from the height and offset twice from the width. At
			// angle 0, sin(0) makes both zero, so the inner rectangle is the full image at (0, 0).
			inset = side * Math.Cos(folded) * Math.Sin(folded) / Math.Sin(remainingAngle) * Math.Cos(cornerAngle);
			offset = inset * Math.Tan(cornerAngle);
			innerWidth = (int)(rotatedWidth - ((double)2 * offset));
			innerHeight = (int)(rotatedHeight - ((double)2 * inset));
			// Centred on the middle of the given width and height.
			return new PixelRect((width / 2) - (innerWidth / 2), (height / 2) - (innerHeight / 2), innerWidth, innerHeight);
		}

		public RgbImage IqJ(int x, int y, int width, int height)
		{
			PixelRect bounds = new PixelRect(x, y, width, height);
			RgbImage result = new RgbImage(bounds.Width, bounds.GetHeight());
			// Wraps only the bounds region of this image's pixels as the source, then copies it
			// into a new array of the bounds size.
			using(KGt<qv1<byte>> source = PixelArray.t3b<qv1<byte>>(this.qq6(), bounds))
			{
				using(KGt<qv1<byte>> target = PixelArray.g3G<qv1<byte>>(result.qq6()))
				{
					nGn.z36<qv1<byte>>(source, target);
				}
			}
			return result;
		}

		public void qqr(string text = "")
		{
		}

	}
	public struct TextFont{
		private nint handle;
		private IpI info;
		public FpK nHs;
		private nint nativePointer1;
		private nint nativePointer2;
		private nint nativePointer3;
		public float GHH;
		public float bHC;
		public float XHl;
		public int WHm;
		private float factor;
		private rpF state;
		public static TextFont HHv;
		public static TextFont CHT;
		public static TextFont uHV;
		public UMB vqz(string text, ref int result)
		{
			UMB c;
			c = default(UMB);
			wpq.THY (text, ref this, ref c, ref result);
			return c;
		}

		/// <summary>
		/// Unlike vqz, this sets result to 0 before the call. Width and height are read from the
		/// UMB that THY fills.
		/// </summary>
		public void rHI(string text, out int width, out int height, out int result)
		{
			UMB e;
			e = default(UMB);
			result = 0;
			wpq.THY (text, ref this, ref e, ref result);
			width = e.Width;
			height = e.iG5();
		}
	}
}
