/*
 * Part of QNE that holds the licence state for one serial number, registers and activates serials
 * against a remote service, and decides whether modules may be used. RegisterSerials and
 * ActivateSerial send JSON through QBT.nPP and turn the reply into a message string.
 * IsModuleAllowed, CheckModules and CheckModuleType walk a chain of checks and report a refusal
 * through EN1. When a demonstrator accepts the demo prompt, _demoUsageAccepted is set, and
 * IsModuleAllowed then allows later modules without further checks.
 */
using System;
using System.Collections.Generic;
using Eto.Forms;
using System.IO.Compression;
using System.Threading.Tasks;
using QvxUserShared.User;
using QvXShared;
using System.Data;
using System.Linq;
using BelviVo;

using LanraVia.Portal;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace cq
{
	public partial class QNE
	{
    #region (3) constructor and other control functions

		private object _serialNumber;
		private bool _isLoaded = false;
		/// <summary>
		/// Set only by an accepted demo prompt in IsModuleAllowed or CheckModules and never cleared
		/// here. CheckModules does not read it.
		/// </summary>
		private bool _demoUsageAccepted = false;
		private bool _dialogOpen = false;
		private bool _isChecked = false;
		private object _syncObject;
		internal static object SharedState;

		public QNE(string serialnumber)
		{
			// cfv runs before the serial is stored. uhT is then handed to hfg as a callback.
			cfv();

			_serialNumber = serialnumber;

			hfg(new Action(uhT));
		}

    #endregion (3) constructor and other control functions

    #region (4) update, save, ...

		internal void ManageModules()
		{
			// do nothing
		}

		internal void Save()
		{
			thw();
		}

		internal string GetSearchToken(eSearchWhere type)
		{
			// Only qnp yields a token, read from NaviAuthentification through cfT. Every other
			// value gives an empty string.
			if (type == eSearchWhere.qnp)
				return (string)cfT(NaviAuthentification);

			return string.Empty;
		}

		internal event PEb OnVerifying;

		internal bool IsVerified { get; private set; }

		internal LanraVia.User.Authentification UserAuthentification { get; private set; }

		internal LanraVia.User.Authentification NaviAuthentification { get; private set; }

		internal event wE9 OnModuleListChanged;

		internal Kq5 ModuleData { get; private set; }

		internal string Token { get; private set; } = string.Empty;

		internal bool IsMarked { get; set; }

		#endregion (4) update, save, ...

		#region (5) verification

		internal string CurrentToken => Token;

		internal async Task<string> RegisterSerials(List<Tuple<string, string>> serialsarticles)
		{
			// Reply mapping: null gives KW6.HAr's text, a Message key returns that message, and an
			// Info that names 'qNaviNewModules' calls EN1.yDh and returns "Success". Anything else
			// falls through to bKh().
			JObject obj = await QBT.nPP(ModuleData, 6, "{\"Items\":" + serialsarticles.VodxUgqaXp() + "}");

			if (obj == null)
			{
				return KW6.HAr(ModuleData);
			}
			else if (obj.ContainsKey("Message")) {
				return obj["Message"].ToString();
			}
			else if (obj.ContainsKey("Info") && obj["Info"].ToString().Contains("'qNaviNewModules'"))
			{
				EN1.yDh(ModuleData, "");
				return "Success";
			}

			return bKh();
		}

		internal async Task<string> ActivateSerial(string serial, string activationcode64)
		{
			// Uses request code 7 and a SerialNo/ActivationCode body, and maps the reply exactly
			// as RegisterSerials does.
			JObject obj = await QBT.nPP(ModuleData, 7, "{\"SerialNo\":\"" + serial + "\", \"ActivationCode\":\"" + activationcode64 + "\"}");

			if (obj == null)
			{
				return KW6.HAr(ModuleData);
			}
			else if (obj.ContainsKey("Message"))
			{
				return obj["Message"].ToString();
			}
			else if (obj.ContainsKey("Info") && obj["Info"].ToString().Contains("'qNaviNewModules'"))
			{

					EN1.yDh(ModuleData, "");
					return "Success";
				
			}

			return bKh();
		}

        private bool CheckReportStatus(string message, LanraVia.eReportStatus status, int code = 0)
        {
            // Any status other than acF passes. acF throws with the given message.
            if (status != LanraVia.eReportStatus.acF)
                return true;

            throw new Exception(message);
        }

		internal async Task OpenDialog()
		{
			Form frm = null;

			if (!_dialogOpen)
			{
				_dialogOpen = true;
			}

			// Ohp is awaited with a null form on every call, whether or not _dialogOpen was
			// already set.
			await Ohp(frm);
		}


		internal async Task CloseDialog()
        {
			_dialogOpen = false;

			await Ikh(null);
        }

		#endregion (5) verification

        #region (9) other (client) functions

        internal bool IsModuleAllowed(string moduleNo, string moduleName)
        {
            // Order matters: rfP and an accepted demo allow at once. Next comes the licence-based
            // usage, then every serial from bqf.aDa. Only after all of these fail is the refusal
            // reported.
            if (rfP(moduleNo))
                return true;

			if (_demoUsageAccepted)
				return true;

            QvxUserShared.User.ModuleUsageAllowed usage;
            // Example: without a Qvx licence, usage is NoQvxLicense. The serial loop still runs,
            // and dtZ reports NoQvxLicense if it finds nothing.
            if (!HasQvxLicense)
                usage = ModuleUsageAllowed.NoQvxLicense;
            else if (rfP(moduleNo))
                usage = ModuleUsageAllowed.Yes;
            else
                usage = Iff(moduleNo, ModuleData, afj());

            if (usage == ModuleUsageAllowed.Yes)
                return true;

			foreach (var serial in bqf.aDa(moduleNo))
            {
                if (Iff(serial, ModuleData, afj()) == ModuleUsageAllowed.Yes)
                {
                    return true;
                }
            }

            EN1.dtZ(moduleNo, moduleName, usage, qqx.Navi);

            if (IsDemonstrator && BelviVo.Helper.AYz(QCu.rDrO(8726), null, MessageBoxDefaultButton.Yes)) {
                _demoUsageAccepted = true;
                return true;
            }

            return false;
        }

		internal bool IsDemonstrator => bqf.DDw(ModuleData);

        internal bool CheckModule(fn module)
        {
            if (module != null && !IsModuleAllowed(module.QvSerialNo, module.QvArticleNo))
                return false;

            return true;
        }

        internal bool CheckModules(List<fn> modules)
        {
			// empty list is ok!
			if (modules == null || modules.Count == 0)
				return true;

			// only not allowed modules are relevant
			if (modules.Where(x => x.Allowed == false).Count() == 0)
				return true;

			// Example: two not-allowed modules with a Qvx licence, neither passing Kh8. The first
			// one is reported with NoLicenseFound. Without a licence the Kh8 check is skipped and
			// NoQvxLicense is reported.
			var not_allowed = modules.Where(x => x.Allowed == false);
            var usage = ModuleUsageAllowed.NoLicenseFound;

            if (!HasQvxLicense)
                usage = ModuleUsageAllowed.NoQvxLicense;
			else if (not_allowed.Any(Kh8))
				return true;
			
			var qvArticleNo = not_allowed.First().QvArticleNo;
			var name = not_allowed.First().Name;
            EN1.dtZ(qvArticleNo, name, usage, qqx.Navi);

            if (IsDemonstrator && BelviVo.Helper.AYz(QCu.rDrO(8726), null, MessageBoxDefaultButton.Yes))
            {
                _demoUsageAccepted = true;
                return true;
            }

            return false;
        }

        internal bool CheckModuleType(qqx moduleType)
        {
			if (Jfd(afj(), moduleType))
				return true;

			// Runs only when Jfd rejects the type. license is null when no entry's qRw5 matches,
			// and it is passed on to tfX and qfQ as is.
			cqD license = mqs.TXK().FirstOrDefault(p => p.qRw5() == moduleType);

			EN1.btw(tfX(license), qfQ(license), moduleType);

			return false;
		}

		#endregion (9) other (client) functions

		#region (A) QVXa service additional functions

		internal bool HasQvxLicense
		{
			get
			{
				// A wql licence object counts as licensed with no version check. Otherwise a
				// missing ActualVersion or qaFq result means no licence.
				if (afj() is wql)
					return true;

				var actualversion = BelviVo.QvxApp.ActualVersion;
				if (actualversion == null)
					return false;

				var navi = actualversion.qaFq();
				if (navi == null)
					return false;

				return rfH(bf3(afj()));
			}
		}
        #endregion (A) QVXa service additional functions

        internal int ModuleCount
        {
			get
			{
				if (ModuleData.Modules == null)
					return 0;

				// Counts modules whose bhA is false. A null module list gives 0.
				return ModuleData.Modules.Count(n => n.bhA == false);
			}
        }
    }
}
