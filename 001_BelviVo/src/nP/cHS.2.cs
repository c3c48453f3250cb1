namespace nP;

public partial struct cHS
{
	/// <summary>
	/// The rectangle's centre and size, turned by angle degrees.
	/// </summary>
	public cHS(Wb8 a, float angle) : this(Vtd(a), new ibc(a.Width, a.KJP()), angle)
	{
	}
}
