/*
 * Defines an edition derived from Gde that gives its own display name and article number. ToString
 * adds text built from the license that RY4J returns.
 */
using LanraVia;
using LanraVia.Db;
using BelviVo;
using QvxUserShared;

namespace id
{
	public class BdL : Gde
	{
		public override string Name
		{
			get
			{
				return Kc9.XpSl(24506);
			}
		}

		public override string QvArticleNo
		{
			get
			{
				return Kc9.XpSl(98);
			}
		}

		public override string ToString()
		{
			return Name + string.Format(Kc9.XpSl(24490), RY4J().aZ());
		}

		public BdL()
		{
			Wcb.uYc92z();
		}
	}
}
