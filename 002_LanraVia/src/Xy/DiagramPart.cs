namespace LanraVia.Xy
{
	/// <summary>
	/// An axis-aligned rectangle that Diagram uses for its axis and graph areas, fixed once
	/// constructed.
	/// </summary>
	public class DiagramPart
	{
		public double Left { get; private set; }
		public double Top { get; private set; }
		public double Width { get; private set; }
		public double Height { get; private set; }

		public DiagramPart(double left, double top, double width, double height)
		{
			Left = left;
			Top = top;
			Width = width;
			Height = height;
		}
	}
}
