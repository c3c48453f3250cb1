/*
 * Holds a two-dimensional pixel grid and produces flipped, channel-swapped, resized, rotated,
 * cropped and pasted versions of it. The grid is kept in one field that is read through QGM and
 * replaced through nGg. Width and qGn derive the grid's size from that field on every call.
 * In-place operations replace the grid held by this instance. Resizing, rotating and cropping
 * build a new instance around a fresh grid, and the BBD, TwQ, xN3 and Xwx helpers do the pixel
 * work between the two grids.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
namespace cq
{
	public class PN8
	{
		/// <summary>
		/// Indexed as [row, column]; the size constructor allocates it as [height, width], and qGn
		/// is used as the row count throughout.
		/// </summary>
		private d5J<byte>[,] pixels;

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		public d5J<byte>[,] QGM()
		{
			return pixels;
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		public void nGg(d5J<byte>[,] value)
		{
			pixels = value;
		}

		public int Width
		{
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return BBD.Width<d5J<byte>>(QGM());
			}
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		public int qGn()
		{
			return BBD.cF3<d5J<byte>>(QGM());
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		public int pGs()
		{
			return 3;
		}

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PN8(int width, int height)
		{
			nGg(new d5J<byte>[height, width]);
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PN8(d5J<byte>[,] data)
		{
			nGg(data);
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void lGL(bool flip, bool swapChannels)
		{
			if (flip)
			{
				nGg(vwY.NdE<d5J<byte>>(QGM(), pwP.Horizontal));
			}
			if (swapChannels)
			{
				nGg(OwT.uFb<d5J<byte>, d5J<byte>>(QGM(), SwapRedAndBlue));
			}
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SwapRedAndBlue(d5J<byte> source, ref d5J<byte> target)
		{
			// Exchanges zrt and sre and copies hrG unchanged, so applying it twice restores the
			// original pixel.
			target.zrt = source.sre;
			target.hrG = source.hrG;
			target.sre = source.zrt;
		}

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void QGk(nNo image, int x, int y)
		{
			// The cast throws InvalidCastException if Sxw returns anything other than a
			// gUO<byte>[,].
			PasteAt((gUO<byte>[,])image.Sxw(), x, y);
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void PasteAt(gUO<byte>[,] source, int x, int y)
		{
			PasteRowCopier copier = new PasteRowCopier();
			copier.source = source;
			copier.target = this;
			// destIndex and srcIndex are flat offsets, computed as row times row width plus
			// column. CopyRow splits them back into a row and a column.
			int destIndex = 0;
			int destHeight = qGn();
			copier.destWidth = Width;
			int srcIndex = 0;
			int srcHeight = BBD.cF3<gUO<byte>>(copier.source);
			copier.sourceWidth = BBD.Width<gUO<byte>>(copier.source);
			int count = copier.sourceWidth;
			int rows = srcHeight;

			// A negative offset skips leading source rows or columns, and a positive one shifts
			// the destination start. Example: pasting a 30x20 source at (80,40) into 100x50 gives
			// destIndex 40*100+80=4080, rows 50-40=10 and count 100-80=20.
			if (y < 0)
			{
				srcIndex += Math.Abs(y) * copier.sourceWidth;
				rows -= Math.Abs(y);
			}
			else if (y > 0)
			{
				destIndex += y * copier.destWidth;
				if (y + rows > destHeight)
				{
					rows = destHeight - y;
				}
			}

			if (x < 0)
			{
				srcIndex += Math.Abs(x);
				count -= Math.Abs(x);
			}
			else if (x > 0)
			{
				destIndex += x;
				if (x + copier.sourceWidth > copier.destWidth)
				{
					count = copier.destWidth - x;
				}
			}

			// Returns without copying anything when the source lies entirely outside the grid.
			if (count < 1 || rows < 1)
			{
				return;
			}
			// Final clamp to the grid's own size, after the offset trimming above.
			if (rows > qGn())
			{
				rows = qGn();
			}
			if (count > Width)
			{
				count = Width;
			}

			// Each row advances both flat offsets by a full row width, so the column start stays
			// fixed while the row steps by one.
			Action<int, int, int> copyRow = copier.CopyRow;
			for (int row = 0; row < rows; row++)
			{
				copyRow(destIndex, srcIndex, count);
				srcIndex += copier.sourceWidth;
				destIndex += copier.destWidth;
			}
		}

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PN8 uGU(int width, int height)
		{
			// Returns this same instance when the size already matches or when either requested
			// dimension is zero, so the caller may get back the object it called on rather than a
			// new one.
			if (width == Width && height == qGn())
			{
				return this;
			}
			if (width != 0 && height != 0)
			{
				return ResizeTo(width, height);
			}
			return this;
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PN8 RGH(int maxSize)
		{
			float aspect = 0f;
			int width = 0;
			int height = 0;
			// Non-positive limits and limits above the current longer side leave the image as it
			// is.
			if (maxSize <= 0)
			{
				return this;
			}
			if (maxSize > Math.Max(Width, qGn()))
			{
				return this;
			}
			aspect = (float)Width / (float)qGn();
			height = (int)((float)maxSize / aspect);
			width = maxSize;
			if (Width <= qGn())
			{
				height = maxSize;
				width = (int)((float)maxSize * aspect);
			}
			return ResizeTo(width, height);
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private PN8 ResizeTo(int width, int height)
		{
			// The target grid is allocated at the requested size first, and xN3.Eek fills it from
			// the source with the vNP.Best option. Both views are disposed before the result is
			// returned.
			PN8 result = new PN8(width, height);
			using (rOG<d5J<byte>> sourceView = BBD.AF1<d5J<byte>>(QGM()))
			{
				xwJ sourceImage = TwQ.mdS(sourceView);
				using (rOG<d5J<byte>> targetView = BBD.AF1<d5J<byte>>(result.QGM()))
				{
					xwJ targetImage = TwQ.mdS(targetView);
					xN3.Eek(sourceImage, targetImage, vNP.Best);
				}
			}
			return result;
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PN8 NGV(double angle)
		{
			d5J<byte>[,] rotated = null;
			// Only the exact values 90, 180, 270 and -90 are handled, and any other angle returns
			// this. For 90 and 270, an image taller than it is wide is also returned unchanged.
			if (angle == 270.0 || angle == -90.0)
			{
				if (Width < qGn())
				{
					return this;
				}
				rotated = vwY.NdE<d5J<byte>>(vwY.pdX<d5J<byte>>(QGM()), pwP.Vertical);
			}
			else if (angle == 180.0)
			{
				// 180 degrees is done as a flip along both axes, with no vwY.pdX step.
				rotated = vwY.NdE<d5J<byte>>(QGM(), pwP.Both);
			}
			else if (angle == 90.0)
			{
				if (Width < qGn())
				{
					return this;
				}
				rotated = vwY.NdE<d5J<byte>>(vwY.pdX<d5J<byte>>(QGM()), pwP.Horizontal);
			}
			else
			{
				return this;
			}
			return new PN8(rotated);
		}

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PN8 aGa(double angle)
		{
			// The output keeps the source's dimensions, and xN3.PeL writes the rotated pixels into
			// it.
			PN8 result = new PN8(Width, qGn());
			using (rOG<d5J<byte>> sourceView = BBD.AF1<d5J<byte>>(QGM()))
			{
				xwJ sourceImage = TwQ.mdS(sourceView);
				using (rOG<d5J<byte>> targetView = BBD.AF1<d5J<byte>>(result.QGM()))
				{
					xwJ targetImage = TwQ.mdS(targetView);
					xN3.PeL(sourceImage, targetImage, angle);
				}
			}
			return result;
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PN8 hGb(double angle)
		{
			// Rotates inside an unchanged canvas, then crops to a centred box computed from the
			// angle and the rotated image's size.
			PN8 rotated = aGa(angle);
			dGN cropBounds = ComputeCropBounds(angle, rotated.Width, rotated.qGn());
			return rotated.TGl(cropBounds.r3l(), cropBounds.P3g(), cropBounds.Width, cropBounds.V3B());
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private dGN ComputeCropBounds(double angle, int width, int height)
		{
			// Converts degrees to radians and mirrors angles in odd quarter turns. It then folds
			// the result into [0, π) so that the sine and cosine below stay non-negative. Example:
			// an angle of 0 gives boundsWidth=width, boundsHeight=height and both insets 0, so the
			// crop is the full image at (0,0).
			double radians = angle * 0.017453292519943295;
			double reduced = (((int)Math.Floor(radians / 1.5707963267948966) & 1) != 0) ? 3.141592653589793 - radians : radians;
			double normalized = (reduced % 3.141592653589793 + 3.141592653589793) % 3.141592653589793;
			double boundsWidth = (double)width * Math.Cos(normalized) + (double)height * Math.Sin(normalized);
			double boundsHeight = (double)width * Math.Sin(normalized) + (double)height * Math.Cos(normalized);
			double diagonalAngle = (width >= height) ? Math.Atan2(boundsHeight, boundsWidth) : Math.Atan2(boundsWidth, boundsHeight);
			double remainingAngle = 3.141592653589793 - normalized - diagonalAngle;
			int longSide = ((width >= height) ? width : height);
			double insetY = (double)longSide * Math.Cos(normalized) * Math.Sin(normalized) / Math.Sin(remainingAngle) * Math.Cos(diagonalAngle);
			double insetX = insetY * Math.Tan(diagonalAngle);
			int cropWidth = (int)(boundsWidth - 2.0 * insetX);
			int cropHeight = (int)(boundsHeight - 2.0 * insetY);
			// The box is centred on the image, so left and top are half the size difference, and
			// integer division drops any odd pixel.
			int left = width / 2 - cropWidth / 2;
			int top = height / 2 - cropHeight / 2;
			return new dGN(left, top, cropWidth, cropHeight);
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PN8 TGl(int x, int y, int width, int height)
		{
			dGN region = new dGN(x, y, width, height);
			// The result has the region's size, and BBD.oFY supplies a view of just that region of
			// this grid for Xwx.xFI to copy from.
			PN8 result = new PN8(region.Width, region.V3B());
			using (rOG<d5J<byte>> sourceView = BBD.oFY<d5J<byte>>(QGM(), region))
			{
				using (rOG<d5J<byte>> targetView = BBD.AF1<d5J<byte>>(result.QGM()))
				{
					Xwx.xFI<d5J<byte>>(sourceView, targetView);
				}
				return result;
			}
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void yGR(string pathFile = "")
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void kGi(string path)
		{
		}

		/// <summary>
		/// Carries the state that each row copy needs, namely both grids and both row widths, so
		/// that CopyRow can be used as an Action delegate.
		/// </summary>
		private sealed class PasteRowCopier
		{
			public int destWidth;

			public int sourceWidth;

			public gUO<byte>[,] source;

			public PN8 target;

			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void CopyRow(int destptr, int srcptr, int count)
			{
				int destRow = destptr / destWidth;
				int destColumn = destptr % destWidth;
				int srcRow = srcptr / sourceWidth;
				int srcColumn = srcptr % sourceWidth;
				for (int i = 0; i < count; i++)
				{
					// Each source pixel is rebuilt as a new d5J<byte> from its qrN, Arl and qrR
					// values, in that order. The write goes to whatever grid the target holds at
					// that moment.
					gUO<byte> pixel = source[srcRow, srcColumn + i];
					target.QGM()[destRow, destColumn + i] = new d5J<byte>(pixel.qrN, pixel.Arl, pixel.qrR);
				}
			}
		}
	}
}
