using System;
using System.Linq;

namespace mp
{
	public class RgbImage
	{
		private OFH<byte>[,] pixels;

		public OFH<byte>[,] Pixels
		{
			get { return pixels; }
			set { pixels = value; }
		}

		public int Width { get { return gbd.Width<OFH<byte>>(Pixels); } }

		public int Height { get { return gbd.L9N<OFH<byte>>(Pixels); } }

		public int Channels { get { return 3; } }

		public RgbImage(int width, int height)
		{
			// The array is indexed [row, column], so height comes first; every other method here
			// reads Pixels in that order.
			Pixels = new OFH<byte>[height, width];
		}

		public RgbImage(OFH<byte>[,] pixels)
		{
			Pixels = pixels;
		}

		public RgbImage(byte[] data)
		{
			Pixels = yfY.ihZ(data);
		}

		public void ConvertLayout(bool mirror, bool swapRedBlue)
		{
			if (mirror)
			{
				Pixels = Pno.w2p<OFH<byte>>(Pixels, Fnx.Horizontal);
			}
			if (swapRedBlue)
			{
				Pixels = gnr.e9B<OFH<byte>, OFH<byte>>(Pixels, new Lnh<OFH<byte>, OFH<byte>>(SwapRedBlue));
			}
		}

		/// <summary>
		/// The two outer fields are exchanged and cuW is copied unchanged, so each pixel keeps its
		/// middle value.
		/// </summary>
		private void SwapRedBlue(OFH<byte> source, ref OFH<byte> target)
		{
			target.Pu2 = source.suh;
			target.cuW = source.cuW;
			target.suh = source.Pu2;
		}

		public void DrawImage(iDl image, int x, int y)
		{
			DrawPixels((FFS<byte>[,])image.Tkt(), x, y);
		}

		/// <summary>
		/// Copies a source block into this image at (x, y) and clips it against both edges, so a
		/// block that lies partly or wholly outside writes nothing there.
		/// </summary>
		private void DrawPixels(FFS<byte>[,] source, int x, int y)
		{
			int destinationHeight = Height;
			int destinationWidth = Width;
			int sourceHeight = gbd.L9N<FFS<byte>>(source);
			int sourceWidth = gbd.Width<FFS<byte>>(source);
			// Offsets are flat indexes (row * width + column) that are split back into row and
			// column here; each call copies count pixels along one row.
			Action<int, int, int> copyRow = delegate (int destptr, int srcptr, int count)
			{
				int destinationRow = destptr / destinationWidth;
				int destinationColumn = destptr % destinationWidth;
				int sourceRow = srcptr / sourceWidth;
				int sourceColumn = srcptr % sourceWidth;
				for (int i = 0; i < count; i++)
				{
					FFS<byte> pixel = source[sourceRow, sourceColumn + i];
					Pixels[destinationRow, destinationColumn + i] = new OFH<byte>(pixel.cuA, pixel.cus, pixel.Dur);
				}
			};
			int destinationIndex = 0;
			int sourceIndex = 0;
			int columns = sourceWidth;
			int rows = sourceHeight;
			// A negative y skips that many source rows, while a positive y moves the start down
			// and cuts the rows that would run past the bottom.
			if (y < 0)
			{
				sourceIndex += Math.Abs(y) * sourceWidth;
				rows -= Math.Abs(y);
			}
			else if (y > 0)
			{
				destinationIndex += y * destinationWidth;
				if (y + rows > destinationHeight)
				{
					rows = destinationHeight - y;
				}
			}
			// Example: a 30x20 source drawn at (90, 40) on a 100x50 image starts at
			// destinationIndex 4090, with rows cut to 10 and columns cut to 10.
			if (x < 0)
			{
				sourceIndex += Math.Abs(x);
				columns -= Math.Abs(x);
			}
			else if (x > 0)
			{
				destinationIndex += x;
				if (x + sourceWidth > destinationWidth)
				{
					columns = destinationWidth - x;
				}
			}
			if (columns < 1 || rows < 1)
			{
				return;
			}
			// When an offset is zero or negative, the far edge is not clipped above, so these two
			// checks stop a source larger than this image from running past its bounds.
			if (rows > Height)
			{
				rows = Height;
			}
			if (columns > Width)
			{
				columns = Width;
			}
			for (int row = 0; row < rows; row++)
			{
				copyRow(destinationIndex, sourceIndex, columns);
				sourceIndex += sourceWidth;
				destinationIndex += destinationWidth;
			}
		}

		public RgbImage Resize(int width, int height)
		{
			// An unchanged size or a zero dimension returns this same instance rather than a copy.
			if (width == Width && height == Height)
			{
				return this;
			}
			if (width == 0 || height == 0)
			{
				return this;
			}
			return ResizeTo(width, height);
		}

		public RgbImage ScaleDown(int maxSize)
		{
			// Example: a 400x200 image with maxSize 100 gives ratio 2 and a 100x50 result; a
			// square image takes the else branch and keeps equal sides.
			if (maxSize <= 0 || maxSize > Math.Max(Width, Height))
			{
				return this;
			}
			float ratio = (float)Width / (float)Height;
			int width;
			int height;
			if (Width > Height)
			{
				width = maxSize;
				height = (int)(maxSize / ratio);
			}
			else
			{
				height = maxSize;
				width = (int)(maxSize * ratio);
			}
			return ResizeTo(width, height);
		}

		private RgbImage ResizeTo(int width, int height)
		{
			RgbImage result = new RgbImage(width, height);
			// The handles are nested using blocks, so both are released once UpE returns, the
			// target before the source.
			using (bnK<OFH<byte>> sourceHandle = gbd.l9R<OFH<byte>>(Pixels))
			{
				knH sourcePointer = OnR.s2Y(sourceHandle);
				using (bnK<OFH<byte>> targetHandle = gbd.l9R<OFH<byte>>(result.Pixels))
				{
					knH targetPointer = OnR.s2Y(targetHandle);
					ImageExtensions.UpE(sourcePointer, targetPointer, qDx.Default);
				}
			}
			return result;
		}

		public RgbImage Rotate(double angle)
		{
			OFH<byte>[,] rotated = null;
			// Only the exact values 90, 180, 270 and -90 rotate; any other angle returns this
			// unchanged.
			switch (angle)
			{
			case 270.0:
			case -90.0:
				// For quarter turns, an image with Width < Height is returned as it is.
				if (Width < Height)
				{
					return this;
				}
				rotated = Pno.w2p<OFH<byte>>(Pno.b2Q<OFH<byte>>(Pixels), Fnx.Vertical);
				break;
			case 180.0:
				rotated = Pno.w2p<OFH<byte>>(Pixels, Fnx.Both);
				break;
			case 90.0:
				if (Width < Height)
				{
					return this;
				}
				rotated = Pno.w2p<OFH<byte>>(Pno.b2Q<OFH<byte>>(Pixels), Fnx.Horizontal);
				break;
			default:
				return this;
			}
			return new RgbImage(rotated);
		}

		public RgbImage RotateFree(double angle)
		{
			// The result has the same width and height as the source for any angle.
			RgbImage result = new RgbImage(Width, Height);
			using (bnK<OFH<byte>> sourceHandle = gbd.l9R<OFH<byte>>(Pixels))
			{
				knH sourcePointer = OnR.s2Y(sourceHandle);
				using (bnK<OFH<byte>> targetHandle = gbd.l9R<OFH<byte>>(result.Pixels))
				{
					knH targetPointer = OnR.s2Y(targetHandle);
					ImageExtensions.lpM(sourcePointer, targetPointer, angle);
				}
			}
			return result;
		}

		public RgbImage RotateAndCrop(double angle)
		{
			RgbImage rotated = RotateFree(angle);
			hfW area = GetInnerRectangle(angle, rotated.Width, rotated.Height);
			return rotated.Crop(area.QVs(), area.rVl(), area.Width, area.Weo());
		}

		/// <summary>
		/// With angle 0, normalized is 0, so offsetY and offsetX are 0 and the rectangle is the
		/// full width by height at (0, 0).
		/// </summary>
		private hfW GetInnerRectangle(double angle, int width, int height)
		{
			double radians = angle * (Math.PI / 180.0);
			// Odd quadrants are folded to PI minus the angle, and the result is then brought into
			// the range [0, PI).
			int quadrant = (int)Math.Floor(radians / (Math.PI / 2.0)) & 3;
			double folded = (quadrant & 1) != 0 ? Math.PI - radians : radians;
			double normalized = (folded % Math.PI + Math.PI) % Math.PI;
			double boundingWidth = width * Math.Cos(normalized) + height * Math.Sin(normalized);
			double boundingHeight = width * Math.Sin(normalized) + height * Math.Cos(normalized);
			double gamma = width < height ? Math.Atan2(boundingWidth, boundingHeight) : Math.Atan2(boundingHeight, boundingWidth);
			double delta = Math.PI - normalized - gamma;
			// Despite its name, shortSide holds the larger of width and height.
			int shortSide = width < height ? height : width;
			double offsetY = shortSide * Math.Cos(normalized) * Math.Sin(normalized) / Math.Sin(delta) * Math.Cos(gamma);
			double offsetX = offsetY * Math.Tan(gamma);
			int innerWidth = (int)(boundingWidth - 2.0 * offsetX);
			int innerHeight = (int)(boundingHeight - 2.0 * offsetY);
			// The inner rectangle is centred on the image's midpoint using integer halves.
			int x = width / 2 - innerWidth / 2;
			int y = height / 2 - innerHeight / 2;
			return new hfW(x, y, innerWidth, innerHeight);
		}

		public RgbImage Crop(int x, int y, int width, int height)
		{
			hfW area = new hfW(x, y, width, height);
			// The result takes the crop's own size, and S9P limits the source handle to the given
			// area before its pixels go to O9O.
			RgbImage result = new RgbImage(area.Width, area.Weo());
			using (bnK<OFH<byte>> sourceHandle = gbd.S9P<OFH<byte>>(Pixels, area))
			{
				using (bnK<OFH<byte>> targetHandle = gbd.l9R<OFH<byte>>(result.Pixels))
				{
					fnE.O9O<OFH<byte>>(sourceHandle, targetHandle);
				}
			}
			return result;
		}

		public void Dump(string name = "")
		{
		}

		public void Show(string title)
		{
		}
	}
}
