using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace CALRIRO
{
	/// <summary>
	/// Floating-point point that can be offset by a jJe or an FJQ size. Comparison is exact on each
	/// component, with no tolerance.
	/// </summary>
	public struct E2I
	{
		private float x;
		private float y;
		public static readonly E2I Empty = default;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public E2I(float x, float y)
		{
			// Runs before the fields are set. default(E2I) and Empty never pass through here.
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
		public static E2I Add(E2I a, jJe b)
		{
			E2I result = default(E2I);
			// The jJe components are converted to float: Width goes to X and CLH() goes to Y.
			result = new E2I(a.X + (float)b.Width, a.Y + (float)b.CLH());
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static E2I Subtract(E2I a, jJe b)
		{
			E2I result = default(E2I);
			result = new E2I(a.X - (float)b.Width, a.Y - (float)b.CLH());
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static E2I Add(E2I a, FJQ b)
		{
			E2I result = default(E2I);
			result = new E2I(a.X + b.Width, a.Y + b.jLP());
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static E2I Subtract(E2I a, FJQ b)
		{
			E2I result = default(E2I);
			result = new E2I(a.X - (float)b.Width, a.Y - (float)b.jLP());
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static E2I operator +(E2I a, jJe b)
		{
			E2I result = default(E2I);
			result = InvokeAdd(a, b);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static E2I operator -(E2I a, jJe b)
		{
			E2I result = default(E2I);
			result = InvokeSubtract(a, b);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static E2I operator +(E2I a, FJQ b)
		{
			E2I result = default(E2I);
			result = InvokeAdd(a, b);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static E2I operator -(E2I a, FJQ b)
		{
			E2I result = default(E2I);
			result = Subtract(a, b);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator ==(E2I a, E2I b)
		{
			// Exact float comparison. A NaN component makes a point unequal even to itself, and
			// -0f equals 0f.
			if (a.X != b.X)
			{
				return false;
			}
			return a.Y == b.Y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator !=(E2I a, E2I b)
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
			// True only at the origin. Because -0f == 0f, (-0, 0) also counts as empty.
			if (this.x != 0f)
			{
				return false;
			}
			return this.y == 0f;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object a)
		{
			// Only a boxed E2I can match. Null or any other type gives false.
			if (!(a is E2I))
			{
				return false;
			}
			return this == (E2I)a;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			// Fractions are truncated before the XOR, so (1.2, 3.9) and (1.7, 3.1) share the hash
			// 1 ^ 3 = 2. Any point with X and Y truncating to the same integer, such as (2, 2) or
			// (5, 5), hashes to 0.
			return (int)this.x ^ (int)this.y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Both components follow the current thread culture, so the decimal separator in the
			// text depends on that culture.
			return FormatText(GetText(41718), this.x.ToString(GetFormatProvider()), this.y.ToString(CultureInfo.CurrentCulture));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static E2I InvokeAdd(E2I a, jJe b)
		{
			E2I result = default(E2I);
			result = Add(a, b);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static E2I InvokeSubtract(E2I a, jJe b)
		{
			E2I result = default(E2I);
			result = Subtract(a, b);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static E2I InvokeAdd(E2I a, FJQ b)
		{
			E2I result = default(E2I);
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
