/*
 * Converts byte colour structs into the four-double DoubleRect that the native drawing calls take
 * as a colour.
 */
using System.Runtime.CompilerServices;

namespace Imaging
{
    static class ScalarExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DoubleRect ToScalarRgb(this RgbTriple<byte> color)
        {
            return new DoubleRect { MinX = color.Blue, MinY = color.Green, MaxX = color.Red, MaxY = 255 };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DoubleRect ToScalarRgba(this RgbaColor<byte> color)
        {
            // Keeps red, green, blue, alpha order, so alpha travels as the fourth channel.
            return new DoubleRect { MinX = color.Red, MinY = color.Green, MaxX = color.Blue, MaxY = color.Alpha };
        }
    }
}
