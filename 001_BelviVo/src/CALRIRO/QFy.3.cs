/*
 * UnlockModuleAsync turns an article number and serial into a status message. It answers directly
 * for article "0", a module already in personaldata.Modules, or one passing zFM.r58. Otherwise it
 * fetches the module by serial, checks its article number, then registers or assigns it to the
 * client and appends it. RegisterModuleAsync succeeds only when a new period receives a positive
 * id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QvxUserShared.User;

namespace CALRIRO {
    internal partial class QFy {
        public static async Task<string> UnlockModuleAsync (
            string qvarticleno,
            string serialno,
            bF2 personaldata
        ) {

            // Every path returns through this wrapper, so callers get a string and never the enum.
            var toMessage = new Func<ModuleActivationStatus, string>(

                (a) => {

                    var message = DT.SDg(a);

                    return message;
                }
            );

            // This is an exact comparison, so "00" or " 0" skip this shortcut.
            if (string.Equals(qvarticleno, "0")) {

                return "OK io.se";
            }

            // An existing module with this article number ends the call before any serial lookup.
            var module =
                System.Linq.Enumerable.FirstOrDefault(
                    personaldata.Modules,
                    mib => mib.QvArticleNo == qvarticleno);

            if (module != null)
                return toMessage(module.ActivationStatus);

            if (zFM.r58(qvarticleno))
                return toMessage(ModuleActivationStatus.Activated);

            module = await PD7(serialno);

            // A null result from PD7 is treated as an unknown serial.
            if (module == null) {

                return toMessage(ModuleActivationStatus.ErrorUnknownSerialNo);
            }

            if (!zFM.M5E(module.QvArticleNo, qvarticleno))
                return toMessage(ModuleActivationStatus.ErrorArticleNoMismatch);

            module.zCY();

            await ODM(module, personaldata.ClientId, personaldata.DeviceId);

            // This is set before the status branches, so modules returned early below carry it
            // too.
            module.OrderStatus = "70415147";

            Xs.GC4(personaldata);

            if (module.ActivationStatus == ModuleActivationStatus.NotActivated) {

                // If registration fails, the module is not added to the list.
                if (!await RegisterModuleAsync(module, personaldata.ClientId, personaldata.DeviceId, personaldata.Modules))
                    return toMessage(ModuleActivationStatus.ErrorDb);

                personaldata.Modules.Add(module);

                return toMessage(ModuleActivationStatus.Activated);
            }

            // Only Available or Useless modules go on to be assigned to this client.
            if (module.ActivationStatus != ModuleActivationStatus.Available
                && module.ActivationStatus != ModuleActivationStatus.Useless)
                return toMessage(module.ActivationStatus);

            module.ClientId = personaldata.ClientId;
            module.Id = await GDt(module);

            personaldata.Modules.Add(module);

            return toMessage(module.ActivationStatus);
        }

        public static async Task<bool> RegisterModuleAsync(Xs module, int clientid, int deviceid, List<Xs> modules)
        {
            // Only NotActivated modules register; any other status returns false before any
            // change.
            if (module.ActivationStatus != ModuleActivationStatus.NotActivated)
            {
                return false;
            }

            // For a trial, another serial of the same article passes its used days on: 0 plus 5
            // gives 5.
            if (module.TrialDays > 0)
            {
                var foundmod =
                    modules
                        .Find(m => m.QvArticleNo == module.QvArticleNo
                                   && m.Serial != module.Serial
                                   && m.xCS()
                                   && !m.GCA());

                if (foundmod != null)
                {
                    module.UsageDays +=
                        (int)foundmod.UsageDays;
                }
            }

            // A new id is fetched when the module belongs to another client or has Id 0.
            if (module.ClientId != clientid || module.Id == 0)
            {

                module.ClientId = clientid;

                module.Id =

                    await GDt(module);
            }

            MQG period =
                new MQG
                {
                    StartDate = module.FCi () ? module.ActivationDate :
                    DateTime.Now,

                    ModuleId = module.Id,

                    ClientId = clientid,

                    DeviceId = deviceid
                };

            period.Id =
                await sDg(period);

            // A period id of zero or less leaves CurrentPeriod unchanged and reports failure.
            if (period.Id > 0)
            {
                module.CurrentPeriod = period;

                return true;
            }

            return false;
        }
    }
}
