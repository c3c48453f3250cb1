/*
 * Builds reflected descriptions of pixel structs and converts between byte pixel formats.
 * PixelTypeInfo.Of passes the private Create method and a type to DelegateMemoizer.lvD.kxP. Create
 * calls Analyze, which requires every instance field to share one primitive type, then records
 * that type, the field count as the channel count, and the element's marshalled size. Equals
 * compares two descriptions under a chosen EqualityMode. Bgr<byte> supplies the gray, BGRA and HSV
 * conversions used by Bgra.ToGray and the BgrExtensions wrappers, and ToComponents copies any
 * pixel's fields into an array.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace cq
{
    public class PixelTypeInfo : IEquatable<PixelTypeInfo>
    {
        /// <summary>
        /// These values are only checked in the Equals switch. Any value not listed, such as a cast
        /// 2, makes Equals throw.
        /// </summary>
        public enum EqualityMode
        {
            ElementType = 1,
            ChannelsAndElementType = 3,
            Exact = 4
        }

        #region Private fields
        Type _pixelType;
        int _channelCount;
        int _elementSize;
        Type _elementType;
        #endregion

        #region Properties

        public Type PixelType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _pixelType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _pixelType = value; }
        }

        public int ChannelCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _channelCount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _channelCount = value; }
        }

        public int ElementSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _elementSize; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _elementSize = value; }
        }

        public Type ElementType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _elementType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _elementType = value; }
        }

        /// <summary>
        /// This is the element size times the channel count: Bgr&lt;byte&gt; gives 1 * 3 = 3 and
        /// Bgra&lt;byte&gt; gives 1 * 4 = 4.
        /// </summary>
        public int ByteSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ElementSize * ChannelCount; }
        }

        #endregion

        #region Public methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PixelTypeInfo Of<T>()
        {
            return Of(typeof(T));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PixelTypeInfo Of(Type type)
        {
            // Create is supplied as the factory, and whatever kxP returns for this type is
            // returned unchanged.
            return DelegateMemoizer.lvD.kxP<Type, PixelTypeInfo>(Create, type);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static PixelTypeInfo Create(Type type)
        {
            var info = new PixelTypeInfo(); info.PixelType = type;

            var elementType = default(Type);
            var channelCount = default(int);
            // Analyze throws for unsupported layouts before any size is read, so a returned info
            // always has a primitive ElementType and at least one channel.
            Analyze(type, out elementType, out channelCount);
            info.ChannelCount = channelCount;
            info.ElementType = elementType;

            // The size comes from the element type, not the whole struct, and ByteSize is derived
            // from it.
            info.ElementSize = Marshal.SizeOf(elementType);

            return info;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Analyze(Type type, out Type elementType, out int channelCount)
        {
            Type[] fieldTypes;

            channelCount = 0;

            // Every flag except Static is set, so instance fields of any visibility are included
            // and static fields such as color constants are not.
            fieldTypes = type.GetFields(~BindingFlags.Static)
                .Select(field => field.FieldType).ToArray();

            if (fieldTypes.Length == 0) { throw new Exception("Type has no fields: "); }

            var firstType = fieldTypes[0];

            // The number of fields equal to the first field's type must equal the total field
            // count. A struct mixing byte and int fields is rejected here.
            if (fieldTypes.Where(fieldType => fieldType.Equals(firstType)).Count() != fieldTypes.Length) { throw new Exception("when multiple fields, their type must repeat. Are they packed?"); }

            if (!firstType.IsValueType) { throw new Exception("arrays of classes not implemented"); }

            // This check runs only after the value-type check, so reference-type fields fail with
            // the earlier message.
            if (!firstType.IsPrimitive) { throw new Exception("Must be primitive or enum type. "); }

            elementType = firstType;
            // The channel count is simply the number of instance fields, e.g. 3 for Bgr<T>.
            channelCount = fieldTypes.Length;
        }

        #endregion

        #region Public methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(PixelTypeInfo other)
        {
            return Equals(other, EqualityMode.Exact);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(PixelTypeInfo other, EqualityMode mode)
        {
            switch (mode)
            {
                case EqualityMode.ElementType:

                    // This mode ignores both layout and channel count, so Bgr<byte> and Bgra<byte>
                    // are equal here.
                    return ElementType == other.ElementType;
                case EqualityMode.Exact:

                    // Since ElementType is derived from PixelType, this mode in practice requires
                    // the same pixel type. other must be non-null in every mode because it is
                    // dereferenced.
                    return (PixelType == other.PixelType) && (ElementType == other.ElementType);
                case EqualityMode.ChannelsAndElementType:

                    // Two different struct types with the same number of fields of one element
                    // type count as equal in this mode.
                    if (ChannelCount != other.ChannelCount)

                        return false;

                    return (ElementType == other.ElementType);
                default:

                    throw new Exception("Invalid choice: ");
            }
        }

        #endregion

        #region overrides

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        { return string.Format("pitch:{0} type:{1}", PixelType.Name, ElementType.Name); }

        #endregion
    }

    public static class PixelStructExtensions
    {
        #region Public and protected methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TComponent[] ToComponents<TPixel, TComponent>(this TPixel pixel) where TPixel : BUe where TComponent : struct
        {
            // Fields are read in the order GetFields returns them, using the same binding flags as
            // Analyze, so the array length equals the channel count.
            var fields = typeof(TPixel).GetFields(~BindingFlags.Static);
            var components = new TComponent[fields.Length];
            for (int index = 0; index < fields.Length; index++)
            {
                // GetValue takes an object, so the pixel struct is boxed for each field read.
                var value = fields[index].GetValue(pixel);
                // Convert.ChangeType does the numeric conversion. Converting a value outside
                // TComponent's range (e.g. an int 300 to byte) throws instead of wrapping.
                components[index] = (TComponent)Convert.ChangeType(value, typeof(TComponent));
            }
            return components;
        }

        #endregion
    }

    /// <summary>
    /// A three-channel pixel with the same B, G, R field order as Bgra, without alpha.
    /// </summary>
    public struct Bgr<T> : FUY<T>, HUP, BUe, EU4<T> where T : struct
    {
        #region fields
        public T B;
        public T G;
        public T R;
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Bgr(T blue, T green, T red)
        {
            B = blue;
            G = green;
            R = red;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format("{0}, {1}, {2}", B, G, R);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Bgr<byte> FromInt(int value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            // Only the three low-order bytes (on little-endian) are used. The fourth byte is
            // ignored.
            return new Bgr<byte>(bytes[0], bytes[1], bytes[2]);
        }

        #region Properties
        public static Bgr<byte> Red { [MethodImpl(MethodImplOptions.NoInlining)] get => new Bgr<byte>() { B = 0, G = 0, R = 255 }; }

        public static Bgr<byte> Blue { [MethodImpl(MethodImplOptions.NoInlining)] get => new Bgr<byte>() { B = 255, G = 0, R = 0 }; }

        public static Bgr<byte> Green { [MethodImpl(MethodImplOptions.NoInlining)] get => new Bgr<byte>() { B = 0, G = 255, R = 0 }; }

        public static Bgr<byte> Black { [MethodImpl(MethodImplOptions.NoInlining)] get => new Bgr<byte>() { B = 0, G = 0, R = 0 }; }

        public static Bgr<byte> White { [MethodImpl(MethodImplOptions.NoInlining)] get => new Bgr<byte>() { B = 255, G = 255, R = 255 }; }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static void ConvertToGray(Bgr<byte> source, ref GrayPixel<byte> target)
        {
            // Addition binds tighter than >>, so this is (2R + 5G + B) >> 3, with weights 2/8, 5/8
            // and 1/8. White gives 2040 >> 3 = 255, so the result always fits a byte.
            int gray = (source.R << 1) + (source.G << 2) + source.G + source.B >> 3;
            target.trn = (byte)gray;
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static void ToBgra(Bgr<byte> source, ref Bgra<byte> target)
        {
            target.B = source.B;
            target.G = source.G;
            target.R = source.R;
            // Alpha is always set fully opaque here. ToBgraWithAlpha lets the caller choose it.
            target.A = 255;
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static void ToBgraWithAlpha(Bgr<byte> source, ref Bgra<byte> target, byte alpha = 255)
        {
            target.B = source.B;
            target.G = source.G;
            target.R = source.R;
            target.A = alpha;
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static void ConvertToHsv(Bgr<byte> source, ref HsvPixel<byte> target)
        {
            //  compute hue
            byte min = (source.R < source.G)
                ? ((source.R < source.B) ? source.R : source.B)
                : ((source.G < source.B) ? source.G : source.B);
            byte max = (source.R > source.G)
                ? ((source.R > source.B) ? source.R : source.B)
                : ((source.G > source.B) ? source.G : source.B);

            // The brightest channel is stored directly in srW, and min and max also drive the
            // saturation and hue steps below.
            target.srW = max;

            // Pure black has max 0, so the saturation division below would divide by zero. srW is
            // already 0, and both other channels are set to 0 here.
            if (target.srW == 0)
            {
                target.vrs = 0; //  h
                target.brK = 0; //  s
                return;
            }

            // Integer math gives a value from 0 to 255. Since 255/max is at least 1, this is 0
            // only when max equals min.
            target.brK = (byte)(255 * (max - min) / max);

            // A gray color (max equals min) returns here, which also protects the hue divisions by
            // max - min.
            if (target.brK == 0)
            {
                target.vrs = 0; //  h
                return;
            }

            int hue = 0;

            //  red is max
            if (max == source.R)
            {
                // The result is in -60..60. For R=255, G=128, B=0 it is 60*128/255 = 30.
                hue = 60 * (source.G - source.B) / (max - min);

                // Negative hues wrap to 300..359, so every branch yields a hue from 0 to 359.
                if (hue < 0)
                {
                    hue += 360;
                }
            }
            //  green is max
            else if (max == source.G)
            {
                hue = 120 + 60 * (source.B - source.R) / (max - min);
            }
            //  blue is max
            else
            {
                hue = 240 + 60 * (source.R - source.G) / (max - min);
            }

            // Degrees are halved to fit a byte, giving 0..179. The example above (30 degrees)
            // stores 15.
            target.vrs = (byte)(hue / 2);
        }
    }

    public static class BgrExtensions
    {
        #region Public and protected methods

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static GrayPixel<byte> ToGray(this Bgr<byte> source)
        {
            // Both wrappers start from a default target and fill it by calling the ref-based
            // static converters on Bgr<byte>.
            var gray = default(GrayPixel<byte>);
            Bgr<byte>.ConvertToGray(source, ref gray);
            return gray;
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static HsvPixel<byte> ToHsv(this Bgr<byte> source)
        {
            var hsv = default(HsvPixel<byte>);

            Bgr<byte>.ConvertToHsv(source, ref hsv);

            return hsv;
        }

        #endregion
    }
}
