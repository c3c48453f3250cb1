/*
 * Holds an image as a two-dimensional array of gUO<byte> pixels indexed [row, column] and offers
 * in-place drawing, pixel edits and compositing, along with operations that build new bitmaps.
 * Constructors take the array directly, decode bytes through aOM.w6T (optionally cropping and
 * rescaling), or wrap pinned memory. Every drawing call ends in Blit, which clips the source
 * against this bitmap and either copies or blends each pixel through Blend. Resize, Filter, Remap
 * and Crop create a fresh bitmap and hand wrappers from BBD.AF1 to library routines, disposing
 * them in finally blocks, while Resize, Scale and ResizeTo may return this same instance when
 * nothing changes. CreateTexture and FromFramebuffer move pixels to and from OpenGL and so need a
 * current GL context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using BelviVo;
using OpenTK.Graphics.OpenGL;
using SylaNor.Maps.OTK;

namespace cq
{
	public partial class BitmapHelp
	{
        /// <summary>
        /// Indexed [row, column]: the width/height constructor allocates [height, width] and Blit
        /// reads the first index as the row.
        /// </summary>
        private gUO<byte>[,] pixels;

        public gUO<byte>[,] Pixels
        {
	        get => pixels;
	        set => pixels = value;
        }

        public int Width => BBD.Width<gUO<byte>>(Pixels);

        public int Height => BBD.cF3<gUO<byte>>(Pixels);

        public int BytesPerPixel => 4;

        // ReSharper disable once ArrangeModifierOrder
        public BitmapHelp(gUO<byte>[,] data)
        {
            Pixels = data;
        }
        // ReSharper disable once ArrangeModifierOrder
        public BitmapHelp(byte[] data)
        {
            // The object from aOM.w6T is cast straight to the pixel array, so any other result
            // type throws InvalidCastException here.
            Pixels = (gUO<byte>[,])aOM.w6T(data);
        }
        // ReSharper disable once ArrangeModifierOrder
        public BitmapHelp(byte[] data, System.Drawing.Rectangle region)
        {
	        Pixels = (gUO<byte>[,])aOM.w6T(data);
	        // An empty region keeps the whole decoded image with no crop or scaling.
	        if (region.IsEmpty)
	        {
		        return;
	        }

	        var cropped = Crop(region.X, region.Y, region.Width, region.Height);
	        // Integer division using the decoded width before the crop, e.g. width 800 with a crop
	        // 200 wide gives 4, enlarging the crop back to 800 wide, while a crop 300 wide gives 2
	        // and ends 600 wide.
	        var factor = Width / cropped.Width;
	        var scaled = cropped.ScaleBy(factor);
	        Pixels = scaled.Pixels;
        }
        // ReSharper disable once ArrangeModifierOrder
        public BitmapHelp(GCHandle handle, int[] data, int width, int height, bool flip, bool swapRedBlue)
        {
            // The pinned handle is passed as the state of a callback that frees it, so freeing the
            // handle is handed over to the image wrapper along with the memory.
            var image = new rOG<gUO<byte>>(handle.AddrOfPinnedObject(), width, height, S5Y.nvO<gUO<byte>>().JvN() * width, handle, state => ((GCHandle)state).Free());
            Pixels = (gUO<byte>[,])ArrayConversions.e7C(image);
            ApplyOrientation(flip, swapRedBlue);
        }
        // ReSharper disable once ArrangeModifierOrder
        public void ApplyOrientation(bool flip, bool swapRedBlue)
        {
	        // Flip runs before the channel swap; the two steps touch different things, so their
	        // order does not change the result.
	        if (flip)	Pixels = vwY.NdE<gUO<byte>>(Pixels, pwP.FlipVertical);
	        if (swapRedBlue)	Pixels = OwT.uFb<gUO<byte>, gUO<byte>>(Pixels, new pwF<gUO<byte>, gUO<byte>>(SwapRedBlue));
        }

        /// <summary>
        /// Exchanges qrN and qrR and copies Arl and Wri unchanged; used per pixel by OwT.uFb in
        /// ApplyOrientation.
        /// </summary>
        private void SwapRedBlue(gUO<byte> source, ref gUO<byte> target)
        {
	        target.qrN = source.qrR;
	        target.Arl = source.Arl;
	        target.qrR = source.qrN;
	        target.Wri = source.Wri;
        }

        // ReSharper disable once ArrangeModifierOrder
        public BitmapHelp(int width, int height)
        {
            Pixels = new gUO<byte>[height, width];
        }

        // ReSharper disable once ArrangeModifierOrder
        public BitmapHelp(int width, int height, gUO<byte> color) : this(width, height)
        {
            Fill(color);
        }

        public BitmapHelp Clone() =>										new BitmapHelp(BBD.gFm<gUO<byte>>(Pixels));

        public void DrawStretched(BitmapHelp image)
        {
	        // Draws across the whole bitmap, so Draw resizes the image to this bitmap's size
	        // unless they already match.
	        Draw(image, new Eto.Drawing.RectangleF(0, 0, Width, Height));
        }

        public void DrawAt(BitmapHelp image, qOi point, bool centered = false)
        {
	        DrawAt(image, point.X, point.Y, centered);
        }

        public void DrawAt(BitmapHelp image, int x, int y, bool centered = false)
        {
            // Halves use integer division, e.g. an image 5 wide placed at x = 10 starts at x = 8.
            if (centered)
            {
                x -= image.Width / 2;
                y -= image.Height / 2;
            }

            Blit(image.Pixels, x, y);
        }

        public void Draw(BitmapHelp image, Eto.Drawing.RectangleF rect)
        {
	        // Exact float comparison; any size mismatch draws a resized copy instead. If a rect
	        // side truncates to 0, Resize returns the image unchanged and it is drawn at its own
	        // size.
	        if(image.Width == rect.Width && image.Height == rect.Height)
		        Blit(image.Pixels, (int)rect.Left, (int)rect.Top);
	        else
		        Blit(image.Resize((int)rect.Width, (int)rect.Height).Pixels, (int)rect.Left, (int)rect.Top);
        }

        /// <summary>
        /// Offsets are kept as linear indexes (row * width + column) for both arrays and split back
        /// into row and column for each row copied.
        /// </summary>
        private void Blit(gUO<byte>[,] source, int x, int y)
        {
	        var targetIndex = 0;
	        var targetHeight = Height;
	        var targetWidth = Width;
	        var sourceIndex = 0;
	        var sourceHeight = BBD.cF3<gUO<byte>>(source);
	        var sourceWidth = BBD.Width<gUO<byte>>(source);
	        var columns = sourceWidth;
	        var rows = sourceHeight;

	        // A negative y skips the source rows above the top edge; a positive y starts lower in
	        // the target and trims rows that would fall past the bottom.
	        if (y < 0)
	        {
		        sourceIndex += Math.Abs(y) * sourceWidth;
		        rows -= Math.Abs(y);
	        }
	        else if (y > 0)
	        {
		        targetIndex += y * targetWidth;
		        if (y + rows > targetHeight)
		        {
			        rows = targetHeight - y;
		        }
	        }

	        // Same clipping horizontally, e.g. a 30x20 source at x = -5, y = 90 on a 100x100
	        // target starts at source column 5 and target row 90, copying 25 columns and 10 rows.
	        if (x < 0)
	        {
		        var offset = Math.Abs(x);
		        sourceIndex += offset;
		        columns -= offset;
	        }
	        else if (x > 0)
	        {
		        targetIndex += x;
		        if (x + sourceWidth > targetWidth)
		        {
			        columns = targetWidth - x;
		        }
	        }

	        // A source placed entirely off the target, or one left with no rows or columns after
	        // trimming, draws nothing.
	        if (columns < 1 || rows < 1)
	        {
		        return;
	        }

	        // Caps the cases the branches above do not trim, such as a negative offset with a
	        // source still larger than this bitmap.
	        if (rows > Height)
	        {
		        rows = Height;
	        }

	        if (columns > Width)
	        {
		        columns = Width;
	        }

	        for (var row = 0; row < rows; row++)
	        {
		        var targetRow = targetIndex / targetWidth;
		        var targetColumn = targetIndex % targetWidth;
		        var sourceRow = sourceIndex / sourceWidth;
		        var sourceColumn = sourceIndex % sourceWidth;
		        for (var column = 0; column < columns; column++)
		        {
			        var pixel = source[sourceRow, sourceColumn + column];
			        // Pixels with Wri 255 overwrite the target, pixels with Wri 0 leave it
			        // untouched, and anything between is blended over what is already there.
			        if (pixel.Wri == 255)
			        {
				        Pixels[targetRow, targetColumn + column] = pixel;
			        }
			        else if (pixel.Wri > 0)
			        {
				        Pixels[targetRow, targetColumn + column] = Blend(pixel, Pixels[targetRow, targetColumn + column]);
			        }
		        }
		        sourceIndex += sourceWidth;
		        targetIndex += targetWidth;
	        }
        }

        /// <summary>
        /// Draws a over b. The colour of b is weighted by both alphas and the sum is divided by the
        /// combined coverage. With a.Wri = 128, a.qrR = 200 and an opaque b with qrR = 100, qrR =
        /// 150 and Wri = 128 + 127 = 255.
        /// </summary>
        public static gUO<byte> Blend(gUO<byte> a, gUO<byte> b) => new gUO<byte>
        {
	        qrR = (byte) ((a.qrR * a.Wri * 255 + b.qrR * b.Wri * (255 - a.Wri)) / System.Math.Max(a.Wri * 255 + b.Wri * (255 - a.Wri), 1)),
	        Arl = (byte) ((a.Arl * a.Wri * 255 + b.Arl * b.Wri * (255 - a.Wri)) / System.Math.Max(a.Wri * 255 + b.Wri * (255 - a.Wri), 1)),
	        qrN = (byte) ((a.qrN * a.Wri * 255 + b.qrN * b.Wri * (255 - a.Wri)) / System.Math.Max(a.Wri * 255 + b.Wri * (255 - a.Wri), 1)),
	        Wri = (byte) (a.Wri + b.Wri * (255 - a.Wri) / 255)
        };

        /// <summary>
        /// Combines other into this bitmap pixel by pixel at the same coordinates, so other needs
        /// at least this bitmap's size. Pixels here with Wri 0 are left as they are and take
        /// nothing from other.
        /// </summary>
        public void Merge(BitmapHelp other)
        {
	        LOy.gdn(cell =>
	        {
		        var alpha = Pixels[cell.YdC, cell.wdg].Wri;
		        if (alpha == 0) return;
		        // When this pixel has the higher Wri, other is blended over it; on equal or lower
		        // Wri, this pixel goes over other, e.g. Wri 200 here against 100 in other puts
		        // other on top.
		        if (alpha > other.Pixels[cell.YdC, cell.wdg].Wri)
		        {
			        // Channels are written one at a time, each with a fresh Blend call that reads
			        // the partly updated pixel; every colour channel depends only on itself and
			        // the Wri values, so Wri must stay the last write.
			        Pixels[cell.YdC, cell.wdg].qrN = Blend(other.Pixels[cell.YdC, cell.wdg], Pixels[cell.YdC, cell.wdg]).qrN;
			        Pixels[cell.YdC, cell.wdg].Arl = Blend(other.Pixels[cell.YdC, cell.wdg], Pixels[cell.YdC, cell.wdg]).Arl;
			        Pixels[cell.YdC, cell.wdg].qrR = Blend(other.Pixels[cell.YdC, cell.wdg], Pixels[cell.YdC, cell.wdg]).qrR;
			        Pixels[cell.YdC, cell.wdg].Wri = Blend(other.Pixels[cell.YdC, cell.wdg], Pixels[cell.YdC, cell.wdg]).Wri;
			        return;
		        }
		        Pixels[cell.YdC, cell.wdg].qrN = Blend(Pixels[cell.YdC, cell.wdg], other.Pixels[cell.YdC, cell.wdg]).qrN;
		        Pixels[cell.YdC, cell.wdg].Arl = Blend(Pixels[cell.YdC, cell.wdg], other.Pixels[cell.YdC, cell.wdg]).Arl;
		        Pixels[cell.YdC, cell.wdg].qrR = Blend(Pixels[cell.YdC, cell.wdg], other.Pixels[cell.YdC, cell.wdg]).qrR;
		        Pixels[cell.YdC, cell.wdg].Wri = Blend(Pixels[cell.YdC, cell.wdg], other.Pixels[cell.YdC, cell.wdg]).Wri;
	        }, BBD.Width<gUO<byte>>(Pixels), BBD.cF3<gUO<byte>>(Pixels));
        }

        /// <summary>
        /// Moves from a toward b by 1 - a.Wri / 255 and keeps b's Wri, e.g. a.Wri = 51 gives 0.8,
        /// so a.qrR = 100 and b.qrR = 200 give 180; an opaque a keeps its own colour.
        /// </summary>
        public gUO<byte> Mix(gUO<byte> a, gUO<byte> b)
        {
	        var num = 1f - a.Wri / 255f;
	        return new gUO<byte> {
		        qrR = (byte) (a.qrR + num * (b.qrR - a.qrR)),
		        Arl = (byte) (a.Arl + num * (b.Arl - a.Arl)),
		        qrN = (byte) (a.qrN + num * (b.qrN - a.qrN)),
		        Wri = b.Wri
	        };
        }

        /// <summary>
        /// Encodes by writing the pixels to a file in QvxApp.TempDir named by the hash code and the
        /// lower-cased format, reading it back and deleting it. Any exception along the way makes
        /// the method return null.
        /// </summary>
        public byte[] ToBytes(string format = "png")
        {
	        try
	        {
		        var text = Path.Combine(QvxApp.TempDir, GetHashCode() + "." + format.ToLower());
		        aOM.jsx(Pixels, text);
		        var result = File.ReadAllBytes(text);
		        File.Delete(text);
		        return result;
	        }
	        catch (Exception)
	        {
	        }
	        return null;
        }
        public void Release(string name = "")
        {
        }

        // ReSharper disable once ArrangeModifierOrder
        public BitmapHelp Resize(int width, int height, bool smooth = true)
        {
	        // Returns this instance, not a copy, when the size is unchanged or either dimension is
	        // 0, so changing the result also changes this bitmap.
	        if (width == Width && height == Height) return this;
	        if (width != 0)
	        {
		        if (height != 0)
		        {
			        return ResizeSmooth(width, height);
		        }
	        }
	        
	        return this;
        }

        /// <summary>
        /// Sizes are truncated, e.g. a 101x51 bitmap at factor 0.5 becomes 50x25; a factor of
        /// exactly 1 returns this.
        /// </summary>
        public BitmapHelp Scale(double factor, bool smooth = true) =>
	        factor != 1d
		        ? Resize((int) (Width * factor), (int) (Height * factor), true)
		        : this;

		public BitmapHelp ScaleBy(float factor) =>
			factor != 1f ? Resize((int)(Width * factor), (int)(Height * factor), true) : this;

        // ReSharper disable once ArrangeModifierOrder
        private BitmapHelp ResizeSmooth(int width, int height)
        {
	        // The target is allocated at the requested size before resampling, and xN3.Eek fills
	        // it from the source using vNP.HighQuality.
	        var result = new BitmapHelp(width, height);
	        var source = BBD.AF1<gUO<byte>>(Pixels);
	        try
	        {
		        var sourceImage = TwQ.mdS(source);
		        var target = BBD.AF1<gUO<byte>>(result.Pixels);
		        try
		        {
			        var targetImage = TwQ.mdS(target);
			        xN3.Eek(sourceImage, targetImage, vNP.HighQuality);
		        }
		        finally
		        {
			        // Inner wrapper is disposed before the outer one, and both are released even
			        // if the library call throws.
			        if (target != null) ((IDisposable) target).Dispose();
		        }
	        }
	        finally
	        {
		        if (source != null) ((IDisposable) source).Dispose();
	        }
            return result;
        }

        // ReSharper disable once ArrangeModifierOrder
        public BitmapHelp Filter(double value)
        {
	        // Same size as this bitmap; xN3.PeL writes into it with value passed through
	        // unchanged.
	        var result = new BitmapHelp(Width, Height);
	        var source = BBD.AF1<gUO<byte>>(Pixels);
	        try
	        {
		        var sourceImage = TwQ.mdS(source);
		        var target = BBD.AF1<gUO<byte>>(result.Pixels);
		        try
		        {
			        var targetImage = TwQ.mdS(target);
			        xN3.PeL(sourceImage, targetImage, value);
		        }
		        finally
		        {
			        if (target != null) ((IDisposable) target).Dispose();
		        }
	        }
	        finally
	        {
		        if (source != null) ((IDisposable) source).Dispose();
	        }
	        return result;
        }

        // ReSharper disable once ArrangeModifierOrder
        public BitmapHelp Remap(MGf[] from, MGf[] to)
        {
	        // Same wrapper pattern as Filter; from and to are handed unchanged to xN3.Qey.
	        var result = new BitmapHelp(Width, Height);
	        var source = BBD.AF1<gUO<byte>>(Pixels);
	        try
	        {
		        var sourceImage = TwQ.mdS(source);
		        var target = BBD.AF1<gUO<byte>>(result.Pixels);
		        try
		        {
			        var targetImage = TwQ.mdS(target);
			        xN3.Qey(sourceImage, targetImage, from, to);
		        }
		        finally
		        {
			        if (target != null) ((IDisposable) target).Dispose();
		        }
	        }
	        finally
	        {
		        if (source != null) ((IDisposable) source).Dispose();
	        }
	        return result;
        }

        // ReSharper disable once ArrangeModifierOrder
        public BitmapHelp Crop(int x, int y, int width, int height)
        {
	        // The result is sized from the dGN region rather than from the raw arguments.
	        var region = new dGN(x, y, width, height);
	        var result = new BitmapHelp(region.Width, region.V3B());
	        var source = BBD.oFY<gUO<byte>>(Pixels, region);
	        try
	        {
		        var target = BBD.AF1<gUO<byte>>(result.Pixels);
		        try
		        {
			        // Source is the region view from BBD.oFY and target wraps the new bitmap's
			        // pixels; both are disposed afterwards.
			        Xwx.xFI<gUO<byte>>(source, target);
		        }
		        finally
		        {
			        if (target != null) ((IDisposable) target).Dispose();
		        }
	        }
	        finally
	        {
		        if (source != null) ((IDisposable) source).Dispose();
	        }
	        return result;
        }

        // this function is equivalent to Eto.Drawing.Graphics.Clear(Color)
        // ReSharper disable once ArrangeModifierOrder
        public void Clear(Eto.Drawing.Color color)
        {
	        // The gUO<byte> constructor receives the Eto components in the order Bb, Gb, Rb, Ab,
	        // each cast to byte.
	        BBD.DF2<gUO<byte>>(Pixels, new gUO<byte>((byte) color.Bb, (byte) color.Gb, (byte) color.Rb, (byte) color.Ab));
        }

        // ReSharper disable once ArrangeModifierOrder
        public bool IsBlank
        {
	        get
	        {
		        // True only when every pixel has all four channels at zero; an array with no
		        // pixels also counts as blank.
		        var data = Pixels;
		        var upperRow = data.GetUpperBound(0);
		        var upperColumn = data.GetUpperBound(1);
		        for (var row = data.GetLowerBound(0); row <= upperRow; row++)
		        {
			        for (var column = data.GetLowerBound(1); column <= upperColumn; column++)
			        {
				        var pixel = data[row, column];
				        if (pixel.Wri != 0 || pixel.qrR != 0 || pixel.Arl != 0 || pixel.qrN != 0) return false;
			        }
		        }
		        return true;
	        }
        }

        // ReSharper disable once ArrangeModifierOrder
        public void Fill(gUO<byte> color)
        {
	        BBD.DF2<gUO<byte>>(Pixels, color);
        }

        /// <summary>
        /// Caps Wri at the given value and leaves lower values alone, e.g. LimitAlpha(128) turns
        /// 200 into 128 and keeps 50; colour channels are never touched.
        /// </summary>
        public void LimitAlpha(byte alpha)
        {
            LOy.gdn(cell =>
            {
	            if (Pixels[cell.YdC, cell.wdg].Wri == 0) return;
	            if (Pixels[cell.YdC, cell.wdg].Wri > alpha)
	            {
		            Pixels[cell.YdC, cell.wdg].Wri = alpha;
	            }
            }, BBD.Width<gUO<byte>>(Pixels), BBD.cF3<gUO<byte>>(Pixels));
        }

        public void MakeTransparent(List<gUO<byte>> colors)
        {
            LOy.gdn(cell =>
            {
	            var pixel = Pixels[cell.YdC, cell.wdg];
	            // Only fully opaque pixels are candidates, so partly transparent pixels keep their
	            // Wri even when their colour matches.
	            if (pixel.Wri != 255)
	            {
		            return;
	            }
	            if (colors.Any(color => EUj.vrg(pixel, color)))
	            {
		            // Only Wri becomes 0, and the colour channels stay as they were. An empty
		            // colour list changes nothing.
		            Pixels[cell.YdC, cell.wdg].Wri = 0;
	            }
            }, BBD.Width<gUO<byte>>(Pixels), BBD.cF3<gUO<byte>>(Pixels));
        }

        public void Colorize(int mask, int? background)
        {
            var maskColor = gUO<byte>.Fru(mask);
            // A null background is turned into a colour with Fru(0), and transparent pixels change
            // only if that colour's Wri is nonzero.
            var backgroundColor = gUO<byte>.Fru(background ?? 0);
            LOy.gdn(cell =>
            {
	            var pixel = Pixels[cell.YdC, cell.wdg];
	            if (pixel.Wri != 0)
	            {
		            // Bitwise OR on every channel, Wri included, e.g. qrR 0x10 with a mask qrR of
		            // 0x03 becomes 0x13; set bits are never cleared.
		            pixel.qrN |= maskColor.qrN;
		            pixel.Arl |= maskColor.Arl;
		            pixel.qrR |= maskColor.qrR;
		            pixel.Wri |= maskColor.Wri;
	            }
	            else if (backgroundColor.Wri != 0)
	            {
		            pixel.qrN = backgroundColor.qrN;
		            pixel.Arl = backgroundColor.Arl;
		            pixel.qrR = backgroundColor.qrR;
		            pixel.Wri = backgroundColor.Wri;
	            }
	            Pixels[cell.YdC, cell.wdg] = pixel;
            }, BBD.Width<gUO<byte>>(Pixels), BBD.cF3<gUO<byte>>(Pixels));
        }

		public int CreateTexture(bool linear, bool unused = false)
        {
	        // Asks for a second name when the first call returns 0, without checking the second
	        // result.
	        var texture = OpenTK.Graphics.OpenGL.GL.GenTexture();
	        if (texture == 0)
	        {
				texture = OpenTK.Graphics.OpenGL.GL.GenTexture();
	        }
			OpenTK.Graphics.OpenGL.GL.BindTexture(TextureTarget.Texture2D, texture);
	        var floatv = 0f;
	        // Reads the driver's maximum anisotropy and applies it to the bound texture.
	        OpenTK.Graphics.OpenGL.GL.GetFloat(GetPName.MaxTextureMaxAnisotropyExt, out floatv);
            OpenTK.Graphics.OpenGL.GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMaxAnisotropyExt, floatv);
	        // linear picks 9729, otherwise 9728, and the same value is used for both magnification
	        // and minification.
	        var filter = linear ? 9729 : 9728;
	        OpenTK.Graphics.OpenGL.GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, filter);
	        OpenTK.Graphics.OpenGL.GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, filter);
			OpenTK.Graphics.OpenGL.GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, 33071);
			OpenTK.Graphics.OpenGL.GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, 33071);
	        var image = BBD.AF1<gUO<byte>>(Pixels);
			try
			{
				// Uploads level 0 at this bitmap's size from the wrapper's ImageData. The texture
				// is left bound, and its name is returned for the caller to use and delete.
				GL.TexImage2D(TextureTarget.Texture2D, 0, HelperOGL.JNl(32), Width, Height, 0, HelperOGL.zNN(32), PixelType.UnsignedByte, image.ImageData);
			}
			finally
			{
				if (image != null) ((IDisposable) image).Dispose();
			}
            return texture;
        }

        // ReSharper disable once ArrangeModifierOrder
        public static BitmapHelp FromFramebuffer(int width, int height)
        {
	        var target = new BitmapHelp(width, height);
	        var image = BBD.AF1<gUO<byte>>(target.Pixels);
	        try
	        {
		        // Reads from the framebuffer origin into the new bitmap's buffer; OpenGL returns
		        // rows from the bottom up, which is why the result is flipped vertically
		        // afterwards.
		        OpenTK.Graphics.OpenGL.GL.ReadPixels(0, 0, width, height, HelperOGL.zNN(32), PixelType.UnsignedByte, image.ImageData);
	        }
	        finally
	        {
		        if (image != null) ((IDisposable) image).Dispose();
	        }
	        // Returns a second bitmap built from the flipped array, not target itself.
	        return new BitmapHelp(vwY.NdE<gUO<byte>>(target.Pixels, pwP.FlipVertical));
        }

        // ReSharper disable once ArrangeModifierOrder
        public BitmapHelp ResizeTo(int width, int height, bool smooth = true)
        {
	        if (width == Width && height == Height) return this;
	        // Without smoothing, VNv.rG6 resamples with nearest neighbour; otherwise the result
	        // comes from ux2. A matching size returns this.
	        if (!smooth)   return new BitmapHelp(VNv.rG6<gUO<byte>>(Pixels, new QGw(width, height), qNS.NearestNeighbor));
	        return ux2(width, height);
        }

        // ReSharper disable once ArrangeModifierOrder
        private BitmapHelp ResizeNearest(int width, int height)
        {
	        var source = this;
	        if (width == Width && height == Height) return this;
	        var result = new BitmapHelp(width, height);
	        // Source size minus one divided by target size, e.g. 101 source columns into 50 gives
	        // 2.0, and products are truncated to indexes.
	        var scaleX = (float)(Width - 1) / width;
	        var scaleY = (float)(Height - 1) / height;
	        LOy.gdn(cell => result.Pixels[cell.YdC, cell.wdg] = source.Pixels[(int) (cell.YdC*scaleX), (int) (cell.wdg*scaleY)], height, width);
	        return result;
        }
	}
}
