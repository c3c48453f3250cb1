/*
 * Describes a type whose instance fields all share one primitive type, recording the described
 * type, that element type, the field count and the marshalled element size. Layouts come from u4S
 * or d4L, which hand Create to TNB on hm4.PNm. Create validates the fields through
 * GetElementLayout, which throws for any other shape of type. A finished layout reports its total
 * byte size through F4c and compares with other layouts at three levels of strictness through V4A.
 */
using System;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CALRIRO {
    public partial class TypeLayout : IEquatable<TypeLayout> {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TypeLayout u4S<T>() {
            return d4L(typeof(T));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TypeLayout d4L(Type type) {
            // Create is passed in as the function that builds a layout for type; d4L adds no
            // checks of its own.
            return ((hm4) hm4.PNm).TNB<Type, TypeLayout>(Create, type);
        }

        /// <summary>
        /// In this part of the class, Create is the only caller of the private setters, so this is
        /// the only place a layout gets its type data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static TypeLayout Create(Type type) {
            var layout = new TypeLayout();

            AssignType(layout, type);

            Type elementType;
            int count;
            GetElementLayout(type, out elementType, out count);

            layout.SetCount(count);
            layout.SetElementType(elementType);
            layout.SetElementSize(Marshal.SizeOf(elementType));

            return layout;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GetElementLayout(Type type, out Type elementType, out int count) {
            // The complement of BindingFlags.Static selects instance fields, both public and
            // non-public.
            var fieldTypes = type.GetFields(~BindingFlags.Static).Select(field => field.FieldType).ToArray();

            if (fieldTypes.Length == 0) {
                throw new Exception(swa.Ko63(38754));
            }

            var firstType = fieldTypes[0];

            if (fieldTypes.Where(x => x.Equals(firstType)).Count() != fieldTypes.Length) {
                throw new Exception((string) GetString(38674));
            }

            // The checks run from general to specific. A reference-type field fails the value-type
            // test, while a value type such as a struct or decimal fails only the primitive test.
            if (!firstType.IsValueType) {
                throw new Exception((string) GetString(38862));
            }

            if (!firstType.IsPrimitive) {
                throw new Exception((string) GetString(38934));
            }

            // For example, a struct of three float fields gives elementType float and count 3, and
            // Create then records Marshal.SizeOf(float) = 4 as the element size.
            elementType = firstType;
            count = fieldTypes.Length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(TypeLayout other) {
            return V4A(other, ELu.Exact);
        }

        /// <summary>
        /// Exact compares the described type and the element type, ElementTypeAndCount compares the
        /// field count and the element type, and ElementType compares the element type only. Any
        /// other mode value throws, and a null other throws NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool V4A(TypeLayout other, ELu mode) {
            switch (mode) {
                case ELu.Exact:
                    if (J4M() == other.J4M()) {
                        return r4H() == other.r4H();
                    }

                    return false;
                case ELu.ElementTypeAndCount:
                    if (m4i() != other.m4i()) {
                        return false;
                    }

                    return r4H() == other.r4H();
                case ELu.ElementType:
                    return r4H() == other.r4H();
            }

            throw new Exception((string) GetString(39014));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString() {
            // On a layout made with the bare constructor both types are null, so reading Name
            // throws.
            return string.Format((string) GetString(39056), J4M().Name, r4H().Name);
        }

        /// <summary>
        /// A layout created here directly has null types and zero count and size until Create fills
        /// them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TypeLayout() {
            InitializeRuntime();
        }

        private Type describedType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Type J4M() {
            return describedType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetType(Type value) {
            describedType = value;
        }

        private int count;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int m4i() {
            return count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCount(int value) {
            count = value;
        }

        private int elementSize;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int X4K() {
            return elementSize;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetElementSize(int value) {
            elementSize = value;
        }

        private Type elementType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Type r4H() {
            return elementType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetElementType(Type value) {
            elementType = value;
        }

        /// <summary>
        /// Total size in bytes is the element size times the count; three floats give 4 × 3 = 12.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int F4c() {
            return X4K() * m4i();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AssignType(object layout, Type type) {
            ((TypeLayout) layout).SetType(type);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetString(int id) {
            return swa.Ko63(id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeRuntime() {
            WwX.uelS4z();
        }
    }
}
