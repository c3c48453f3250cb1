namespace LanraVia.Qmv
{
	/// <summary>
	/// A line, point of interest or tile stored in a vector map.
	/// </summary>
	public interface IVectorMapItem
	{
		long Id { get; set; }
		string Label { get; set; }
		int Flags { get; set; }
		int StyleId { get; set; }
	}
}
