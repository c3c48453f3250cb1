/*
 * Holds a float width and height, with addition, subtraction, exact comparison and conversions to
 * uiV and si0. The + and - operators produce new values through Add and Subtract, with + going
 * through AddSizes. Conversion to si0 truncates each dimension. ToString formats with the current
 * culture, not the invariant culture that RectangleF uses. Explicit construction calls
 * InitializeRuntime first, as RectangleF does.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Wj
{
	public struct SizeF
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static SizeF Add(SizeF a, SizeF b)
		{
			return new SizeF(a.Width + b.Width, a.GetHeight() + b.GetHeight());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static SizeF Subtract(SizeF a, SizeF b)
		{
			return new SizeF(a.Width - b.Width, a.GetHeight() - b.GetHeight());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public uiV ToPointF()
		{
			return SizeF.ConvertToPoint(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public si0 ToSize()
		{
			return (si0)this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static SizeF operator +(SizeF a, SizeF b)
		{
			return SizeF.AddSizes(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static SizeF operator -(SizeF a, SizeF b)
		{
			return SizeF.Subtract(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator ==(SizeF a, SizeF b)
		{
			// Float comparison is exact; the heights are compared only when the widths match.
			if (a.Width != b.Width)
			{
				return false;
			}
			return a.GetHeight() == b.GetHeight();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator !=(SizeF a, SizeF b)
		{
			if (a.Width != b.Width)
			{
				return true;
			}
			return !(a.GetHeight() == b.GetHeight());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static explicit operator uiV(SizeF a)
		{
			return new uiV(a.Width, a.GetHeight());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SizeF(float width, float height)
		{
			SizeF.InitializeRuntime();
			this.width = width;
			this.height = height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsEmpty()
		{
			// A size is empty only when both dimensions are exactly zero, unlike
			// RectangleF.IsEmpty, which also treats a single zero or a negative dimension as
			// empty.
			if (this.width != 0f)
			{
				return false;
			}
			return this.height == 0f;
		}

		public float Width
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.width;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.width = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public float GetHeight()
		{
			return this.height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetHeight(float value)
		{
			this.height = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object obj)
		{
			if (!(obj is SizeF))
			{
				return false;
			}
			return SizeF.AreEqual(this, (SizeF)obj);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			// XOR of the truncated dimensions: (3.7, 5.2) hashes to 3 ^ 5 = 6, and any size whose
			// truncated dimensions are equal hashes to 0.
			return (int)this.width ^ (int)this.height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static explicit operator si0(SizeF a)
		{
			// Each cast truncates toward zero, so (2.9, -1.5) becomes (2, -1).
			return new si0((int)a.Width, (int)a.GetHeight());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Uses the current culture, so the output changes with the locale; the format string
			// is fetched by id.
			return (string)SizeF.Format(hHR.fIHj(35580), this.width.ToString((IFormatProvider)SizeF.GetCurrentCulture()), this.height.ToString((IFormatProvider)SizeF.GetCurrentCulture()));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static uiV ConvertToPoint(SizeF a)
		{
			return (uiV)a;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static SizeF AddSizes(SizeF a, SizeF b)
		{
			return SizeF.Add(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeRuntime()
		{
			DHI.j5WKhz();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AreEqual(SizeF a, SizeF b)
		{
			return a == b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCurrentCulture()
		{
			return CultureInfo.CurrentCulture;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object Format(object format, object arg0, object arg1)
		{
			return string.Format((string)format, arg0, arg1);
		}

		private float width;

		private float height;

		/// <summary>
		/// This field is never assigned, so it is the all-zero value for which IsEmpty returns
		/// true.
		/// </summary>
		public static readonly SizeF Empty;
	}
}
