namespace LanraVia.Xy
{
	/// <summary>
	/// What the horizontal axis of a diagram shows.
	/// </summary>
	public enum XAxisMode
	{
		Distance,
		Timestamp,
		Duration,
		Date
	}
}
