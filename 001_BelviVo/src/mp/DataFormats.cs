/*
 * Describes a pixel struct as a count of channels that share one primitive type, worked out by
 * reflection over its instance fields. Of passes the type, with Create as a factory, to
 * yDH.bQk.xQ1 and returns that result. Create runs Analyze to check and count the fields, then
 * sizes one channel with Marshal.SizeOf. Matches compares two formats at three levels of
 * strictness, and Equals uses the strictest.
 */
namespace mp
{
    using System.Linq;
    using System.Reflection;

    public partial class DataFormat : System.IEquatable<DataFormat>
    {
        public System.Type Type { get; private set; }

        public int Channels { get; private set; }

        public int ChannelSize { get; private set; }

        public System.Type ChannelType { get; private set; }

        /// <summary>
        /// Bytes per pixel: for Bgra&lt;float&gt;, four float channels of 4 bytes give 16.
        /// </summary>
        public int Size
        {
            get { return (this.ChannelSize * this.Channels); }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DataFormat Of<T>()
        {
            return DataFormat.Of(typeof(T));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DataFormat Of(System.Type type)
        {
            return yDH.bQk.xQ1<System.Type, DataFormat>(new System.Func<System.Type, DataFormat>(DataFormat.Create), type);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static DataFormat Create(System.Type type)
        {
            DataFormat format;
            System.Type channelType;
            int channels;
            // The properties have private setters, so they are filled in here rather than by the
            // constructor.
            format = new DataFormat();
            format.Type = type;
            DataFormat.Analyze(type, out channelType, out channels);
            format.Channels = channels;
            format.ChannelType = channelType;
            // Marshal.SizeOf gives the marshalled size, which for bool is 4 rather than 1.
            format.ChannelSize = System.Runtime.InteropServices.Marshal.SizeOf(channelType);
            return format;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void Analyze(System.Type type, out System.Type channelType, out int channels)
        {
            // Both public and non-public instance fields count, so any private field in the struct
            // also becomes a channel.
            System.Reflection.FieldInfo[] fields = type.GetFields(~BindingFlags.Static);
            System.Type[] fieldTypes = fields.Select(field => field.FieldType).ToArray();
            // The checks throw, in this order, when the type has no instance fields, when any
            // field type differs from the first, and when that type is not a value type or is not
            // primitive; decimal, for one, is not primitive.
            if (fieldTypes.Length == 0)
            {
                throw new System.Exception(B6X.rmQz(38802));
            }
            System.Type first = fieldTypes[0];
            if (fieldTypes.Count(x => x.Equals(first)) != fieldTypes.Length)
            {
                throw new System.Exception(B6X.rmQz(38722));
            }
            if (!first.IsValueType)
            {
                throw new System.Exception(B6X.rmQz(38910));
            }
            if (!first.IsPrimitive)
            {
                throw new System.Exception(B6X.rmQz(38982));
            }
            channelType = first;
            channels = fieldTypes.Length;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Equals(DataFormat other)
        {
            // An exact match needs the same struct type as well as the same channel type, so two
            // different structs never compare equal even when their layouts match.
            return this.Matches(other, DataFormat.MatchMode.Exact);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Matches(DataFormat other, DataFormat.MatchMode mode)
        {
            // other must not be null, because its properties are read directly. For Bgr<byte>
            // against Bgra<byte>, Exact and Layout give false (3 channels against 4), while
            // ChannelType gives true.
            if (mode == DataFormat.MatchMode.Exact)
            {
                return (this.Type == other.Type) && (this.ChannelType == other.ChannelType);
            }
            if (mode == DataFormat.MatchMode.Layout)
            {
                return (this.Channels == other.Channels) && (this.ChannelType == other.ChannelType);
            }
            if (mode == DataFormat.MatchMode.ChannelType)
            {
                return (this.ChannelType == other.ChannelType);
            }
            // Any mode other than the three handled above throws.
            throw new System.Exception(B6X.rmQz(39062));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format(B6X.rmQz(39104), this.Type.Name, this.ChannelType.Name);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataFormat()
        {
            A6T.UDGQfz();
        }
    }
}
