/*
 * Describes structs whose instance fields all share one primitive type, and defines colour structs
 * stored in blue, green, red (and alpha) order with conversions between them. RealStructInfo reads
 * a struct's fields by reflection, requires them to be non-empty, identical and primitive, and
 * records the field type, the field count and the marshalled size of one field. FromType passes
 * the private Create factory and the type to bSf on stA.UdD. The conversions take the source by
 * value and write into a caller-supplied ref target, so only the fields they assign change.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace nP
{
    public class RealStructInfo : IEquatable<RealStructInfo>
    {
        private Type _managedHandle; // The type of the struct this instance represents
        private int _elementCount; // The number of elements within struct
        private int _sizeOf; // The size of this type taking into account the element count
        private Type _primitiveType; // The primitive type which represents the struct this class 'realises'

        public Type GetManagedType() => this._managedHandle;

        private void SetManagedType(Type a) => this._managedHandle = a;

        public int GetElementCount() => this._elementCount;

        private void SetElementCount(int a) => this._elementCount = a;

        public int GetSizeOf() => this._sizeOf;

        private void SetSizeOf(int a) => this._sizeOf = a;

        public Type GetPrimitiveType() => this._primitiveType;

        private void SetPrimitiveType(Type a) => this._primitiveType = a;

        /// <summary>
        /// Bytes for the whole struct, one field size times the field count: Bgr&lt;byte&gt; gives
        /// 1 * 3 = 3 and Bgra&lt;float&gt; gives 4 * 4 = 16.
        /// </summary>
        public int GetTotalSize() => this.GetSizeOf() * this.GetElementCount();

        public static RealStructInfo Of<T>() => // Get an instance of this class which represents the specified struct
            RealStructInfo.FromType(typeof(T));

        public static RealStructInfo FromType(Type a)
        {
            return ((stA)stA.UdD).bSf<Type, RealStructInfo>(new Func<Type, RealStructInfo>(RealStructInfo.Create), a);
        }

        /// <summary>
        /// Only builds the object; every layout check is in GetFieldLayout, so an unsuitable type
        /// throws here before any info is returned.
        /// </summary>
        private static RealStructInfo Create(Type a)
        {
            RealStructInfo info = new RealStructInfo();
            info.SetManagedType(a);
            (Type, int) tuple = RealStructInfo.GetFieldLayout(a);
            info.SetElementCount(tuple.Item2); // How many fields does this struct contain?
            info.SetPrimitiveType(tuple.Item1); // What type do all fields have in this struct? (throws an exception if fields are of different types)
            info.SetSizeOf(Marshal.SizeOf(tuple.Item1)); // The size of an element within the structure
            return info;
        }

        private static (Type, int) GetFieldLayout(Type a)
        {
            Type primitiveType;
            int elementCount;
            // Get all non-static fields of the structure using reflection
            Type[] fieldTypes = a.GetFields(~BindingFlags.Static)
                // Transform them into their comprising types
                .Select(x => x.FieldType)
                .ToArray();
            // An empty field array also passes this test, because Where never runs the lambda and
            // 0 equals 0; fieldTypes[0] is reached only after the Length check below, so an empty
            // struct gets the "at least one element" message and not an index error.
            if (fieldTypes.Where(x => x.Equals(fieldTypes[0])).Count() == fieldTypes.Length) // Ensure all fields are of the same type
            {
                if (fieldTypes.Length == 0) // No fields at all, this is an error
                    throw new Exception("Structure must have at least one element!");
                if (!fieldTypes[0].IsValueType)
                    throw new Exception("Fields within struct must be of a value type!");
                if (!fieldTypes[0].IsPrimitive)
                    throw new Exception("Fields within struct must be of a primitive type!");
                // Else, this is the 'primitive' type which represents our structure underneath
                primitiveType = fieldTypes[0];
                elementCount = fieldTypes.Length;
            }
            else
                throw new Exception("All fields within struct must be of the same type!");

            return (primitiveType, elementCount);
        }

        public bool Equals(RealStructInfo a) => this.IsEqual(a, RealStructInfo.EqualityMode.Exact);

        /// <summary>
        /// ElementCount and None fall through to the exception, so only Exact, PrimitiveType and
        /// ElementCountAndPrimitiveType are usable modes.
        /// </summary>
        public bool IsEqual(RealStructInfo a, RealStructInfo.EqualityMode b)
        {
            if (b == RealStructInfo.EqualityMode.Exact) // struct types and primitive types must match
                return (this.GetManagedType() == a.GetManagedType()) && (this.GetPrimitiveType() == a.GetPrimitiveType());
            else if (b == RealStructInfo.EqualityMode.PrimitiveType)
                return this.GetPrimitiveType() == a.GetPrimitiveType();
            else if (b == RealStructInfo.EqualityMode.ElementCountAndPrimitiveType)
                return (this.GetElementCount() == a.GetElementCount()) && (this.GetPrimitiveType() == a.GetPrimitiveType());
            else
                throw new Exception("Invalid use of equality test!");
        }

        public override string ToString() => String.Format("Struct: ({0}), Primitive: ({1})", this.GetManagedType().Name, this.GetPrimitiveType().Name);

        public enum EqualityMode
        {
            None,
            PrimitiveType,
            ElementCount,
            ElementCountAndPrimitiveType,
            Exact
        }
    }

    public static class StructExtensions
    {
        /// <summary>
        /// Reads every instance field of the boxed value and converts each with Convert.ChangeType,
        /// so a Bgr&lt;byte&gt; can become an int[] of length 3; the result's length is the field
        /// count.
        /// </summary>
        public static TElement[] ToElementArray<TStruct, TElement>(this TStruct value) where TStruct : c7j where TElement : struct
        {
            FieldInfo[] fields = typeof(TStruct).GetFields(~BindingFlags.Static);
            TElement[] data = new TElement[fields.Length];
            for (int i = 0; i < fields.Length; i++)
            {
                object o = fields[i].GetValue(value);
                data[i] = (TElement)Convert.ChangeType(o, typeof(TElement));
            }

            return data;
        }
    }

    /// <summary>
    /// Passes RealStructInfo's layout checks only when T is a primitive type, since all three
    /// fields are T.
    /// </summary>
    public struct Bgr<T> : K7n<T>, R7D, c7j, v7B<T> where T : struct
    {
        public T B;
        public T G;
        public T R;

        public Bgr(T blue, T green, T red)
        {
            B = blue;
            G = green;
            R = red;
        }

        public override string ToString() => string.Format("({0},{1},{2})", this.B, this.G, this.R);

        /// <summary>
        /// Converts the 32-bit signed integer to a color.
        /// </summary>
        /// <param name="a">The integer.</param>
        /// <returns>The color.</returns>
        public static Bgr<byte> FromInt32(int a)
        {
            // BitConverter uses the machine's byte order; on a little-endian machine 0x00FF8040
            // gives bytes 40, 80, FF, 00, so B=0x40, G=0x80, R=0xFF, and the highest byte is
            // dropped.
            byte[] bytes = BitConverter.GetBytes(a);
            return new Bgr<byte>(bytes[0], bytes[1], bytes[2]);
        }
        public static Bgr<byte> Red() => new Bgr<byte>() { B = 0, G = 0, R = 255 }; // Red

        public static Bgr<byte> Blue() => new Bgr<byte>() { B = 255, G = 0, R = 0 }; // Blue

        public static Bgr<byte> Green() => new Bgr<byte>() { B = 0, G = 255, R = 0 }; // Green

        public static Bgr<byte> Black() => new Bgr<byte>() { B = 0, G = 0, R = 0 }; // Black

        public static Bgr<byte> White() => new Bgr<byte>() { B = 255, G = 255, R = 255 }; // White

        /* Conversions */

        public static void ToGray(Bgr<byte> a, ref I79<byte> b) // Get an approximation of the RGB values in a greyscale format
        {
            // Shifts bind looser than addition, so this is (2R + 5G + B) >> 3; the weights add up
            // to 8, so white gives 2040 >> 3 = 255 and the result always fits a byte, while pure
            // red gives 510 >> 3 = 63.
            int score = (((a.R << 1) + (a.G << 2)) + a.G + (a.B) >> 3);
            b.UvV = (byte)score;
        }

        public static void ToBgra(Bgr<byte> a, ref Bgra<byte> b)
        {
            b.B = a.B;
            b.G = a.G;
            b.R = a.R;
            b.A = 255;
        }

        public static void ToBgraWithAlpha(Bgr<byte> a, ref Bgra<byte> b, byte c = 255)
        {
            b.B = a.B;
            b.G = a.G;
            b.R = a.R;
            b.A = c;
        }

        public static void ToHsv(Bgr<byte> a, ref P74<byte> b)
        {
            // 0 to 360 HSB representation
            byte min;
            if (a.R < a.G)
            {
                if (a.R < a.B)
                    min = a.R;
                else
                    min = a.B;
            }
            else
            {
                if (a.G < a.B)
                    min = a.G;
                else
                    min = a.B;
            }

            byte max;
            if (a.R > a.G)
            {
                if (a.R > a.B)
                    max = a.R;
                else
                    max = a.B;
            }
            else
            {
                if (a.G > a.B)
                    max = a.G;
                else
                    max = a.B;
            }

            // bvH receives the largest channel; when it is 0 all channels are 0, and returning
            // early avoids dividing by max below.
            b.bvH = max;
            if (b.bvH == 0)
            {
                b.xvn = 0;
                b.AvI = 0;
                return;
            }
            else
            {
                // Spread between the largest and smallest channel scaled to 0..255; it is 0 only
                // when max equals min, since any gap of at least 1 over a max of at most 255 gives
                // at least 1, so the return below also keeps max - min out of the divisor.
                b.AvI = (byte)(255 * (max - min) / (max));
                if (b.AvI == 0)
                {
                    b.xvn = 0;
                    return;
                }
                else
                {
                    int dm;
                    // Ties go to red first, then green: for R=255, G=0, B=255 this branch runs,
                    // giving 60 * -255 / 255 = -60, wrapped to 300.
                    if (max == a.R) // Red at max
                    {
                        dm = 60 * (a.G - a.B) / (max - min);
                        if (dm < 0)
                            dm = dm + 360;
                    }
                    else if (max == a.G) // Green at max
                        dm = 120 + 60 * (a.B - a.R) / (max - min);
                    else // Blue at max
                        dm = 240 + 60 * (a.R - a.G) / (max - min);

                    // The angle from 0 to 359 is halved so it fits a byte as 0..179; for R=255,
                    // G=128, B=0, dm = 7680 / 255 = 30 with integer division, stored as 15.
                    b.xvn = (byte)(dm / 2);
                }
            }
        }
    }

    public struct Bgra<T> : Y7d<T>, k73, c7j, v7B<T> where T : struct
    {
        public T B;
        public T G;
        public T R;
        public T A;

        public Bgra(T blue, T green, T red, T alpha)
        {
            B = blue;
            G = green;
            R = red;
            A = alpha;
        }

        public override string ToString() => String.Format("({0},{1},{2},{3})", B, G, R, A);

        public bool IsEqual(Bgra<T> a) => (A.Equals(a.A) && R.Equals(a.R) && G.Equals(a.G) && B.Equals(a.B));

        /* Conversions */

        public static void ToBgr(Bgra<byte> a, ref Bgr<byte> b)
        {
            b.B = a.B;
            b.G = a.G;
            b.R = a.R;
        }

        public static void ToGray(Bgra<byte> a, ref I79<byte> b)
        {
            var a1 = new Bgr<byte>();
            // The static ToBgr is reached through Bgra<T> for whatever T this struct has, but it
            // works only on byte channels; alpha is dropped before the grey weighting.
            Bgra<T>.ToBgr(a, ref a1);
            Bgr<byte>.ToGray(a1, ref b);
        }


        public static Bgra<byte> FromInt32(int a)
        {
            // Takes all four bytes in machine order; on a little-endian machine this is the
            // inverse of ToInt32, with alpha from the highest byte.
            byte[] bytes = BitConverter.GetBytes((int)a);
            return new Bgra<Byte>(bytes[0], bytes[1], bytes[2], bytes[3]);
        }

        public static Bgra<byte> Transparent() => new Bgra<byte>() { B = 0, G = 0, R = 0, A = 0 };

        public static Bgra<byte> Black() => new Bgra<byte>() { B = 0, G = 0, R = 0, A = 255 };

        public static Bgra<byte> White() => new Bgra<byte>() { B = 255, G = 255, R = 255, A = 255 };

        public static Bgra<byte> Green() => new Bgra<byte>() { B = 0, G = 255, R = 0, A = 255 };

        public static Bgra<byte> DarkGreen() => new Bgra<byte>() { B = 0, G = 128, R = 0, A = 255 };

        public static Bgra<byte> Blue() => new Bgra<byte>() { B = 255, G = 0, R = 0, A = 255 };

        public static Bgra<byte> Red() => new Bgra<byte>() { B = 0, G = 0, R = 255, A = 255 };

        public static Bgra<byte> LightRed() => new Bgra<byte>() { B = 128, G = 128, R = 255, A = 255 };

        public static Bgra<byte> Yellow() => new Bgra<byte>() { B = 0, G = 255, R = 255, A = 255 };

        public static Bgra<byte> LightYellow() => new Bgra<byte>() { B = 128, G = 255, R = 255, A = 255 };

        public static Bgra<byte> PaleYellow() => new Bgra<byte>() { B = 200, G = 255, R = 255, A = 255 };

        public static Bgra<byte> Magenta() => new Bgra<byte>() { B = 255, G = 0, R = 255, A = 255 };

        public static Bgra<byte> LightMagenta() => new Bgra<byte>() { B = 255, G = 128, R = 255, A = 255 };

        public static Bgra<byte> LightGray() => new Bgra<byte>(221, 221, 221, 255);
    }

    public static class BgraExtensions
    {
        public static int ToInt32(this Bgra<byte> a)
        {
            // Packs alpha into the top byte, then red, green and blue; any alpha of 128 or more
            // makes the int negative, e.g. opaque black gives 0xFF000000 = -16777216.
            return (int)(
                ((a.A & 0xff) << 24) |
                ((a.R & 0xff) << 16) |
                ((a.G & 0xff) << 8) |
                ((a.B & 0xff))
                );
        }

        public static bool Matches(this Bgra<byte> a, Bgra<byte> b)
        {
            // The second colour's alpha sets the tolerance, so delta ranges from 0 (alpha 255) to
            // 255 (alpha 0); the alpha of the first colour is never compared.
            int delta = 255 - b.A; // tolerates some green variants as black
            // Opaque b, or b with alpha below 155, falls back to an exact RGB match.
            if ((delta <= 0) || ( delta > 100 )) // no tolerance or too much (i.e. no black) 
                return a.B == b.B && a.G == b.G && a.R == b.R;
            // With tolerance we may accept some non absolute (all zero) black
            // which with this color map mostly yields dark greens
            if (Math.Abs(a.R - b.R) > delta)
                return false;
            // With b = (0,0,0) and alpha 205, delta is 50, so a pixel (10,40,5) passes all three
            // channel checks and matches.
            if (Math.Abs(a.G - b.G) > delta)
                return false;
            if (Math.Abs(a.B - b.B) > delta)
                return false;
            return true;
        }
    }
}
