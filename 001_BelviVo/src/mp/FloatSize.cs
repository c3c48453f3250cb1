/*
 * Holds a width and height as floats and provides arithmetic, exact equality, hashing, conversion
 * to two other types and culture-aware text. The operators and instance conversions route through
 * static helpers: + goes through AddCore to Add, - goes to Subtract, and ToPointF and ToSize use
 * the explicit casts. Width is read through a property, while height goes through GetHeight and
 * SetHeight.
 */
using System;
using System.Runtime.CompilerServices;

namespace mp {
	public partial struct FloatSize {
		private float width;
		private float height;
		public static readonly FloatSize Empty;
		/// <summary>
		/// Read only through IsGuardNull and GetGuard.
		/// </summary>
		internal static object guard;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FloatSize Add(FloatSize a, FloatSize b) {
			// Adds each component separately, so (1.5, 2) + (0.5, 3) gives (2, 5); float overflow
			// yields infinity rather than an exception.
			return new FloatSize(a.Width + b.Width, a.GetHeight() + b.GetHeight());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FloatSize Subtract(FloatSize a, FloatSize b) {
			return new FloatSize(a.Width - b.Width, a.GetHeight() - b.GetHeight());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public xfZ ToPointF() {
			return ConvertToPointF(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public mfs ToSize() {
			return ConvertToSize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FloatSize operator +(FloatSize a, FloatSize b) {
			return AddCore(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FloatSize operator -(FloatSize a, FloatSize b) {
			return Subtract(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator ==(FloatSize a, FloatSize b) {
			// Uses exact float comparison, so a NaN in either component makes == false and !=
			// true, even when a size is compared with itself.
			if (a.Width != b.Width) {
				return false;
			}

			return a.GetHeight() == b.GetHeight();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator !=(FloatSize a, FloatSize b) {
			if (a.Width != b.Width) {
				return true;
			}

			return a.GetHeight() != b.GetHeight();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static explicit operator xfZ(FloatSize a) {
			return new xfZ(a.Width, a.GetHeight());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FloatSize(xfZ a) {
			// Runs A6T.UDGQfz before the fields are set; the point's X becomes the width and its Y
			// the height.
			A6T.UDGQfz();
			width = a.X;
			height = a.Y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FloatSize(FloatSize a) {
			A6T.UDGQfz();
			width = a.Width;
			height = a.GetHeight();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public bool IsEmpty() {
			// True only when both components equal zero, and -0f counts as zero because -0f == 0f.
			if (width != 0f) {
				return false;
			}

			return height == 0f;
		}

		public float Width {
			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			get {
				return width;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			set {
				width = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public float GetHeight() {
			return height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void SetHeight(float value) {
			height = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object a) {
			// Only a boxed FloatSize can match; null and any other type, including a point, return
			// false.
			if (a is FloatSize) {
				return this == (FloatSize)a;
			}

			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode() {
			// Truncates each component toward zero and then XORs them, so (1.9, 2.2) hashes to 1 ^
			// 2 = 3. Sizes that differ only in their fractions share a hash, which still agrees
			// with ==.
			return (int)width ^ (int)height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static explicit operator mfs(FloatSize a) {
			// The int casts truncate toward zero, so (2.7, -1.9) becomes (2, -1).
			return new mfs((int)a.Width, (int)a.GetHeight());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString() {
			// Formats width and then height with the current culture, so 1.5 may print as "1,5".
			return (string)FormatPair(GetString(41964), width.ToString((IFormatProvider)GetCulture()), height.ToString((IFormatProvider)GetCulture()));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsGuardNull() {
			return guard == null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetGuard() {
			return guard;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static xfZ ConvertToPointF(FloatSize a) {
			return (xfZ)a;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static mfs ConvertToSize(FloatSize a) {
			return (mfs)a;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static FloatSize AddCore(FloatSize a, FloatSize b) {
			return Add(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize() {
			A6T.UDGQfz();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetString(int token) {
			return B6X.rmQz(token);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCulture() {
			return System.Globalization.CultureInfo.CurrentCulture;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FormatPair(object format, object first, object second) {
			// string.Format throws if the format is null or uses a placeholder index above 1.
			return string.Format((string)format, first, second);
		}
	}
}
