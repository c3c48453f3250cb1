/*
 * Holds a 2-D grid of four-channel byte pixels, indexed [row, column], and offers loading,
 * compositing, resizing, geometric transforms, per-pixel edits, byte export and OpenGL texture
 * upload. Most transforms build a new RgbaImage for the result and read from this one, while
 * DrawImage, Fill, LimitAlpha, MakeTransparent, ApplyColorMask and ApplyOrientation change Pixels
 * in place. Several methods pass the grid to A8u to get a disposable buffer, then hand views of it
 * to other routines inside nested using blocks. Per-pixel passes run through DHI.YQV, with the
 * callback's DQY used as the row and FQm as the column. The pixel field vvK is treated throughout
 * as the alpha channel, where 255 means opaque and 0 means transparent.
 */
using OpenTK.Graphics.OpenGL;
using SylaNor.Maps.OTK;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Wj;

namespace nP
{
    public partial class RgbaImage
    {
        /// <summary>
        /// Backing array for Pixels. Because it is an array, the getter and setter share the same
        /// grid with the caller rather than copying it.
        /// </summary>
        private S7H<byte>[,] pixels;

        public S7H<byte>[,] Pixels
        {
            get
            {
                return pixels;
            }
            set
            {
                pixels = value;
            }
        }

        /// <summary>
        /// Every size query goes through A8u rather than the array's own bounds.
        /// </summary>
        public int Width
        {
            get
            {
                return A8u.Width(Pixels);
            }
        }

        public int Height
        {
            get
            {
                return A8u.l1M(Pixels);
            }
        }

        public int BytesPerPixel
        {
            get
            {
                return 4;
            }
        }

        /// <summary>
        /// Wraps the given array directly, so later in-place edits on this image also change the
        /// caller's array.
        /// </summary>
        public RgbaImage(S7H<byte>[,] pixels)
        {
            Pixels = pixels;
        }

        public RgbaImage(byte[] data)
        {
            Pixels = (S7H<byte>[,])ImageFileExtensions.Nab(data);
        }

        /// <summary>
        /// An empty crop rectangle keeps the whole decoded image. Otherwise the image is cropped
        /// first and then rescaled to the original width.
        /// </summary>
        public RgbaImage(byte[] data, System.Drawing.Rectangle crop)
        {
            Pixels = (S7H<byte>[,])ImageFileExtensions.Nab(data);
            if (crop.IsEmpty)
            {
                return;
            }

            RgbaImage cropped = Crop(crop.X, crop.Y, crop.Width, crop.Height);
            // The crop is scaled back up by the ratio of the full width to the crop width.
            // For example, 1000 / 300 gives about 3.33, so the result matches the original width. A
            // crop wider than the image gives a ratio below 1, which shrinks the crop.
            float scale = (float)Width / cropped.Width;
            RgbaImage scaled = cropped.ScaleBy(scale);
            Pixels = scaled.Pixels;
        }

        /// <summary>
        /// The handle is passed both as the buffer's state and to a callback that casts that state
        /// back and frees it. This ties the pinned array's lifetime to that callback. The stride is
        /// the per-pixel size times the width, so rows are assumed tightly packed.
        /// </summary>
        public RgbaImage(GCHandle handle, int[] data, int width, int height, bool flipVertical, bool swapRedBlue)
        {
            var buffer = new zHb<S7H<byte>>(handle.AddrOfPinnedObject(), width, height,
                KCn.Edw<S7H<byte>>().ed4() * width, handle,
                state => ((GCHandle)state).Free());
            Pixels = (S7H<byte>[,])B87.dBY(buffer);
            ApplyOrientation(flipVertical, swapRedBlue);
        }

        /// <summary>
        /// The array is allocated as [height, width] to match the [row, column] indexing used
        /// everywhere else.
        /// </summary>
        public RgbaImage(int width, int height)
        {
            Pixels = new S7H<byte>[height, width];
        }

        public RgbaImage(int width, int height, S7H<byte> color) : this(width, height)
        {
            Fill(color);
        }

        /// <summary>
        /// Each step assigns Pixels from the returned grid. The flip runs before the channel swap,
        /// and each flag can be used alone.
        /// </summary>
        public void ApplyOrientation(bool flipVertical, bool swapRedBlue)
        {
            if (flipVertical)
            {
                Pixels = KKn.dQE(Pixels, SKD.Vertical);
            }

            if (swapRedBlue)
            {
                Pixels = UKy.q1j(Pixels, new KK4<S7H<byte>, S7H<byte>>(SwapRedBlue));
            }
        }

        /// <summary>
        /// Matches the KK4 delegate shape. It exchanges xvc and Qv4, and copies xv9 and vvK
        /// unchanged.
        /// </summary>
        private void SwapRedBlue(S7H<byte> source, ref S7H<byte> target)
        {
            target.Qv4 = source.xvc;
            target.xv9 = source.xv9;
            target.xvc = source.Qv4;
            target.vvK = source.vvK;
        }

        public RgbaImage Clone()
        {
            return new RgbaImage(A8u.l16(Pixels));
        }

        public void DrawImage(RgbaImage image)
        {
            // With no bounds given, the image is stretched to cover this whole image, starting at
            // the origin.
            DrawImage(image, new Eto.Drawing.RectangleF(0f, 0f, Width, Height));
        }

        public void DrawImage(RgbaImage image, zH5 position, bool centered = false)
        {
            DrawImage(image, position.X, position.Y, centered);
        }

        /// <summary>
        /// Centring uses integer halves. For example, a 31-wide image drawn at x = 100 starts at
        /// 100 - 15 = 85.
        /// </summary>
        public void DrawImage(RgbaImage image, int x, int y, bool centered = false)
        {
            if (centered)
            {
                x -= image.Width / 2;
                y -= image.Height / 2;
            }

            Blit(image.Pixels, x, y);
        }

        /// <summary>
        /// The float bounds are compared to the integer sizes exactly. So a width of 99.5 always
        /// triggers a resize, to the truncated width 99. A zero bound makes Resize return the image
        /// unchanged, and it is blitted at full size.
        /// </summary>
        public void DrawImage(RgbaImage image, Eto.Drawing.RectangleF bounds)
        {
            S7H<byte>[,] source;
            if (image.Width != bounds.Width || image.Height != bounds.Height)
            {
                source = image.Resize((int)bounds.Width, (int)bounds.Height, true).Pixels;
            }
            else
            {
                source = image.Pixels;
            }

            Blit(source, (int)bounds.Left, (int)bounds.Top);
        }

        /// <summary>
        /// Offsets are flat indices into each grid, split back into row and column for every row.
        /// Negative x or y skip the clipped source rows and columns. Positive values shift the
        /// target start and trim what overhangs the right or bottom edge. For example, blitting a
        /// 20×10 source onto a 100×50 image at x = -5, y = 3 copies source columns 5–19 into target
        /// columns 0–14, on target rows 3–12.
        /// </summary>
        private void Blit(S7H<byte>[,] source, int x, int y)
        {
            int targetOffset = 0;
            int targetHeight = Height;
            int targetWidth = Width;
            int sourceOffset = 0;
            int sourceHeight = A8u.l1M(source);
            int sourceWidth = A8u.Width(source);
            int columns = sourceWidth;
            int rows = sourceHeight;

            if (y < 0)
            {
                sourceOffset += Math.Abs(y) * sourceWidth;
                rows -= Math.Abs(y);
            }
            else if (y > 0)
            {
                targetOffset += y * targetWidth;
                if (y + rows > targetHeight)
                {
                    rows = targetHeight - y;
                }
            }

            if (x < 0)
            {
                sourceOffset += Math.Abs(x);
                columns -= Math.Abs(x);
            }
            else if (x > 0)
            {
                targetOffset += x;
                if (x + sourceWidth > targetWidth)
                {
                    columns = targetWidth - x;
                }
            }

            // Nothing is drawn when the source lies wholly off the target.
            if (columns < 1 || rows < 1)
            {
                return;
            }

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
                int targetRow = targetOffset / targetWidth;
                int targetColumn = targetOffset % targetWidth;
                int sourceRow = sourceOffset / sourceWidth;
                int sourceColumn = sourceOffset % sourceWidth;

                for (int column = 0; column < columns; column++)
                {
                    S7H<byte> pixel = source[sourceRow, sourceColumn + column];
                    // Opaque source pixels overwrite the target. Fully transparent ones leave it
                    // untouched, and only partial alpha goes through AlphaBlend.
                    if (pixel.vvK == 255)
                    {
                        Pixels[targetRow, targetColumn + column] = pixel;
                    }
                    else if (pixel.vvK > 0)
                    {
                        Pixels[targetRow, targetColumn + column] = AlphaBlend(pixel, Pixels[targetRow, targetColumn + column]);
                    }
                }

                sourceOffset += sourceWidth;
                targetOffset += targetWidth;
            }
        }

        /// <summary>
        /// Composites a over b. Colour channels are weighted by their own alpha and divided back by
        /// the combined coverage, so the result stays straight. For example, a = 128 alpha red 255
        /// over opaque b red 0 gives 128 red, alpha 128 + 255*127/255 = 255.
        /// </summary>
        public static S7H<byte> AlphaBlend(S7H<byte> a, S7H<byte> b)
        {
            // Max(..., 1) avoids a division by zero when both alphas are 0, and the colour
            // channels then come out 0. The largest product, 255×255×255, fits easily in an int.
            return new S7H<byte>
            {
                xvc = (byte)((a.xvc * a.vvK * 255 + b.xvc * b.vvK * (255 - a.vvK)) / System.Math.Max(a.vvK * 255 + b.vvK * (255 - a.vvK), 1)),
                xv9 = (byte)((a.xv9 * a.vvK * 255 + b.xv9 * b.vvK * (255 - a.vvK)) / System.Math.Max(a.vvK * 255 + b.vvK * (255 - a.vvK), 1)),
                Qv4 = (byte)((a.Qv4 * a.vvK * 255 + b.Qv4 * b.vvK * (255 - a.vvK)) / System.Math.Max(a.vvK * 255 + b.vvK * (255 - a.vvK), 1)),
                vvK = (byte)(a.vvK + b.vvK * (255 - a.vvK) / 255)
            };
        }

        /// <summary>
        /// The context carries both images into its RfK callback, which DHI.YQV runs over this
        /// image's width and height.
        /// </summary>
        public void Combine(RgbaImage other)
        {
            var context = new CombineContext
            {
                Image = this,
                Other = other
            };
            DHI.YQV(new Action<NKz>(context.RfK), Width, Height);
        }

        /// <summary>
        /// The weight for b is one minus a's alpha fraction. For example, a red 200 at alpha 51
        /// gives c = 0.8, and with b red 100 the result is 200 + 0.8 × (100 - 200) = 120. The
        /// result always takes b's alpha.
        /// </summary>
        public S7H<byte> MixColors(S7H<byte> a, S7H<byte> b)
        {
            float c = 1f - a.vvK / 255f;
            return new S7H<byte>
            {
                xvc = (byte)(a.xvc + c * (b.xvc - a.xvc)),
                xv9 = (byte)(a.xv9 + c * (b.xv9 - a.xv9)),
                Qv4 = (byte)(a.Qv4 + c * (b.Qv4 - a.Qv4)),
                vvK = b.vvK
            };
        }

        /// <summary>
        /// Encodes by saving to a temporary file whose name includes the hash code and the
        /// lower-cased format, then reads the bytes back and deletes the file. Any exception makes
        /// the method return null instead of throwing.
        /// </summary>
        public byte[] ToBytes(string format = "png")
        {
            try
            {
                string path = Path.Combine(BelviVo.QvxApp.TempDir,
                    string.Concat((string)GqN.tDvw(16204), GetHashCode().ToString(), (string)GqN.tDvw(120), format.ToLower()));
                ImageFileExtensions.jsc(Pixels, path);
                byte[] data = File.ReadAllBytes(path);
                File.Delete(path);
                return data;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void Release(string name = "")
        {
        }

        /// <summary>
        /// Returns this same instance when the size already matches or either dimension is 0.
        /// Callers that edit the result then edit the original.
        /// </summary>
        public RgbaImage Resize(int width, int height, bool highQuality = true)
        {
            if (width == Width && height == Height)
            {
                return this;
            }

            if (width == 0 || height == 0)
            {
                return this;
            }

            return ResizeHighQuality(width, height);
        }

        /// <summary>
        /// Sizes are truncated. For example, 0.5 on a 101-pixel side gives 50. A factor small
        /// enough to truncate a side to 0 falls into Resize's zero case and returns this unscaled.
        /// </summary>
        public RgbaImage Scale(double factor, bool highQuality = true)
        {
            if (factor == 1.0)
            {
                return this;
            }

            return Resize((int)(Width * factor), (int)(Height * factor), true);
        }

        /// <summary>
        /// Behaves like Scale, but with a float factor.
        /// </summary>
        public RgbaImage ScaleBy(float factor)
        {
            if (factor == 1f)
            {
                return this;
            }

            return Resize((int)(Width * factor), (int)(Height * factor), true);
        }

        /// <summary>
        /// The result is allocated at the target size before any buffers are opened. Both buffers
        /// are disposed before the result is returned.
        /// </summary>
        private RgbaImage ResizeHighQuality(int width, int height)
        {
            var result = new RgbaImage(width, height);
            using (var source = A8u.k1J(Pixels))
            {
                bKA sourceView = FKR.RQ2(source);
                using (var target = A8u.k1J(result.Pixels))
                {
                    bKA targetView = FKR.RQ2(target);
                    Ot3.kWs(sourceView, targetView, XtD.HighQuality);
                }
            }

            return result;
        }

        /// <summary>
        /// The output keeps this image's width and height, whatever the angle.
        /// </summary>
        public RgbaImage Rotate(double angle)
        {
            var result = new RgbaImage(Width, Height);
            using (var source = A8u.k1J(Pixels))
            {
                bKA sourceView = FKR.RQ2(source);
                using (var target = A8u.k1J(result.Pixels))
                {
                    bKA targetView = FKR.RQ2(target);
                    Ot3.TWq(sourceView, targetView, angle);
                }
            }

            return result;
        }

        /// <summary>
        /// The two point arrays are passed through unchanged, and the output keeps this image's
        /// size.
        /// </summary>
        public RgbaImage Warp(mb0[] sourcePoints, mb0[] targetPoints)
        {
            var result = new RgbaImage(Width, Height);
            using (var source = A8u.k1J(Pixels))
            {
                bKA sourceView = FKR.RQ2(source);
                using (var target = A8u.k1J(result.Pixels))
                {
                    bKA targetView = FKR.RQ2(target);
                    Ot3.iWU(sourceView, targetView, sourcePoints, targetPoints);
                }
            }

            return result;
        }

        /// <summary>
        /// The result's size comes from the Tbt bounds, and the source buffer is opened through
        /// those bounds.
        /// </summary>
        public RgbaImage Crop(int x, int y, int width, int height)
        {
            var bounds = new Tbt(x, y, width, height);
            var result = new RgbaImage(bounds.Width, bounds.GMe());
            using (var source = A8u.j1k(Pixels, bounds))
            {
                using (var target = A8u.k1J(result.Pixels))
                {
                    KKx.r1x(source, target);
                }
            }

            return result;
        }

        public void Fill(Eto.Drawing.Color color)
        {
            // The Eto colour's channels are passed to the S7H constructor in B, G, R, A order.
            A8u.e15(Pixels, new S7H<byte>((byte)color.Bb, (byte)color.Gb, (byte)color.Rb, (byte)color.Ab));
        }

        /// <summary>
        /// True only when every channel of every pixel is zero. The loops honour the array's lower
        /// bounds, and an image with no pixels counts as empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                S7H<byte>[,] data = Pixels;
                int lastRow = data.GetUpperBound(0);
                int lastColumn = data.GetUpperBound(1);
                for (int row = data.GetLowerBound(0); row <= lastRow; row++)
                {
                    for (int column = data.GetLowerBound(1); column <= lastColumn; column++)
                    {
                        S7H<byte> pixel = data[row, column];
                        if (pixel.vvK != 0 || pixel.xvc != 0 || pixel.xv9 != 0 || pixel.Qv4 != 0)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        public void Fill(S7H<byte> color)
        {
            A8u.e15(Pixels, color);
        }

        /// <summary>
        /// Clamps alpha from above only. For example, with a maximum of 128, alpha 200 becomes 128
        /// and alpha 100 is left as is.
        /// </summary>
        public void LimitAlpha(byte maximum)
        {
            DHI.YQV(thread =>
            {
                if (Pixels[thread.DQY, thread.FQm].vvK != 0 && Pixels[thread.DQY, thread.FQm].vvK > maximum)
                {
                    Pixels[thread.DQY, thread.FQm].vvK = maximum;
                }
            }, Width, Height);
        }

        /// <summary>
        /// Only fully opaque pixels that N7s.Ovm matches against some listed colour lose their
        /// alpha. Their colour channels are kept, and an empty list changes nothing.
        /// </summary>
        public void MakeTransparent(List<S7H<byte>> colors)
        {
            DHI.YQV(thread =>
            {
                S7H<byte> pixel = Pixels[thread.DQY, thread.FQm];
                if (pixel.vvK == 255 && colors.Any(color => N7s.Ovm(pixel, color)))
                {
                    Pixels[thread.DQY, thread.FQm].vvK = 0;
                }
            }, Width, Height);
        }

        /// <summary>
        /// Pixels with any alpha have each channel OR'ed with the mask colour, which can only raise
        /// channel values. Transparent pixels take the fallback colour only when that colour's
        /// alpha is nonzero. A null fallback is converted from 0.
        /// </summary>
        public void ApplyColorMask(int mask, int? fallbackColor)
        {
            S7H<byte> maskColor = S7H<byte>.pvO(mask);
            S7H<byte> replacement = S7H<byte>.pvO(fallbackColor.HasValue ? fallbackColor.Value : 0);
            DHI.YQV(thread =>
            {
                S7H<byte> pixel = Pixels[thread.DQY, thread.FQm];
                if (pixel.vvK != 0)
                {
                    pixel.Qv4 = (byte)(pixel.Qv4 | maskColor.Qv4);
                    pixel.xv9 = (byte)(pixel.xv9 | maskColor.xv9);
                    pixel.xvc = (byte)(pixel.xvc | maskColor.xvc);
                    pixel.vvK = (byte)(pixel.vvK | maskColor.vvK);
                }
                else if (replacement.vvK != 0)
                {
                    pixel.Qv4 = replacement.Qv4;
                    pixel.xv9 = replacement.xv9;
                    pixel.xvc = replacement.xvc;
                    pixel.vvK = replacement.vvK;
                }

                Pixels[thread.DQY, thread.FQm] = pixel;
            }, Width, Height);
        }

        /// <summary>
        /// Needs a current OpenGL context. If the first texture name is 0, one more is requested
        /// and used as returned. Anisotropy is set to the maximum the driver reports, and the same
        /// filter serves magnification and minification. The texture is still bound to Texture2D
        /// when the method returns.
        /// </summary>
        public int CreateTexture(bool linearFiltering, bool option = false)
        {
            int texture = GL.GenTexture();
            if (texture == 0)
            {
                texture = GL.GenTexture();
            }

            GL.BindTexture(TextureTarget.Texture2D, texture);
            GL.GetFloat(GetPName.MaxTextureMaxAnisotropyExt, out float maxAnisotropy);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMaxAnisotropyExt, maxAnisotropy);

            int filter = linearFiltering ? (int)TextureMinFilter.Linear : (int)TextureMinFilter.Nearest;
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, filter);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, filter);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);

            using (var buffer = A8u.k1J(Pixels))
            {
                // Uploads mip level 0 at this image's size, with internal and pixel formats chosen
                // by HelperOGL for 32 bits per pixel.
                GL.TexImage2D(TextureTarget.Texture2D, 0, HelperOGL.I49(32),
                    Width, Height, 0, HelperOGL.c44(32),
                    PixelType.UnsignedByte, buffer.ImageData);
            }

            return texture;
        }

        /// <summary>
        /// OpenGL returns rows starting from the bottom, so the captured grid is flipped vertically
        /// before it is wrapped.
        /// </summary>
        public static RgbaImage FromFramebuffer(int width, int height)
        {
            var image = new RgbaImage(width, height);
            using (var buffer = A8u.k1J(image.Pixels))
            {
                GL.ReadPixels(0, 0, width, height, HelperOGL.c44(32), PixelType.UnsignedByte, buffer.ImageData);
            }

            return new RgbaImage(KKn.dQE(image.Pixels, SKD.Vertical));
        }

        /// <summary>
        /// Only an exact size match returns this. Unlike Resize, a zero dimension is passed on to
        /// the scalers.
        /// </summary>
        public RgbaImage Stretch(int width, int height, bool bilinear = true)
        {
            if (width == Width && height == Height)
            {
                return this;
            }

            if (bilinear)
            {
                return ResizeBilinear(width, height);
            }

            return new RgbaImage(htv.bGa(Pixels, new MbK(width, height), etY.NearestNeighbor));
        }

        private RgbaImage ResizeBilinear(int width, int height)
        {
            if (width == Width && height == Height)
            {
                return this;
            }

            var result = new RgbaImage(width, height);

            // The ratios use Width - 1 and Height - 1, so the reads at x + 1 and y + 1 stay in
            // range. For example, 10 -> 20 pixels gives ratio 0.45, and the last column reads x =
            // 8 and x + 1 = 9. A source only 1 pixel wide or high gives ratio 0, so the + 1 read
            // is clamped to the last row or column.
            float xRatio = (float)(Width - 1) / width;

            float yRatio = (float)(Height - 1) / height;

            for (int row = 0; row < height; ++row)
            {
                for (int column = 0; column < width; ++column)
                {
                    // The source position is split into a whole part and a fraction, which weight
                    // the four neighbours. For example, ratio 0.45 at column 3 gives 1.35, which
                    // means x = 1 and xFraction = 0.35. So the left samples weigh 0.65 and the
                    // right samples 0.35.
                    int x = (int)(xRatio * column);

                    int y = (int)(yRatio * row);

                    float xFraction = xRatio * column - x;

                    float yFraction = yRatio * row - y;

                    S7H<byte> topLeft = Pixels[y, x];

                    S7H<byte> topRight = Pixels[y, Math.Min(x + 1, Width - 1)];

                    S7H<byte> bottomLeft = Pixels[Math.Min(y + 1, Height - 1), x];

                    S7H<byte> bottomRight = Pixels[Math.Min(y + 1, Height - 1), Math.Min(x + 1, Width - 1)];

                    S7H<byte> pixel = default;

                    // The four weights sum to 1, so each channel stays within 0 to 255 before
                    // truncation to byte.
                    pixel.xvc = (byte)(topLeft.xvc * (1f - xFraction) * (1f - yFraction) +
                                       topRight.xvc * xFraction * (1f - yFraction) +
                                       bottomLeft.xvc * yFraction * (1f - xFraction) +
                                       bottomRight.xvc * (xFraction * yFraction));

                    pixel.xv9 = (byte)(topLeft.xv9 * (1f - xFraction) * (1f - yFraction) +
                                       topRight.xv9 * xFraction * (1f - yFraction) +
                                       bottomLeft.xv9 * yFraction * (1f - xFraction) +
                                       bottomRight.xv9 * (xFraction * yFraction));

                    pixel.Qv4 = (byte)(topLeft.Qv4 * (1f - xFraction) * (1f - yFraction) +
                                       topRight.Qv4 * xFraction * (1f - yFraction) +
                                       bottomLeft.Qv4 * yFraction * (1f - xFraction) +
                                       bottomRight.Qv4 * (xFraction * yFraction));

                    // Alpha is not interpolated. Each output pixel takes the top-left sample's
                    // alpha.
                    pixel.vvK = topLeft.vvK;

                    result.Pixels[row, column] = pixel;
                }
            }

            return result;
        }

        /// <summary>
        /// Fills a context with the same ratios as ResizeBilinear, and its A0X callback does the
        /// per-pixel work. The source is recorded before the size check, but a matching size still
        /// returns this.
        /// </summary>
        private RgbaImage ResizeBilinearParallel(int width, int height)
        {
            var context = new ResizeContext();

            context.Source = this;

            if (width == Width && height == Height)
            {
                return this;
            }

            context.Result = new RgbaImage(width, height);

            context.XRatio = (float)(Width - 1) / width;

            context.YRatio = (float)(Height - 1) / height;

            // The pass count is given as height, then width, unlike the width, height order in the
            // other DHI.YQV calls.
            DHI.YQV(new Action<NKz>(context.A0X), height, width);

            return context.Result;
        }

        private sealed partial class CombineContext
        {
            public RgbaImage Image;

            public RgbaImage Other;

            /// <summary>
            /// Casts the argument to RgbaImage, so any other type throws InvalidCastException.
            /// </summary>
            internal static object GetPixels(object image)
            {
                return ((RgbaImage)image).Pixels;
            }
        }

        private sealed partial class ResizeContext
        {
            /// <summary>
            /// The ratios and both images are set by ResizeBilinearParallel before the pass starts.
            /// </summary>
            public float XRatio;

            public float YRatio;

            public RgbaImage Source;

            public RgbaImage Result;

            internal static object GetPixels(object image)
            {
                return ((RgbaImage)image).Pixels;
            }
        }
    }
}
