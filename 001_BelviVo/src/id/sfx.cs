using System;
using System.Runtime.CompilerServices;

namespace id
{
	/// <summary>
	/// Rotation and distance of points with float coordinates.
	/// </summary>
	public static class sfx
	{
		/// <summary>Turns the point about the origin by the angle in degrees</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static vfg CxL(vfg point, double angle)
		{
			double radians = angle * Math.PI / 180d;
			double cos = Math.Cos(radians);
			double sin = Math.Sin(radians);
			return new vfg((float)(point.X * cos - point.Y * sin), (float)(point.X * sin + point.Y * cos));
		}

		/// <summary>Straight-line distance from a to b</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double mxl(vfg a, vfg b)
		{
			double dx = b.X - a.X;
			double dy = b.Y - a.Y;
			return Math.Sqrt(dx * dx + dy * dy);
		}
	}
}
