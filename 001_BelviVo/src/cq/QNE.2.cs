/*
 * Activates or deactivates modules and registers the device through jqQ, with small static
 * predicates and a mapping from package files to fn modules. Both async methods call EtE with true
 * first and false last. Between those calls they run the jqQ work, pass bhb() to fn.m8, invoke
 * itD, then call Oh2, in that order.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace cq
{
    public partial class QNE
    {
        public async Task ChangeModuleActivationAsync(bool activate, fn module)
        {
            this.EtE?.Invoke(true);
            if (activate)
            {
                // Activation sends the module with the client id, device id and module list read
                // from bhb().
                await jqQ.S03(module, bhb().ClientId, bhb().DeviceId, bhb().Modules);
            }
            else
            {
                // Deactivation wraps the single module in a new one-item list for o0Q.
                await jqQ.o0Q(new List<fn> { module });
            }
            fn.m8(bhb());
            this.itD?.Invoke();
            Oh2();
            this.EtE?.Invoke(false);
        }

        public async Task RegisterDeviceAsync()
        {
            this.EtE?.Invoke(true);
            pqp p = await jqQ.s07(XNn.wtm(), bhb().Mashinename);
            // The device id is stored before J0F runs, and J0F gets the same pqp result.
            bhb().DeviceId = p.Id;
            fn module = await jqQ.J0F(p);
            // Modules may still be null before the first add, so the list is created here instead
            // of failing on Add.
            if (bhb().Modules == null)
            {
                bhb().Modules = new List<fn>();
            }
            bhb().Modules.Add(module);
            fn.m8(bhb());
            this.itD?.Invoke();
            Oh2();
            this.EtE?.Invoke(false);
        }

        private static bool IsActivated(fn m)
        {
            return m.ActivationStatus == QvxUserShared.User.ModuleActivationStatus.Activated;
        }

        private static void PauseShort()
        {
            Thread.Sleep(500);
        }

        private static void PauseLong()
        {
            Thread.Sleep(1000);
        }

        private static bool HasUsableStatus(LanraVia.Packages.QvFiles.File f)
        {
            return f.Status != QCu.rDrO(5394);
        }

        private static fn ToModule(LanraVia.Packages.QvFiles.File f)
        {
            fn module = new fn();
            module.QvArticleNo = f.ModuleID;
            module.OrderStatus = f.Status;
            module.Created = f.Date;
            module.UsageDays = f.Expires;
            // The int cast truncates the float product: a Count of 3 gives 6, and any fraction is
            // dropped.
            module.MaxUsage = (int)(f.Count * 2f);
            module.DownloadLink = f.Download;
            module.DownloadInfo = f.DownloadInfo;
            // The serial is the order number, a fixed separator string and the module id, joined
            // in that order.
            module.Serial = f.OrderNo + QCu.rDrO(158) + f.ModuleID;
            return module;
        }

        private static bool CheckQI(fn m)
        {
            return m.qI();
        }

        private static bool IsNotNull(fn m)
        {
            return m != null;
        }

        private static bool CheckIV(fn m)
        {
            return m.iV();
        }

        private static string GetName(fn m)
        {
            return m.Name;
        }

        private static bool HasOpenOrderStatus(fn m)
        {
            if (m.OrderStatus == QCu.rDrO(5374))
            {
                return true;
            }
            // Besides the fixed status above, a null or empty status also counts as open.
            return string.IsNullOrEmpty(m.OrderStatus);
        }

        private static bool HasOrderStatusA(fn m)
        {
            return m.OrderStatus == QCu.rDrO(5336);
        }

        private static bool HasOrderStatusB(fn m)
        {
            return m.OrderStatus == QCu.rDrO(5354);
        }

        private static bool MatchesQuery(cqD v, qqx query)
        {
            return v.saFc(query);
        }
    }
}
