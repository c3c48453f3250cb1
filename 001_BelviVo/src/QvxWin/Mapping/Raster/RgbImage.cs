/*
 * RgbImage keeps a grid of FCA<byte> pixels, allocated height by width, and offers editing,
 * drawing, resizing, rotating and cropping on it. FlipAndSwapChannels and DrawImage change Pixels
 * in place. The other transforms build and return a new RgbImage, but Resize, ScaleToFit and
 * Rotate hand back this same instance when they decline to change anything. RotateAndCrop runs
 * RotateBy, then GetInnerRect on the rotated size, then Crop.
 */
namespace QvxWin.Mapping.Raster
{
    using System;

    public class RgbImage
    {
        public FCA<byte>[,] Pixels { get; set; }

        /// <summary>
        /// Width and Height are worked out from Pixels on every read, so assigning a new array
        /// through the public setter changes both at once.
        /// </summary>
        public int Width => A8u.Width<FCA<byte>>(this.Pixels);

        public int Height => A8u.l1M<FCA<byte>>(this.Pixels);

        public int Channels => 3;

        public RgbImage(int width, int height)
        {
            // The first index is the row and the second the column, which is the [row, column]
            // order DrawPixels uses.
            this.Pixels = new FCA<byte>[height, width];
        }

        public RgbImage(FCA<byte>[,] pixels)
        {
            // The array reference is stored, not copied, so later writes through either reference
            // are seen by both.
            this.Pixels = pixels;
        }

        public RgbImage(byte[] data)
        {
            this.Pixels = WHX.Ea7(data);
        }

        public void FlipAndSwapChannels(bool flipHorizontal, bool swapRedBlue)
        {
            // The flip runs before the swap, and each step replaces Pixels with the array returned
            // by its call.
            if (flipHorizontal)
            {
                this.Pixels = KKn.dQE<FCA<byte>>(this.Pixels, SKD.Horizontal);
            }

            if (swapRedBlue)
            {
                this.Pixels = UKy.q1j<FCA<byte>, FCA<byte>>(this.Pixels, new KK4<FCA<byte>, FCA<byte>>(this.SwapRedBlue));
            }
        }

        /// <summary>
        /// Builds b from a with Qvg and xvW exchanged and WvG left as it is.
        /// </summary>
        private void SwapRedBlue(FCA<byte> a, ref FCA<byte> b)
        {
            b.Qvg = a.xvW;
            b.WvG = a.WvG;
            b.xvW = a.Qvg;
        }

        public void DrawImage(utL image, int x, int y)
        {
            this.DrawPixels((S7H<byte>[,])image.iST(), x, y);
        }

        /// <summary>
        /// Copies source into this image with its top-left corner at (x, y), clipping any part that
        /// falls outside either grid; each source pixel becomes an FCA built from Qv4, xv9 and xvc
        /// in that order.
        /// </summary>
        private void DrawPixels(S7H<byte>[,] source, int x, int y)
        {
            // The offsets are flat indexes of the form row times width plus column; copyRow splits
            // them back into row and column with / and %.
            int targetOffset = 0;
            int targetHeight = this.Height;
            int targetWidth = this.Width;
            int sourceOffset = 0;
            int sourceHeight = A8u.l1M<S7H<byte>>(source);
            int sourceWidth = A8u.Width<S7H<byte>>(source);
            int copyWidth = sourceWidth;
            int copyHeight = sourceHeight;

            // Example: an 8-row by 10-column target, a 4 by 4 source, x = 8 and y = -1 give
            // sourceOffset 4 (source row 1), copyHeight 3, targetOffset 8 and copyWidth 2.
            if (y < 0)
            {
                sourceOffset += Math.Abs(y) * sourceWidth;
                copyHeight -= Math.Abs(y);
            }
            else if (y > 0)
            {
                targetOffset += y * targetWidth;
                if (y + copyHeight > targetHeight)
                {
                    copyHeight = targetHeight - y;
                }
            }

            if (x < 0)
            {
                int skip = Math.Abs(x);
                sourceOffset += skip;
                copyWidth -= skip;
            }
            else if (x > 0)
            {
                targetOffset += x;
                if (x + sourceWidth > targetWidth)
                {
                    copyWidth = targetWidth - x;
                }
            }

            // Stops when nothing overlaps, for example when x is at or past the target width or
            // the source is shifted wholly off the left or top.
            if (copyWidth < 1 || copyHeight < 1)
            {
                return;
            }

            // A negative offset shortens the copy but does not fit it to the target, so these two
            // clamps keep it within this image.
            if (copyHeight > this.Height)
            {
                copyHeight = this.Height;
            }

            if (copyWidth > this.Width)
            {
                copyWidth = this.Width;
            }

            Action<int, int, int> copyRow = (destptr, srcptr, count) =>
            {
                int targetRow = destptr / targetWidth;
                int targetColumn = destptr % targetWidth;
                int sourceRow = srcptr / sourceWidth;
                int sourceColumn = srcptr % sourceWidth;
                for (int i = 0; i < count; i++)
                {
                    S7H<byte> pixel = source[sourceRow, sourceColumn + i];
                    this.Pixels[targetRow, targetColumn + i] = new FCA<byte>(pixel.Qv4, pixel.xv9, pixel.xvc);
                }
            };

            // Each pass moves both offsets down one row by adding that grid's own width.
            for (int row = 0; row < copyHeight; row++)
            {
                copyRow(targetOffset, sourceOffset, copyWidth);
                sourceOffset += sourceWidth;
                targetOffset += targetWidth;
            }
        }

        public RgbImage Resize(int width, int height)
        {
            // Returns this itself, not a copy, when the size already matches or either dimension
            // is zero, so a later edit to the result also changes the original.
            if (width == this.Width && height == this.Height)
            {
                return this;
            }

            if (width == 0 || height == 0)
            {
                return this;
            }

            return this.ResizeTo(width, height);
        }

        public RgbImage ScaleToFit(int maxSize)
        {
            // Only shrinks: a maxSize that is zero or less, or above the longer side, leaves the
            // image unchanged.
            if (maxSize <= 0 || maxSize > Math.Max(this.Width, this.Height))
            {
                return this;
            }

            float ratio = (float)this.Width / (float)this.Height;
            int width;
            int height;
            // The longer side becomes maxSize and the other keeps the aspect ratio, truncated.
            // Example: 400 by 200 with maxSize 100 gives a ratio of 2, so 100 by 50. A square
            // takes the first branch.
            if (this.Width <= this.Height)
            {
                height = maxSize;
                width = (int)(maxSize * ratio);
            }
            else
            {
                width = maxSize;
                height = (int)(maxSize / ratio);
            }

            return this.ResizeTo(width, height);
        }

        private RgbImage ResizeTo(int width, int height)
        {
            // The result is allocated at the target size before the source and target are wrapped,
            // and the nested usings release the target wrapper before the source wrapper.
            RgbImage result = new RgbImage(width, height);
            using (zHb<FCA<byte>> source = A8u.k1J<FCA<byte>>(this.Pixels))
            {
                bKA sourceBuffer = FKR.RQ2(source);
                using (zHb<FCA<byte>> target = A8u.k1J<FCA<byte>>(result.Pixels))
                {
                    bKA targetBuffer = FKR.RQ2(target);
                    Ot3.kWs(sourceBuffer, targetBuffer, XtD.Auto);
                }
            }

            return result;
        }

        public RgbImage Rotate(double angle)
        {
            FCA<byte>[,] rotated = null;
            // Only exactly 90, 180, 270 and -90 are handled; any other angle returns this. For a
            // quarter turn, an image with Width < Height is also returned unchanged.
            if (angle == 270 || angle == -90)
            {
                if (this.Width < this.Height)
                {
                    return this;
                }

                rotated = KKn.dQE<FCA<byte>>(KKn.YQX<FCA<byte>>(this.Pixels), SKD.Vertical);
            }
            else if (angle == 180)
            {
                rotated = KKn.dQE<FCA<byte>>(this.Pixels, SKD.Both);
            }
            else if (angle == 90)
            {
                if (this.Width < this.Height)
                {
                    return this;
                }

                rotated = KKn.dQE<FCA<byte>>(KKn.YQX<FCA<byte>>(this.Pixels), SKD.Horizontal);
            }
            else
            {
                return this;
            }

            return new RgbImage(rotated);
        }

        public RgbImage RotateBy(double angle)
        {
            // The result keeps this image's width and height whatever the angle.
            RgbImage result = new RgbImage(this.Width, this.Height);
            using (zHb<FCA<byte>> source = A8u.k1J<FCA<byte>>(this.Pixels))
            {
                bKA sourceBuffer = FKR.RQ2(source);
                using (zHb<FCA<byte>> target = A8u.k1J<FCA<byte>>(result.Pixels))
                {
                    bKA targetBuffer = FKR.RQ2(target);
                    Ot3.TWq(sourceBuffer, targetBuffer, angle);
                }
            }

            return result;
        }

        public RgbImage RotateAndCrop(double angle)
        {
            RgbImage rotated = this.RotateBy(angle);
            Tbt rect = this.GetInnerRect(angle, rotated.Width, rotated.Height);
            return rotated.Crop(rect.UM9(), rect.fMm(), rect.Width, rect.GMe());
        }

        private Tbt GetInnerRect(double angle, int width, int height)
        {
            // Odd quarter-turns are mirrored with π minus the angle, and the value is then reduced
            // modulo π. Example: 100° falls in quarter 1, so it folds to 80°, and 280° also folds
            // to 80°.
            double radians = angle * (Math.PI / 180);
            double folded = radians;
            if (((int)Math.Floor(radians / (Math.PI / 2)) & 3 & 1) != 0)
            {
                folded = Math.PI - radians;
            }

            double alpha = (folded % Math.PI + Math.PI) % Math.PI;
            // Angle 0 gives alpha 0, bounds equal to width and height, and both insets 0, so the
            // rectangle is the whole image at (0, 0).
            double boundingWidth = width * Math.Cos(alpha) + height * Math.Sin(alpha);
            double boundingHeight = width * Math.Sin(alpha) + height * Math.Cos(alpha);
            double gamma = width >= height
                ? Math.Atan2(boundingHeight, boundingWidth)
                : Math.Atan2(boundingWidth, boundingHeight);
            double delta = Math.PI - alpha - gamma;
            int longSide = width >= height ? width : height;
            double insetY = longSide * Math.Cos(alpha) * Math.Sin(alpha) / Math.Sin(delta) * Math.Cos(gamma);
            double insetX = insetY * Math.Tan(gamma);
            int cropWidth = (int)(boundingWidth - 2 * insetX);
            int cropHeight = (int)(boundingHeight - 2 * insetY);
            // The crop rectangle is centred on the middle of the given width and height, using
            // integer division.
            int x = width / 2 - cropWidth / 2;
            int y = height / 2 - cropHeight / 2;
            return new Tbt(x, y, cropWidth, cropHeight);
        }

        public RgbImage Crop(int x, int y, int width, int height)
        {
            Tbt rect = new Tbt(x, y, width, height);
            // The result is sized from the rectangle, and the selected region is then copied into
            // it.
            RgbImage result = new RgbImage(rect.Width, rect.GMe());
            using (zHb<FCA<byte>> region = A8u.j1k<FCA<byte>>(this.Pixels, rect))
            using (zHb<FCA<byte>> target = A8u.k1J<FCA<byte>>(result.Pixels))
            {
                KKx.r1x<FCA<byte>>(region, target);
            }

            return result;
        }

        public void Show(string title = "")
        {
        }

        public void Save(string path)
        {
        }
    }
}
