/*
 * Holds an image as a two-dimensional FFS<byte> array and offers in-place and copying operations
 * on it; the array field is only read and written through Tkt and NkC. Flipping, channel swapping,
 * filling and alpha edits change this instance, while resizing, cropping and warping usually build
 * a new iDl around a fresh array. Drawing one image onto another goes through DrawPixels, which
 * clips the source against this image and blends partly transparent pixels with ikV. Per-pixel
 * edits run through Dnk.g2z with a callback that gets row and column from hng. Images also move to
 * and from byte arrays, temporary files and OpenGL textures or the framebuffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Eto.Forms;
using Eto.Drawing;

using BelviVo;

namespace mp
{
public partial class iDl
{
    /// <summary>
    /// Indexed [row, column]: the size constructor allocates [height, width], and every pixel loop
    /// indexes with the row first.
    /// </summary>
    private FFS<byte>[,] pixels;
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [System.Runtime.CompilerServices.SpecialName]
    public FFS<byte>[,] Tkt()
    {
        return pixels;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [System.Runtime.CompilerServices.SpecialName]
    public void NkC(FFS<byte>[,] value)
    {
        pixels = value;
    }
    /// <summary>
    /// Width and Gky are both derived from the current array on each call, so they follow any array
    /// swapped in through NkC.
    /// </summary>
    public int Width
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return gbd.Width<FFS<byte>>(Tkt());
        }
    }
    /// <summary>
    /// Used as the height throughout: DrawPixels treats it as the source row count, and uk2 uses it
    /// for the bounds height.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [System.Runtime.CompilerServices.SpecialName]
    public int Gky()
    {
        return gbd.L9N<FFS<byte>>(Tkt());
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [System.Runtime.CompilerServices.SpecialName]
    public int nkD()
    {
        return 4;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public iDl(FFS<byte>[,] data)
    {
        NkC(data);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public iDl(byte[] data)
    {
        NkC((FFS<byte>[,])yfY.thC(data));
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void vku(bool flip, bool swapRedBlue)
    {
        if (flip)
        {
            NkC(Pno.w2p<FFS<byte>>(Tkt(), (Fnx)2));
        }
        if (swapRedBlue)
        {
            NkC(gnr.e9B<FFS<byte>, FFS<byte>>(Tkt(), new Lnh<FFS<byte>, FFS<byte>>(SwapRedBlue)));
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void SwapRedBlue(FFS<byte> source, ref FFS<byte> target)
    {
        target.cuA = source.Dur;
        target.cus = source.cus;
        target.Dur = source.cuA;
        target.Iui = source.Iui;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public iDl(int width, int height)
    {
        NkC(new FFS<byte>[height, width]);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public iDl(int width, int height, FFS<byte> fill)
        : this(width, height)
    {
        Ek4(fill);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public iDl rk9()
    {
        return new iDl(gbd.K9H<FFS<byte>>(Tkt()));
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void uk2(iDl image)
    {
        // Stretches the given image over the whole of this one: ukq rescales it to Width by Gky
        // and draws it at the origin.
        ukq(image, new RectangleF(0f, 0f, (float)Width, (float)Gky()));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void rkW(iDl image, YfX position, bool centered = false)
    {
        Okh(image, position.X, position.Y, centered);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Okh(iDl image, int x, int y, bool centered = false)
    {
        if (centered)
        {
            x -= image.Width / 2;
            y -= image.Gky() / 2;
        }
        DrawPixels(image.Tkt(), x, y);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ukq(iDl image, RectangleF bounds)
    {
        FFS<byte>[,] array;
        if (image.Width != bounds.Width || image.Gky() != bounds.Height)
        {
            array = image.pk7((int)bounds.Width, (int)bounds.Height, true).Tkt();
        }
        else
        {
            array = image.Tkt();
        }
        DrawPixels(array, (int)bounds.Left, (int)bounds.Top);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void DrawPixels(FFS<byte>[,] source, int x, int y)
    {
        int destIndex = 0;
        int destHeight = Gky();
        int destWidth = Width;
        int sourceIndex = 0;
        int sourceHeight = gbd.L9N<FFS<byte>>(source);
        int sourceWidth = gbd.Width<FFS<byte>>(source);
        int copyWidth = sourceWidth;
        int copyHeight = sourceHeight;
        // A negative y skips that many source rows; a positive y moves the destination down and
        // trims rows that would run past the bottom.
        if (y < 0)
        {
            sourceIndex += System.Math.Abs(y) * sourceWidth;
            copyHeight -= System.Math.Abs(y);
        }
        else if (y > 0)
        {
            destIndex += y * destWidth;
            if (y + copyHeight > destHeight)
            {
                copyHeight = destHeight - y;
            }
        }
        // Same clipping for columns. Example: a 4×4 source at x=8 on a 10-wide image is trimmed to
        // copyWidth 2. With y=-1 as well, copying starts at source row 1 and covers 3 rows.
        if (x < 0)
        {
            int skip = System.Math.Abs(x);
            sourceIndex += skip;
            copyWidth -= skip;
        }
        else if (x > 0)
        {
            destIndex += x;
            if (x + sourceWidth > destWidth)
            {
                copyWidth = destWidth - x;
            }
        }
        // Nothing overlaps, for instance an offset of at least the source size in the negative
        // direction, so there is nothing to draw.
        if (copyWidth < 1 || copyHeight < 1)
        {
            return;
        }
        // These clamps cover the negative-offset cases, where the size was not yet checked against
        // this image.
        if (copyHeight > Gky())
        {
            copyHeight = Gky();
        }
        if (copyWidth > Width)
        {
            copyWidth = Width;
        }
        for (int row = 0; row < copyHeight; row++)
        {
            int destRow = destIndex / destWidth;
            int destColumn = destIndex % destWidth;
            int sourceRow = sourceIndex / sourceWidth;
            int sourceColumn = sourceIndex % sourceWidth;
            for (int i = 0; i < copyWidth; i++)
            {
                FFS<byte> pixel = source[sourceRow, sourceColumn + i];
                // Iui 255 overwrites the destination pixel, Iui 0 leaves it unchanged, and
                // anything in between is blended with the existing pixel.
                if (pixel.Iui == 255)
                {
                    Tkt()[destRow, destColumn + i] = pixel;
                }
                else if (pixel.Iui > 0)
                {
                    Tkt()[destRow, destColumn + i] = ikV(pixel, Tkt()[destRow, destColumn + i]);
                }
            }
            // Moving both flat indexes by one full row width keeps the starting column fixed for
            // every row.
            sourceIndex += sourceWidth;
            destIndex += destWidth;
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static FFS<byte> ikV(FFS<byte> a, FFS<byte> b)
    {
        return new FFS<byte>
        {
            Dur = (byte)((a.Dur * a.Iui * 255 + b.Dur * b.Iui * (255 - a.Iui)) / System.Math.Max(a.Iui * 255 + b.Iui * (255 - a.Iui), 1)),
            cus = (byte)((a.cus * a.Iui * 255 + b.cus * b.Iui * (255 - a.Iui)) / System.Math.Max(a.Iui * 255 + b.Iui * (255 - a.Iui), 1)),
            cuA = (byte)((a.cuA * a.Iui * 255 + b.cuA * b.Iui * (255 - a.Iui)) / System.Math.Max(a.Iui * 255 + b.Iui * (255 - a.Iui), 1)),
            Iui = (byte)(a.Iui + b.Iui * (255 - a.Iui) / 255)
        };
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void eke(iDl image)
    {
        kg closure = new kg();
        closure.Rlf = this;
        closure.Hlt = image;
        Dnk.g2z(new Action<hng>(closure.bl6), gbd.Width<FFS<byte>>(Tkt()), gbd.L9N<FFS<byte>>(Tkt()));
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public FFS<byte> Akj(FFS<byte> a, FFS<byte> b)
    {
        float c = 1f - a.Iui / 255f;
        return new FFS<byte>
        {
            Dur = (byte)(a.Dur + c * (b.Dur - a.Dur)),
            cus = (byte)(a.cus + c * (b.cus - a.cus)),
            cuA = (byte)(a.cuA + c * (b.cuA - a.cuA)),
            Iui = b.Iui
        };
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public byte[] dkL(string extension = "png")
    {
        try
        {
            string text = Path.Combine(QvxApp.TempDir, nameof(iDl) + GetHashCode() + "." + extension.ToLower());
            yfY.jpg(Tkt(), text);
            byte[] result = File.ReadAllBytes(text);
            File.Delete(text);
            return result;
        }
        catch (Exception)
        {
        }
        return null;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Tkw(string message = "")
    {
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public iDl pk7(int width, int height, bool smooth = true)
    {
        if (width == Width && height == Gky())
        {
            return this;
        }
        if (width != 0 && height != 0)
        {
            return ResizeImage(width, height);
        }
        return this;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public iDl Dk3(double factor, bool smooth = true)
    {
        if (factor == 1.0)
        {
            return this;
        }
        return pk7((int)((double)Width * factor), (int)((double)Gky() * factor), true);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public iDl okc(float factor)
    {
        if (factor == 1f)
        {
            return this;
        }
        return pk7((int)((float)Width * factor), (int)((float)Gky() * factor), true);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private iDl ResizeImage(int width, int height)
    {
        iDl result = new iDl(width, height);
        using (bnK<FFS<byte>> source = gbd.l9R<FFS<byte>>(Tkt()))
        {
            using (bnK<FFS<byte>> target = gbd.l9R<FFS<byte>>(result.Tkt()))
            {
                ImageExtensions.UpE(OnR.s2Y(source), OnR.s2Y(target), (qDx)99);
            }
        }
        return result;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public iDl skJ(double amount)
    {
        iDl result = new iDl(Width, Gky());
        using (bnK<FFS<byte>> source = gbd.l9R<FFS<byte>>(Tkt()))
        {
            using (bnK<FFS<byte>> target = gbd.l9R<FFS<byte>>(result.Tkt()))
            {
                ImageExtensions.lpM(OnR.s2Y(source), OnR.s2Y(target), amount);
            }
        }
        return result;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public iDl HkR(xfZ[] sourcePoints, xfZ[] targetPoints)
    {
        iDl result = new iDl(Width, Gky());
        using (bnK<FFS<byte>> source = gbd.l9R<FFS<byte>>(Tkt()))
        {
            using (bnK<FFS<byte>> target = gbd.l9R<FFS<byte>>(result.Tkt()))
            {
                ImageExtensions.qpy(OnR.s2Y(source), OnR.s2Y(target), sourcePoints, targetPoints);
            }
        }
        return result;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public iDl mkP(int x, int y, int width, int height)
    {
        hfW area = new hfW(x, y, width, height);
        iDl result = new iDl(area.Width, area.Weo());
        using (bnK<FFS<byte>> source = gbd.S9P<FFS<byte>>(Tkt(), area))
        {
            using (bnK<FFS<byte>> target = gbd.l9R<FFS<byte>>(result.Tkt()))
            {
                fnE.O9O<FFS<byte>>(source, target);
            }
        }
        return result;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ykS(Color color)
    {
        // Fills every pixel with the colour, passing its Bb, Gb, Rb and Ab components to the
        // FFS<byte> constructor in that order.
        gbd.x96<FFS<byte>>(Tkt(), new FFS<byte>((byte)color.Bb, (byte)color.Gb, (byte)color.Rb, (byte)color.Ab));
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Ek4(FFS<byte> color)
    {
        gbd.x96<FFS<byte>>(Tkt(), color);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void wkH(byte maxAlpha)
    {
        Dnk.g2z(new Action<hng>(thread =>
        {
            if (Tkt()[thread.t2K, thread.v2l].Iui > maxAlpha)
            {
                Tkt()[thread.t2K, thread.v2l].Iui = maxAlpha;
            }
        }), gbd.Width<FFS<byte>>(Tkt()), gbd.L9N<FFS<byte>>(Tkt()));
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void kk5(List<FFS<byte>> colors)
    {
        Dnk.g2z(new Action<hng>(thread =>
        {
            FFS<byte> pixel = Tkt()[thread.t2K, thread.v2l];
            if (pixel.Iui == 255 && colors.Any(color => s00.Nul(pixel, color)))
            {
                Tkt()[thread.t2K, thread.v2l].Iui = 0;
            }
        }), gbd.Width<FFS<byte>>(Tkt()), gbd.L9N<FFS<byte>>(Tkt()));
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [System.Runtime.CompilerServices.SpecialName]
    public bool Gkn()
    {
        FFS<byte>[,] array = Tkt();
        int lowerBound = array.GetLowerBound(0);
        int upperBound = array.GetUpperBound(0);
        int lowerBound2 = array.GetLowerBound(1);
        int upperBound2 = array.GetUpperBound(1);
        for (int i = lowerBound2; i <= upperBound2; i++)
        {
            for (int j = lowerBound; j <= upperBound; j++)
            {
                FFS<byte> dur = array[j, i];
                if (dur.Iui != 0 || dur.Dur != 0 || dur.cus != 0 || dur.cuA != 0)
                {
                    return false;
                }
            }
        }
        return true;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void FkU(int color, int? background)
    {
        FFS<byte> overlay = FFS<byte>.Su3(color);
        FFS<byte> fill = FFS<byte>.Su3(background ?? 0);
        Dnk.g2z(new Action<hng>(thread =>
        {
            FFS<byte> pixel = Tkt()[thread.t2K, thread.v2l];
            if (pixel.Iui != 0)
            {
                pixel.cuA = (byte)(pixel.cuA | overlay.cuA);
                pixel.cus = (byte)(pixel.cus | overlay.cus);
                pixel.Dur = (byte)(pixel.Dur | overlay.Dur);
                pixel.Iui = (byte)(pixel.Iui | overlay.Iui);
            }
            else if (fill.Iui != 0)
            {
                pixel.cuA = fill.cuA;
                pixel.cus = fill.cus;
                pixel.Dur = fill.Dur;
                pixel.Iui = fill.Iui;
            }
            Tkt()[thread.t2K, thread.v2l] = pixel;
        }), gbd.Width<FFS<byte>>(Tkt()), gbd.L9N<FFS<byte>>(Tkt()));
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int HkX(bool smooth, bool reserved = false)
    {
        int textures = OpenTK.Graphics.OpenGL.GL.GenTexture();
        if (textures == 0)
        {
            textures = OpenTK.Graphics.OpenGL.GL.GenTexture();
        }
        OpenTK.Graphics.OpenGL.GL.BindTexture(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, textures);
        OpenTK.Graphics.OpenGL.GL.GetFloat(OpenTK.Graphics.OpenGL.GetPName.MaxTextureMaxAnisotropyExt, out float maxAnisotropy);
        OpenTK.Graphics.OpenGL.GL.TexParameter(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, OpenTK.Graphics.OpenGL.TextureParameterName.TextureMaxAnisotropyExt, maxAnisotropy);
        int target = (int)OpenTK.Graphics.OpenGL.TextureMinFilter.Nearest;
        if (smooth)
        {
            target = (int)OpenTK.Graphics.OpenGL.TextureMinFilter.Linear;
        }
        OpenTK.Graphics.OpenGL.GL.TexParameter(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, OpenTK.Graphics.OpenGL.TextureParameterName.TextureMagFilter, target);
        OpenTK.Graphics.OpenGL.GL.TexParameter(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, OpenTK.Graphics.OpenGL.TextureParameterName.TextureMinFilter, target);
        OpenTK.Graphics.OpenGL.GL.TexParameter(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, OpenTK.Graphics.OpenGL.TextureParameterName.TextureWrapS, (int)OpenTK.Graphics.OpenGL.TextureWrapMode.ClampToEdge);
        OpenTK.Graphics.OpenGL.GL.TexParameter(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, OpenTK.Graphics.OpenGL.TextureParameterName.TextureWrapT, (int)OpenTK.Graphics.OpenGL.TextureWrapMode.ClampToEdge);
        using (bnK<FFS<byte>> bnK2 = gbd.l9R<FFS<byte>>(Tkt()))
        {
            OpenTK.Graphics.OpenGL.GL.TexImage2D(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, 0, SylaNor.Maps.OTK.HelperOGL.CDI(32), Width, Gky(), 0, SylaNor.Maps.OTK.HelperOGL.ADu(32), OpenTK.Graphics.OpenGL.PixelType.UnsignedByte, bnK2.ImageData);
        }
        return textures;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static iDl pkG(int width, int height)
    {
        iDl image = new iDl(width, height);
        using (bnK<FFS<byte>> bnK2 = gbd.l9R<FFS<byte>>(image.Tkt()))
        {
            OpenTK.Graphics.OpenGL.GL.ReadPixels(0, 0, width, height, SylaNor.Maps.OTK.HelperOGL.ADu(32), OpenTK.Graphics.OpenGL.PixelType.UnsignedByte, bnK2.ImageData);
        }
        return new iDl(Pno.w2p<FFS<byte>>(image.Tkt(), (Fnx)2));
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public iDl okb(int width, int height, bool smooth = true)
    {
        if (width == Width && height == Gky())
        {
            return this;
        }
        if (!smooth)
        {
            return new iDl(QDJ.sx7<FFS<byte>>(Tkt(), new mfs(width, height), (NDn)0));
        }
        return Yk6(width, height);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private iDl jkf(int width, int height)
    {
        km kmS = new km();
        kmS.Eli = this;
        if (width == Width && height == Gky())
        {
            return this;
        }
        kmS.Mlg = new iDl(width, height);
        kmS.Mls = (float)(Width - 1) / (float)width;
        kmS.Rlr = (float)(Gky() - 1) / (float)height;
        Dnk.g2z(new Action<hng>(kmS.RlA), height, width);
        return kmS.Mlg;
    }

    private sealed partial class kg
    {
        public iDl Rlf;
        public iDl Hlt;
    }

    private sealed partial class km
    {
        public float Mls;
        public float Rlr;
        public iDl Eli;
        public iDl Mlg;
    }
}
}
