/*
 * A three-channel byte color with named constants, packed-int decoding and conversions to
 * grayscale, four-channel RGBA and HSV. The converters are static methods that write into a
 * caller-supplied ref target, and ColorExtensions and RgbaColor wrap them. The RGBA converters and
 * FromPackedInt pair the Blue field with RgbaColor's Red and with the packed int's low byte.
 */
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

        /// <summary>
        /// BitConverter uses machine byte order; on little-endian hardware the low byte goes to
        /// Blue and the third byte to Red, and the top byte is dropped.
        /// </summary>
        public static RgbTriple<byte> FromPackedInt(int packed)
        {
            var output = BitConverter.GetBytes(packed);
            return new RgbTriple<byte>(output[0], output[1], output[2]);
        }

        /// <summary>
        /// Each named color getter builds a new value on every access.
        /// </summary>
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
        public static void ToGrayscale(RgbTriple<byte> source, ref GrayPixel<byte> target)
        {
            // Weights Red by 2, Green by 5 (shift by 2 plus one more) and Blue by 1, then divides
            // by 8. The weights sum to 8, so white gives 2040 >> 3 = 255 and the result always
            // fits a byte.
            int output = ((source.Red << 1) + (source.Green << 2) + source.Green + source.Blue) >> 3;
            target.Value = (byte)output;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ToRgbaOpaque(RgbTriple<byte> source, ref RgbaColor<byte> target)
        {
            // The channels cross over: Blue goes to Red and Red to Blue, Green is kept, and alpha
            // is forced to fully opaque.
            target.Red = source.Blue;
            target.Green = source.Green;
            target.Blue = source.Red;
            target.Alpha = 255;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ToRgba(RgbTriple<byte> source, ref RgbaColor<byte> target, byte alpha = 255)
        {
            // Same channel mapping as ToRgbaOpaque, but with a caller-chosen alpha.
            target.Red = source.Blue;
            target.Green = source.Green;
            target.Blue = source.Red;
            target.Alpha = alpha;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ToHsv(RgbTriple<byte> source, ref HsvPixel<byte> target)
        {
            var min = source.Red < source.Green ? (source.Red < source.Blue ? source.Red : source.Blue) : (source.Green < source.Blue ? source.Green : source.Blue);
            var max = source.Red > source.Green ? (source.Red > source.Blue ? source.Red : source.Blue) : (source.Green > source.Blue ? source.Green : source.Blue);
            // Brightness is the largest channel; black stops here, so nothing below divides by
            // zero.
            target.Brightness = max;
            if (target.Brightness == 0)
            {
                target.Hue = 0;
                target.Saturation = 0;
                return;
            }

            // Saturation scales the channel spread to 0..255; for example, max 200 and min 50 give
            // 255*150/200 = 191. Zero means gray, where max equals min and hue is undefined.
            target.Saturation = (byte)(255 * (max - min) / max);
            if (target.Saturation == 0)
            {
                target.Hue = 0;
                return;
            }

            int hue = 0;
            if (max == source.Red)
            {
                // Integer division truncates toward zero; for example, R=255, G=0, B=128 gives
                // -7680/255 = -30, which wraps to 330.
                hue = 60 * (source.Green - source.Blue) / (max - min);
                if (hue < 0)
                {
                    hue += 360;
                }
            }
            else if (max == source.Green)
            {
                hue = 120 + 60 * (source.Blue - source.Red) / (max - min);
            }
            else
            {
                hue = 240 + 60 * (source.Red - source.Green) / (max - min);
            }

            // The hue in degrees, 0..359, is halved to fit a byte as 0..179, so the example above
            // stores 165.
            target.Hue = (byte)(hue / 2);
        }
    }
}
