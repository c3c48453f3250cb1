/*
 * Fallback edition that Kd4.z4D returns when no license matches; all its behaviour comes from kdW.
 */
using LanraVia;
using LanraVia.Db;

namespace id
{
	public class BdP : kdW
	{
		public BdP()
		{
			Wcb.uYc92z();
		}
	}
}
