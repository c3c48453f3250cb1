/*
 * Holds a bitmap as a two-dimensional Hvt<byte> array, indexed [row, column], and supplies
 * compositing, resizing, rotating, warping, cropping, recolouring, file encoding and OpenGL
 * texture upload and readback over it. Every member reaches the pixels through ICg and ICY, so
 * replacing the array with ICY changes what all later calls see. Drawing goes from the public draw
 * methods through copyToFast, which clips the source to this image and then copies or blends each
 * pixel with QCm. The per-pixel edits hand one lambda per cell to ParallelRunner.ForEachCell, and
 * the resampling and geometric methods pass the pixel memory to external routines inside
 * try/finally blocks that dispose of it.
 */
namespace SOLNOZO
{
    using Eto.Drawing;
    using OpenTK.Graphics.OpenGL;
    using BelviVo;
    using SylaNor.Maps.OTK;
    using QvxNetShared;
    using QvxNetShared.Extentions;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;

    public partial class PixelImage
    {
        /// <summary>
        /// The only pixel storage. Width and qC0 are read from it on every call, so they follow any
        /// array set later through ICY.
        /// </summary>
        private Hvt<byte>[,] pixels;

        public Hvt<byte>[,] ICg() { return pixels; }
        public void ICY(Hvt<byte>[,] value)
        {
            pixels = value;
        }

        public int Width
        {
            get
            {
                return ICg().Width();
            }
        }

        public int qC0()
        {
            return ICg().Height();
        }

        public int XCL()
        {
            return 4;
        }

        /// <summary>
        /// Stores the given array as it is, with no copy, so later changes made through either this
        /// image or the caller's reference show in both.
        /// </summary>
        public PixelImage(Hvt<byte>[,] clone)
        {
            ICY(clone);
        }

        public PixelImage(byte[] data)
        {
            ICY((Hvt<byte>[,])data.dVg());
        }

        /// <summary>
        /// Wraps pinned memory with a row stride of the size of one Hvt&lt;byte&gt; times width,
        /// and passes a lambda that frees the GCHandle given as its state. The pin is therefore
        /// released by that callback and not by this constructor. Flipping and swapping run only
        /// after the array is built.
        /// </summary>
        public PixelImage(System.Runtime.InteropServices.GCHandle handle, int[] img, int width, int height, bool vbFlip, bool vbSwapRedBlue)
        {
            var image = new KGt<Hvt<byte>>(handle.AddrOfPinnedObject(), width, height, xvq.rly<Hvt<byte>>().Vl9() * width, handle,
                state => ((System.Runtime.InteropServices.GCHandle)state).Free());
            ICY((Hvt<byte>[,])ArrayConversions.vpr(image));
            JC1(vbFlip, vbSwapRedBlue);
        }

        /// <summary>
        /// Each step replaces the whole array. The vertical flip runs before the channel swap, and
        /// when both flags are false the array is left untouched.
        /// </summary>
        public void JC1(bool vbFlip, bool vbSwapRedBlue)
        {
            if (vbFlip)
            {
                ICY(HGq.V3z(ICg(), XGS.Up));
            }

            if (vbSwapRedBlue)
            {
                ICY(uG6.O3i(ICg(), new XGO<Hvt<byte>, Hvt<byte>>(SwapRedBlue)));
            }
        }

        /// <summary>
        /// Exchanges fm9 and UmZ and copies nmB and QmD unchanged. For example, (UmZ 10, nmB 20,
        /// fm9 30, QmD 255) becomes (UmZ 30, nmB 20, fm9 10, QmD 255).
        /// </summary>
        private void SwapRedBlue(Hvt<byte> v, ref Hvt<byte> o)
        {
            o.fm9 = v.UmZ;
            o.nmB = v.nmB;
            o.UmZ = v.fm9;
            o.QmD = v.QmD;
        }

        /// <summary>
        /// The array is allocated as [height, width], which matches the [row, column] indexing used
        /// by every pixel loop in this class.
        /// </summary>
        public PixelImage(int width, int height)
        {
            ICY(new Hvt<byte>[height, width]);
        }

        public PixelImage(int width, int height, Hvt<byte> color) : this(width, height)
        {
            NC5(color);
        }

        public PixelImage xCU()
        {
            return new PixelImage(ICg().M3K());
        }

        /// <summary>
        /// Stretches source over the whole of this image, because the target rectangle always
        /// equals this image's own size.
        /// </summary>
        public void qC7(PixelImage source)
        {
            RCC(source, new RectangleF(0f, 0f, Width, qC0()));
        }

        public void RCq(PixelImage source, IntPoint drawingLocation, bool center = false)
        {
            wCH(source, drawingLocation.X, drawingLocation.Y, center);
        }

        public void wCH(PixelImage source, int myLocationX, int myLocationY, bool center = false)
        {
            // Integer division moves the top-left corner by half the source size. A 5x3 source
            // centred at (10, 10) is drawn from (8, 9).
            if (center)
            {
                myLocationX -= source.Width / 2;
                myLocationY -= source.qC0() / 2;
            }

            copyToFast(source.ICg(), myLocationX, myLocationY);
        }

        public void RCC(PixelImage source, RectangleF dstRect)
        {
            Hvt<byte>[,] input;
            // The source is resampled when either dimension differs from the rectangle. The float
            // sizes are truncated, so a width of 12.9 becomes 12.
            if (source.Width != dstRect.Width) { input = source.vCV((int)dstRect.Width, (int)dstRect.Height).ICg(); }
            else if (source.qC0() != dstRect.Height) { input = source.vCV((int)dstRect.Width, (int)dstRect.Height).ICg(); }
            else { input = source.ICg(); }
            // The rectangle's Left and Top are truncated to ints and used only as the offset.
            // Clipping happens in copyToFast.
            copyToFast(input, (int)dstRect.Left, (int)dstRect.Top);
        }

        /// <summary>
        /// Clips source against this image when drawn at offset (Dx, Dy), then writes each
        /// overlapping pixel. Pixels with QmD 0 leave the target unchanged, QmD 255 overwrites it,
        /// and values in between are blended with QCm.
        /// </summary>
        private void copyToFast(Hvt<byte>[,] source, int Dx, int Dy)
        {
            var dstHeight = qC0();
            var dstWidth = Width;

            var srcHeight = source.Height();
            var srcWidth = source.Width();

            // Both positions are linear row-major offsets (row * width + column) into their own
            // arrays. They are split back into row and column at the start of every row.
            var positionInDst = 0;
            var positionInSrc = 0;

            var endX = srcWidth;
            var endY = srcHeight;

            // A negative offset skips source rows instead of moving the target. With Dy = -1 and a
            // 4-wide source, reading starts at offset 4, so the top source row is dropped and one
            // fewer row is copied.
            if (Dy < 0)
            {
                positionInSrc += Math.Abs(Dy) * srcWidth;
                endY -= Math.Abs(Dy);
            }
            else if (Dy > 0)
            {
                // Rows that would run past the bottom of the target are cut off. With a target
                // height of 10, Dy = 8 and 4 source rows, only 2 rows are copied.
                positionInDst += Dy * dstWidth;
                if (Dy + endY > dstHeight)
                {
                    endY = dstHeight - Dy;
                }
            }

            // Negative Dx skips leading source columns. Dx = -1 on a 4-wide source starts at
            // column 1 and copies 3 columns per row.
            if (Dx < 0)
            {
                positionInSrc += Math.Abs(Dx);
                endX -= Math.Abs(Dx);
            }
            else if (Dx > 0)
            {
                // Columns past the right edge are cut off. A 4-wide source at Dx = 8 in a 10-wide
                // target copies 2 columns.
                positionInDst += Dx;
                if (Dx + srcWidth > dstWidth)
                {
                    endX = dstWidth - Dx;
                }
            }

            // Nothing is drawn when the clipped region is empty, for example when the source lies
            // wholly outside the target.
            if (endX < 1 || endY < 1)
            {
                return;
            }

            // These clamps cover negative offsets, where the overflow checks above did not run, so
            // a source larger than the target still stays inside its bounds.
            if (endY > dstHeight)
            {
                endY = dstHeight;
            }
            if (endX > dstWidth)
            {
                endX = dstWidth;
            }

            for (int cntDstY = 0; cntDstY < endY; cntDstY++)
            {
                // Rows and columns are recovered from the running offsets. Columns then advance by
                // cntDstX inside the row, so each row starts at the same column as the first.
                int YIntDst = positionInDst / dstWidth;
                int XIntDst = positionInDst % dstWidth;
                int YIntSrc = positionInSrc / srcWidth;
                int XIntSrc = positionInSrc % srcWidth;

                for (int cntDstX = 0; cntDstX < endX; cntDstX++)
                {
                    Hvt<byte> src = source[YIntSrc, XIntSrc + cntDstX];
                    // QmD is the weight in the blend: 255 copies, values from 1 to 254 blend, and
                    // 0 is skipped.
                    if (src.QmD == 255)
                    {
                        ICg()[YIntDst, XIntDst + cntDstX] = src;
                    }
                    else if (src.QmD > 0)
                    {
                        ICg()[YIntDst, XIntDst + cntDstX] = QCm(src, ICg()[YIntDst, XIntDst + cntDstX]);
                    }
                }

                // Each step moves both offsets down exactly one row in their own arrays, keeping
                // the same column.
                positionInSrc += srcWidth;
                positionInDst += dstWidth;
            }
        }

        /// <summary>
        /// Source-over blend with straight alpha, using integer math that truncates. The
        /// destination colour is weighted by its own alpha times the inverse source alpha. Example:
        /// a source of alpha 128 and value 200 over an opaque destination of value 100 gives
        /// (200*128*255 + 100*255*127) / 65025 = 150, and alpha 128 + 255*127/255 = 255; the sum is
        /// divided by the combined coverage. The intermediate products stay within int range.
        /// </summary>
        public static Hvt<byte> QCm(Hvt<byte> source, Hvt<byte> pixelMy)
        {
            // Max(..., 1) keeps the division defined when both QmD values are 0. In that case the
            // numerators are also 0, so the colour channels come out as 0.
            return new Hvt<byte>
            {
                UmZ = (byte)((source.UmZ * source.QmD * 255 + pixelMy.UmZ * pixelMy.QmD * (255 - source.QmD)) / System.Math.Max(source.QmD * 255 + pixelMy.QmD * (255 - source.QmD), 1)),
                nmB = (byte)((source.nmB * source.QmD * 255 + pixelMy.nmB * pixelMy.QmD * (255 - source.QmD)) / System.Math.Max(source.QmD * 255 + pixelMy.QmD * (255 - source.QmD), 1)),
                fm9 = (byte)((source.fm9 * source.QmD * 255 + pixelMy.fm9 * pixelMy.QmD * (255 - source.QmD)) / System.Math.Max(source.QmD * 255 + pixelMy.QmD * (255 - source.QmD), 1)),
                QmD = (byte)(source.QmD + (pixelMy.QmD * (255 - source.QmD) / 255))
            };
        }

        /// <summary>
        /// Blends every pixel of source over the pixel at the same row and column of this image, in
        /// parallel. The loop covers this image's size, so source must be at least as large in both
        /// dimensions.
        /// </summary>
        public void KCp(PixelImage source)
        {
            ParallelRunner.ForEachCell((thread) =>
            {
                #region opt1
                ICg()[thread.Row, thread.Column] = QCm(source.ICg()[thread.Row, thread.Column], ICg()[thread.Row, thread.Column]);
                #endregion
            }, Width, qC0());
        }

        public Hvt<byte> NC3(Hvt<byte> source, Hvt<byte> pixelMy)
        {
            // Linear interpolation: num is 0 for QmD 255, giving the source colour, and 1 for QmD
            // 0, giving the pixelMy colour. With QmD 51, num is 0.8, and a source of 100 over 200
            // gives 180. The result keeps pixelMy's QmD.
            float num = 1 - source.QmD / 255f;
            return new Hvt<byte>
            {
                UmZ = (byte)(source.UmZ + num * (pixelMy.UmZ - source.UmZ)),
                nmB = (byte)(source.nmB + num * (pixelMy.nmB - source.nmB)),
                fm9 = (byte)(source.fm9 + num * (pixelMy.fm9 - source.fm9)),
                QmD = pixelMy.QmD
            };
        }

        /// <summary>
        /// Encodes by writing a temporary file through rMZ.jcy and reading its bytes back. The file
        /// name uses GetHashCode and the lowercased format. Any exception makes the method return
        /// null instead of throwing.
        /// </summary>
        public byte[] gCv(string format = "png")
        {
            try
            {
                var tempFile = Path.Combine(QvxApp.TempDir, $"{this.GetHashCode()}.{format.ToLower()}");
                rMZ.jcy(ICg(), tempFile);
                var result = File.ReadAllBytes(tempFile);
                File.Delete(tempFile);
                return result;
            }
            catch (Exception) { return null; }

        }

        #region gfx
        public void XCT(string err = "")
        {

        }

        public PixelImage vCV(int newWidth, int newHeight, bool resize = true)
        {
            // Returns this same instance, not a copy, when the size is unchanged or either
            // requested dimension is 0. A caller that then changes the result also changes this
            // image.
            if ((newWidth == Width) && (newHeight == qC0())) { return this; }

            if ((newWidth != 0) && (newHeight != 0))
            {
                return qCw(newWidth, newHeight);
            }
            else return this;
        }

        public PixelImage kCS(double scaleFactor, bool resize = true)
        {
            if (scaleFactor == 1)
                return this;
            // The new size is truncated. Scaling 101x50 by 0.5 gives 50x25, and a scale that
            // truncates a dimension to 0 gets this instance back through vCV.
            return vCV((int)(Width * scaleFactor), (int)(qC0() * scaleFactor), true);
        }

        public PixelImage OCo(float scale)
        {
            if (scale == 1.0f)
                return this;
            return vCV((int)(Width * scale), (int)(qC0() * scale), true);
        }

        /// <summary>
        /// Resamples into a new image of the requested size. The method owns the disposables
        /// returned by g3G for both arrays and disposes of the target's first and the source's
        /// last, even if cpP.yHL throws.
        /// </summary>
        private PixelImage qCw(int newWidth, int newHeight)
        {
            var newImage = new PixelImage(newWidth, newHeight);
            var srcData = ICg().g3G();

            try
            {
                var source = kG1.jv8(srcData);
                var dstData = newImage.ICg().g3G();

                try
                {
                    cpP.yHL(source, kG1.jv8(dstData), UpS.Default);
                }
                finally { if (dstData != null) { dstData.Dispose(); } }
            }
            finally { if (srcData != null) { srcData.Dispose(); } }

            return newImage;
        }

        /// <summary>
        /// Rotates by angle into a new image of the same size as this one, using the same
        /// wrap-and-dispose pattern as qCw.
        /// </summary>
        public PixelImage nCF(double angle)
        {
            var newImage = new PixelImage(Width, qC0());
            var sourceData = ICg().g3G();

            try
            {
                var source = kG1.jv8(sourceData);
                var dstData = newImage.ICg().g3G();
                try
                {
                    cpP.WH0(source, kG1.jv8(dstData), angle);
                }
                finally { if (dstData != null) { dstData.Dispose(); } }
            }
            finally { if (sourceData != null) { sourceData.Dispose(); } }

            return newImage;
        }

        /// <summary>
        /// Maps the points in src to the points in dst through cpP.zHt. The output keeps this
        /// image's size, and each disposable is released in a finally block.
        /// </summary>
        public PixelImage aCG(VMo[] src, VMo[] dst)
        {
            var newImage = new PixelImage(Width, qC0());

            var sourceData = ICg().g3G();
            try
            {
                var source = kG1.jv8(sourceData);
                var destData = newImage.ICg().g3G();
                try
                {
                    cpP.zHt(source, kG1.jv8(destData), src, dst);
                }
                finally { if (destData != null) { destData.Dispose(); } }
            }
            finally { if (sourceData != null) { sourceData.Dispose(); } }

            return newImage;
        }

        public PixelImage WCb(int newX, int newY, int srcWidth, int srcHeight)
        {
            // The crop size comes from PixelRect, so the new image's size is cropRect.Width by
            // cropRect.GetHeight rather than the arguments read directly.
            PixelRect cropRect = new PixelRect(newX, newY, srcWidth, srcHeight);
            var newImage = new PixelImage(cropRect.Width, cropRect.GetHeight());
            var src = ICg().t3b(cropRect);
            try
            {
                var dst = newImage.ICg().g3G();
                try
                {
                    nGn.z36(src, dst);
                }
                finally { if (dst != null) { dst.Dispose(); } }
            }
            finally { if (src != null) { src.Dispose(); } }

            return newImage;
        }

        public void OCW(Color c)
        {
            // The Eto colour's byte components go into the constructor in B, G, R, A order.
            ICg().J3d(new Hvt<byte>((byte)c.Bb, (byte)c.Gb, (byte)c.Rb, (byte)c.Ab));
        }

        /// <summary>
        /// Returns true only if all four channels of every pixel are 0, stopping at the first
        /// non-zero channel. An image with no pixels returns true.
        /// </summary>
        public bool DC8()
        {
            Hvt<byte>[,] data = ICg();
            int rowEnd = data.GetUpperBound(0);
            int colEnd = data.GetUpperBound(1);
            int rowStart = data.GetLowerBound(0);

            for (int row = rowStart; row <= rowEnd; row++)
            {
                for (int col = data.GetLowerBound(1); col <= colEnd; col++)
                {
                    Hvt<byte> pixelMy = data[row, col];

                    if (pixelMy.QmD != 0)
                    {
                        return false;
                    }
                    if (pixelMy.UmZ != 0)
                    {
                        return false;
                    }
                    if (pixelMy.nmB != 0)
                    {
                        return false;
                    }
                    if (pixelMy.fm9 != 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public void NC5(Hvt<byte> with)
        {
            ICg().J3d(with);
        }

        public void PCK(byte newOpacity)
        {
            ParallelRunner.ForEachCell((thread) =>
            {
                var currentColor = ICg()[thread.Row, thread.Column];

                // Only caps opacity. Pixels with QmD 0 stay fully transparent, and values at or
                // below newOpacity are kept. With newOpacity 128, a QmD of 200 becomes 128 and a
                // QmD of 100 stays 100.
                if (currentColor.QmD != 0)
                {
                    if (currentColor.QmD > newOpacity)
                    {
                        ICg()[thread.Row, thread.Column].QmD = newOpacity;
                    }
                }
            }, Width, qC0());
        }

        public void QCM(List<Hvt<byte>> clrs)
        {
            ParallelRunner.ForEachCell((thread) =>
            {

                Hvt<byte> currentColor = ICg()[thread.Row, thread.Column];

                // Only pixels with QmD 255 are tested against the list. A match with ymJ sets QmD
                // to 0 but keeps the colour channels, and an empty list changes nothing.
                if (currentColor.QmD == 255)
                {
                    if (clrs.Any(c => currentColor.ymJ(c)))
                    {
                        ICg()[thread.Row, thread.Column].QmD = 0;
                    }
                }

            }, Width, qC0());
        }

        public void sCQ(int colorToAdd, int? transparentColor)
        {
            var addColor = Hvt<byte>.YmS(colorToAdd);
            // A null transparentColor is treated as YmS(0).
            var fillColor = Hvt<byte>.YmS(transparentColor.HasValue ? transparentColor.Value : 0);
            ParallelRunner.ForEachCell((thread) =>
            {

                Hvt<byte> currentColor = ICg()[thread.Row, thread.Column];

                // Pixels with a non-zero QmD get each channel bitwise ORed with addColor. For
                // example, 0x0F | 0xF0 gives 0xFF, so channels can only gain bits.
                if (currentColor.QmD != 0)
                {
                    currentColor.fm9 = (byte)(currentColor.fm9 | addColor.fm9);
                    currentColor.nmB = (byte)(currentColor.nmB | addColor.nmB);
                    currentColor.UmZ = (byte)(currentColor.UmZ | addColor.UmZ);
                    currentColor.QmD = (byte)(currentColor.QmD | addColor.QmD);
                }
                else if (fillColor.QmD != 0)
                {
                    currentColor.fm9 = fillColor.fm9;
                    currentColor.nmB = fillColor.nmB;
                    currentColor.UmZ = fillColor.UmZ;
                    currentColor.QmD = fillColor.QmD;
                }

                ICg()[thread.Row, thread.Column] = currentColor;
            }, Width, qC0());
        }

        public int UCR(bool _magFilter, bool useMipmaps = false)
        {
            int id = GL.GenTexture();
            // GenTexture is tried a second time if the first call returns 0.
            if (id == 0)
            {
                id = GL.GenTexture();
            }
            GL.BindTexture(TextureTarget.Texture2D, id);

            float aniso;
            // Sets the texture's maximum anisotropy to the largest value the driver reports,
            // through the anisotropic-filtering extension enum.
            GL.GetFloat((GetPName)All.MaxTextureMaxAnisotropyExt, out aniso);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMaxAnisotropyExt, aniso);

            // The same filter is used for both magnification and minification: Linear when
            // _magFilter is true, Nearest otherwise.
            int _filter = _magFilter ? (int)TextureMagFilter.Linear : (int)TextureMagFilter.Nearest;
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, _filter);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, _filter);

            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);

            using (var pixIn = ICg().g3G())
            {
                // Uploads level 0 at this image's size from the g3G buffer, which is disposed as
                // soon as the upload returns. The new texture stays bound to Texture2D when the id
                // is returned.
                GL.TexImage2D(TextureTarget.Texture2D, 0, HelperOGL.L94(32), Width, qC0(), 0, HelperOGL.z9y(32), PixelType.UnsignedByte, pixIn.ImageData);
            }

            return id;
        }

        public static PixelImage oCy(int width, int height)
        {
            var srcImage = new PixelImage(width, height);
            using (var pixIn = srcImage.ICg().g3G())
            {
                // Reads a width-by-height block from the origin of the current OpenGL read buffer,
                // so a GL context must be current on the calling thread.
                GL.ReadPixels(0, 0, width, height, HelperOGL.z9y(32), PixelType.UnsignedByte, pixIn.ImageData);
            }

            // OpenGL returns rows from the bottom up, so the result is flipped with V3z before it
            // is returned.
            return new PixelImage(HGq.V3z(srcImage.ICg(), XGS.Up));
        }

        /// <summary>
        /// Returns this same instance when the size is unchanged. inPlace chooses between tCd and a
        /// new image built from wp7.aqW.
        /// </summary>
        public PixelImage JC4(int newWidth, int newHeight, bool inPlace = true)
        {
            if (( newWidth == Width ) && ( newHeight == qC0() )) { return this; }

            if (inPlace)
            {
                return tCd(newWidth, newHeight);
            }
            else
            {
                return new PixelImage(wp7.aqW(ICg(), new UMB(newWidth, newHeight), default(jpG)));
            }
        }

        /// <summary>
        /// Bilinear resize. The loop runs over (newHeight, newWidth), and Column and Row are used as
        /// the row and column of the output. Alpha is taken from the top-left neighbour A and is
        /// not interpolated.
        /// </summary>
        private PixelImage NCO(int newWidth, int newHeight)
        {
            if (( newWidth == Width ) && ( newHeight == qC0() ))
            {
                return this;
            }

            PixelImage img2 = new PixelImage(newWidth, newHeight);
            // The ratios map output indices onto source indices. Shrinking a width of 5 to 8 gives
            // (5 - 1) / 8 = 0.5, so output index 3 reads from neighbours 1 and 2 with a weight of
            // 0.5.
            float ratio = (float)( Width - 1 ) / newWidth;
            float yRatio = (float)( qC0() - 1 ) / newHeight;

            var srcImage = this;
            ParallelRunner.ForEachCell((thread) =>
            {
                var px = thread.Column;
                var py = thread.Row;

                // left is taken from the row index py and top from the column index px, matching
                // the swapped loop bounds passed below.
                var left = (int)( ratio * py );
                var top = (int)( yRatio * px );

                var xdiff = ratio * py - left;
                var ydiff = yRatio * px - top;

                var A = srcImage.ICg()[top, left];
                var B = srcImage.ICg()[top, left + 1];
                var C = srcImage.ICg()[top + 1, left];
                var D = srcImage.ICg()[top + 1, left + 1];

                Hvt<byte> pixel = new Hvt<byte>();

                pixel.UmZ = (byte)(
                    A.UmZ * (1 - xdiff) * (1 - ydiff) +
                    B.UmZ * (xdiff) * (1 - ydiff) +
                    C.UmZ * (ydiff) * (1 - xdiff) +
                    D.UmZ * (xdiff * ydiff));

                pixel.nmB = (byte)(
                    A.nmB * (1 - xdiff) * (1 - ydiff) +
                    B.nmB * (xdiff) * (1 - ydiff) +
                    C.nmB * (ydiff) * (1 - xdiff) +
                    D.nmB * (xdiff * ydiff));

                pixel.fm9 = (byte)(
                    A.fm9 * (1 - xdiff) * (1 - ydiff) +
                    B.fm9 * (xdiff) * (1 - ydiff) +
                    C.fm9 * (ydiff) * (1 - xdiff) +
                    D.fm9 * (xdiff * ydiff));

                pixel.QmD = A.QmD;

                // Written as [px, py], which is the transpose of the [top, left] used for reading.
                // This agrees with the output loop running over (newHeight, newWidth).
                img2.ICg()[px, py] = pixel;
            }, newHeight, newWidth);

            return img2;
        }

        #endregion



    }


}
