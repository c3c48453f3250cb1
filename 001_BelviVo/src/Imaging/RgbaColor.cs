/*
 * A four-channel color stored as Red, Green, Blue, Alpha, with a field-by-field equality check, a
 * packed-int decoder, named constants and conversions to a three-channel RgbTriple and to
 * grayscale. Grayscale has no formula of its own: it copies into an RgbTriple and reuses that
 * type's weighted sum, so the channel mapping in CopyToRgb decides which channel gets which
 * weight.
 */
using System;
using System.Runtime.CompilerServices;

namespace Imaging
{
    public struct RgbaColor<T> : IColorQuad<T>, IQuadColor, IPixelValue, IPixel<T>
        where T : struct
    {
        public T Red;

        public T Green;

        public T Blue;

        public T Alpha;

        /// <summary>
        /// Parameters follow field order, so FromPackedInt's byte order maps straight onto them.
        /// </summary>
        public RgbaColor(T red, T green, T blue, T alpha)
        {
            Red = red;
            Green = green;
            Blue = blue;
            Alpha = alpha;
        }

        public override string ToString()
        {
            return $"R:{Red} G:{Green} B:{Blue} A:{Alpha}";
        }

        public bool IsEqualTo(RgbaColor<T> other)
        {
            // Compares all four channels with Equals, alpha included, so two colors that differ
            // only in opacity are unequal.
            return Alpha.Equals(other.Alpha) && Blue.Equals(other.Blue) && Green.Equals(other.Green) && Red.Equals(other.Red);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void CopyToRgb(RgbaColor<byte> source, ref RgbTriple<byte> target)
        {
            // Red goes to the triple's Blue and Blue to its Red, the reverse of RgbTriple.ToRgba,
            // so a round trip returns the same channels; alpha is dropped.
            target.Blue = source.Red;
            target.Green = source.Green;
            target.Red = source.Blue;
        }

        public static void ToGrayscale(RgbaColor<byte> source, ref GrayPixel<byte> target)
        {
            // Through CopyToRgb, this color's Blue lands in the triple's Red (weight 2) and its
            // Red lands in the triple's Blue (weight 1); for example, Red 255, Green 0, Blue 0
            // gives 255 >> 3 = 31.
            var rgb = default(RgbTriple<byte>);
            CopyToRgb(source, ref rgb);
            RgbTriple<byte>.ToGrayscale(rgb, ref target);
        }

        public static RgbaColor<byte> FromPackedInt(int packed)
        {
            // On little-endian hardware the bytes go from low to high into Red, Green, Blue and
            // Alpha, the reverse of RgbaExtensions.ToPackedInt, so 0xFF030201 decodes to Red 1,
            // Green 2, Blue 3, Alpha 255.
            var output = BitConverter.GetBytes(packed);
            return new RgbaColor<byte>(output[0], output[1], output[2], output[3]);
        }

        /// <summary>
        /// Each named color returns a new value on every access. Transparent is all zeros, the same
        /// as default(RgbaColor&lt;byte&gt;), while every other constant here is fully opaque.
        /// </summary>
        public static RgbaColor<byte> Transparent
        {
            get
            {
                return new RgbaColor<byte>
                {
                    Red = 0,
                    Green = 0,
                    Blue = 0,
                    Alpha = 0
                };
            }
        }

        /// <summary>
        /// Black keeps alpha 255, so it differs from Transparent only in opacity, and IsEqualTo
        /// tells the two apart.
        /// </summary>
        public static RgbaColor<byte> Black
        {
            get
            {
                return new RgbaColor<byte>
                {
                    Red = 0,
                    Green = 0,
                    Blue = 0,
                    Alpha = 255
                };
            }
        }

        public static RgbaColor<byte> White
        {
            get
            {
                return new RgbaColor<byte>
                {
                    Red = 255,
                    Green = 255,
                    Blue = 255,
                    Alpha = 255
                };
            }
        }

        public static RgbaColor<byte> PureGreen
        {
            get
            {
                return new RgbaColor<byte>
                {
                    Red = 0,
                    Green = 255,
                    Blue = 0,
                    Alpha = 255
                };
            }
        }

        public static RgbaColor<byte> DarkGreen
        {
            get
            {
                return new RgbaColor<byte>
                {
                    Red = 0,
                    Green = 128,
                    Blue = 0,
                    Alpha = 255
                };
            }
        }

        public static RgbaColor<byte> PureRed
        {
            get
            {
                return new RgbaColor<byte>
                {
                    Red = 255,
                    Green = 0,
                    Blue = 0,
                    Alpha = 255
                };
            }
        }

        public static RgbaColor<byte> PureBlue
        {
            get
            {
                return new RgbaColor<byte>
                {
                    Red = 0,
                    Green = 0,
                    Blue = 255,
                    Alpha = 255
                };
            }
        }

        public static RgbaColor<byte> SoftBlue
        {
            get
            {
                return new RgbaColor<byte>
                {
                    Red = 128,
                    Green = 128,
                    Blue = 255,
                    Alpha = 255
                };
            }
        }

        public static RgbaColor<byte> Cyan
        {
            get
            {
                return new RgbaColor<byte>
                {
                    Red = 0,
                    Green = 255,
                    Blue = 255,
                    Alpha = 255
                };
            }
        }

        public static RgbaColor<byte> LightCyan
        {
            get
            {
                return new RgbaColor<byte>
                {
                    Red = 128,
                    Green = 255,
                    Blue = 255,
                    Alpha = 255
                };
            }
        }

        public static RgbaColor<byte> PaleCyan
        {
            get
            {
                return new RgbaColor<byte>
                {
                    Red = 200,
                    Green = 255,
                    Blue = 255,
                    Alpha = 255
                };
            }
        }

        public static RgbaColor<byte> Magenta
        {
            get
            {
                return new RgbaColor<byte>
                {
                    Red = 255,
                    Green = 0,
                    Blue = 255,
                    Alpha = 255
                };
            }
        }

        public static RgbaColor<byte> LightMagenta
        {
            get
            {
                return new RgbaColor<byte>
                {
                    Red = 255,
                    Green = 128,
                    Blue = 255,
                    Alpha = 255
                };
            }
        }

        /// <summary>
        /// Hex 0xdd is 221 for each color channel, with full alpha.
        /// </summary>
        public static RgbaColor<byte> LightGray
        {
            get
            {
                return new RgbaColor<byte>
                {
                    Red = 0xdd,
                    Green = 0xdd,
                    Blue = 0xdd,
                    Alpha = 0xff
                };
            }
        }
    }
}
