/*
 * Holds one pixel array indexed [row, column] and provides drawing, compositing, resizing,
 * filtering, export and OpenGL transfer over it. Every member reaches the array through pNA and
 * replaces it through CNM, so a swap via CNM is seen by all later calls. The drawing entry points
 * XIz, RNn, bNo and cN3 all end in DrawPixels, which clips the source against this bitmap and
 * blends each pixel by its VQ9 channel using JN5. Scaling, sharpening-style and warp operations
 * wrap the arrays with VMv.MOE and pass them to LmS, returning a new instance, while several
 * resize paths return this same instance when nothing changes. Per-pixel edits run as delegates
 * through ParallelRunner.g6u, which hands each call a cell as t.h61 and t.u6F.
 */
using System;
using System.Linq;
using System.Collections.Generic;

#pragma warning disable 1591

namespace CALRIRO {
    public class BitmapHelp
    {
        /// <summary>
        /// The only state of the class; it is read and written solely through pNA and CNM.
        /// </summary>
        private wem<byte>[,] pixels;

        public wem<byte>[,] pNA()
        {
            return pixels;
        }

        /// <summary>
        /// Replaces the whole array reference; methods such as kIa and the constructors store a
        /// fresh result here instead of editing cells.
        /// </summary>
        public void CNM(wem<byte>[,] value)
        {
            pixels = value;
        }

        public int Width => VMv.Width(pNA());

        /// <summary>
        /// RNi serves as the height everywhere in this class: it is compared with bounds.Height,
        /// used as the row count and passed as the GL height.
        /// </summary>
        public int RNi()
        {
            return VMv.TO4(pNA());
        }

        /// <summary>
        /// number of byte per pixel 
        /// </summary>
        public int DN7()
        {
            return 4;
        }

        public BitmapHelp(wem<byte>[,] data)
        {
            WwX.uelS4z();

            CNM(data);
        }

        /// <summary>
        /// The result of l27.aPM is cast directly, so an object of any other type throws
        /// InvalidCastException here.
        /// </summary>
        public BitmapHelp(byte[] data)
        {
            WwX.uelS4z();

            CNM((wem<byte>[,])l27.aPM(data));
        }

        /// <summary>
        /// Flip runs before the channel swap; each step stores its result through CNM, so the
        /// second step works on the output of the first.
        /// </summary>
        public void kIa(bool upright, bool swapRedBlue)
        {
            // image is upside down
            if (!upright)
            {
                CNM(iC0.aOr(pNA(), BCu.R5t));
            }
            if (swapRedBlue)
            {
                CNM(ECx.XOb(pNA(), SwapRedBlue));
            }
        }

        /// <summary>
        /// Exchanges UQG and XQc and keeps XQp and VQ9 unchanged, for use as the per-pixel callback
        /// of ECx.XOb.
        /// </summary>
        private void SwapRedBlue(wem<byte> source, ref wem<byte> target)
        {
            target.XQc = source.UQG;
            target.XQp = source.XQp;
            target.UQG = source.XQc;
            target.VQ9 = source.VQ9;
        }


        /// <summary>
        /// The array is created as [height, width], so the first index is the row, matching how
        /// DrawPixels and the resize loops index it.
        /// </summary>
        public BitmapHelp(int width, int height)
        {
            WwX.uelS4z();

            CNM(new wem<byte>[height, width]);
        }

        public BitmapHelp(int width, int height, wem<byte> fill)
            : this(width, height)
        {
            WwX.uelS4z();

            VNR(fill);
        }

        public BitmapHelp bIk()
        {
            return new BitmapHelp(VMv.yOP(pNA()));
        }

        /// <summary>
        /// Draws the image over the full canvas, from 0,0 to Width by RNi, so cN3 rescales it first
        /// whenever its size differs.
        /// </summary>
        public void XIz(BitmapHelp image)
        {
            cN3(image, new Eto.Drawing.RectangleF(0f, 0f, Width, RNi()));
        }

        public void RNn(BitmapHelp image, IntPoint position, bool centered = false)
        {
            bNo(image, position.X, position.Y, centered);
        }

        /// <summary>
        /// When centered, half the image size is subtracted with integer division, e.g. a 5-wide
        /// image at x 10 starts at column 8.
        /// </summary>
        public void bNo(BitmapHelp image, int x, int y, bool centered = false)
        {
            if (centered)
            {
                x -= image.Width / 2;
                y -= image.RNi() / 2;
            }
            DrawPixels(image.pNA(), x, y);
        }

        /// <summary>
        /// Bounds are truncated to int; a differing size is first resized with PNs, which returns
        /// the image unscaled if a truncated side is 0.
        /// </summary>
        public void cN3(BitmapHelp image, Eto.Drawing.RectangleF bounds)
        {
            if (image.Width != bounds.Width || image.RNi() != bounds.Height)
            {
                wem<byte>[,] source = image.PNs((int)bounds.Width, (int)bounds.Height).pNA();
                DrawPixels(source, (int)bounds.Left, (int)bounds.Top);
            }
            else
            {
                wem<byte>[,] source = image.pNA();
                DrawPixels(source, (int)bounds.Left, (int)bounds.Top);
            }
        }

        /// <summary>
        /// Copies source into this bitmap at x, y with clipping. Positions are kept as flat indexes
        /// (row * width + column) and split back into row and column on each row.
        /// </summary>
        private void DrawPixels(wem<byte>[,] source, int x, int y)
        {
            int targetIndex = 0;
            int targetHeight = RNi();
            int targetWidth = Width;
            int sourceIndex = 0;
            int sourceHeight = VMv.TO4(source);
            int sourceWidth = VMv.Width(source);
            int columns = sourceWidth;
            int rows = sourceHeight;
            // A negative y skips the first rows of the source. Example: source 4x4 at y -1 starts
            // at flat index 4 with 3 rows.
            if (y < 0)
            {
                sourceIndex += Math.Abs(y) * sourceWidth;
                rows -= Math.Abs(y);
            }
            else if (y > 0)
            {
                targetIndex += y * targetWidth;
                // Rows that would run past the bottom of the target are cut off. Example: target
                // height 10, y 8, source 4 rows leaves 2.
                if (y + rows > targetHeight)
                {
                    rows = targetHeight - y;
                }
            }
            // A negative x skips leading source columns. A positive x is cut at the right edge,
            // e.g. target width 10, x 8, source width 4 gives 2 columns.
            if (x < 0)
            {
                int skipped = Math.Abs(x);
                sourceIndex += skipped;
                columns -= skipped;
            }
            else if (x > 0)
            {
                targetIndex += x;
                if (x + sourceWidth > targetWidth)
                {
                    columns = targetWidth - x;
                }
            }
            // These early returns also cover an x or y at or beyond the target edge, where the
            // clipped count is zero or negative, and a zero-width source, before any division by
            // width.
            if (columns < 1)
            {
                return;
            }
            if (rows < 1)
            {
                return;
            }
            if (rows > RNi())
            {
                rows = RNi();
            }
            if (columns > Width)
            {
                columns = Width;
            }
            // Worked trace: target 10x10, source 4x4 at 8, -1 gives the first pass target row 0,
            // column 8, source row 1, column 0.
            for (int row = 0; row < rows; row++)
            {
                int targetRow = targetIndex / targetWidth;
                int targetColumn = targetIndex % targetWidth;
                int sourceRow = sourceIndex / sourceWidth;
                int sourceColumn = sourceIndex % sourceWidth;
                for (int column = 0; column < columns; column++)
                {
                    wem<byte> pixel = source[sourceRow, sourceColumn + column];
                    // Fully opaque pixels overwrite the target, zero-VQ9 pixels leave it
                    // untouched, and partial ones blend with the current target pixel as bottom.
                    if (pixel.VQ9 == 255)
                    {
                        pNA()[targetRow, targetColumn + column] = pixel;
                    }
                    else if (pixel.VQ9 > 0)
                    {
                        pNA()[targetRow, targetColumn + column] = JN5(pixel, pNA()[targetRow, targetColumn + column]);
                    }
                }
                // Both flat indexes advance by one full row of their own width, so the column
                // offset found above is kept on every row.
                sourceIndex += sourceWidth;
                targetIndex += targetWidth;
            }
        }

        /// <summary>
        /// Composites top over bottom in integer math. The alpha-weighted colours are divided back
        /// by the combined coverage, so the result stays straight colour and never exceeds 255.
        /// Example: top 200 at VQ9 128 over bottom 100 at VQ9 255 gives (200*128*255 +
        /// 100*255*127) / 65025 = 150, with VQ9 128 + 127 = 255.
        /// </summary>
        public static wem<byte> JN5(wem<byte> top, wem<byte> bottom)
        {
            wem<byte> result = default(wem<byte>);
            // Max(…, 1) keeps the divisor from being zero when both VQ9 values are 0; each colour
            // channel then comes out 0.
            result.UQG = (byte)((top.UQG * top.VQ9 * 255 + bottom.UQG * bottom.VQ9 * (255 - top.VQ9)) / System.Math.Max(top.VQ9 * 255 + bottom.VQ9 * (255 - top.VQ9), 1));
            result.XQp = (byte)((top.XQp * top.VQ9 * 255 + bottom.XQp * bottom.VQ9 * (255 - top.VQ9)) / System.Math.Max(top.VQ9 * 255 + bottom.VQ9 * (255 - top.VQ9), 1));
            result.XQc = (byte)((top.XQc * top.VQ9 * 255 + bottom.XQc * bottom.VQ9 * (255 - top.VQ9)) / System.Math.Max(top.VQ9 * 255 + bottom.VQ9 * (255 - top.VQ9), 1));
            // Integer division truncates; with top VQ9 255 the bottom term vanishes and the result
            // equals the top VQ9.
            result.VQ9 = (byte)(top.VQ9 + bottom.VQ9 * (255 - top.VQ9) / 255);
            return result;
        }

        /// <summary>
        /// Blends this bitmap as top over image as bottom, in place. Image is indexed with this
        /// bitmap's cells, so it must be at least as large.
        /// </summary>
        public void pNX(BitmapHelp image)
        {
            ParallelRunner.g6u(delegate (CCt t)
            {
                wem<byte> top = pNA()[t.h61, t.u6F];
                wem<byte> bottom = image.pNA()[t.h61, t.u6F];
                // Factor is the bottom's share. Example: top VQ9 51 gives 0.8, so top 200 over
                // bottom 100 becomes 200 + 0.8 * -100 = 120, keeping the bottom's VQ9.
                float factor = 1f - (float)top.VQ9 / 255f;
                pNA()[t.h61, t.u6F] = new wem<byte>
                {
                    UQG = (byte)(top.UQG + factor * (float)(bottom.UQG - top.UQG)),
                    XQp = (byte)(top.XQp + factor * (float)(bottom.XQp - top.XQp)),
                    XQc = (byte)(top.XQc + factor * (float)(bottom.XQc - top.XQc)),
                    VQ9 = bottom.VQ9
                };
            }, VMv.Width(pNA()), VMv.TO4(pNA()));
        }

        /// <summary>
        /// Same per-pixel formula as pNX but returns the blend and reads no instance state.
        /// </summary>
        public wem<byte> WND(wem<byte> top, wem<byte> bottom)
        {
            float factor = 1f - (float)top.VQ9 / 255f;
            return new wem<byte>
            {
                UQG = (byte)((float)top.UQG + factor * (float)(bottom.UQG - top.UQG)),
                XQp = (byte)((float)top.XQp + factor * (float)(bottom.XQp - top.XQp)),
                XQc = (byte)((float)top.XQc + factor * (float)(bottom.XQc - top.XQc)),
                VQ9 = bottom.VQ9
            };
        }

        /// <summary>
        /// Encodes through l27.jjq into a temporary file named from TempDir, swa.Ko63 strings,
        /// GetHashCode and the lowercased format, then reads it back and deletes it.
        /// </summary>
        public byte[] FNl(string format = "png")
        {
            try
            {
                string path = System.IO.Path.Combine((string)BelviVo.QvxApp.TempDir, (string)swa.Ko63(38318) + GetHashCode() + (string)swa.Ko63(510) + format.ToLower());
                l27.jjq(pNA(), path);
                byte[] data = System.IO.File.ReadAllBytes(path);
                System.IO.File.Delete(path);
                return data;
            }
            catch (System.Exception)
            {
                // Any failure while writing, reading or deleting makes the method return null
                // instead of throwing.
                return null;
            }
        }

        public void GNY(string path = "")
        {
        }

        /// <summary>
        /// Returns this very instance, not a copy, when the size is unchanged or either side is 0,
        /// so a caller that edits the result edits this bitmap.
        /// </summary>
        public BitmapHelp PNs(int width, int height, bool smooth = true)
        {
            if (width == Width && height == RNi())
            {
                return this;
            }
            if (width == 0 || height == 0)
            {
                return this;
            }
            return Resample(width, height);
        }

        public BitmapHelp oNI(double factor, bool smooth = true)
        {
            if (factor == 1.0)
            {
                return this;
            }
            // Sizes are truncated, e.g. a 101-wide bitmap at factor 0.5 asks for 50; a factor that
            // truncates a side to 0 yields this instance through PNs.
            return PNs((int)((double)Width * factor), (int)((double)RNi() * factor));
        }

        public BitmapHelp tNN(float factor)
        {
            if (factor == 1f)
            {
                return this;
            }
            return PNs((int)((float)Width * factor), (int)((float)RNi() * factor));
        }

        /// <summary>
        /// Both arrays are wrapped by VMv.MOE in disposable A2j objects, viewed as IplImage and
        /// passed to LmS.GIt with dmu.HighQuality; the wrappers are disposed before the result
        /// returns.
        /// </summary>
        private BitmapHelp Resample(int width, int height)
        {
            BitmapHelp result = new BitmapHelp(width, height);
            using (A2j<wem<byte>> source = VMv.MOE(pNA()))
            {
                IplImage sourceView = IplImageExtensions.G6W(source);
                using (A2j<wem<byte>> target = VMv.MOE(result.pNA()))
                {
                    LmS.GIt(sourceView, IplImageExtensions.G6W(target), dmu.HighQuality);
                }
            }
            return result;
        }

        /// <summary>
        /// Same wrapping pattern as Resample at the current size, handing amount to LmS.sId.
        /// </summary>
        public BitmapHelp XNQ(double amount)
        {
            BitmapHelp result = new BitmapHelp(Width, RNi());
            using (A2j<wem<byte>> source = VMv.MOE(pNA()))
            {
                IplImage sourceView = IplImageExtensions.G6W(source);
                using (A2j<wem<byte>> target = VMv.MOE(result.pNA()))
                {
                    LmS.sId(sourceView, IplImageExtensions.G6W(target), amount);
                }
            }
            return result;
        }

        /// <summary>
        /// Same wrapping pattern, passing the from and to point arrays to LmS.DIi.
        /// </summary>
        public BitmapHelp WNE(FloatPoint[] from, FloatPoint[] to)
        {
            BitmapHelp result = new BitmapHelp(Width, RNi());
            using (A2j<wem<byte>> source = VMv.MOE(pNA()))
            {
                IplImage sourceView = IplImageExtensions.G6W(source);
                using (A2j<wem<byte>> target = VMv.MOE(result.pNA()))
                {
                    LmS.DIi(sourceView, IplImageExtensions.G6W(target), from, to);
                }
            }
            return result;
        }

        public BitmapHelp zNO(int x, int y, int width, int height)
        {
            IntRect region = new IntRect(x, y, width, height);
            // The result takes its size from region.Width and region.v8w(), and the region view
            // from VMv.UOO is the source handed with it to Memory.yOT.
            BitmapHelp result = new BitmapHelp(region.Width, region.v8w());
            using (A2j<wem<byte>> source = VMv.UOO(pNA(), region))
            {
                using (A2j<wem<byte>> target = VMv.MOE(result.pNA()))
                {
                    Memory.yOT(source, target);
                }
            }
            return result;
        }

        /// <summary>
        /// The colour components are passed to the wem constructor in the order Bb, Gb, Rb, Ab,
        /// each truncated to byte.
        /// </summary>
        public void WN6(Eto.Drawing.Color color)
        {
            // fill the entire bitmap
            VMv.tOh(pNA(), new wem<byte>((byte)color.Bb, (byte)color.Gb, (byte)color.Rb, (byte)color.Ab));
        }

        /// <summary>
        /// Returns true only when all four channels of every pixel are zero; an array with no cells
        /// also returns true.
        /// </summary>
        public bool sNj()
        {
            wem<byte>[,] data = pNA();
            for (int row = data.GetLowerBound(0); row <= data.GetUpperBound(0); row++)
            {
                for (int column = data.GetLowerBound(1); column <= data.GetUpperBound(1); column++)
                {
                    var pixel = data[row, column];
                    if (pixel.VQ9 != 0 || pixel.UQG != 0 || pixel.XQp != 0 || pixel.XQc != 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public void VNR(wem<byte> fill)
        {
            // fill the entire bitmap
            VMv.tOh(pNA(), fill);
        }

        /// <summary>
        /// Only lowers VQ9; e.g. with alpha 128 a pixel at 200 becomes 128 and one at 50 stays 50,
        /// and colour channels are not touched.
        /// </summary>
        public void iNP(byte alpha)
        {
            // limit the "alpha" value
            ParallelRunner.g6u(delegate (CCt t)
            {
                if (pNA()[t.h61, t.u6F].VQ9 > alpha)
                {
                    pNA()[t.h61, t.u6F].VQ9 = alpha;
                }
            }, VMv.Width(pNA()), VMv.TO4(pNA()));
        }

        /// <summary>
        /// Only pixels with VQ9 255 that match a listed colour by RgbaExtensions.VQF get VQ9 0, and their
        /// colour channels are kept. An empty list changes nothing.
        /// </summary>
        public void NNf(List<wem<byte>> colors)
        {
            ParallelRunner.g6u(delegate (CCt t)
            {
                wem<byte> pixel = pNA()[t.h61, t.u6F];
                if (pixel.VQ9 == 255 && colors.Any(c => RgbaExtensions.VQF(pixel, c)))
                {
                    pNA()[t.h61, t.u6F].VQ9 = 0;
                }
            }, VMv.Width(pNA()), VMv.TO4(pNA()));
        }

        /// <summary>
        /// Pixels with non-zero VQ9 have each channel bitwise-ORed with the overlay, so bits can
        /// only be set, e.g. 0x10 | 0x01 = 0x11.
        /// </summary>
        public void ENJ(int color, int? background)
        {
            wem<byte> overlay = wem<byte>.fQI(color);
            // A null background is converted through wem<byte>.fQI(0).
            wem<byte> fill = wem<byte>.fQI(background ?? 0);
            ParallelRunner.g6u(delegate (CCt t)
            {
                wem<byte> pixel = pNA()[t.h61, t.u6F];
                if (pixel.VQ9 != 0)
                {
                    pixel.XQc = (byte)(pixel.XQc | overlay.XQc);
                    pixel.XQp = (byte)(pixel.XQp | overlay.XQp);
                    pixel.UQG = (byte)(pixel.UQG | overlay.UQG);
                    pixel.VQ9 = (byte)(pixel.VQ9 | overlay.VQ9);
                }
                else if (fill.VQ9 != 0)
                {
                    // Reached only for pixels whose VQ9 is 0, and only when the fill's VQ9 is
                    // non-zero; otherwise the pixel is written back unchanged.
                    pixel.XQc = fill.XQc;
                    pixel.XQp = fill.XQp;
                    pixel.UQG = fill.UQG;
                    pixel.VQ9 = fill.VQ9;
                }
                pNA()[t.h61, t.u6F] = pixel;
            }, VMv.Width(pNA()), VMv.TO4(pNA()));
        }

        /// <summary>
        /// Creates and binds a 2D texture, sets anisotropy to the maximum the GL reports, picks the
        /// filter from smooth and uploads the pixels as Width by RNi unsigned bytes. The texture
        /// remains bound and nothing here deletes it, so the returned id is the caller's to free.
        /// </summary>
        public int GN8(bool smooth, bool option = false)
        {
            int texture = OpenTK.Graphics.OpenGL.GL.GenTexture();
            // If the first GenTexture call returns 0, one more call is made and its result is used
            // either way.
            if (texture == 0)
            {
                texture = OpenTK.Graphics.OpenGL.GL.GenTexture();
            }
            OpenTK.Graphics.OpenGL.GL.BindTexture(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, texture);
            OpenTK.Graphics.OpenGL.GL.GetFloat(OpenTK.Graphics.OpenGL.GetPName.MaxTextureMaxAnisotropyExt, out float value);
            OpenTK.Graphics.OpenGL.GL.TexParameter(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, OpenTK.Graphics.OpenGL.TextureParameterName.TextureMaxAnisotropyExt, value);
            int filter;
            if (smooth)
            {
                filter = 9729;
            }
            else
            {
                filter = 9728;
            }
            OpenTK.Graphics.OpenGL.GL.TexParameter(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, OpenTK.Graphics.OpenGL.TextureParameterName.TextureMagFilter, filter);
            OpenTK.Graphics.OpenGL.GL.TexParameter(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, OpenTK.Graphics.OpenGL.TextureParameterName.TextureMinFilter, filter);
            OpenTK.Graphics.OpenGL.GL.TexParameter(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, OpenTK.Graphics.OpenGL.TextureParameterName.TextureWrapS, 33071);
            OpenTK.Graphics.OpenGL.GL.TexParameter(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, OpenTK.Graphics.OpenGL.TextureParameterName.TextureWrapT, 33071);
            using (A2j<wem<byte>> source = VMv.MOE(pNA()))
            {
                OpenTK.Graphics.OpenGL.GL.TexImage2D(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, 0, SylaNor.Maps.OTK.HelperOGL.Jw9(32), Width, RNi(), 0, SylaNor.Maps.OTK.HelperOGL.xwG(32), OpenTK.Graphics.OpenGL.PixelType.UnsignedByte, source.ImageData);
            }
            return texture;
        }

        /// <summary>
        /// Reads a width by height block from the current GL read buffer starting at 0,0. GL
        /// returns rows bottom-first, so the result goes through the same iC0.aOr call kIa uses for
        /// images that are not upright.
        /// </summary>
        public static BitmapHelp NNS(int width, int height)
        {
            BitmapHelp result = new BitmapHelp(width, height);
            using (A2j<wem<byte>> target = VMv.MOE(result.pNA()))
            {
                OpenTK.Graphics.OpenGL.GL.ReadPixels(0, 0, width, height, SylaNor.Maps.OTK.HelperOGL.xwG(32), OpenTK.Graphics.OpenGL.PixelType.UnsignedByte, target.ImageData);
            }
            return new BitmapHelp(iC0.aOr(result.pNA(), BCu.R5t));
        }

        /// <summary>
        /// Same size returns this instance. Otherwise smooth picks the local bilinear loop and
        /// non-smooth picks VmG.Ass with FJQ(width, height). Unlike PNs, there is no zero-size
        /// check.
        /// </summary>
        public BitmapHelp bNL(int width, int height, bool smooth = true)
        {
            if (width == Width && height == RNi())
            {
                return this;
            }
            if (!smooth)
            {
                return new BitmapHelp(VmG.Ass(pNA(), new FJQ(width, height), default(mmP)));
            }
            return ResizeBilinear(width, height);
        }

        private BitmapHelp ResizeBilinear(int width, int height)
        {
            if (width == Width && height == RNi())
            {
                return this;
            }
            BitmapHelp result = new BitmapHelp(width, height);
            // The scale spans the source from the first to the last pixel, so column + 1 stays
            // within the width. Example: width 5 to 8 gives 0.5, and target column 3 maps to 1.5.
            float xScale = (float)(Width - 1) / (float)width;
            float yScale = (float)(RNi() - 1) / (float)height;
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    int column = (int)(xScale * (float)j);
                    int row = (int)(yScale * (float)i);
                    // The fractions weight the four neighbours; at 1.5 the output is the average
                    // of columns 1 and 2, truncated to byte.
                    float xFraction = xScale * (float)j - (float)column;
                    float yFraction = yScale * (float)i - (float)row;
                    wem<byte> topLeft = pNA()[row, column];
                    wem<byte> topRight = pNA()[row, column + 1];
                    wem<byte> bottomLeft = pNA()[row + 1, column];
                    wem<byte> bottomRight = pNA()[row + 1, column + 1];
                    wem<byte> pixel = default(wem<byte>);
                    pixel.UQG = (byte)((float)(int)topLeft.UQG * (1f - xFraction) * (1f - yFraction) + (float)(int)topRight.UQG * xFraction * (1f - yFraction) + (float)(int)bottomLeft.UQG * yFraction * (1f - xFraction) + (float)(int)bottomRight.UQG * (xFraction * yFraction));
                    pixel.XQp = (byte)((float)(int)topLeft.XQp * (1f - xFraction) * (1f - yFraction) + (float)(int)topRight.XQp * xFraction * (1f - yFraction) + (float)(int)bottomLeft.XQp * yFraction * (1f - xFraction) + (float)(int)bottomRight.XQp * (xFraction * yFraction));
                    pixel.XQc = (byte)((float)(int)topLeft.XQc * (1f - xFraction) * (1f - yFraction) + (float)(int)topRight.XQc * xFraction * (1f - yFraction) + (float)(int)bottomLeft.XQc * yFraction * (1f - xFraction) + (float)(int)bottomRight.XQc * (xFraction * yFraction));
                    // VQ9 is copied from the top-left neighbour instead of being interpolated.
                    pixel.VQ9 = topLeft.VQ9;
                    result.pNA()[i, j] = pixel;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the same scale as ResizeBilinear but truncates to the top-left source pixel,
        /// filling cells in parallel.
        /// </summary>
        private BitmapHelp ResizeNearest(int width, int height)
        {
            if (width == Width && height == RNi())
            {
                return this;
            }
            BitmapHelp result = new BitmapHelp(width, height);
            float xScale = (float)(Width - 1) / (float)width;
            float yScale = (float)(RNi() - 1) / (float)height;
            ParallelRunner.g6u(delegate (CCt t)
            {
                result.pNA()[t.h61, t.u6F] = pNA()[(int)(yScale * (float)t.h61), (int)(xScale * (float)t.u6F)];
            }, height, width);
            return result;
        }

    }
}
