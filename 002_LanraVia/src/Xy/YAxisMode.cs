namespace LanraVia.Xy
{
	/// <summary>
	/// What the vertical axis of a diagram shows. OnlyOne is a curve of given values (kept in the
	/// points' Pos).
	/// </summary>
	public enum YAxisMode
	{
		Altitude,
		Speed,
		CumAltsUp,
		CumAltsDown,
		Heartbeats,
		Cadence,
		OnlyOne
	}
}
