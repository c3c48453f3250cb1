using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Imaging
{
    /// <summary>
    /// Type info.
    /// </summary>
    public partial class TypeLayout : IEquatable<TypeLayout>
    {
        private Type declaredType;

        private int fieldCount;

        private int size;

        private Type primitiveType;

        /// <summary>
        /// Type of the structure.
        /// </summary>
        public Type DeclaredType { get => declaredType; private set => declaredType = value; }

        /// <summary>
        /// Number of channels.
        /// </summary>
        public int FieldCount() => fieldCount;

        /// <summary>
        /// Number of bytes per element.
        /// </summary>
        public int Size { get => size; private set => size = value; }

        /// <summary>
        /// Type of channel information.
        /// </summary>
        public Type PrimitiveType() => primitiveType;

        /// <summary>
        /// Total size of the type in bytes.
        /// </summary>
        public int ComputeTotalSize() => Size * FieldCount();

        /// <summary>
        /// Constructs type information for T.
        /// </summary>
        public static TypeLayout Of<T>()
        {
            // Results are cached per Type by FromType, so repeated calls for the same T share one
            // instance.
            return FromType(typeof(T));
        }

        /// <summary>
        /// Get or create the type info for 'type'.
        /// </summary>
        public static TypeLayout FromType(Type type)
        {
            // Memoized on the Type argument, so the reflection in Create runs once per distinct
            // type and later calls return the same TypeLayout object.
            return ((DelegateMemoizer)DelegateMemoizer.Instance).MemoizeUnary<Type, TypeLayout>(Create, type);
        }

        /// <summary>
        /// Create the type info for 'type'.
        /// </summary>
        private static TypeLayout Create(Type type)
        {
            var info = new TypeLayout();
            info.DeclaredType = type;
            Type data;
            int channels;
            Deconstruct(type, out data, out channels);
            info.fieldCount = channels;
            info.primitiveType = data;
            // Size is the byte size of one channel's primitive type, not of the whole struct. For
            // three byte channels, Size is 1 and ComputeTotalSize is 3.
            info.Size = Marshal.SizeOf(data);
            return info;
        }

        /// <summary>
        /// Deconstruct a type into its component parts.
        /// </summary>
        private static void Deconstruct(Type type, out Type data, out int channels)
        {
            // The complement of Static still sets Instance, Public and NonPublic, so private
            // instance fields count as channels too.
            var fields = type.GetFields(~BindingFlags.Static);
            var channelsFound = fields.Select(x => x.FieldType).ToArray();

            // A type with no instance fields cannot describe a pixel, and its first element could
            // not be read below.
            if (channelsFound.Length == 0)
            {
                throw new Exception("No fields.");
            }

            var first = channelsFound[0];
            // Every field must share the first field's type so that one PrimitiveType and one Size
            // describe every channel.
            if (channelsFound.Where(x => x.Equals(first)).Count() != channelsFound.Length)
            {
                throw new Exception("Not all fields are the same type.");
            }

            // Checked after the uniformity test, so only the shared field type needs inspecting.
            if (!first.IsValueType)
            {
                throw new Exception("Not a struct.");
            }

            // Marshal.SizeOf in Create needs a blittable primitive. This rejects structs and enums
            // used as channel types.
            if (!first.IsPrimitive)
            {
                throw new Exception("Not a primitive type.");
            }

            data = first;
            channels = channelsFound.Length;
        }

        /// <summary>
        /// Compare to another to see if the data is compatible.
        /// </summary>
        public bool Equals(TypeLayout other)
        {
            // Equality uses the strictest mode, so layouts of different declared types never
            // compare equal even if their channels match.
            return IsLayoutMatch(other, LayoutMatchMode.All);
        }

        /// <summary>
        /// Compares to a type information structure.
        /// </summary>
        public bool IsLayoutMatch(TypeLayout other, LayoutMatchMode fields)
        {
            // Other must not be null; every mode dereferences it.
            if (fields == LayoutMatchMode.All)
            {
                if (this.DeclaredType != other.DeclaredType)
                {
                    return false;
                }

                return this.PrimitiveType() == other.PrimitiveType();
            }

            // Structure ignores the declared type, so two different structs with three byte
            // channels each match.
            if (fields == LayoutMatchMode.Structure)
            {
                if (this.FieldCount() != other.FieldCount())
                {
                    return false;
                }

                return this.PrimitiveType() == other.PrimitiveType();
            }

            // Data compares only the channel type, so channel count may differ.
            if (fields == LayoutMatchMode.Data)
            {
                return this.PrimitiveType() == other.PrimitiveType();
            }

            // Reached only for a mode value outside the three handled above.
            throw new Exception("Unknown match mode.");
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}x{1}", DeclaredType.Name, PrimitiveType().Name);
        }

        /// <summary>
        /// How strictly two layouts must agree: All compares the declared type, Structure the
        /// channel count, Data only the channel type (see IsLayoutMatch).
        /// </summary>
        public enum LayoutMatchMode
        {
            All,
            Structure,
            Data
        }
    }
}
