/*
 * Holds an RGBA image as a two-dimensional array indexed [row, column] and offers construction
 * (from decoded bytes, pinned memory, a size or an array), compositing, resampling, per-pixel
 * edits, encoding and OpenGL upload or capture. Most operations either replace the array through
 * SetPixels or write into the live array in place, and many hand it to ImageFactory, ArrayBox and
 * ImageExtensions helpers that wrap or pin it for native-style processing. Compositing funnels
 * through BlendRegion, which clips the source against this image and applies AlphaBlend to partly
 * transparent pixels. The per-pixel edits run through ParallelRunner.ForEachPixel with one
 * callback per point, each writing only its own element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using OpenTK.Graphics.OpenGL;

namespace Imaging
{
    public partial class PixelImage
    {
        /// <summary>
        /// Rows are the first index and columns the second, as the (width, height) constructor
        /// shows by allocating [height, width]; every accessor below relies on that order.
        /// </summary>
        private RgbaColor<byte>[,] _pixels;

        /// <summary>
        /// Returns the live array, not a copy, so writes by the caller change this image directly.
        /// </summary>
        public RgbaColor<byte>[,] GetPixels()
        {
            return _pixels;
        }

        /// <summary>
        /// Keeps the given array by reference; later in-place edits on this image are visible to
        /// any other holder of the same array.
        /// </summary>
        public void SetPixels(RgbaColor<byte>[,] pixels)
        {
            _pixels = pixels;
        }

        /// <summary>
        /// Width is the column count of the array, read through ImageFactory on every access.
        /// </summary>
        public int Width
        {
            get { return ImageFactory.Width<RgbaColor<byte>>(GetPixels()); }
        }

        /// <summary>
        /// Height is the row count, read through ImageFactory on every access.
        /// </summary>
        public int GetHeight()
        {
            return ImageFactory.RowCount<RgbaColor<byte>>(GetPixels());
        }

        /// <summary>
        /// Four bytes per pixel match the four byte channels of RgbaColor&lt;byte&gt;.
        /// </summary>
        public int GetBytesPerPixel()
        {
            return 4;
        }

        public PixelImage(RgbaColor<byte>[,] pixels)
        {
            this.SetPixels(pixels);
        }

        /// <summary>
        /// Creates an image from raw raster data, optionally restricted to an area.
        /// </summary>
        /// <param name="data"> raster data in form of an byte array</param>
        /// <param name="limiter"> an rectangle defining the area of the data </param>
        public PixelImage(byte[] data, System.Drawing.Rectangle limiter)
        {
            // orgRaster holds the cropped area before it is scaled and written back over this
            // image's array.
            PixelImage orgRaster;
            this.SetPixels((RgbaColor<byte>[,])DecodeRgba(data));
            // With a non-empty limiter the area is cut out and scaled up by the ratio of full
            // width to area width, e.g. 1000 / 300 gives about 3.33, so the result has the full
            // width again.
            if (!limiter.IsEmpty) //if a measurement area is used
            {
                float scaleFactor;
                // Crop reads from the freshly decoded full image, so the limiter is in the
                // coordinates of the decoded data.
                orgRaster = this.Crop(limiter.X, limiter.Y, limiter.Width, limiter.Height);
                // The height is scaled by the same factor as the width, so the area keeps its
                // aspect ratio; with an area 200 high and a factor of about 3.33 the result is
                // about 666 rows high, whatever the full height was.
                scaleFactor = (float)this.Width / orgRaster.Width;
                // ScaleObject goes through ScaleBy and Resize, which return the cropped raster
                // itself when the factor is 1 or a scaled size truncates to 0.
                this.SetPixels(((PixelImage)ScaleObject(orgRaster, scaleFactor)).GetPixels());
            }
        }

        public PixelImage(GCHandle dataHandle, int[] dataOpacityMask, int width, int height, bool flip, bool swapRedBlue)
        {
            // Wraps the pinned block as a width by height RGBA buffer with a stride of element
            // size times width; the callback given last frees the GCHandle when the wrapper
            // releases it, so the caller must not free that handle itself.
            ArrayBox<RgbaColor<byte>> vectormat = new ArrayBox<RgbaColor<byte>>(dataHandle.AddrOfPinnedObject(), width, height, TypeLayout.Of<RgbaColor<byte>>().ComputeTotalSize() * width, dataHandle,
                v => { GCHandle handle = (GCHandle)v; handle.Free(); });

            // GetLockedPixels coerces the wrapped buffer into a managed RgbaColor<byte> array,
            // which becomes this image's pixels before the options are applied.
            this.SetPixels((RgbaColor<byte>[,])GetLockedPixels(vectormat));
            this.ApplyOptions(flip, swapRedBlue);
        }

        /// <summary>
        /// Flipping runs before the channel swap; both replace the array through SetPixels, so the
        /// previous array is no longer this image's.
        /// </summary>
        public void ApplyOptions(bool flip, bool swapRedBlue)
        {
            if (flip)
            {
                this.SetPixels(ArrayTransforms.Flip<RgbaColor<byte>>(this.GetPixels(), FlipMode.Vertical));
            }
            if (swapRedBlue)
            {
                // ewO maps every pixel through SwapRedBlue into a new array of the same type.
                this.SetPixels(ArrayConverter.ewO<RgbaColor<byte>, RgbaColor<byte>>(this.GetPixels(), new StructTransformHandler<RgbaColor<byte>, RgbaColor<byte>>(SwapRedBlue)));
            }
        }

        /// <summary>
        /// Writes every channel of target, so the result depends only on source; green and alpha
        /// pass through unchanged.
        /// </summary>
        private void SwapRedBlue(RgbaColor<byte> source, ref RgbaColor<byte> target)
        {
            target.Red = source.Blue;
            target.Green = source.Green;
            target.Blue = source.Red;
            target.Alpha = source.Alpha;
        }

        /// <summary>
        /// Creates a new raster with given size and all pixels set to default
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public PixelImage(int width, int height)
        {
            // All pixels start as default(RgbaColor<byte>), i.e. every channel zero.
            this.SetPixels(new RgbaColor<byte>[height, width]);
        }

        public PixelImage(int width, int height, RgbaColor<byte> value) : this(width, height)
        {
            // FillWith runs after the base constructor has allocated the array, so every pixel is
            // set to value.
            this.FillWith(value);
        }

        /// <summary>
        /// Creates and returns a copy of this raster.
        /// </summary>
        /// <returns></returns>
        public PixelImage Clone()
        {
            // Unlike the array constructor, which keeps the given array, this builds the new image
            // from the array returned by ImageFactory.CopyArray.
            return new PixelImage(ImageFactory.CopyArray<RgbaColor<byte>>(this.GetPixels()));
        }

        public void CopyTo(PixelImage source)
        {
            // Draws source over this whole image at this image's size; DrawScaled resizes source
            // first when the sizes differ, then blends it at (0, 0).
            DrawScaled(source, new Eto.Drawing.RectangleF(0f, 0f, (float)Width, (float)GetHeight()));
        }

        public void DrawAt(PixelImage source, IntPoint target, bool center = false)
        {
            // Forwards the point's coordinates unchanged; with center set the point becomes the
            // centre of source rather than its top-left corner.
            this.DrawCentered(source, target.X, target.Y, center);
        }

        public void DrawCentered(PixelImage source, int targetX, int targetY, bool center = false)
        {
            // Centering shifts by half the source size with integer division; a 7 by 5 source
            // drawn centred at (10, 10) starts at (7, 8).
            if (center)
            {
                targetX -= GetWidthOf(source) / 2;
                targetY -= GetHeightOf(source) / 2;
            }

            // BlendRegion handles any part of source that falls outside this image, so negative or
            // oversized positions are allowed.
            this.BlendRegion((RgbaColor<byte>[,])GetPixelsOf(source), targetX, targetY);
        }

        public void DrawScaled(PixelImage source, Eto.Drawing.RectangleF target)
        {
            RgbaColor<byte>[,] localData;

            // The int source size is compared with the float target size; any difference triggers
            // a resize to the truncated target size before blending.
            if (GetWidthOf(source) != target.Width || GetHeightOf(source) != target.Height)
            {
                // Resize may return source itself when a target dimension truncates to 0, in which
                // case the unresized pixels are blended.
                localData = source.Resize((int)target.Width, (int)target.Height, true).GetPixels();
            }
            else
            {
                localData = source.GetPixels();
            }
            // Left and Top are truncated toward zero, so a target at (2.9, -0.5) is drawn at (2,
            // 0).
            this.BlendRegion(localData, (int)target.Left, (int)target.Top);
        }

        /// <summary>
        /// Draws the given pixels onto this raster starting at (x, y), clipped to the raster's bounds.
        /// Opaque pixels are copied, partly transparent pixels are blended over the existing ones.
        /// </summary>
        private void BlendRegion(RgbaColor<byte>[,] raster, int xStart, int yStart)
        {
            // targetIndex and sourceIndex are flat offsets (row * width + column) into the two
            // arrays; each pass of the row loop below converts them back into a row and a column.
            int targetIndex = 0;
            int targetHeight = GetHeight();
            int targetWidth = Width;
            int sourceIndex = 0;
            int sourceHeight = ImageFactory.RowCount<RgbaColor<byte>>(raster);
            int sourceWidth = ImageFactory.Width<RgbaColor<byte>>(raster);
            int columns = sourceWidth;
            int rows = sourceHeight;

            // A negative yStart skips the source rows above the top edge; with yStart -3 and a
            // source 20 wide, sourceIndex starts at 60 and three fewer rows are drawn.
            if (yStart < 0)
            {
                sourceIndex += AbsoluteValue(yStart) * sourceWidth;
                rows -= AbsoluteValue(yStart);
            }
            else if (yStart > 0)
            {
                // A positive yStart moves the start down yStart target rows and trims rows that
                // would run past the bottom; a 10-row source at yStart 45 on a 50-row target draws
                // 5 rows.
                targetIndex += yStart * targetWidth;
                if (yStart + rows > targetHeight)
                {
                    rows = targetHeight - yStart;
                }
            }

            if (xStart < 0)
            {
                // A negative xStart skips that many columns at the start of every source row; with
                // xStart -5 a 20-wide source draws columns 5 to 19.
                int xOffset = AbsoluteValue(xStart);
                sourceIndex += xOffset;
                columns -= xOffset;
            }
            else if (xStart > 0)
            {
                targetIndex += xStart;
                // A positive xStart moves the start right and trims columns that would run past
                // the right edge; a 20-wide source at xStart 90 on a 100-wide target draws 10
                // columns.
                if (xStart + sourceWidth > targetWidth)
                {
                    columns = targetWidth - xStart;
                }
            }

            // Nothing is drawn when the clipped area is empty, for example when source lies
            // entirely left of or above this image.
            if (columns < 1 || rows < 1)
            {
                return;
            }
            // With a negative start the counts are only trimmed by the offset, so they are capped
            // here to this image's size; a 200-wide source at xStart -5 on a 100-wide target draws
            // 100 columns.
            if (rows > GetHeight())
            {
                rows = GetHeight();
            }
            if (columns > Width)
            {
                columns = Width;
            }

            for (int row = 0; row < rows; row++)
            {
                // Only the start of each row is tracked as a flat index; the column loop then
                // walks along the row from that point.
                int targetRow = targetIndex / targetWidth;
                int targetCol = targetIndex % targetWidth;
                int sourceRow = sourceIndex / sourceWidth;
                int sourceCol = sourceIndex % sourceWidth;

                for (int col = 0; col < columns; col++)
                {
                    RgbaColor<byte> loV = raster[sourceRow, sourceCol + col];
                    // Opaque source pixels overwrite the target, partly transparent ones are
                    // blended over it, and fully transparent ones leave the target pixel
                    // unchanged.
                    if (loV.Alpha == 255)
                    {
                        GetPixels()[targetRow, targetCol + col] = loV;
                    }
                    else if (loV.Alpha > 0)
                    {
                        GetPixels()[targetRow, targetCol + col] = AlphaBlend(loV, GetPixels()[targetRow, targetCol + col]);
                    }
                }

                // Both offsets advance one full row of their own array, keeping the column offsets
                // fixed for every row.
                sourceIndex += sourceWidth;
                targetIndex += targetWidth;
            }
        }

        /// <summary>
        /// Integer compositing of top over bottom; with top red 200 at alpha 128 over bottom red 0
        /// at alpha 255, coverage is 65025, red is 6528000 / 65025 = 100 and alpha is 128 + 127 =
        /// 255.
        /// </summary>
        public static RgbaColor<byte> AlphaBlend(RgbaColor<byte> top, RgbaColor<byte> bottom)
        {
            // The colour channels are weighted by their alpha and then divided back by the combined
            // coverage, so the result stays in straight colour.
            int coverage = Math.Max(top.Alpha * 255 + bottom.Alpha * (255 - top.Alpha), 1);
            // The products stay below 255 cubed, within int range; when both alphas are 0 the
            // coverage floor of 1 avoids a division by zero and every channel comes out 0.
            return new RgbaColor<byte>
            {
                Blue = (byte)((top.Blue * top.Alpha * 255 + bottom.Blue * bottom.Alpha * (255 - top.Alpha)) / coverage),
                Green = (byte)((top.Green * top.Alpha * 255 + bottom.Green * bottom.Alpha * (255 - top.Alpha)) / coverage),
                Red = (byte)((top.Red * top.Alpha * 255 + bottom.Red * bottom.Alpha * (255 - top.Alpha)) / coverage),
                Alpha = (byte)(top.Alpha + bottom.Alpha * (255 - top.Alpha) / 255)
            };
        }

        /// <summary>
        /// Copies every pixel of mask into this image at the same position, in parallel over this
        /// image's size; mask must be at least as wide and as high as this image, or indexing it
        /// throws.
        /// </summary>
        public void CopyParallel(PixelImage mask)
        {
            // The state object carries both images into the CopyPixel callback that each point
            // runs.
            ParallelCopyState state = new ParallelCopyState();
            state.Owner = this;
            state.Source = mask;
            ParallelRunner.ForEachPixel(new Action<PixelPoint>(state.CopyPixel), ImageFactory.Width<RgbaColor<byte>>(GetPixels()), ImageFactory.RowCount<RgbaColor<byte>>(GetPixels()));
        }

        /// <summary>
        /// Blends toward top by the transparency of bottom: with bottom alpha 51 the weight is 0.8,
        /// so a bottom red of 100 and a top red of 200 give 180; an opaque bottom keeps its own
        /// colour and the result always takes top's alpha.
        /// </summary>
        public RgbaColor<byte> LerpColor(RgbaColor<byte> bottom, RgbaColor<byte> top)
        {
            float alpha;
            alpha = 1f - (bottom.Alpha / 255f);

            return new RgbaColor<byte>
            {
                Blue = (byte)(bottom.Blue + alpha * (top.Blue - bottom.Blue)),
                Green = (byte)(bottom.Green + alpha * (top.Green - bottom.Green)),
                Red = (byte)(bottom.Red + alpha * (top.Red - bottom.Red)),
                Alpha = top.Alpha
            };
        }

        /// <summary>
        /// Encodes by writing the pixels to a temporary file in the given format and reading the
        /// file back; any exception during the round trip makes the method return null instead of
        /// throwing.
        /// </summary>
        public byte[] EncodeToBytes(string format = "png")
        {
            try
            {
                // The temporary name joins two resource strings, this object's hash code and the
                // lower-cased format, inside the application's temporary directory.
                string name = (string)CombinePath(GetTempDirectory(), string.Concat((string)GetString(6088), GetHashCode().ToString(), StringResources.Lookup(120), (string)ToLowerCase(format)));

                WriteFile(this.GetPixels(), name);
                object result = ReadFileBytes(name);
                // The file is deleted before returning, once its bytes are held in memory.
                DeleteFile(name);
                return (byte[])result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void Noop(string path = "")
        {
        }

        /// <summary>
        /// Scale whole image exactly one time
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public PixelImage Resize(int width, int height, bool useBicubicInterpolation = true)
        {
            // Returns this same instance, not a copy, when the size already matches; callers that
            // then edit the result edit this image.
            if (width == Width && height == GetHeight())
            {
                return this;
            }

            // A zero width or height also returns this instance unchanged rather than producing an
            // empty image.
            if (width == 0 || height == 0)
            {
                return this;
            }

            // Redimension always resamples with Catmull-Rom, whatever value the interpolation flag
            // has.
            return this.Redimension(width, height);
        }

        public PixelImage Scale(double relativeSize, bool useBicubicInterpolation = true)
        {
            if (relativeSize == 1.0)
            {
                return this;
            }

            // Both sizes are truncated, so a 101 by 51 image at 0.5 becomes 50 by 25; a factor
            // small enough to truncate a side to 0 returns this image through Resize.
            return Resize((int)(Width * relativeSize), (int)(GetHeight() * relativeSize), true);
        }

        public PixelImage ScaleBy(float relativeSize)
        {
            if (relativeSize == 1f)
            {
                return this;
            }

            // Same truncation as Scale, for a float factor; ScaleObject reaches resizing through
            // this method.
            return Resize((int)(Width * relativeSize), (int)(GetHeight() * relativeSize), true);
        }

        private PixelImage Redimension(int wNew, int hNew)
        {
            // The result array is allocated first, so the resize writes straight into the returned
            // image's pixels.
            PixelImage rasterc = new PixelImage(wNew, hNew);

            // Both arrays are wrapped and pinned so ResizeImage works on their memory in place;
            // the using blocks release the wrappers once resizing ends.
            using (ArrayBox<RgbaColor<byte>> src = ImageFactory.WrapArray<RgbaColor<byte>>(this.GetPixels()))
            {
                PinnedBuffer srcp = PinObject(src);
                using (ArrayBox<RgbaColor<byte>> target = ImageFactory.WrapArray<RgbaColor<byte>>(GetPixelsOf(rasterc)))
                {
                    PinnedBuffer cp = PinObject(target);
                    ImageExtensions.ResizeImage(srcp, cp, Interpolation.CatmullRom);
                }
            }
            return rasterc;
        }

        public PixelImage Rotate(double angle)
        {
            // The output has the same size as this image, so rotated content beyond the frame is
            // not kept.
            PixelImage raster2 = new PixelImage(this.Width, this.GetHeight());

            using (ArrayBox<RgbaColor<byte>> src = ImageFactory.WrapArray<RgbaColor<byte>>(this.GetPixels()))
            {
                PinnedBuffer srcp = PinObject(src);
                using (ArrayBox<RgbaColor<byte>> cp2 = ImageFactory.WrapArray<RgbaColor<byte>>(GetPixelsOf(raster2)))
                {
                    PinnedBuffer cp = PinObject(cp2);
                    // RotateImage writes into the pinned array of raster2, which is then returned.
                    RotateInto(srcp, cp, angle);
                }
            }
            return raster2;
        }

        /// <summary>
        /// Maps the image so that each source point lands on the matching destination point; the
        /// output keeps this image's size.
        /// </summary>
        public PixelImage Warp(FloatPoint[] sourcePoints, FloatPoint[] destinationPoints)
        {
            PixelImage raster = new PixelImage(Width, GetHeight());

            using (ArrayBox<RgbaColor<byte>> rasterBitmap = ImageFactory.WrapArray<RgbaColor<byte>>(this.GetPixels()))
            {
                PinnedBuffer rasterNetBitmap = PinObject(rasterBitmap);
                using (ArrayBox<RgbaColor<byte>> resultBitmap = ImageFactory.WrapArray<RgbaColor<byte>>(GetPixelsOf(raster)))
                {
                    PinnedBuffer resultNetBitmap = PinObject(resultBitmap);
                    // The point arrays are passed straight through to PerspectiveWarp.
                    WarpInto(rasterNetBitmap, resultNetBitmap, sourcePoints, destinationPoints);
                }
            }
            return raster;
        }

        public PixelImage Crop(int targetX, int targetY, int targetWidth, int targetHeight)
        {
            IntRect extractionPlan = new IntRect(targetX, targetY, targetWidth, targetHeight);
            // The new raster is sized to the requested rectangle, not to its overlap with this
            // image.
            PixelImage targetRaster = new PixelImage(extractionPlan.Width, extractionPlan.Height());

            // WrapRect exposes only the requested rectangle of this image's array, so Copy moves
            // just that area into the new raster's array.
            using (ArrayBox<RgbaColor<byte>> sourceBitmap = ImageFactory.WrapRect<RgbaColor<byte>>(this.GetPixels(), extractionPlan))
            using (ArrayBox<RgbaColor<byte>> targetBitmap = ImageFactory.WrapArray<RgbaColor<byte>>(GetPixelsOf(targetRaster)))
            {
                ArrayUnwrapper.Copy<RgbaColor<byte>>(sourceBitmap, targetBitmap);
            }
            return targetRaster;
        }

        public void Fill(Eto.Drawing.Color color)
        {
            // The Eto colour's byte channels are passed in blue, green, red, alpha order.
            ImageFactory.FillArray<RgbaColor<byte>>(GetPixels(),
                new RgbaColor<byte>((byte)color.Bb, (byte)color.Gb, (byte)color.Rb, (byte)color.Ab));
        }

        /// <summary>
        /// Returns true only if every pixel has all four channels at zero, and false as soon as any
        /// channel of any pixel is non-zero.
        /// </summary>
        public bool HasVisiblePixels()
        {
            RgbaColor<byte>[,] data = GetPixels();
            // Upper bounds are inclusive, hence the <= in both loops.
            int height = data.GetUpperBound(0);
            int width = GetUpperBound2(data, 1);

            for (int row = data.GetLowerBound(0); row <= height; row++)
            {
                for (int col = GetLowerBound2(data, 1); col <= width; col++)
                {
                    RgbaColor<byte> pixel = data[row, col];
                    if (pixel.Alpha != 0 || pixel.Blue != 0 || pixel.Green != 0 || pixel.Red != 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Counts only partial transparency: fully opaque (255) and fully transparent (0) pixels do
        /// not make this return true.
        /// </summary>
        public bool HasTransparentPixel()
        {
            RgbaColor<byte>[,] data = GetPixels();
            int height = data.GetUpperBound(0);
            int width = GetUpperBound2(data, 1);

            for (int row = GetLowerBound2(data, 0); row <= height; row++)
            {
                for (int col = GetLowerBound2(data, 1); col <= width; col++)
                {
                    RgbaColor<byte> pixel = data[row, col];
                    if (pixel.Alpha != 255 && pixel.Alpha != 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void FillWith(RgbaColor<byte> source)
        {
            ImageFactory.FillArray<RgbaColor<byte>>(GetPixels(), source);
        }

        public void SetAlpha(byte source)
        {
            // Caps alpha at source for visible pixels: with source 128 an alpha of 200 becomes
            // 128, while 100 and fully transparent pixels stay as they are.
            ParallelRunner.ForEachPixel(new Action<PixelPoint>(point =>
            {
                if (GetPixels()[point.Y, point.X].Alpha == 0)
                {
                    return;
                }
                if (GetPixels()[point.Y, point.X].Alpha > source)
                {
                    // Writes the alpha field of the array element in place; the colour channels
                    // are left untouched.
                    GetPixels()[point.Y, point.X].Alpha = source;
                }
            }), ImageFactory.Width<RgbaColor<byte>>(GetPixels()), ImageFactory.RowCount<RgbaColor<byte>>(GetPixels()));
        }

        /// <summary>
        /// Makes opaque pixels fully transparent when they lie within tolerance of any listed
        /// colour; their colour channels are kept, and an empty list changes nothing.
        /// </summary>
        public void ApplyMask(List<RgbaColor<byte>> maskColors)
        {
            ParallelRunner.ForEachPixel(new Action<PixelPoint>(point =>
            {
                RgbaColor<byte> pixel = GetPixels()[point.Y, point.X];
                // Pixels that are already partly transparent are skipped even when their colour
                // matches.
                if (pixel.Alpha == 255 && maskColors.Any(c => RgbaExtensions.IsWithinTolerance(pixel, c)))
                {
                    GetPixels()[point.Y, point.X].Alpha = 0;
                }
            }), ImageFactory.Width<RgbaColor<byte>>(GetPixels()), ImageFactory.RowCount<RgbaColor<byte>>(GetPixels()));
        }

        /// <summary>
        /// Runs ClearMarkerPixel for every pixel in parallel.
        /// </summary>
        public void Binarize()
        {
            ParallelRunner.ForEachPixel(new Action<PixelPoint>(ClearMarkerPixel),
                ImageFactory.Width<RgbaColor<byte>>(GetPixels()), ImageFactory.RowCount<RgbaColor<byte>>(GetPixels()));
        }

        public void OrPixelMask(int colorToMerge, int? colorToAdd)
        {
            // Both packed ints are decoded through RgbaColor's FromPackedInt; a null colorToAdd is
            // decoded as 0.
            RgbaColor<byte> mask = RgbaColor<byte>.FromPackedInt(colorToMerge);
            RgbaColor<byte> value = RgbaColor<byte>.FromPackedInt(colorToAdd ?? 0);

            // Visible pixels get each channel bitwise ORed with mask; fully transparent pixels are
            // replaced by the added colour when that colour's alpha is non-zero.
            ParallelRunner.ForEachPixel(new Action<PixelPoint>(point =>
            {
                // pixel is a copy of the struct, so the edited value only takes effect through the
                // write-back at the end of the callback.
                RgbaColor<byte> pixel = GetPixels()[point.Y, point.X];
                if (pixel.Alpha != 0)
                {
                    pixel.Red = (byte)(pixel.Red | mask.Red);
                    pixel.Green = (byte)(pixel.Green | mask.Green);
                    pixel.Blue = (byte)(pixel.Blue | mask.Blue);
                    pixel.Alpha = (byte)(pixel.Alpha | mask.Alpha);
                }
                else if (value.Alpha != 0)
                {
                    pixel.Red = value.Red;
                    pixel.Green = value.Green;
                    pixel.Blue = value.Blue;
                    pixel.Alpha = value.Alpha;
                }
                GetPixels()[point.Y, point.X] = pixel;
            }), ImageFactory.Width<RgbaColor<byte>>(GetPixels()), ImageFactory.RowCount<RgbaColor<byte>>(GetPixels()));
        }

        /// <summary>
        /// Creates a 2D OpenGL texture from the pixels and returns its name; it needs a current GL
        /// context, leaves the texture bound, and the caller owns the returned name.
        /// </summary>
        public int UploadTexture(bool linearFilter, bool reserved = false)
        {
            int texture = GenerateTexture();
            // A returned name of 0 is not a valid texture, so generation is tried once more.
            if (texture == 0)
            {
                texture = GenerateTexture();
            }

            GL.BindTexture(TextureTarget.Texture2D, texture);

            float maxAnisotropy;
            // Anisotropic filtering is set to the maximum the driver reports.
            GL.GetFloat((GetPName)ExtTextureFilterAnisotropic.MaxTextureMaxAnisotropyExt, out maxAnisotropy);
            SetTextureParameterFloat(TextureTarget.Texture2D, (TextureParameterName)ExtTextureFilterAnisotropic.TextureMaxAnisotropyExt, maxAnisotropy);

            // The same choice drives both the magnification and the minification filter.
            int filter = linearFilter ? (int)TextureMinFilter.Linear : (int)TextureMinFilter.Nearest;
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, filter);
            SetTextureParameterInt(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, filter);
            // Clamping at the edges keeps border texels from sampling the opposite side of the
            // image.
            SetTextureParameterInt(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
            SetTextureParameterInt(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);

            using (ArrayBox<RgbaColor<byte>> buffer = ImageFactory.WrapArray<RgbaColor<byte>>(GetPixels()))
            {
                // Uploads level 0 at this image's size in the 32-bit format from HelperOGL,
                // straight from the wrapped array's memory.
                GL.TexImage2D(TextureTarget.Texture2D, 0, ToInternalFormat(32), Width, GetHeight(), 0, ToPixelFormat(32), PixelType.UnsignedByte, buffer.ImageData);
            }

            return texture;
        }

        /// <summary>
        /// Reads a width by height block of the current OpenGL framebuffer, starting at the
        /// lower-left origin, into a new image.
        /// </summary>
        public static PixelImage Capture(int width, int height)
        {
            PixelImage target = new PixelImage(width, height);

            using (ArrayBox<RgbaColor<byte>> buffer = ImageFactory.WrapArray<RgbaColor<byte>>(GetPixelsOf(target)))
            {
                // ReadPixels writes into the array of target through the wrapper's data pointer.
                ReadPixelsRaw(0, 0, width, height, ToPixelFormat(32), PixelType.UnsignedByte, buffer.ImageData);
            }

            // OpenGL returns rows bottom to top, so the captured array is flipped to put the top
            // row first.
            return new PixelImage(ArrayTransforms.Flip<RgbaColor<byte>>(GetPixelsOf(target), FlipMode.Vertical));
        }

        /// <summary>
        /// Returns this instance when the size already matches; otherwise it resamples either
        /// through ResizeBilinear or through ResampleQuadTyped with the default method.
        /// </summary>
        public PixelImage ResizeImage(int desiredWidth, int desiredHeight, bool useBilinear = true)
        {
            if (desiredWidth == Width && desiredHeight == GetHeight())
            {
                return this;
            }

            if (useBilinear)
            {
                return ResizeBilinear(desiredWidth, desiredHeight);
            }

            return new PixelImage(MatrixSamplingExtensions.ResampleQuadTyped<RgbaColor<byte>>(GetPixels(), new IntSize(desiredWidth, desiredHeight), default(ResampleMethod)));
        }

        /// <summary>
        /// Samples four neighbours per output pixel; the size check repeats the one in ResizeImage,
        /// so a direct call also returns this instance for an unchanged size.
        /// </summary>
        private PixelImage ResizeBilinear(int desiredWidth, int desiredHeight)
        {
            if (desiredWidth == Width && desiredHeight == GetHeight())
            {
                return this;
            }

            // The step is (size - 1) / desired, so sx + 1 and sy + 1 stay inside the source.
            // Example: width 11 to 5 gives 2.0, sampling 0..8 plus neighbours up to 9. A 1-pixel
            // source dimension gives a step of 0, and the neighbour index is clamped to the edge.
            PixelImage result = new PixelImage(desiredWidth, desiredHeight);

            // xm and ym are the source steps per output pixel.
            float xm = (float)(Width - 1) / (float)desiredWidth;
            float ym = (float)(GetHeight() - 1) / (float)desiredHeight;

            for (int y = 0; y < desiredHeight; y++)
            {
                for (int x = 0; x < desiredWidth; x++)
                {
                    int sx = (int)(xm * x);
                    int sy = (int)(ym * y);

                    //fractional coordinates of pixel inside the pixel
                    float dx = xm * x - sx;
                    float dy = ym * y - sy;

                    //source pixels
                    RgbaColor<byte> topLeft = GetPixels()[sy, sx];
                    // The neighbour indices are clamped to the last row and column, so sampling
                    // never reads past the edge.
                    RgbaColor<byte> topRight = GetPixels()[sy, Math.Min(sx + 1, Width - 1)];
                    RgbaColor<byte> bottomLeft = GetPixels()[Math.Min(sy + 1, GetHeight() - 1), sx];
                    RgbaColor<byte> bottomRight = GetPixels()[Math.Min(sy + 1, GetHeight() - 1), Math.Min(sx + 1, Width - 1)];

                    RgbaColor<byte> pixel = default(RgbaColor<byte>);
                    // The four weights sum to 1, so each channel stays within 0 to 255 before the
                    // cast truncates it.
                    pixel.Blue = (byte)(topLeft.Blue * (1f - dx) * (1f - dy)
                     + topRight.Blue * dx * (1f - dy)
                     + bottomLeft.Blue * dy * (1f - dx)
                     + bottomRight.Blue * (dx * dy));
                    pixel.Green = (byte)(topLeft.Green * (1f - dx) * (1f - dy)
                     + topRight.Green * dx * (1f - dy)
                     + bottomLeft.Green * dy * (1f - dx)
                     + bottomRight.Green * (dx * dy));
                    pixel.Red = (byte)(topLeft.Red * (1f - dx) * (1f - dy)
                     + topRight.Red * dx * (1f - dy)
                     + bottomLeft.Red * dy * (1f - dx)
                     + bottomRight.Red * (dx * dy));

                    //only alpha copy
                    pixel.Alpha = topLeft.Alpha;

                    result.GetPixels()[y, x] = pixel;
                }
            }

            return result;
        }

        /// <summary>
        /// Only pixels whose red, green and blue are exactly 1 are touched; they become all-zero
        /// and fully transparent, whatever their alpha was.
        /// </summary>
        private void ClearMarkerPixel(PixelPoint point)
        {
            RgbaColor<byte> color = GetPixels()[point.Y, point.X];
            if (color.Blue != 1 || color.Green != 1 || color.Red != 1)
            {
                return;
            }

            color.Blue = 0;
            color.Green = 0;
            color.Red = 0;
            color.Alpha = 0;
            GetPixels()[point.Y, point.X] = color;
        }

        /// <summary>
        /// The raster decoding is delegated to ImageFileExtensions; the byte constructor casts the
        /// result to an RgbaColor&lt;byte&gt; array.
        /// </summary>
        internal static object DecodeRgba(object bytes)
        {
            return ImageFileExtensions.DecodeRgba(bytes);
        }

        /// <summary>
        /// Casts back to PixelImage and scales by ScaleBy's rules, including returning the same
        /// instance for a factor of 1.
        /// </summary>
        internal static object ScaleObject(object image, float wantedSize)
        {
            return ((PixelImage)image).ScaleBy(wantedSize);
        }

        /// <summary>
        /// Turns a wrapped buffer into a managed pixel array for the GCHandle constructor.
        /// </summary>
        internal static object GetLockedPixels(object image)
        {
            return ArrayConversions.CoerceToRgbaArray(image);
        }

        /// <summary>
        /// The helpers below cast their object arguments to the expected type, so a wrong type
        /// throws InvalidCastException.
        /// </summary>
        internal static int GetWidthOf(object image)
        {
            return ((PixelImage)image).Width;
        }

        internal static int GetHeightOf(object image)
        {
            return ((PixelImage)image).GetHeight();
        }

        internal static object GetPixelsOf(object image)
        {
            return ((PixelImage)image).GetPixels();
        }

        internal static int AbsoluteValue(int value)
        {
            return System.Math.Abs(value);
        }

        internal static object GetTempDirectory()
        {
            // The temporary directory comes from the application's QvxApp settings.
            return BelviVo.QvxApp.TempDir;
        }

        internal static object GetString(int id)
        {
            return StringResources.Lookup(id);
        }

        internal static object ToLowerCase(object text)
        {
            return ((string)text).ToLower();
        }

        internal static object CombinePath(object path1, object path2)
        {
            return System.IO.Path.Combine((string)path1, (string)path2);
        }

        /// <summary>
        /// Writes the pixels to fileName through ImageFileExtensions, which EncodeToBytes then
        /// reads back.
        /// </summary>
        internal static void WriteFile(object pixels, object fileName)
        {
            ImageFileExtensions.SaveBytePackedPixels(pixels, fileName);
        }

        internal static object ReadFileBytes(object path)
        {
            return System.IO.File.ReadAllBytes((string)path);
        }

        internal static void DeleteFile(object path)
        {
            System.IO.File.Delete((string)path);
        }

        /// <summary>
        /// Produces the pinned buffer header that ImageExtensions works on for the wrapped array.
        /// </summary>
        internal static PinnedBuffer PinObject(object image)
        {
            return PinnedPool.CreateHeader(image);
        }

        internal static void RotateInto(PinnedBuffer source, PinnedBuffer target, double angle)
        {
            ImageExtensions.RotateImage(source, target, angle);
        }

        /// <summary>
        /// The point arrays are passed on as objects, untouched.
        /// </summary>
        internal static void WarpInto(PinnedBuffer source, PinnedBuffer target, object sourcePoints, object destinationPoints)
        {
            ImageExtensions.PerspectiveWarp(source, target, sourcePoints, destinationPoints);
        }

        /// <summary>
        /// Used by the pixel scans to read inclusive array bounds for the given dimension.
        /// </summary>
        internal static int GetUpperBound2(object array, int dimension)
        {
            return ((Array)array).GetUpperBound(dimension);
        }

        internal static int GetLowerBound2(object array, int dimension)
        {
            return ((Array)array).GetLowerBound(dimension);
        }

        /// <summary>
        /// Thin wrappers over OpenTK calls; each acts on the GL context current on the calling
        /// thread.
        /// </summary>
        internal static int GenerateTexture()
        {
            return GL.GenTexture();
        }

        internal static void SetTextureParameterFloat(TextureTarget target, TextureParameterName name, float value)
        {
            GL.TexParameter(target, name, value);
        }

        internal static void SetTextureParameterInt(TextureTarget target, TextureParameterName name, int value)
        {
            GL.TexParameter(target, name, value);
        }

        internal static PixelInternalFormat ToInternalFormat(int bitsPerPixel)
        {
            // Maps a bit depth to the internal texture format through HelperOGL; UploadTexture
            // always passes 32.
            return SylaNor.Maps.OTK.HelperOGL.GetPixelInternalFormat(bitsPerPixel);
        }

        internal static PixelFormat ToPixelFormat(int bitsPerPixel)
        {
            return SylaNor.Maps.OTK.HelperOGL.GetPixelFormat(bitsPerPixel);
        }

        /// <summary>
        /// Forwards to GL.ReadPixels, which writes into the memory at pixels, so that buffer must
        /// hold desiredWidth by desiredHeight pixels of the given format.
        /// </summary>
        internal static void ReadPixelsRaw(int x, int y, int desiredWidth, int desiredHeight, PixelFormat format, PixelType type, IntPtr pixels)
        {
            GL.ReadPixels(x, y, desiredWidth, desiredHeight, format, type, pixels);
        }

        private sealed partial class ParallelCopyState
        {
            /// <summary>
            /// Owner receives the pixels and Source provides them; both are set before the parallel
            /// run starts.
            /// </summary>
            public PixelImage Owner;
            public PixelImage Source;

            /// <summary>
            /// Resolves an image to its live pixel array for CopyPixel.
            /// </summary>
            internal static object GetPixels(object image)
            {
                return ((PixelImage)image).GetPixels();
            }

            /// <summary>
            /// Copies the source's pixel at the point into the owner.
            /// </summary>
            internal void CopyPixel(PixelPoint point)
            {
                ((RgbaColor<byte>[,])GetPixels(Owner))[point.Y, point.X] = ((RgbaColor<byte>[,])GetPixels(Source))[point.Y, point.X];
            }
        }
    }
}
