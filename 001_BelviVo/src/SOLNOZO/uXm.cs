/*
 * Holds account and licence state for one file path and keeps it in step with the server. The
 * constructor starts a background task that loads the stored content, builds the user and purchase
 * authentications from its base64 fields, and then runs nU9 to rebuild the report text and
 * QvxApp.ActualVersion. Each server operation raises OnVerifying(true), awaits jDu calls that
 * change the content, raises OnModuleListChanged, reruns nU9 and raises OnVerifying(false); most
 * also pass the content to Dg.jM. A timer started by bUX runs DUN until one run succeeds. IU0 and
 * lUL decide module usage through L2.WP5 and can fall back to a one-time preview confirmation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Eto.Forms;

using Newtonsoft.Json;

using LanraVia;

using BelviVo;

using QvxUserShared;
using QvxUserShared.User;


namespace SOLNOZO
{
    public class uXm
    {
        /// <summary>
        /// Raised with true before and false after each server operation, so subscribers can show a
        /// busy state.
        /// </summary>
        internal delegate void pxh(bool busy);
        internal event pxh OnVerifying;


        /// <summary>
        /// Raised after the content's module data is updated but before nU9 runs, so a handler
        /// reading y7I still sees the previous report.
        /// </summary>
        internal delegate void bxm();
        internal event bxm OnModuleListChanged;


        /// <summary>
        /// Set only inside DUN, from its start until its finally block; the other server operations
        /// leave it unchanged.
        /// </summary>
        bool verifying;
        LanraVia.User.Authentification userAuth;
        LanraVia.User.Authentification purchaseAuth;
        jy content;           //Content (persistent)
        string report;
        /// <summary>
        /// Reset to false at the start of every nU9 run and set to true only when MXy.b7L rejects
        /// the stored Fingerprint.
        /// </summary>
        bool fingerprintInvalid;
        /// <summary>
        /// Held as object and cast to string in LoadContent and SaveAsync; the constructor always
        /// assigns a string.
        /// </summary>
        object path;
        /// <summary>
        /// Set to true at the end of every nU9 run and never reset in this class.
        /// </summary>
        bool verified;
        /// <summary>
        /// Once set, it stays true for the life of the instance, and IU0 then returns true without
        /// any further check.
        /// </summary>
        bool previewConfirmed;//Der User hat bestätigt, dass er die Navi-Shapes benutzen will.
        /// <summary>
        /// StartTimer resets both flags. checking stops timer callbacks from overlapping while DUN
        /// runs, and serverChecked stops further runs after one run succeeds.
        /// </summary>
        bool serverChecked;
        bool checking;
        /// <summary>
        /// Held as object and cast to System.Threading.Timer when it is disposed in IUh.
        /// </summary>
        object timer;         //timer

        internal bool pUJ() { return verifying; }
        void SetVerifying(bool value) { verifying = value; }

        internal LanraVia.User.Authentification SUe() { return userAuth; }
        void SetUserAuth(LanraVia.User.Authentification value) { userAuth = value; }

        internal LanraVia.User.Authentification HUc() { return purchaseAuth; }
        void SetPurchaseAuth(LanraVia.User.Authentification value) { purchaseAuth = value; }

        internal jy qU2() { return content; }
        void SetContent(jy value) { content = value; }

        internal string y7I() { return report; }
        void SetReport(string value) { report = value; }

        internal bool h7s() { return fingerprintInvalid; }
        internal void b7U(bool value) { fingerprintInvalid = value; }

        //alias
        internal string Y7q() { return y7I(); }


        /// <summary>
        /// Initialize is started on the thread pool and not awaited, so content and both
        /// authentications are only set once that task finishes. Callers must not rely on them as
        /// soon as the constructor returns.
        /// </summary>
        public uXm(string path)
        {
            this.path = path;

            Task.Run(Initialize);
        }




        internal void nUQ()
        {
        }


        internal void Save()
        {
            // SaveAsync is started without being awaited, so Save returns before the write
            // finishes. Errors are handled inside SaveAsync.
            SaveAsync();
        }


        internal string qUR(LanraVia.Portal.eSearchWhere where)
        {
            // Only PurchasedMaps yields the purchase credentials; every other search target yields
            // an empty string.
            if (where == LanraVia.Portal.eSearchWhere.PurchasedMaps) { return HUc().UserPasswordTabbed; }

            return string.Empty;
        }



        internal async Task<string> UUy(List<Tuple<string, string>> serialsarticles)
        {
            // Sends each (Item1, Item2) pair to jDu.xst in turn, together with the content, and
            // collects every answer as a line in result. An empty list still runs the refresh
            // sequence below and returns "".
            if (OnVerifying != null) { OnVerifying(true); }

            string result = "";

            foreach (var serialarticle in serialsarticles)
            {
                string answer = await jDu.xst(serialarticle.Item1, serialarticle.Item2, qU2());
                LanraVia.HelperX.AddLine(ref result, answer.ToString());
            }

            Dg.jM(qU2());

            if (OnModuleListChanged != null) { OnModuleListChanged(); }

            nU9();

            if (OnVerifying != null) { OnVerifying(false); }

            return result;
        }



        internal async Task SU4(Dg module, bool activate)
        {
            if (OnVerifying != null) { OnVerifying(true); }

            // Activation passes the content's ClientId, DeviceId and Modules to VsL. Deactivation
            // wraps the single module in a list for bsf, the same call JUO uses.
            if (activate)
            {
                await jDu.VsL(module, qU2().ClientId, qU2().DeviceId, qU2().Modules);
            }
            else
            {
                await jDu.bsf(new List<Dg>() { module });
            }

            Dg.jM(qU2());

            if (OnModuleListChanged != null) { OnModuleListChanged(); }

            nU9();

            if (OnVerifying != null) { OnVerifying(false); }
        }

        internal async Task WUd()
        {
            if (OnVerifying != null) { OnVerifying(true); }

            // Reads the module list for the client, then handles each device id that jDu.rsh finds
            // in it.
            List<Dg> modules = await jDu.zsj(qU2().ClientId);

            foreach (int deviceId in jDu.rsh(modules))
            {
                // Builds a temporary content object carrying that device id so Dg.jM works on that
                // device and not the local one. The persisted content is left unchanged here.
                jy deviceContent = new jy();
                deviceContent.ClientId = qU2().ClientId;
                deviceContent.DeviceId = deviceId;
                deviceContent.Modules = modules;
                Dg.jM(deviceContent);

                // The same Activated subset of the full list is passed to bsf on every iteration.
                await jDu.bsf(modules.Where(m => m.ActivationStatus == ModuleActivationStatus.Activated).ToList());
            }

            // Reloaded after the loop so that the content reflects the server state after the bsf
            // calls.
            qU2().Modules = await jDu.zsj(qU2().ClientId);

            Dg.jM(qU2());

            if (OnModuleListChanged != null) { OnModuleListChanged(); }

            nU9();

            if (OnVerifying != null) { OnVerifying(false); }
        }

        internal async Task JUO(List<Dg> modules)
        {
            if (OnVerifying != null) { OnVerifying(true); }

            // Unlike WUd, the content's module list is not reloaded after bsf; Dg.jM works on the
            // content as it stands.
            await jDu.bsf(modules);

            Dg.jM(qU2());

            if (OnModuleListChanged != null) { OnModuleListChanged(); }

            nU9();

            if (OnVerifying != null) { OnVerifying(false); }
        }

        internal async Task jUg()
        {
            if (OnVerifying != null) { OnVerifying(true); }

            // Unlike its sibling operations, no Dg.jM call follows; the change is left to ns0.
            await jDu.ns0(qU2(), SUe());

            if (OnModuleListChanged != null) { OnModuleListChanged(); }

            nU9();

            if (OnVerifying != null) { OnVerifying(false); }
        }

        internal async Task qUY()
        {
            if (OnVerifying != null) { OnVerifying(true); }

            // The device is looked up from MXy.a7f() and the content's Mashinename, and its Id
            // becomes the local DeviceId before jsg is called.
            uDb device = await jDu.LsO(MXy.a7f(), qU2().Mashinename);
            qU2().DeviceId = device.Id;

            Dg module = await jDu.jsg(device);

            // Creates the list when absent so that Add cannot fail on null.
            if (qU2().Modules == null) { qU2().Modules = new List<Dg>(); }
            qU2().Modules.Add(module);

            Dg.jM(qU2());

            if (OnModuleListChanged != null) { OnModuleListChanged(); }

            nU9();

            if (OnVerifying != null) { OnVerifying(false); }
        }

        bool OnReportProgress(string message, LanraVia.eReportStatus status, int progress = 0)
        {
            // Passed to QvFiles.GetFiles in DUN: an Error status becomes an exception that ends
            // DUN. Other statuses continue, and the progress value is not used.
            if (status == LanraVia.eReportStatus.Error) { throw new Exception(message); }

            return true;
        }

        internal async Task DUN()
        {
            try
            {
                // Puts a fixed text from p31.wPlS into the report while the run is in progress;
                // nU9 in the finally block replaces it.
                SetReport(p31.wPlS(227264));
                SetVerifying(true);

                if (OnVerifying != null) { OnVerifying(true); }

                // Without valid user credentials the method waits 500 ms and returns. The finally
                // block still runs nU9, clears verifying, waits a second and raises
                // OnVerifying(false).
                if (!SUe().IsOk)
                {
                    await Task.Run(() => Thread.Sleep(500));
                    return;
                }

                LanraVia.Packages.QvFiles.Server server = LanraVia.Packages.QvShopCommercialMaps.MyQvShopMapsServer;
                // The shop server is given the user's credentials before the file list is
                // requested.
                LanraVia.Packages.QvShopCommercialMaps.SetAuthentification64(server, SUe());

                LanraVia.Packages.QvFiles files = new LanraVia.Packages.QvFiles();
                LanraVia.Packages.QvFiles.FileList fileList = await files.GetFiles(server, new LanraVia.ReportProgressDelegate(OnReportProgress));

                List<Dg> shopModules = null;

                // The raw response is logged as information on every run, before it is checked for
                // null.
                QvxApp.Diagnose.AddEvent(p31.wPlS(227292), LanraVia.Diagnose.EventType.Information, files.RawData.ResultAsString, false);

                // With no file list, a response containing the p31.wPlS text sets JtlKunde to 0
                // and the run continues with shopModules null. Otherwise a failed response throws
                // its error message, and a successful one continues with JtlKunde unchanged.
                if (fileList == null)
                {
                    if (LanraVia.Extensions.ContainsCaseInvariant(files.RawData.ResultAsString, p31.wPlS(227340)))
                    {
                        qU2().JtlKunde = 0;
                    }
                    else if (!files.RawData.IsOk)
                    {
                        throw new Exception(files.RawData.ErrorMessage);
                    }
                }
                else
                {
                    qU2().JtlKunde = fileList.ClientID;
                    qU2().Clientname = fileList.Name;

                    // Maps each shop file to a new Dg. Serial is built as OrderNo, a separator
                    // text and ModuleID, and Count is cast to int for MaxUsage.
                    shopModules = fileList.Files.Select(f =>
                    {
                        Dg module = new Dg();
                        module.QvArticleNo = f.ModuleID;
                        module.OrderStatus = f.Status;
                        module.Created = f.Date;
                        module.UsageDays = f.Expires;
                        module.MaxUsage = (int)f.Count;
                        module.DownloadLink = f.Download;
                        module.DownloadInfo = f.DownloadInfo;
                        module.Serial = f.OrderNo + p31.wPlS(42166) + f.ModuleID;
                        return module;
                    }).ToList();

                    // aPt receives the list by ref, so it may replace the list and not just edit
                    // it.
                    L2.aPt(ref shopModules);
                }

                // Must come after JtlKunde is set above, because bsR receives that value together
                // with the user credentials.
                qU2().ClientId = await jDu.bsR(SUe(), qU2().JtlKunde);

                await jDu.msd(qU2(), SUe());

                // Only a positive ClientId replaces the local modules with the server list. The
                // first local module whose ph() is true is kept and appended after the reload, and
                // then L2.MPM merges in shopModules, which may be null.
                if (qU2().ClientId > 0)
                {
                    Dg keptModule = qU2().Modules == null ? null : qU2().Modules.FirstOrDefault(m => m.ph());

                    qU2().Modules = await jDu.zsj(qU2().ClientId);

                    if (keptModule != null) { qU2().Modules.Add(keptModule); }

                    L2.MPM(qU2().Modules, shopModules);
                }

                // Guarantees a non-null list for nU9 and the counting methods even when ClientId
                // was not positive.
                if (qU2().Modules == null) { qU2().Modules = new List<Dg>(); }

                uDb device = await jDu.LsO(MXy.a7f(), qU2().Mashinename);
                qU2().DeviceId = device.Id;

                Dg.jM(qU2());
                qU2().GPe();

                if (OnModuleListChanged != null) { OnModuleListChanged(); }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                nU9();
                SetVerifying(false);

                // verified is already false here, so pUJ reports false about a second before
                // OnVerifying(false) is raised.
                await Task.Run(() => Thread.Sleep(1000));

                if (OnVerifying != null) { OnVerifying(false); }
            }
        }

        internal bool IU0(string articleNo, string name)
        {
            // Checks run in this order: an empty article number, an earlier preview confirmation,
            // the Qvx licence through A7m, the article itself through L2.WP5, and then each
            // alternative from L2.nPN. Alternatives are tried even when usage is NoQvxLicense.
            if (string.IsNullOrEmpty(articleNo)) { return true; }

            if (previewConfirmed) { return true; }

            ModuleUsageAllowed usage;

            if (!A7m())
            {
                usage = ModuleUsageAllowed.NoQvxLicense;
            }
            else
            {
                usage = string.IsNullOrEmpty(articleNo) ? ModuleUsageAllowed.Yes : L2.WP5(articleNo, qU2(), QvxApp.ActualVersion);
            }

            if (usage == ModuleUsageAllowed.Yes) { return true; }

            foreach (string alternative in L2.nPN(articleNo))
            {
                if (L2.WP5(alternative, qU2(), QvxApp.ActualVersion) == ModuleUsageAllowed.Yes) { return true; }
            }

            // The first allowed case returns before this point, so Q7B is shown only when neither
            // the article nor any alternative is allowed.
            pXk.Q7B(articleNo, name, usage, ADI.Navi);

            // Only when R7C holds is the user asked through qb2; a confirmation sets
            // previewConfirmed for the rest of the instance.
            if (!R7C()) { return false; }

            if (!BelviVo.Helper.qb2(p31.wPlS(26822), null, MessageBoxDefaultButton.OK)) { return false; }

            previewConfirmed = true;
            return true;
        }


        /// <summary>
        /// Verfügbare, unbekauft Module anbieten.
        /// </summary>
        internal bool lUL(List<Dg> modules)
        {
            // A null or empty list, or one holding only nulls, counts as allowed.
            if (modules == null || modules.Count == 0 || modules.Where(m => m != null).Count() == 0) { return true; }

            IEnumerable<Dg> available = modules.Where(m => m != null);
            // Stays NoLicenseFound when A7m holds but no module passes IsUsageAllowed. Example:
            // with [null, A, B] where only B is allowed, the result is true; with A7m false, Q7B
            // gets A's article and NoQvxLicense.
            ModuleUsageAllowed usage = ModuleUsageAllowed.NoLicenseFound;

            if (!A7m())
            {
                usage = ModuleUsageAllowed.NoQvxLicense;
            }
            else if (available.Any(IsUsageAllowed))
            {
                return true;
            }

            string articleNo = available.First().QvArticleNo;
            string name = available.First().Name;
            pXk.Q7B(articleNo, name, usage, ADI.Navi);

            if (R7C() && BelviVo.Helper.qb2(p31.wPlS(26822), null, MessageBoxDefaultButton.OK))
            {
                previewConfirmed = true;
                return true;
            }

            return false;
        }

        internal bool JUf(ADI target)
        {
            // When the current version does not meet the target, the first version from WDS.R1j()
            // that does is passed to D7Z, and the result is false.
            if (QvxApp.ActualVersion.XpMQ(target)) { return true; }

            fDc version = WDS.R1j().FirstOrDefault(v => v.XpMQ(target));
            pXk.D7Z(version.QvArticleNo, version.Name, target);

            return false;
        }




        #region ### QvX  ### 




        /// <summary>
        /// lizenzierst du?
        /// </summary>
        internal bool R7C()
        {
            // The same result is copied into PlatformDependant.IsAdminTesting on every nU9 run,
            // and it gates the preview question in IU0 and lUL.
            return L2.jPK(qU2());
        }

        /// <summary>
        /// ob das Modul benutzt werden darf
        /// </summary>
        internal bool rUt(Dg module)
        {
            // A null module counts as allowed here, whereas IsUsageAllowed treats null as not
            // allowed.
            if (module == null) { return true; }

            return IU0(module.QvArticleNo, module.Name);
        }

        internal bool A7m()
        {
            // A vDL version is licensed without a module check. Otherwise qe() on the version's
            // DpMY module decides, and a missing version or module gives false.
            if (BelviVo.QvxApp.ActualVersion is vDL) { return true; }

            fDc version = BelviVo.QvxApp.ActualVersion;
            Dg versionModule = version != null ? version.DpMY() : null;
            if (versionModule == null) { return false; }

            return BelviVo.QvxApp.ActualVersion.DpMY().qe();
        }

        internal int V73()
        {
            // Counts the modules for which cY() holds, and 0 when there is no list. rU8 joins the
            // names of the same modules with a p31.wPlS separator.
            return qU2().Modules == null ? 0 : qU2().Modules.Where(m => m.cY()).Count();
        }

        internal string rU8()
        {
            if (this.qU2().Modules == null) { return string.Empty; }

            return String.Join(p31.wPlS(26868), this.qU2().Modules.Where(m => m.cY()).Select(m => m.Name));
        }
        #endregion




        #region ### Prive Komo  ### 


        internal void bUX()
        {
            // Starts the timer before KDK.Check runs.
            StartTimer();
            KDK.Check();
        }


        /// <summary>
        /// 2-12 min.
        /// </summary>
        void StartTimer()
        {
            // Disposes any earlier timer first, so a second call does not leave two timers
            // running.
            IUh();

            // Period in milliseconds between 120000 and just under 720000. For example, NextDouble
            // 0.5 gives (2 + 5) * 60 * 1000 = 420000, which is 7 minutes. The first tick comes
            // after 2 seconds.
            int period = (int)((2 + new Random().NextDouble() * 10) * 60 * 1000);
            int dueTime = 2000;

            serverChecked = false;
            checking = false;

            timer = new System.Threading.Timer(OnTimer, null, dueTime, period);
        }

        internal void IUh()
        {
            if (timer != null) { ((System.Threading.Timer)timer).Dispose(); }
        }



        async void OnTimer(Object state)
        {
            // Each tick returns at once when a run has already succeeded, one is still running, or
            // gU.ePh() holds.
            if (serverChecked) { return; }
            if (checking) { return; }
            if (gU.ePh()) { return; }

            try
            {
                checking = true;

                await DUN();

                // Set only after DUN succeeds. A DUN failure leaves it false so the next tick
                // retries, but a later zsD failure does not.
                serverChecked = true;

                if (A7m())
                {
                    // Reports the device with the A7m result; pXk.y7D runs only in the licensed
                    // case.
                    await jDu.zsD(qU2().DeviceId, true);
                    pXk.y7D();
                }
                else
                {
                    await jDu.zsD(qU2().DeviceId, false);
                }
            }
            catch (Exception e)
            {
                // Failures whose message equals TextNoInternet are not logged; every other failure
                // is logged as an error.
                if (e.Message != LanraVia.Localization.AppResources.TextNoInternet)
                {
                    QvxApp.Diagnose.AddEvent(p31.wPlS(227368), LanraVia.Diagnose.EventType.Error, e.Message, false);
                }
            }
            finally
            {
                checking = false;
            }
        }



        internal void nU9()
        {
            var text = new System.Text.StringBuilder();

            // Rebuilds the report from scratch on each call, which is why the fingerprint flag is
            // cleared first.
            b7U(false);

            try
            {
                // A rejected fingerprint replaces the content with fresh content from the machine
                // data, rebuilds both authentications from it and sets the version to sDq.
                if (!MXy.b7L(qU2().Fingerprint))
                {
                    text.Append(string.Concat(LanraVia.Localization.AppResources.AccountInvalidLic, p31.wPlS(25626), qU2().hPu(), p31.wPlS(25626), qU2().Fingerprint));
                    b7U(true);

                    SetContent((jy)jy.pPr(MXy.a7f().o3()));

                    var userAuthentification = new LanraVia.User.Authentification();
                    userAuthentification.UserPassword64 = qU2().Auth64;
                    SetUserAuth(userAuthentification);

                    var purchaseAuthentification = new LanraVia.User.Authentification();
                    purchaseAuthentification.UserPassword64 = qU2().AuthEr64;
                    SetPurchaseAuth(purchaseAuthentification);

                    QvxApp.ActualVersion = new sDq();
                }
                else
                {
                    if (qU2().Verified)
                    {
                        text.AppendLine(string.Format(LanraVia.Localization.AppResources.AccountVerifiedOk, qU2().Clientname, qU2().DateLastVerified.ToString()));

                        if (qU2().Modules == null)
                        {
                            text.AppendLine(LanraVia.Localization.AppResources.AccountNothingPurchasedYet);
                        }
                        else
                        {
                            // Modules with a null or empty OrderStatus count in the first group.
                            // Example: statuses [p31.wPlS(186), null, p31.wPlS(148)] give 2 here
                            // and 1 for ordered.
                            int purchased = qU2().Modules.Count(m => m.OrderStatus == p31.wPlS(186) || string.IsNullOrEmpty(m.OrderStatus));
                            if (purchased != 0)
                            {
                                text.AppendLine(String.Format(LanraVia.Localization.AppResources.AccountPurchasedItems, purchased));
                            }

                            int ordered = qU2().Modules.Count(m => m.OrderStatus == p31.wPlS(148));
                            if (ordered != 0)
                            {
                                text.AppendLine(String.Format(LanraVia.Localization.AppResources.AccountOrderedItems, ordered));
                            }

                            int other = qU2().Modules.Count(m => m.OrderStatus == p31.wPlS(166));
                            if (other != 0)
                            {
                                text.AppendLine(string.Format(p31.wPlS(26876), other));
                            }
                        }
                    }
                    else
                    {
                        text.AppendLine("");
                    }

                    // The version is derived from the content through L2.TPQ. The no-licence line
                    // appears only when that gives sDq and the account manager counts no cY()
                    // modules.
                    QvxApp.ActualVersion = WDS.h18(L2.TPQ(qU2()));

                    if (!(QvxApp.ActualVersion is sDq))
                    {
                        text.AppendLine(string.Format(LanraVia.Localization.AppResources.AccountQvxLicense, QvxApp.ActualVersion.ToString()));
                    }
                    else if (QvxApp.AccountManager.V73() == 0)
                    {
                        text.AppendLine(LanraVia.Localization.AppResources.AccountNoQvxLicense);
                    }
                }

                LanraVia.PlatformDependant.IsAdminTesting = R7C();
            }
            catch (Exception e)
            {
                // The exception text goes into the report as well as the log, and the steps below
                // still run.
                text.AppendLine(e.Message);

                string message = LanraVia.HelperX.CreateExeptionMessage(e, true, null);
                QvxApp.Diagnose.AddEvent(p31.wPlS(26906), LanraVia.Diagnose.EventType.Error, message, false);
            }

            // The hPu line always ends the report. In the rejected-fingerprint case it comes from
            // the replaced content.
            text.AppendLine(qU2().hPu());
            SetReport(text.ToString());

            QvxApp.Diagnose.AddEvent(p31.wPlS(26906), LanraVia.Diagnose.EventType.Information, y7I(), false);

            verified = true;
        }







        /// <summary>
        /// Gespeicherten Content und Authentifizierungen laden.
        /// </summary>
        void LoadContent()
        {
            try
            {
                // QD9 reads from the path. A failure shows an information message box, and loading
                // continues.
                var loader = new QD9((string)path);

                SetContent((jy)loader.OsK());
            }
            catch (Exception e)
            {
                BelviVo.Helper.TWI(LanraVia.HelperX.CreateExeptionMessage(e, false, null), MessageBoxType.Information);
            }

            // When the loader yields null or fails, content is created from the machine data, so
            // the authentications below always have content to read.
            if (qU2() == null) { SetContent((jy)jy.pPr(MXy.a7f().o3())); }

            // The same authentication setup as in nU9's rejected-fingerprint branch, read from the
            // stored Auth64 and AuthEr64.
            var userAuthentification = new LanraVia.User.Authentification();
            userAuthentification.UserPassword64 = qU2().Auth64;
            SetUserAuth(userAuthentification);

            var purchaseAuthentification = new LanraVia.User.Authentification();
            purchaseAuthentification.UserPassword64 = qU2().AuthEr64;
            SetPurchaseAuth(purchaseAuthentification);
        }


        async Task SaveAsync()
        {
            try
            {
                // Writes only when the content is verified or A7m holds. Before writing, the
                // current credentials are copied back so that changes made at run time are
                // persisted.
                if (qU2().Verified || A7m())
                {
                    qU2().Auth64 = SUe().UserPassword64;
                    qU2().AuthEr64 = HUc().UserPassword64;

                    await new QD9((string)path).Save(qU2());
                }
            }
            catch (Exception e)
            {
                // Errors go to Helper.Obz and are not passed to the caller.
                BelviVo.Helper.Obz(e, false, null);
            }
        }


        #endregion ### Prive Komo  ### 


        #region Background, Timer, etc


        void Initialize()
        {
            // LoadContent must run first, because nU9 reads the content's Fingerprint.
            LoadContent();
            nU9();
        }


        #endregion Background, Timer, etc






        #region private Komo


        /// Routine to check whether a module is already bought or not.
        bool IsUsageAllowed(Dg module)
        {
            // Unlike rUt, null counts as not allowed here, so lUL's Any check skips such entries.
            if (module == null) { return false; }


            return
                L2.WP5(module.QvArticleNo, qU2(), QvxApp.ActualVersion) == QvxUserShared.User.ModuleUsageAllowed.Yes;
        }


        #endregion private Komo
    }
}
