using System;
using cq;

namespace eltefen
{
	/// <summary>
	/// Rotation and distance of points with float coordinates.
	/// </summary>
	public static class GOz
	{
		/// <summary>
		/// Turns the point about the origin by the angle in degrees.
		/// </summary>
		public static MGf B3D(MGf point, float angle)
		{
			double radians = angle * Math.PI / 180d;
			double cos = Math.Cos(radians);
			double sin = Math.Sin(radians);
			return new MGf(
				(float)(point.X * cos - point.Y * sin),
				(float)(point.X * sin + point.Y * cos)
				);
		}

		/// <summary>
		/// Straight-line distance from a to b.
		/// </summary>
		public static double S4z(MGf a, MGf b)
		{
			double dx = b.X - a.X;
			double dy = b.Y - a.Y;
			return Math.Sqrt(dx * dx + dy * dy);
		}
	}
}
