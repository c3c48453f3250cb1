namespace LanraVia.Qmv
{
	/// <summary>
	/// Extent of vector map items: X is the longitude, Y the latitude and Z the zoom level range.
	/// </summary>
	public class BoundingBox
	{
		public float X0 { get; set; }
		public float X1 { get; set; }
		public float Y0 { get; set; }
		public float Y1 { get; set; }
		public float Z0 { get; set; }
		public float Z1 { get; set; }

		/// <summary>The longer side of the box in degrees.</summary>
		public float Size => System.Math.Max(X1 - X0, Y1 - Y0);
	}
}
