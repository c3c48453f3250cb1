/*
 * Refreshes an account in stages. It stops early on an initial check, then verifies login and
 * requests a file list from a shop server. It turns the files into modules and merges them with
 * modules fetched by client id, then records a device id. The finally block undoes the busy state
 * and notifies listeners on every exit path.
 */
using LanraVia;
using LanraVia.Diagnose;
using LanraVia.HelperWeb;
using LanraVia.Packages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace cq
{
    public partial class QNE
    {
        public async Task RefreshAccountAsync()
        {
            try
            {
                // Returning here still runs the finally block, so listeners receive the false
                // callback without ever having received true.
                if (T9RV())
                {
                    return;
                }
                this.Jhi(QCu.rDrO(212224));
                this.Qhy(true);
                this.EtE?.Invoke(true);
                // A failed login runs AfterLoginFailed on a worker thread and stops; the finally
                // block still runs.
                if (!this.hhc().IsOk)
                {
                    await Task.Run(new Action(AfterLoginFailed));
                    return;
                }
                QvFiles.Server server = QvShopCommercialMaps.MyQvShopMapsServer;
                // Credentials are set on the server before the file list is requested from it.
                QvShopCommercialMaps.SetAuthentification64(server, this.hhc());
                await bqf.fDb();
                QvFiles files = new QvFiles();
                QvFiles.FileList filelist = await files.GetFiles(server, new ReportProgressDelegate(this.uhQ));
                List<fn> modules = null;
                BelviVo.QvxApp.Diagnose.AddEvent(QCu.rDrO(212252), EventType.Info, (string)s9Rm(w9RC(files)), false);
                if (filelist != null)
                {
                    // Only lists with more than 50 entries pass through IsListedFile; for example,
                    // 51 files are filtered, while 50 are kept as they are.
                    if (filelist.Files.Count > 50)
                    {
                        filelist.Files = filelist.Files.Where(file => IsListedFile(file)).ToList();
                    }
                    t9R6(this.bhb(), Y9R4(filelist));
                    this.bhb().Clientname = (string)A9Ra(filelist);
                    modules = filelist.Files.Select(file => ToModule(file)).ToList();
                    bqf.sDl(ref modules);
                }
                else if (X9R5(((DownloadResult)w9RC(files)).ResultAsString, N9R8(212300)))
                {
                    // Reached when no list came back but the result string matches the looked-up
                    // value; the account gets 0 instead of an error.
                    t9R6(this.bhb(), 0);
                }
                else if (!R9Rp(w9RC(files)))
                {
                    // Any other unsuccessful download throws, which skips the remaining steps but
                    // not the finally block.
                    throw new Exception((string)A9RD(w9RC(files)));
                }
                Kq5 account = this.bhb();
                int count = await jqQ.T0e(this.hhc(), a9Ro(this.bhb()));
                B9RO(account, count);
                await jqQ.r0r(this.bhb(), this.hhc());
                if (C9Ri(this.bhb()) > 0)
                {
                    List<fn> currentModules = this.bhb().Modules;
                    // The module matching IsKeptModule is held aside because the assignment below
                    // replaces the whole Modules list; it is added back afterwards.
                    fn keptModule = currentModules?.FirstOrDefault(module => IsKeptModule(module));
                    Kq5 target = this.bhb();
                    target.Modules = await jqQ.b05(this.bhb().ClientId);
                    if (keptModule != null)
                    {
                        this.bhb().Modules.Add(keptModule);
                    }
                    bqf.pDT(this.bhb().Modules, modules);
                }
                // Guarantees a non-null list when the count check was skipped and no modules
                // existed before.
                if (this.bhb().Modules == null)
                {
                    this.bhb().Modules = new List<fn>();
                }
                pqp device = await jqQ.s07(l9R0(), this.bhb().Mashinename);
                this.bhb().DeviceId = G9Rt(device);
                H9RZ(this.bhb());
                D9Rc(this.bhb());
                wE9 logMessage = this.itD;
                if (logMessage != null)
                {
                    this.X9RG(logMessage);
                }
            }
            finally
            {
                // Cleanup runs after exceptions too, and AfterUpdate finishes before listeners get
                // false.
                this.Oh2();
                this.Qhy(false);
                await Task.Run(new Action(AfterUpdate));
                this.EtE?.Invoke(false);
            }
        }
    }
}
