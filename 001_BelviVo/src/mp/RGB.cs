/*
 * Generic colour structs stored as blue, green and red fields, with alpha added in Bgra, plus
 * conversion helpers that work on byte channels. The static converters write into a struct the
 * caller passes by ref, and BgrExtensions wraps the Bgr ones so they return a new value instead.
 * The Bgra grey conversion drops alpha and reuses the Bgr formula. FromInt on both types splits an
 * int into bytes, and the named colours are fixed byte values.
 */
namespace mp
{
    using System.Runtime.CompilerServices;

    public struct Bgr<T> : c0o<T>, q0x, L0v, H0P<T> where T: struct
    {
        /// <summary>
        /// These three are the only instance fields, so DataFormat sees three channels of T.
        /// </summary>
        public T B;
        public T G;
        public T R;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Bgr(T b, T g, T r)
        {
            A6T.UDGQfz();
            this.B = b;
            this.G = g;
            this.R = r;
        }
    
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format(B6X.rmQz(39128), this.B, this.G, this.R);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Bgr<byte> FromInt(int value)
        {
            byte[] bytes;
            // BitConverter follows the machine's byte order. On little-endian hardware 0x00FF8040
            // gives B=0x40, G=0x80, R=0xFF, and the top byte is dropped.
            bytes = System.BitConverter.GetBytes(value);
            return new Bgr<byte>(bytes[0], bytes[1], bytes[2]);
        }

        /// <summary>
        /// Although they are declared on Bgr&lt;T&gt;, these named colours return Bgr&lt;byte&gt;,
        /// so callers must name some T, as in Bgr&lt;byte&gt;.Red.
        /// </summary>
        public static Bgr<byte> Red
        {
            get { return new Bgr<byte> { B = 0, G = 0, R = 255 }; }
        }

        public static Bgr<byte> Blue
        {
            get { return new Bgr<byte> { B = 255, G = 0, R = 0 }; }
        }

        public static Bgr<byte> Green
        {
            get { return new Bgr<byte> { B = 0, G = 255, R = 0 }; }
        }

        public static Bgr<byte> Black
        {
            get { return new Bgr<byte> { B = 0, G = 0, R = 0 }; }
        }

        public static Bgr<byte> White
        {
            get { return new Bgr<byte> { B = 255, G = 255, R = 255 }; }
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static void ToGray(Bgr<byte> color, ref z0b<byte> gray)
        {
            int value;
            // Computes (2R + 5G + B) / 8 with shifts. The weights sum to 8, so white gives 2040 >>
            // 3 = 255 and the result always fits a byte; pure red gives 510 >> 3 = 63.
            value = (((color.R << 1) + (color.G << 2)) + color.G + color.B) >> 3;
            gray.Iuz = (byte) value;
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static void ToBgra(Bgr<byte> color, ref Bgra<byte> result)
        {
            result.B = color.B;
            result.G = color.G;
            result.R = color.R;
            result.A = (byte) 255;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static void ToBgra(Bgr<byte> color, ref Bgra<byte> result, byte alpha = 0xff)
        {
            // Does the same copy as the overload above, but takes alpha from the argument.
            result.B = color.B;
            result.G = color.G;
            result.R = color.R;
            result.A = alpha;
        }
        
        /// <summary>
        /// Integer HSV on byte channels: the value goes to jIF, the saturation to VIa and half the
        /// hue in degrees to fIm.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static void ToHsv(Bgr<byte> color, ref Y0h<byte> hsv)
        {
            int max;
            int min;
            max = (color.R >= color.G) ? ((color.R >= color.B) ? color.R : color.B) : ((color.G >= color.B) ? color.G : color.B);
            min = (color.R <= color.G) ? ((color.R <= color.B) ? color.R : color.B) : ((color.G <= color.B) ? color.G : color.B);
            // The value is the largest component. Black (max 0) takes the else branch and gets hue
            // and saturation 0.
            hsv.jIF = (byte) max;
            if (hsv.jIF != 0)
            {
                // Saturation is scaled to 0..255 and is non-zero exactly when max > min, since 255
                // * 1 / 255 is already 1, so the divisions by max - min below never see zero. For
                // R=200, G=100, B=100 it is 255 * 100 / 200 = 127.
                hsv.VIa = (byte) ((0xff * (max - min)) / max);
                if (hsv.VIa != 0)
                {
                    int hue;
                    hue = 0;
                    // Hue in degrees comes from whichever channel is largest, with red checked
                    // first on ties. Red gives -60..60, with negatives wrapped into 300..359;
                    // green gives 60..180 and blue 180..300. Integer division truncates toward
                    // zero, so 60 * -1 / 255 becomes 0 and is not wrapped.
                    if (max == color.R)
                    {
                        hue = (0x3c * (color.G - color.B)) / (max - min);
                        if (hue < 0)
                        {
                            hue += 360;
                        }
                    }
                    else if (max == color.G)
                    {
                        hue = (0x78 + ((0x3c * (color.B - color.R)) / (max - min)));
                    }
                    else
                    {
                        hue = (0xf0 + (((0x3c * (color.R - color.G)) / (max - min))));
                    }
                    // Halving keeps 0..359 inside a byte as 0..179. Pure blue gives 240 >> 1 =
                    // 120, and yellow, taken by the red branch, gives 60 >> 1 = 30.
                    hsv.fIm = (byte) (hue >> 1);
                }
                else
                {
                    // A grey pixel has no hue, so it is set to 0.
                    hsv.fIm = 0;
                }
            }
            else
            {
                hsv.fIm = 0;
                hsv.VIa = 0;
            }
        }
    }

    public static class BgrExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static z0b<byte> ToGray(this Bgr<byte> color)
        {
            z0b<byte> gray;
            gray = default(z0b<byte>);
            Bgr<byte>.ToGray(color, ref gray);
            return gray;
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static Y0h<byte> ToHsv(this Bgr<byte> color)
        {
            Y0h<byte> hsv;
            hsv = default(Y0h<byte>);
            Bgr<byte>.ToHsv(color, ref hsv);
            return hsv;
        }
    }

    /// <summary>
    /// Bgr with a fourth field, so DataFormat sees four channels of T.
    /// </summary>
    public struct Bgra<T> : V07<T>, t09, L0v, H0P<T> where T: struct
    {
        public T B;
        public T G;
        public T R;
        public T A;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Bgra(T b, T g, T r, T a)
        {
            A6T.UDGQfz();
            this.B = b;
            this.G = g;
            this.R = r;
            this.A = a;
        }
    
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format(B6X.rmQz(39176), new object[] { this.B, this.G, this.R, this.A });
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Equals(Bgra<T> other)
        {
            // All four fields must match through T.Equals.
            return (((this.A.Equals(other.A) && this.R.Equals(other.R)) && this.G.Equals(other.G)) && this.B.Equals(other.B));
        }
 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ToBgr(Bgra<byte> color, ref Bgr<byte> result)
        {
            result.B = color.B;
            result.G = color.G;
            result.R = color.R;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ToGray(Bgra<byte> color, ref z0b<byte> gray)
        {
            // Alpha plays no part in the grey value, so a fully transparent white still gives 255.
            Bgr<byte> bgr;
            bgr = default(Bgr<byte>);
            Bgra<T>.ToBgr(color, ref bgr);
            Bgr<byte>.ToGray(bgr, ref gray);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Bgra<byte> FromInt(int value)
        {
            byte[] bytes;
            // Works like Bgr FromInt but keeps all four bytes. On little-endian hardware
            // 0x7F102030 gives B=0x30, G=0x20, R=0x10, A=0x7F.
            bytes = System.BitConverter.GetBytes(value);
            return new Bgra<byte>(bytes[0], bytes[1], bytes[2], bytes[3]);
        }

        public static Bgra<byte> Transparent
        {
            // All zero, the same as default(Bgra<byte>); Black differs from it only in its alpha
            // of 255.
            get { return new Bgra<byte> { B = 0, G = 0, R = 0, A = 0 }; }
        }

        public static Bgra<byte> Black
        {
            get { return new Bgra<byte> { B = 0, G = 0, R = 0, A = 255 }; }
        }

        public static Bgra<byte> White
        {
            get { return new Bgra<byte> { B = 0xff, G = 0xff, R = 0xff, A = 0xff }; }
        }

        public static Bgra<byte> Green
        {
            get { return new Bgra<byte> { B = 0, G = 0xff, R = 0, A = 0xff }; }
        }

        public static Bgra<byte> DarkGreen
        {
            get { return new Bgra<byte> { B = 0, G = 0x80, R = 0, A = 0xff }; }
        }

        public static Bgra<byte> Blue
        {
            get { return new Bgra<byte> { B = 0xff, G = 0, R = 0, A = 0xff }; }
        }

        public static Bgra<byte> Red
        {
            get { return new Bgra<byte> { B = 0, G = 0, R = 0xff, A = 0xff }; }
        }

        public static Bgra<byte> LightRed
        {
            get { return new Bgra<byte> { B = 0x80, G = 0x80, R = 0xff, A = 0xff }; }
        }

        public static Bgra<byte> Yellow
        {
            get { return new Bgra<byte> { B = 0, G = 0xff, R = 0xff, A = 0xff }; }
        }

        public static Bgra<byte> LightYellow
        {
            get { return new Bgra<byte> { B = 0x80, G = 0xff, R = 0xff, A = 0xff }; }
        }

        public static Bgra<byte> PaleYellow
        {
            get { return new Bgra<byte> { B = 200, G = 0xff, R = 0xff, A = 0xff }; }
        }

        public static Bgra<byte> Magenta
        {
            get { return new Bgra<byte> { B = 0xff, G = 0, R = 0xff, A = 0xff }; }
        }

        public static Bgra<byte> LightMagenta
        {
            get { return new Bgra<byte> { B = 0xff, G = 0x80, R = 0xff, A = 0xff }; }
        }

        public static Bgra<byte> LightGray
        {
            // Unlike the other named colours, this one is built through the constructor, so its
            // A6T.UDGQfz call runs too. The object initializers start from the default struct
            // without running it.
            get { return new Bgra<byte>(0xdd, 0xdd, 0xdd, 0xff); }
        }
    }
}
