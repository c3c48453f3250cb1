/*
 * Edition derived from Gde whose name joins a fixed prefix with the localized subscription text.
 * ToString adds text built from the attached license.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;

namespace id
{
	public class MdJ : Gde
	{
		public override string Name
		{
			get
			{
				return Kc9.XpSl(22078) + AppResources.TextSubscription;
			}
		}

		public override string QvArticleNo
		{
			get
			{
				return Kc9.XpSl(36);
			}
		}

		public override string ToString()
		{
			return Name + string.Format(Kc9.XpSl(24490), RY4J().aZ());
		}

		public MdJ()
		{
			Wcb.uYc92z();
		}
	}
}
