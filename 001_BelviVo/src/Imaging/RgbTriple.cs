using System;
using System.Runtime.CompilerServices;

namespace Imaging
{
    public struct RgbTriple<T> : IColorModel<T>, IMultiChannel, IPixelValue, IPixel<T>
        where T : struct
    {
        public T Blue;

        public T Green;

        public T Red;

        public RgbTriple(T blue, T green, T red)
        {
            Blue = blue;
            Green = green;
            Red = red;
        }

        public override string ToString()
        {
            return $"R:{Blue} G:{Green} B:{Red}";
        }

        public static RgbTriple<byte> FromPackedInt(int a)
        {
            // BitConverter follows the machine byte order. On little-endian hardware, byte 0 is
            // the lowest byte of the int and the top byte is dropped.
            var output = BitConverter.GetBytes(a);
            return new RgbTriple<byte>(output[0], output[1], output[2]);
        }

        public static RgbTriple<byte> PureRed
        {
            get
            {
                return new RgbTriple<byte>
                {
                    Blue = 0,
                    Green = 0,
                    Red = 255
                };
            }
        }

        public static RgbTriple<byte> PureBlue
        {
            get
            {
                return new RgbTriple<byte>
                {
                    Blue = 255,
                    Green = 0,
                    Red = 0
                };
            }
        }

        public static RgbTriple<byte> PureGreen
        {
            get
            {
                return new RgbTriple<byte>
                {
                    Blue = 0,
                    Green = 255,
                    Red = 0
                };
            }
        }

        public static RgbTriple<byte> Black
        {
            get
            {
                return new RgbTriple<byte>
                {
                    Blue = 0,
                    Green = 0,
                    Red = 0
                };
            }
        }

        public static RgbTriple<byte> White
        {
            get
            {
                return new RgbTriple<byte>
                {
                    Blue = 255,
                    Green = 255,
                    Red = 255
                };
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ToGrayscale(RgbTriple<byte> a, ref GrayPixel<byte> b)
        {
            // This uses integer weights 2/8 R, 5/8 G and 1/8 B, with shifts in place of
            // multiplies. The maximum is (510+1275+255)>>3 = 255, so the cast never overflows.
            // Pure red 255 gives 510>>3 = 63.
            int output = ((a.Red << 1) + (a.Green << 2) + a.Green + a.Blue) >> 3;
            b.Value = (byte)output;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ToRgbaOpaque(RgbTriple<byte> a, ref RgbaColor<byte> b)
        {
            b.Red = a.Blue;
            b.Green = a.Green;
            b.Blue = a.Red;
            // The source has no alpha, so the result is always fully opaque.
            b.Alpha = 255;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ToRgba(RgbTriple<byte> a, ref RgbaColor<byte> b, byte c = 255)
        {
            b.Red = a.Blue;
            b.Green = a.Green;
            b.Blue = a.Red;
            // The default alpha of 255 makes this behave like ToRgbaOpaque.
            b.Alpha = c;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ToHsv(RgbTriple<byte> a, ref HsvPixel<byte> d)
        {
            var min = a.Red < a.Green ? (a.Red < a.Blue ? a.Red : a.Blue) : (a.Green < a.Blue ? a.Green : a.Blue);
            var max = a.Red > a.Green ? (a.Red > a.Blue ? a.Red : a.Blue) : (a.Green > a.Blue ? a.Green : a.Blue);
            d.Brightness = max;
            // Black has no defined hue or saturation, and returning early here avoids dividing by
            // max = 0.
            if (d.Brightness == 0)
            {
                d.Hue = 0;
                d.Saturation = 0;
                return;
            }

            // Integer division truncates. For max 200 and min 100, this gives 255*100/200 = 127.
            d.Saturation = (byte)(255 * (max - min) / max);
            // A saturation of 0 also covers max == min, which would otherwise divide by zero
            // below.
            if (d.Saturation == 0)
            {
                d.Hue = 0;
                return;
            }

            int hue = 0;
            if (max == a.Red)
            {
                hue = 60 * (a.Green - a.Blue) / (max - min);
                if (hue < 0)
                {
                    // Keeps hue in 0..359. For example, R=255, G=0, B=51 gives -12, which becomes
                    // 348.
                    hue += 360;
                }
            }
            else if (max == a.Green)
            {
                hue = 120 + 60 * (a.Blue - a.Red) / (max - min);
            }
            else
            {
                hue = 240 + 60 * (a.Red - a.Green) / (max - min);
            }

            // Degrees are halved so the 0..359 range fits in a byte as 0..179. For example, 348 is
            // stored as 174.
            d.Hue = (byte)(hue / 2);
        }
    }
}
