using System;
using System.Runtime.CompilerServices;

namespace id
{
	/// <summary>
	/// Distances between integer screen points.
	/// </summary>
	public static class uf9
	{
		/// <summary>Straight-line distance from a to b</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double gAJ(Vfu a, Vfu b)
		{
			double dx = b.X - a.X;
			double dy = b.Y - a.Y;
			return Math.Sqrt(dx * dx + dy * dy);
		}
	}
}
