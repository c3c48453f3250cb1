/*
 * Turns a module activation request into a formatted status message. A serial already in the
 * caller's list, an article number accepted by L2.uPa, or a fetched module that matches the
 * article all end in a status sent to one local formatter. A fetched module is changed and may be
 * added to personaldata.Modules, so the caller's list can grow. A nested predicate picks
 * same-article modules with other serials, and a struct keeps an async method's values across
 * awaits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace SOLNOZO;

internal partial class jDu
{
    public static async Task<string> ps9(
		string qvarticleno,
		string serialno,
		jy personaldata)
	{
		// This article value returns a fixed text before any lookup, bypassing the status
		// formatter.
		if (qvarticleno == p31.wPlS(3768))
		{
			return p31.wPlS(226810);
		}

		// Useless and OutOfOrders messages omit the serial; every other status, errors included,
		// gets the serial as third argument.
		Func<QvxUserShared.User.ModuleActivationStatus, string> describe =
			s =>
			{
				switch (s)
				{
					case QvxUserShared.User.ModuleActivationStatus.Useless:
					case QvxUserShared.User.ModuleActivationStatus.OutOfOrders:
						return string.Format(p31.wPlS(226760), qvarticleno, s.ToString());
					default:
						return string.Format(p31.wPlS(226780), qvarticleno, s.ToString(), serialno);
				}
			};

		// A serial already held is reported as-is without a fetch, so it is not added twice.
		Dg known = personaldata.Modules.FirstOrDefault(m => m.Serial == serialno);
		if (known != null)
		{
			return describe(known.ActivationStatus);
		}

		if (L2.uPa(qvarticleno))
		{
			return describe(QvxUserShared.User.ModuleActivationStatus.Activated);
		}

		Dg module = await jDu.ps9(serialno);
		if (module == null)
		{
			return describe(QvxUserShared.User.ModuleActivationStatus.ErrorUnknownSerialNo);
		}

		// Checked before any change, so a mismatch leaves the fetched module and the list
		// untouched.
		if (!L2.YPR(module.QvArticleNo, qvarticleno))
		{
			return describe(QvxUserShared.User.ModuleActivationStatus.ErrorArticleNoMismatch);
		}

		// These steps run on every matched module before its status decides whether it is stored.
		module.Hb();
		await jDu.us8(module, personaldata.ClientId, personaldata.DeviceId);
		module.OrderStatus = p31.wPlS(166);
		Dg.jM(personaldata);

		// For the default status, the module is added only if VsL, given the current list,
		// succeeds.
		if (module.ActivationStatus == default(QvxUserShared.User.ModuleActivationStatus))
		{
			if (!await jDu.VsL(module, personaldata.ClientId, personaldata.DeviceId, personaldata.Modules))
			{
				return describe(QvxUserShared.User.ModuleActivationStatus.ErrorDb);
			}

			personaldata.Modules.Add(module);
			return describe(QvxUserShared.User.ModuleActivationStatus.Activated);
		}

		// Only Available or Useless modules go on to be stored; any other status is just reported.
		if (module.ActivationStatus != QvxUserShared.User.ModuleActivationStatus.Available
			&& module.ActivationStatus != QvxUserShared.User.ModuleActivationStatus.Useless)
		{
			return describe(module.ActivationStatus);
		}

		module.ClientId = personaldata.ClientId;
		// ClientId is set first, so psi receives the module carrying the caller's client.
		module.Id = await jDu.psi(module);
		personaldata.Modules.Add(module);
		return describe(module.ActivationStatus);
	}

    /// <summary>
    /// Holds a reference module for a filter over other modules.
    /// </summary>
    private sealed class bg
    {
        public Dg gco;

        internal bool VcS(Dg m)
        {
            // Matches same-article, different-serial modules where AN() is true and jf() is false.
            if (m.QvArticleNo == gco.QvArticleNo && m.Serial != gco.Serial)
            {
                return m.AN() && !m.jf();
            }

            return false;
        }
    }

    [StructLayout(LayoutKind.Auto)]
    private partial struct bh : IAsyncStateMachine
    {
        public int bfk;

        public AsyncTaskMethodBuilder<bool> bfl;

        /// <summary>
        /// These fields keep the async method's parameters and awaiters alive across suspensions.
        /// </summary>
        public Dg module;

        public List<Dg> modules;

        public int clientid;

        private bg bfm;

        public int deviceid;

        private kX7 bfn;

        private Dg bfo;

        private TaskAwaiter<int> bfp;

        private kX7 bfq;
    }
}
