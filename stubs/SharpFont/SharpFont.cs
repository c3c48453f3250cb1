// Stand-in for SharpFont (the FreeType wrapper; not served): a plain stand-in. A face opens an
// existing font file, knows no characters and renders every glyph as an empty bitmap, so the
// label renderers run but draw no text.
using System;
using System.IO;

namespace SharpFont
{
    /// <summary>A fixed-point value with 6 fraction bits (1/64 units).</summary>
    public struct Fixed26Dot6
    {
        readonly int _value;

        Fixed26Dot6(int raw) => _value = raw;

        public static implicit operator Fixed26Dot6(int value) => new Fixed26Dot6(value << 6);

        public static explicit operator Fixed26Dot6(float value) => new Fixed26Dot6((int)(value * 64));

        public static explicit operator Fixed26Dot6(double value) => new Fixed26Dot6((int)(value * 64));

        public static explicit operator int(Fixed26Dot6 value) => value._value >> 6;

        public static explicit operator double(Fixed26Dot6 value) => value._value / 64.0;
    }

    /// <summary>A fixed-point value with 16 fraction bits.</summary>
    public struct Fixed16Dot16
    {
        readonly int _value;

        public Fixed16Dot16(double value) => _value = (int)(value * 65536);

        public static implicit operator Fixed16Dot16(int value) => new Fixed16Dot16((double)value);
    }

    public struct FTVector
    {
        public FTVector(Fixed16Dot16 x, Fixed16Dot16 y)
        {
            X = x;
            Y = y;
        }

        public Fixed16Dot16 X { get; }

        public Fixed16Dot16 Y { get; }
    }

    public struct FTVector26Dot6
    {
        public Fixed26Dot6 X { get; }

        public Fixed26Dot6 Y { get; }
    }

    public struct FTMatrix
    {
        public FTMatrix(FTVector row0, FTVector row1)
        {
            Row0 = row0;
            Row1 = row1;
        }

        public FTVector Row0 { get; }

        public FTVector Row1 { get; }
    }

    [Flags]
    public enum LoadFlags
    {
        Default = 0,
        Render = 1,
        NoBitmap = 2,
    }

    public enum LoadTarget
    {
        Normal = 0,
    }

    public enum RenderMode
    {
        Normal = 0,
    }

    public enum PixelMode
    {
        None = 0,
        Mono = 1,
        Gray = 2,
    }

    public enum StrokerLineCap
    {
        Butt,
        Round,
        Square,
    }

    public enum StrokerLineJoin
    {
        Round,
        Bevel,
        Miter,
    }

    public class Library : IDisposable
    {
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    /// <summary>A rendered glyph bitmap; always empty here.</summary>
    public class FTBitmap
    {
        public int Width => 0;

        public int Rows => 0;

        public int Pitch => 0;

        public PixelMode PixelMode => PixelMode.Gray;

        public bool IsDisposed => false;

        public byte[] BufferData => new byte[0];
    }

    public class GlyphMetrics
    {
        public Fixed26Dot6 HorizontalBearingY { get; }
    }

    /// <summary>The glyph last loaded into a face: empty, with no advance.</summary>
    public class GlyphSlot
    {
        public FTBitmap Bitmap { get; } = new FTBitmap();

        public GlyphMetrics Metrics { get; } = new GlyphMetrics();

        public FTVector26Dot6 Advance { get; }

        public int BitmapLeft => 0;

        public int BitmapTop => 0;

        public Glyph GetGlyph() => new Glyph();
    }

    public class Glyph
    {
        public Glyph Stroke(Stroker stroker, bool destroy) => this;

        public void ToBitmap(RenderMode renderMode, FTVector26Dot6 origin, bool destroy)
        {
        }

        public BitmapGlyph ToBitmapGlyph() => new BitmapGlyph();
    }

    public class BitmapGlyph
    {
        public FTBitmap Bitmap { get; } = new FTBitmap();
    }

    public class Stroker
    {
        public Stroker(Library library)
        {
        }

        public void Set(int radius, StrokerLineCap lineCap, StrokerLineJoin lineJoin, Fixed16Dot16 miterLimit)
        {
        }
    }

    /// <summary>A font face; it opens the font file but knows no characters.</summary>
    public class Face
    {
        public Face(Library library, string path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("Font not found", path);
        }

        public GlyphSlot Glyph { get; } = new GlyphSlot();

        public void SetCharSize(Fixed26Dot6 width, Fixed26Dot6 height, uint horizontalResolution, uint verticalResolution)
        {
        }

        public void SetTransform()
        {
        }

        public void SetTransform(FTMatrix matrix)
        {
        }

        /// <summary>The glyph index of a character; 0, as this face has no glyphs.</summary>
        public uint GetCharIndex(uint charCode) => 0;

        public void LoadChar(uint charCode, LoadFlags flags, LoadTarget target)
        {
        }
    }
}
