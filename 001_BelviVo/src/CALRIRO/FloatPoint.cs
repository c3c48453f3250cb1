/*
 * Holds a pair of float coordinates and shifts them by values of two other types, jJe and FJQ,
 * reading Width for X and CLH() or jLP() for Y. Every arithmetic path, whether an operator, an
 * Invoke helper or Add/Subtract, ends in the two-argument constructor, so each new result first
 * runs InitializeRuntime. The jJe operators and FJQ addition go through InvokeAdd or
 * InvokeSubtract, while subtracting an FJQ calls Subtract directly. Equality compares X and Y
 * exactly, and ToString formats both coordinates with the current culture into a format string
 * looked up by number.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace CALRIRO
{
	/// <summary>
	/// Mutable value type: the property setters change only the copy they are called on, so a point
	/// read out of a field or collection must be written back for a change to stick.
	/// </summary>
	public struct FloatPoint
	{
		private float x;
		private float y;
		/// <summary>
		/// Both coordinates are zero, so Empty.IsEmpty() returns true and Empty == new
		/// FloatPoint(0, 0).
		/// </summary>
		public static readonly FloatPoint Empty = default;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FloatPoint(float x, float y)
		{
			// Runs before the fields are set. default(FloatPoint) and Empty never pass through here.
			InitializeRuntime();
			this.x = x;
			this.y = y;
		}

		public float X
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.x;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.x = value;
			}
		}

		public float Y
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.y;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.y = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FloatPoint Add(FloatPoint a, jJe b)
		{
			FloatPoint result = default(FloatPoint);
			// jJe's Width and CLH() are cast to float before adding, so the sum is computed in
			// float precision.
			result = new FloatPoint(a.X + (float)b.Width, a.Y + (float)b.CLH());
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FloatPoint Subtract(FloatPoint a, jJe b)
		{
			FloatPoint result = default(FloatPoint);
			result = new FloatPoint(a.X - (float)b.Width, a.Y - (float)b.CLH());
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FloatPoint Add(FloatPoint a, FJQ b)
		{
			FloatPoint result = default(FloatPoint);
			result = new FloatPoint(a.X + b.Width, a.Y + b.jLP());
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FloatPoint Subtract(FloatPoint a, FJQ b)
		{
			FloatPoint result = default(FloatPoint);
			result = new FloatPoint(a.X - (float)b.Width, a.Y - (float)b.jLP());
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FloatPoint operator +(FloatPoint a, jJe b)
		{
			FloatPoint result = default(FloatPoint);
			result = InvokeAdd(a, b);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FloatPoint operator -(FloatPoint a, jJe b)
		{
			FloatPoint result = default(FloatPoint);
			result = InvokeSubtract(a, b);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FloatPoint operator +(FloatPoint a, FJQ b)
		{
			FloatPoint result = default(FloatPoint);
			result = InvokeAdd(a, b);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FloatPoint operator -(FloatPoint a, FJQ b)
		{
			FloatPoint result = default(FloatPoint);
			// Unlike the other three operators, this one calls Subtract directly rather than going
			// through an Invoke helper; the result is the same.
			result = Subtract(a, b);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator ==(FloatPoint a, FloatPoint b)
		{
			// Exact float comparison: a coordinate that is NaN never equals anything, so a point
			// holding NaN is not == to itself and != to itself returns true.
			if (a.X != b.X)
			{
				return false;
			}
			return a.Y == b.Y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator !=(FloatPoint a, FloatPoint b)
		{
			if (a.X != b.X)
			{
				return true;
			}
			return !(a.Y == b.Y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsEmpty()
		{
			// Because -0f == 0f, a point at (-0, 0) also counts as empty.
			if (this.x != 0f)
			{
				return false;
			}
			return this.y == 0f;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object a)
		{
			// Only a boxed FloatPoint can match. Null or any other type gives false.
			if (!(a is FloatPoint))
			{
				return false;
			}
			return this == (FloatPoint)a;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			// Each coordinate is truncated toward zero before the XOR, so (1.7, 3.2) and (1.2,
			// 3.9) both hash to 1 ^ 3 = 2; equal points still always share a hash.
			return (int)this.x ^ (int)this.y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// GetFormatProvider also returns CultureInfo.CurrentCulture, so both numbers use the
			// same culture; they become the first and second arguments to the format text returned
			// for 41718.
			return FormatText(GetText(41718), this.x.ToString(GetFormatProvider()), this.y.ToString(CultureInfo.CurrentCulture));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static FloatPoint InvokeAdd(FloatPoint a, jJe b)
		{
			FloatPoint result = default(FloatPoint);
			result = Add(a, b);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static FloatPoint InvokeSubtract(FloatPoint a, jJe b)
		{
			FloatPoint result = default(FloatPoint);
			result = Subtract(a, b);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static FloatPoint InvokeAdd(FloatPoint a, FJQ b)
		{
			FloatPoint result = default(FloatPoint);
			result = Add(a, b);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeRuntime()
		{
			WwX.uelS4z();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetText(int id)
		{
			string result = default(string);
			result = swa.Ko63(id);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static IFormatProvider GetFormatProvider()
		{
			IFormatProvider result = default(IFormatProvider);
			result = CultureInfo.CurrentCulture;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string FormatText(string format, string first, string second)
		{
			string result = default(string);
			result = string.Format(format, first, second);
			return result;
		}
	}
}
