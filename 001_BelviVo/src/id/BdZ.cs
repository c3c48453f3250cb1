/*
 * Builds a time-limited license for this edition's article number and wraps it in a new BdZ. B4A
 * fills in the license fields and rejects a license created too long ago. k4x calls B4A with
 * today's date, marks the license activated and attaches it to the edition.
 */
using System;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo;
using QvxUserShared;

namespace id
{
	public class BdZ : Gde
	{
		public static sG B4A(int number, DateTime created)
		{
			sG license = new sG();
			license.QvArticleNo = Kc9.XpSl(114);
			license.Serial = Kc9.XpSl(24298) + number.ToString() + Kc9.XpSl(24326);
			license.Created = created;
			license.MaxUsage = 1;
			license.UsageDays = 25;
			// UsageDays is 25, so the limit is created plus 26 days. A license created 25 days
			// before today passes; one created 26 days before today at midnight already fails once
			// the current day has begun.
			if (created.AddDays(license.UsageDays + 1) < DateTime.Now)
			{
				throw new Exception(Kc9.XpSl(24334));
			}
			return license;
		}

		public static BdZ k4x()
		{
			// Created is today's date, so the expiry check in B4A cannot throw here.
			sG license = B4A(123, DateTime.Today);
			license.ActivationStatus = QvxUserShared.User.ModuleActivationStatus.Activated;
			license.Activation = new wwS
			{
				Created = DateTime.Today
			};
			BdZ edition = new BdZ();
			edition.xY4a(license);
			return edition;
		}

		public override string Name
		{
			get
			{
				return Kc9.XpSl(624);
			}
		}

		public override string QvArticleNo
		{
			get
			{
				return Kc9.XpSl(114);
			}
		}

		public override string ToString()
		{
			return Name + string.Format(Kc9.XpSl(24490), RY4J().aZ());
		}

		public BdZ()
		{
			Wcb.uYc92z();
		}
	}
}
