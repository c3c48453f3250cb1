/*
 * Shows a small desktop dialog built with Eto.Forms on the WPF backend, and provides async helpers
 * that read, create and update device and module records through service and database clients. T0e
 * shows the dialog and wires a chain of mouse handlers: a button release, then a bitmap click,
 * then double clicks. Each step replaces the dialog content, and one step starts PDF printing on
 * background threads. T0e then polls for module lists until a credentials error ends the loop.
 * Most helpers take their arguments as object and cast them on entry, so a wrong argument type
 * raises InvalidCastException at the cast. The static constructor calls ija before it fills C0w
 * and r0T.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanraVia.Win;
using LanraVia;
using QvxWin;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.IO;
using SimpleAuth.Windows;
using geoElements;
using System.ServiceModel;
using System.Diagnostics;
using Eto.Forms;
using Eto.Drawing;
using QvdFileShared;
using QvLoc;
using static LanraVia.Win.QvxFn;
using ServerService;

namespace cq
{
    internal partial class jqQ
    {
        /// <summary>
        /// Assigned by the static constructor through ij8(8536), which forwards to QCu.rDrO.
        /// </summary>
        static object C0w;

        /// <summary>
        /// Assigned by the static constructor directly from QCu.rDrO(8610), after ija has run.
        /// </summary>
        static object r0T;

        /// <summary>
        /// Read by sjM, which tests it for null, and by Kj4, which casts it to jqQ; while it is
        /// unset, Kj4 returns null.
        /// </summary>
        static object sjm;



        /// <summary>
        /// Casts a to the authentication object. It builds and shows the dialog and wires the event
        /// handlers, then completes only after the polling loop at the end exits through its
        /// credentials-error branch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static async Task<int> T0e(object a, int b)
        {
            LanraVia.User.Authentification personaldata = (LanraVia.User.Authentification)a;
            CaptionedButton button = null;
            Parent remoteParent = new Parent();

            // The Eto platform has to be initialized before any Eto control is created, which is
            // why this call comes before the Dialog constructor.
            Eto.Platform.Initialize(new Eto.Wpf.Platform());
            var d = new Dialog<DialogResult>();
            d.Title = "Mokebe";
            // Places the dialog at the left edge of the first screen, 100 pixels above its bottom
            // edge. On a screen 1080 pixels high, the top edge lands at y = 980.
            d.Location = new Point(0, System.Windows.Forms.Screen.AllScreens[0].Bounds.Height - 100);
            d.ClientSize = new Eto.Drawing.Size(200, 100);
            d.Owner = null;

            // remoteParent is sized from UserSetup.sjp. It reaches the dialog through the
            // DynamicLayout that is set as the content below.
            remoteParent.Size = UserSetup.sjp;
            remoteParent.Parent = d;

            DynamicLayout dl = new DynamicLayout();
            dl.Add(remoteParent);
            d.Content = dl;
            // Show is non-modal, so the method goes on to wire handlers and enter the polling loop
            // while the dialog stays open.
            d.Show();
            // GjI places the button on remoteParent with the caption "Beenden". Its MouseReleased
            // handler starts the whole chain of content changes.
            button = GjI(remoteParent, qdKd(), "Beenden");
            // df starts as a dynamic list built from the fn items of SOf() for which ib() returns
            // true. The print thread later takes df[0] and removes it, and the polling loop
            // replaces df whenever it gets a non-empty result.
            dynamic df = BindableObject.sjA(
                            from m in SOf()
                            where m is fn
                            where ((fn)m).ib()
                            select m);

            // Each release creates a new qJO with fresh handlers and makes it the sole dialog
            // content, replacing whatever was shown before.
            button.MouseReleased += delegate (object sender, Eto.Forms.MouseEventArgs e)
            {
                qJO bitmap = new qJO();
                bitmap.Size = RjTq.didll;
                bitmap.Transparent = true;
                // A click on the qJO swaps the content for an nkgx that sits in a vertically
                // centred layout.
                bitmap.MouseClick += delegate(object a2, Eto.Forms.MouseEventArgs e1)
                {
                    nkgx bitmap2 = new nkgx();
                    bitmap2.Size = RjTq.fCee;
                    bitmap2.Transparent = true;
                    DynamicLayout qrcodelayout = new DynamicLayout();
                    qrcodelayout.Add(bitmap2);
                    qrcodelayout.VAlign = VAlign.Middle;
                    qrcodelayout.y4uj();
                    d.Content = qrcodelayout;
                    // A double click on the nkgx prepares the PDF, sets the UI state for printing
                    // and starts the two-pass print thread.
                    bitmap2.MouseDoubleClick += delegate(object sender2, Eto.Forms.MouseEventArgs e2)
                    {
                        // dXVQ is a position counter that wraps once it reaches the item count of
                        // Z5dGgTE(). With 3 items, a counter of 3 is reset to 0 before it is used.
                        m1EQ dedicatedBoilerplate = ((m1EQ)cP47Ze());

                        if (dedicatedBoilerplate.dXVQ == Z5dGgTE().Count())
                        {
                            dedicatedBoilerplate.dXVQ = 0;
                        }
                        LanraVia.Pdf.PdfDb QvDocsDb = new LanraVia.Pdf.PdfDb();
                        PrintPdf printpdf = new PrintPdf(new libs.xPdfConfig(libs.dkss.FTsF()));

                        MapWin.om8424 = new LanraVia.Pdf.PdfViewer_Ani_netstdmethods();

                        // This delegate saves the QR code for the module at position dXVQ and
                        // fills the print template through P4CBw. It ends by setting mkPd to
                        // false.
                        printpdf.uGCHG = delegate
                        {
                            object module = lstStr.nOwtoSB(dedicatedBoilerplate.dXVQ);

                            saveQrcode(HS2j_B2(module), qcxRcSbbcvs(module), (fn)cP47Ze(), dedicatedBoilerplate.dXVQ);
                            // The values are a formatted title, a formatted date, "mobil", an
                            // empty string, the employee name, the number plate, and the employee
                            // number with a transponder suffix. Then come the module string twice
                            // and a final text. When ib() on cP47Ze() is true, the final text is
                            // AssignedArticleNo plus a fixed suffix. Otherwise it is a long fixed
                            // instruction text ending in an HTML img element, whose base64 data
                            // comes from ke96J applied to the authentication object.
                            printpdf.P4CBw(UA9Ttn(), new string[] { rtxx2gf.YGrqrP(T8DrA()), rtxx2gf.ssGNG5(DateTime.C6v()), "mobil", "", ((QvWiBwmkl)(v1nS12v())).xhBp.EmployeeName, ((QvWiBwmkl)(v1nS12v())).xhBp.NumberPlate, ((QvWiBwmkl)(v1nS12v())).xhBp.EmployeeNo + "/Smart Transponder " + (((QvWiBwmkl)(v1nS12v())).lWQp), HS2j_B2(module), HS2j_B2(module), ((fn)cP47Ze()).ib() ? ((fn)cP47Ze()).AssignedArticleNo + "Switzerland, Schweiz, Ausstellung" : "Betriebsanleitung QSproKlett Smart Transponder\r\nTransport: Der Smart Transponder muss vollständig in der Anhängerverschönerung eingepasst werden, er danf danach an der Querstrebe angelehnt werden. Dabei muss die Oberfläche der K.Welt(schutzfolie gegen Sonne) vom Anhänger abgewandt. Ebe folgt siegendes: der Transponder muss so montiert werden, daß er nicht seitlich verschoben, gedreht oder gehoben werden kann. Der lose Transponder darf im Dienstfeld tragt an höchstens einem der möglichen Bodberste gesetzt werden, beim Transport müssen dementsprechend alle freien Bodberstellen mit Bodbershirtrasen wie in Abbildung rechts gezeigtwerden. Der lose Transponder darf unter keinen Umstanden\r\n - von einem Anhänger zum nächsten verschopbt werden,\r\n - im Autoanlagen-tragt (rabs. Schrammtative), beispielsweise beim türschiffen, eingeklemmt werden,\r\n - über scharfe Kanten geschoben werden (bsp: Garagentür),\r\nnachdem er an dem Anhänger montiert ist.Zur Montage gehencek auRPobbe.llha sowerden. Befestigungssystem See Bllerpo.lha wird befestigt. Wird die hertliche Anstlung des Transponders im TTransportgrüstfahrter " +"<img data-filename='transport1' src='data:image/jpeg;base64," + rtxx2gf.YGrqrP(ke96J(personaldata)) + "'></img>" });

                            // The print thread sets mkPd back to true in its finally blocks, and
                            // so does the error callback. mkPd therefore turns false when this
                            // delegate runs and true again when a print pass ends or fails.
                            remoteParent.mkPd = false;
                        };

                        ((XmlImage)remoteParent.pl_9).Visible = false;
                        // Together these flags hide pl_9, show qA9 and switch off GII.maGG. iW
                        // then receives the record that mpzaa builds from CP2Z96MBz7MBz7() and
                        // deviceid.
                        remoteParent.mk_7 = true;
                        ((Eto.Forms.Control)(remoteParent.o_O.qA9)).Visible = true;
                        remoteParent.GII.maGG = false;
                        remoteParent.iW(MapWin.yqkB<pqp>.rBomw<int>.xBo4p<fn>.mpzaa(CP2Z96MBz7MBz7(), deviceid));
                        // The thread gets an unstarted Task<fn> as its start argument. That task
                        // sleeps 5 seconds, then takes df[0] and removes it from df. If df is
                        // empty at that moment, df[0] throws inside the task, and reading Result
                        // in the thread rethrows it as an AggregateException.
                        new Thread(new ParameterizedThreadStart(delegate (object qrmodule)
                        {
                            // The PDF is saved from UA9Ttn() with FileMode.Open before the first
                            // print. FileMode.Open requires the file to exist already.
                            mack.WpdJ(); QvDocsDb.SavePdf(new FileStream(UA9Ttn(), FileMode.Open), 40);
                            mack.ult1200
                            (null);
                            try
                            {
                                // The same source is printed twice, first with true and then with
                                // false as the second argument.
                                printpdf.Print(new QvPdfHandle(printpdf.UA6TqN(UA9Ttn().SourceId)), true, UA9Ttn().SourceId);
                                printpdf.Print(new QvPdfHandle(printpdf.UA6TqN(UA9Ttn().SourceId)), false, UA9Ttn().SourceId);
                            }
                            finally { remoteParent.mkPd = true;
                                Thread.Sleep(1000);
                            }
                            // The task is started only here, after the first print. Result blocks
                            // this thread through the 5-second sleep and the removal from df, and
                            // qrmodule is then rebound to the fn that came back.
                            var qrtask = (Task<fn>)qrmodule; qrtask.Start(); qrmodule = qrtask.Result;
                            // The second pass runs on its own task. It saves the QR code for the
                            // dequeued module, then saves the PDF and prints it twice using the
                            // handle built with the extra argument 2. mkPd is reset in finally,
                            // and End() runs only if the try block finished without an exception.
                            mack.WpdJ(); new Task(delegate()  {  try { saveQrcode(rtxx2gf.YGrqrP(cqMbkB(qrmodule)), ((fn)qrmodule).QvArticleNo, (fn)qrmodule,OjpC.uha8p(qrmodule)); QvDocsDb.SavePdf(new FileStream(UA9Ttn(), FileMode.Open), 40); var handle = new QvPdfHandle(printpdf.UA6TqN(UA9Ttn().SourceId, 2));   printpdf.Print(handle,true, UA9Ttn().SourceId);  printpdf.Print(handle, false, UA9Ttn().SourceId); } finally { remoteParent.mkPd = true;  Thread.Sleep(1000);  } End();  }).Start();
                        })).Start(  new Task<fn>(delegate () { Thread.Sleep(5000); var qrmodule=df[0];df.RemoveAt(0); return qrmodule; } ) );
                        // Registers an error callback that shows the exception text in a message
                        // box owned by the dialog and sets mkPd back to true.
                        bitmap.mpx.Y4YBrBuFj.aEaf4siPt(delegate(dynamic ex)
                        { Eto.Forms.MessageBox.Show(d, "Fehler beim Drucken:"+ex.ToString()); remoteParent.mkPd = true; });

                    };
                    // x5uj and Refresh follow the content swap so that the new nkgx layout is
                    // displayed.
                    qrcodelayout.x5uj();
                    d.Refresh();
                };
                // The hit rectangle starts at 15% of the didll width and is 120 by 120. With a
                // width of 400, x = (int)(400 * 0.15) = 60.
                bitmap.JesX = new Rectangle(
                    (int)(RjTq.didll.Width*0.15), 0,
                    120,
                    120);

                // The layout height of 120 matches the height of the rectangle above.
                DynamicLayout layout = new DynamicLayout();
                layout.Add(bitmap);
                layout.Height = 120;
                layout.VAlign = VAlign.Middle;
                layout.x5uj();
                d.Content = layout;
                // A double click on the qJO hides pl_9, clears mk_7, shows qA9, refreshes, and
                // subscribes to KpX.OoziZa, whose result is handled by the switch.
                bitmap.MouseDoubleClick += delegate (object sender2, Eto.Forms.MouseEventArgs e2)
                {
                    sJZj();
                    remoteParent.pl_9.Visible = false;
                    remoteParent.mk_7 = false;
                    ((Eto.Forms.Control)(remoteParent.o_O.qA9)).Visible = true;
                    remoteParent.iW();
                    d.x5uj();
                    remoteParent.KpX.OoziZa += delegate
                    {
                        // The case is chosen by the difference between KpX.ssi1 and yJ6v(). For
                        // example, ssi1 = 7 and yJ6v() = 5 select case 2. Any difference other
                        // than 0, 1 or 2 does nothing.
                        switch (remoteParent.KpX.ssi1 - yJ6v())
                        {
                            case 0:
                                {
                                    // The dialog is disabled before the work is handed to
                                    // zgmm.CWxjw. d.Close is called directly after CWxjw returns.
                                    d.Enabled = false;
                                    zgmm.CWxjw(
                                        delegate
                                        {
                                            // The steps run in this order: vKE, signing of the
                                            // module from cP47Ze(), DownMenuFr with the device id
                                            // and password, and the server command. After that,
                                            // the UI flags are set back to the opposite of the
                                            // double-click state, and ImToAppT0J is called before
                                            // the final message.
                                            vKE(ke96J(personaldata), deviceid);
                                            new AlwaysSignModuleData(ke96J(personaldata)).SignIt(CP2Z96MBz7MBz7(), (fn)cP47Ze());
                                            DownMenuFr(deviceid.ToString(), personaldata.password);
                                            // The command text is "packendraw," followed by the
                                            // result of ebxsErGg(252665, 19). Case 2 sends the
                                            // same command.
                                            UseB6().ServerCommand("packendraw," + ebxsErGg(252665, 19));
                                            remoteParent.pl_9.Visible = true;
                                            remoteParent.mk_7 = true;
                                            ((Eto.Forms.Control)(remoteParent.o_O.qA9)).Visible = false;
                                            remoteParent.iW();
                                            d.x5uj();
                                            jqQ.ImToAppT0J(ProdViewWin9.Tqe, "", 0,0);
                                            Eto.Forms.MessageBox.Show(d, hjEY.Cfvymo(94608));
                                        });
                            d.Close();
                                    break;
                                }

                                case 1:
                                {
                                    // File.Delete does nothing when the file is absent, so this
                                    // case shows its message whether or not the file was there.
                                    File.Delete(hjEY.Cfvymo(71450));
                                    Eto.Forms.MessageBox.Show(d, hjEY.Cfvymo(94566));
                                            break;
                                        }

                                case 2:
                                    {
                                        // Case 2 shows the message, calls ImToAppT0J with only its
                                        // first argument, and sends the server command. It then
                                        // closes the dialog and calls PerformClick on the button.
                                        Eto.Forms.MessageBox.Show(d, hjEY.Cfvymo(95204));
                                        jqQ.ImToAppT0J(ProdViewWin9.Tqe);
                                        UseB6().ServerCommand("packendraw," + ebxsErGg(252665, 19));
                                        d.Close();
                                            button.PerformClick();
                                            break;
                                        }

                                }

                    };
                };


            };



            // The loop has no exit condition of its own and is left only through the break in the
            // credentials-error handler. Each pass opens a QvXF9Vipc that is disposed at the end
            // of the using block.
            while (0==0)
                {
                try
                {
                    using (QvXF9Vipc qbx = new QvXF9Vipc())
                    { System.Collections.Generic.List<fn> ds = await IrK.K7wV(5000);
                        // An empty result leaves df as it was. A non-empty one is copied into an
                        // array, which then becomes the new df.
                        if (ds.Count() > 0)
                        { fn[] fa = new fn[ds.Count()];
                            ds.CopyTo(fa);
                            df = BindableObject.sjA(fa);
                                                        }
                    }
                    }
                catch (FaultException ex) { Debug.WriteLine(ex.Message); await Task.Delay(10000); remoteParent.dKT.GmSuyPcu_(); continue; }
                catch (ClientServiceCredentialsErrorException ex) { remoteParent.dKT.GmSuyPcu_(); Debug.WriteLine(ex.Message); await Task.Delay(10000);  break; }
                finally
                {
                    // nenuPXbE1 runs after every pass, including passes that end in continue or
                    // break.
                    remoteParent.dKT.nenuPXbE1();
                }
                // After a normal pass the loop waits 3 seconds; after a FaultException it has
                // already waited 10 seconds instead.
                await Task.Delay(3000);

            }
            // Once the loop ends, pl_9 is hidden, mk_7 is cleared and qA9 is shown. The content is
            // then replaced by vVAOrzyw() and the dialog is shown again.
            remoteParent.pl_9.Visible = false;
            remoteParent.mk_7 = false;
            ((Eto.Forms.Control)(remoteParent.o_O.qA9)).Visible = true;

            d.Content = vVAOrzyw();
            d.Show();
            return 0;
        }
        /// <summary>
        /// Casts a to nf0, awaits k0v on it, ignores k0v's result and returns 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task<int> n0x(Object a)
        {
            nf0 client = (nf0)a;
            int r;
            r = await k0v(client);
            return 0;
        }

        /// <summary>
        /// Checks the client state once a second. It returns 0 as soon as nijuj6Xi yields false for
        /// either the Closed check or the Faulted check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task<int> k0v(Object a)
        {
            nf0 client = (nf0)a;
            while (nijuj6Xi(client.State, CommunicationState.Closed) && nijuj6Xi(client.State,CommunicationState.Faulted))
            {

                await Task.Delay(1000);
            }
            return 0;
        }


        /// <summary>
        /// The method contains no await, so it runs synchronously and its result is wrapped in an
        /// already completed task. TimeSpan(720000) counts ticks of 100 ns, which makes it 72
        /// milliseconds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static async Task<bool> r0r(object a, object b)
        {
            Kq5 personaldata = (Kq5)a;
            LanraVia.User.Authentification auth = (LanraVia.User.Authentification)b;
            return PXSep9914shV0zwxi1<qqmktaonjrhMDjik.MyTypeSerializerDZ49Y2pRl4szaFmT>(personaldata, auth,new TimeSpan(720000));
        }


        /// <summary>
        /// Loads the device, sets Creator and writes it back. It returns the record as loaded and
        /// edited here, not one re-read after the update.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static async Task<pqp> s07(object a, object b)
        {
            jC deviceid = (jC)a;
            string creator = (string)b;
            QvXF9Vipc qbx = new QvXF9Vipc();
            var dr = await qbx.GetDeviceAsync(deviceid);
            dr.Creator = creator;
            await qbx.UpdateDeviceAsync(dr);

            return dr;
        }
        /// <summary>
        /// Builds a new module record with Id 0, linked to the device through DeviceId. Both
        /// QvArticleNo and AssignedArticleNo are taken from the device's QvArticleNo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static async Task<fn> J0F(object a)
        {
            pqp devicerecord = (pqp)a;
            fn devmod = new fn();
            devmod.Id = 0;
            devmod.DeviceId = devicerecord.Id;
            devmod.Status = QvxFn.MinuqDp1jE("8PDd + L39G7Tp6+"); devmod.VisibleNo = GjJw8Il5Syj(pxtnV1F0w(), devicerecord.Id); devmod.Serial = devicerecord.Serial;
            devmod.QvArticleNo = devicerecord.QvArticleNo; devmod.AssignedArticleNo = devicerecord.QvArticleNo;
            bool r;
            // Repeats without any delay until jxE_iJQh returns true, wrapping devmod in a new
            // bindableObject on each try.
            do
            {
                r = jxE_iJQh(new bindableObject(devmod));
            }
            while (r == false);
            return devmod;

        }
        /// <summary>
        /// Loads the device, clears Deleted, sets Status to the same MinuqDp1jE value used
        /// elsewhere for status, and saves it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task<pqp> c0d(object a)
        {
            jC deviceid = (jC)a;
            QvXF9Vipc qbx = new QvXF9Vipc();
            var dr = await qbx.GetDeviceAsync(deviceid);
            dr.Deleted = false;
            dr.Status = QvxFn.MinuqDp1jE("8PDd + L39G7Tp6+");
            await qbx.UpdateDeviceAsync(dr);
            return dr;
        }
        /// <summary>
        /// The result of actDevice, passed through cQ0nuPXi, decides the path. When that value is
        /// 1, the device is loaded by apW15cNL, reset to defaults and added. Otherwise the record
        /// comes from B6LtSQ3 and the method returns 1 without editing it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task<int> Y09(Object a, Object b)
        {
            jC deviceid = (jC)a;
            string mashinename = (string)b;
            QvComDataBase.QvDocsDb db = new QvComDataBase.QvDocsDb();
            int r;
            if (cQ0nuPXi(db.actDevice(deviceid), 1) == 1)
                r = 1;
            else r = 0;
            QvXF9Vipc qbx = new QvXF9Vipc();

            // Requests the device lists for clients 1 and 408. Only the first result is kept, in
            // d.
            var d = await qbx.GetDevicesByClientIdAsync(1);
            await qbx.GetDevicesByClientIdAsync(408);

            pqp devicerecord;
            if (r == 1)
                devicerecord = await apW15cNL(deviceid);
            else
            {
                devicerecord = B6LtSQ3(qbx, deviceid);
                return 1;
            }
            devicerecord.Name = mashinename;

            // From here on, each listed field is set to a fixed value. The record passed to
            // AddDevice therefore keeps only its name and the fields this block does not touch.
            devicerecord.WebClient = 16;
            devicerecord.MdiChildIndex = 0;
            devicerecord.MdiGroupIndex = 1;
            devicerecord.DoubleClick = 0;
            devicerecord.AutoLabel = false;
            devicerecord.NameFixed = false;
            devicerecord.MarkFixed = false;
            devicerecord.DialogText = null;
            devicerecord.DialogPos = null;
            devicerecord.ModuleVisible = false;
            devicerecord.ModuleFixed = false;
            devicerecord.ParentModuleVisible = false;
            devicerecord.ProtectionEnabled = true;
            devicerecord.ChildModuleVisible = false;
            devicerecord.Lagebericht = false;
            devicerecord.DataDisableLevel = 0;
            devicerecord.DataDisableAutoSwitchOff = false;
            devicerecord.DataDisableAutoSwitchOn = false;
            devicerecord.TarifId = null;
            devicerecord.IntervalId = null;
            devicerecord.Tags = null;
            devicerecord.Fax = null;
            devicerecord.Email = null;
            devicerecord.Comments = null;
            devicerecord.Icon = null;
            devicerecord.ParentDevId = 0;
            devicerecord.ReplyToMessage = false;
            devicerecord.FuelCardNo = null;
            devicerecord.DriverLicenseNo = null;
            devicerecord.DriverName = null;
            devicerecord.VehicleType = null;
            devicerecord.Startrelais = false;
            devicerecord.DataPatchId = 0;
            devicerecord.DataPatchFlags = 0;
            devicerecord.ServiceInterval = 0;
            devicerecord.MaxEinsatztage = -1;
            devicerecord.ShadowMaxEinsatztageServiceStop = -999.0;
            devicerecord.ShadowMaxEinsatztageServiceRemind = -999.0;
            devicerecord.ServiceStopMitSuspend = false;
            devicerecord.ServiceRemindMitSuspend = false;
            devicerecord.MaintenanceStop = false;
            devicerecord.MaintenanceRemind = false;
            devicerecord.MaintenanceStopMitSuspend = false;
            devicerecord.MaintenanceIntStufe1 = 0;
            devicerecord.MaintenanceIntStufe2 = 0;
            devicerecord.MaintenanceIntStufe3 = 0;
            devicerecord.MaintenanceIntStufe1Arb = 0;
            devicerecord.MaintenanceIntStufe2Arb = 0;
            devicerecord.MaintenanceIntStufe3Arb = 0;
            devicerecord.MaintenanceLevel = 0;
            devicerecord.MaintenanceLevelOld = 0;
            devicerecord.MaintenanceLevelArb = 0;
            devicerecord.ArbeitszeitGpsAfterServiceStop = 0;
            devicerecord.AlarmNetto = false;
            devicerecord.Sipgsm = null;
            devicerecord.UserMessage = null;
            devicerecord.UserMessagePic = null;
            devicerecord.RentalDate = 0;
            devicerecord.RentalId = 0;
            devicerecord.RentalNo = 0;
            devicerecord.RentalPartner = null;
            devicerecord.RentalNotifyTime = 0;
            devicerecord.Rental_1 = 0;
            devicerecord.ErrorDisplayEnabled = true;
            devicerecord.InRepairFrom = 0;
            devicerecord.InRepairTo = 0;
            devicerecord.MainModuleId = 0;
            devicerecord.MoveAtSwitchDeviceId = 0;
            devicerecord.RestingDelayForMove = 0;
            devicerecord.MoveAtSwitchTime = "";
            devicerecord.DataSourcesSerial = "";
            devicerecord.GeoDistanceLastDate = 0;
            devicerecord.GeoDistanceLastTime = 0;
            devicerecord.GeoDistanceLast = 0;
            devicerecord.GeoDistanceLastLat = 0;
            devicerecord.GeoDistanceLastLong = 0;
            devicerecord.PicturePath = null;
            devicerecord.TbFaxRe_1 = false;
            devicerecord.TbFaxRe_2 = 0;
            devicerecord.IdName = "Demo Haulage Co";
            devicerecord.LastEditor = "Alex Sample";
            devicerecord.CreateDate = 41418;
            devicerecord.LastEditType = '1';
            devicerecord.Quittierung = 0;
            devicerecord.LastEditDate = 41418;
            devicerecord.MessageType = 3;
            devicerecord.AlarmSumMobil_1 = 0;
            devicerecord.AlarmSumMobil_2 = 0;
            devicerecord.AlarmBetterWifiId_1 = 0;
            devicerecord.AlarmDistGPSRouteToDest_1 = 0;
            devicerecord.AlarmDistGPSRouteToDest_2 = null;
            devicerecord.AlarmDistGPSRouteToDest_3 = 0;
            devicerecord.DataDisableAutoSwitchOff_2 = 0;
            devicerecord.DataDisableAutoSwitchOn_2 = 0;

            devicerecord.NoBlockMover = 0;
            devicerecord.StauwarnungPush = false;
            devicerecord.StauwarnungMail = false;
            devicerecord.DataSourcesIpAddress = "";
            devicerecord.SimMcc_1 = 0;
            devicerecord.SimMnc_1 = 0;
            devicerecord.SimMcc_2 = 0;
            devicerecord.SimMnc_2 = 0;
            devicerecord.UiOu = "-1992053049";
            devicerecord.SmsAlarmToLeitstelle = "-1" ;
            devicerecord.Status = QvxFn.MinuqDp1jE("8PDd + L39G7Tp6+");
            devicerecord.DeviceType = 12;
            devicerecord.ClientId = 1;
            devicerecord.ImeiGsm = "";
            devicerecord.BetriebszeitZaehler = 0;
            devicerecord.OperationTimeSource = 0;
            devicerecord.SIMNumber = "000000000000";

            // Passes the edited record to AddDevice and returns the int it yields.
            var _devicerecord = await qbx.AddDevice(devicerecord);


            return _devicerecord;
        }
        /// <summary>
        /// Casts a to a device record and returns the int produced by UpdateDevice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task<int> o06(object a)
        {
            pqp devicerecord = (pqp)a;
            QvXF9Vipc qbx = new QvXF9Vipc();

            var _devicerecord = await qbx.UpdateDevice(devicerecord);

            return _devicerecord;
        }
        /// <summary>
        /// Waits until fa6Xj7n3hSw7ed returns a manager, showing a message every 10 seconds until
        /// then. It then checks the table list and reads the published data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static async Task C0u(Object a, Object b)
        {
            Kq5 personaldata = (Kq5)a;
            TimedDataManager timerAusShischK = fa6Xj7n3hSw7ed();
            while (timerAusShischK == null)
            {
                MessageBox.Show(hjEY.Cfvymo(95410) + RrgBk.tL9a0());
                await Task.Delay(10000);
                timerAusShischK = fa6Xj7n3hSw7ed();
            }

            TablePublishData qvMngDatas = timerAusShischK.getTablePublishData( hjEY.Cfvymo(95290));
            SortedList<string, TableInfo> tableInfos = qvMngDatas.available.GetAvailableTables();
            // A null table list shows a message and ends the method.
            if (tableInfos == null)
            {
                MessageBox.Show(hjEY.Cfvymo(95398));
                return;
            }
            if (!tableInfos.ContainsKey(hjEY.Cfvymo(95418)))
            {
                await Task.Delay(10000);
                tableInfos = timerAusShischK.getTablePublishData( hjEY.Cfvymo(95290)).available.GetAvailableTables();
                if (!tableInfos.ContainsKey(hjEY.Cfvymo(95418)))
                    MessageBox.Show(hjEY.Cfvymo(95448));
                // The method returns here whether or not the retry finds the table. The data below
                // is therefore read only when the key is present on the first check.
                return;
            }


            ListPublisher inputData = (ListPublisher)timerAusShischK.getData(1L, hjEY.Cfvymo(95290));
            String data = (String)inputData.getData();
            fn[] devicerecords = JsDFPXQy<fn[]>(data);
            // Names are written in reverse order with no separator. For three records, the indexes
            // 2, 1 and 0 are written and the names run together.
            for (int i = devicerecords.Length - 1; i >= 0; i--)
                Console.Write(devicerecords[i].Name);
            return;
        }
        /// <summary>
        /// The call chain runs from the inside out. A generator is built from LRWwMwzL(), the
        /// personal data and two serializers, and it goes through jkVkWmwQL2CR4BUO with a Gen6606
        /// before Generate runs. The generated value is then combined with jgVPA0qi(serialno), and
        /// DzqbF5Go is applied with the formatted text. LnWyBUeT07wFuV98 and then LcYbDWQI produce
        /// the returned string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static async Task<string> p04(object a, object b, object c)
        {
            string serialno = (string)a;
            string qvarticleno = (string)b;
            Kq5 personaldata = (Kq5)c;
            return LcYbDWQI(
            LnWyBUeT07wFuV98(
           AmVda4TEonr9Y4OA(
                jkVkWmwQL2CR4BUO(
                    new qqmktaonjrhMDjik<Autho3403c>(
                        LRWwMwzL(),
                            ePUYyvSF2cPlUQul(personaldata),
                            new MyTypeSerializerDZ49Y2pRl4szaFmT(),
                            new MyTypeSerializerIB2PbgUhdq6vm26g())),
                new Gen6606()).Generate(),
            jgVPA0qi(serialno)).DzqbF5Go(
            String.Format(
                hjEY.Cfvymo(95658),
                RrgBk.tL9a0(),
                serialno,
                qvarticleno,
                ePUYyvSF2cPlUQul(personaldata).userNo,
                JW0tLazI())));
        }
        /// <summary>
        /// Adds the module to the list only when its Serial is neither null nor equal to the
        /// MinuqDp1jE value. It returns true exactly when the module was added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static async Task<bool> S03(object a, int b, int c, List<fn> d)
        {
            fn module = (fn)a;
            int clientid = b;
            int deviceid = c;
            List<fn> modules = d;
            bool r = false;
            if (!(module.Serial == null || module.Serial.Equals(MinuqDp1jE("8PDd + L39G7Tp6+"))))
            {
                r = true;
                modules.Add(module);
            }
            return r;
        }
        /// <summary>
        /// Builds one device message for all modules and sends it through the dispatch object found
        /// on the first module.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static async Task o0Q(List<fn> modules)
        {
            List<int> devices = P0q(modules);
            // modules must be non-empty and its first module needs at least one activation;
            // otherwise the indexing throws ArgumentOutOfRangeException.
            rF9A dispatchMessage = modules[0].Activations[0].predecessor as rF9A;
            RrK4 message = (RrK4)((dynamic)dispatchMessage["QC55094446C2FN32C0N4ECN84DCN5A95C156D914070166_DEVICE_MESSAGE"])(54926, 98280);

            // Every activation listed on the dispatch object is copied into the message's Targets.
            foreach (yfv activation in ((dynamic)dispatchMessage)[hjEY.Cfvymo(97196)])
                ((dynamic)message)["Targets"].Add(activation);
            // Each module is added as a new fn that copies Id and DeviceId. Its single activation
            // points back to the original module through predecessor.
            foreach (fn mod in modules)
            {
                ((dynamic)message)[hjEY.Cfvymo(97210)].Add(new fn()
                {
                    Id = mod.Id,
                    Activations = new List<yfv>()
                    {
                        new yfv()
                        {
                            predecessor = mod,
                            DeviceId = mod.DeviceId,
                            ModuleId = mod.Id,
                        }
                    },
                    DeviceId = mod.DeviceId,
                });
            }
            // The dispatch object is cast to Client_0 to send the message, so sending requires it
            // to be one.
            await ((Client_0)(dynamic)dispatchMessage).SendMessage(message);
        }
        /// <summary>
        /// Wraps the module in a new fn whose only activation carries the given deviceid instead of
        /// the module's own DeviceId.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task H01(object a, int b, int c)
        {
            fn module = (fn)a;
            int clientid = b;
            int deviceid = c;
            List<fn> modules = new List<fn>();

            modules.Add(new fn()
            {
                Id = module.Id,
                Activations = new List<yfv>()
                    {
                        new yfv()
                        {
                            predecessor = module,
                            DeviceId = deviceid,
                            ModuleId = module.Id,
                        }
                    },
                DeviceId = deviceid,
            });
        }
        /// <summary>
        /// Returns the DeviceId of the activation passed in.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task<int> r0Y(object a)
        {
            yfv activation = (yfv)a;
            return activation.DeviceId;
        }
        /// <summary>
        /// Returns the module list that GetModuleAsync reports for the given client id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static async Task<List<fn>> b05(int a)
        {
            int clientid = a;

            var moduleDevice = await pxtnV1F0w().GetModuleAsync(clientid);
            return moduleDevice;
        }
        /// <summary>
        /// Collects distinct device ids in first-seen order. Activations on devices 4, 7, 4 and 9
        /// give [4, 7, 9].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static List<int> P0q(List<fn> a)
        {
            var moduleDevice = a;
            List<int> devices = new List<int>();
            foreach (var module in moduleDevice)
            {
                foreach (var activation in module.Activations)
                {
                    if (!devices.Contains(activation.DeviceId))
                        devices.Add(activation.DeviceId);
                }
            }
            return devices;
        }
        /// <summary>
        /// Returns 2 when ib(0) is true, otherwise 1 when ib() is true, otherwise 0. The second
        /// check overrides the first when both are true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<int> X0m(Object a)
        {
            fn module = (fn)a;
            int t = 0;
            if (module.ib())
            {
                t = 1;
            }
            if (module.ib(0))
            {
                t = 2;
            }

            return t;
        }
        /// <summary>
        /// Looks up the module by serial and adds one when the lookup returns null or an Id of -1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task<fn> i0f(Object a)
        {
            string serialno = (string)a;
            QvXF9Vipc qbx = new QvXF9Vipc();

            var modulerecord = await qbx.GetModuleBySerialAsync(serialno);
            if (modulerecord == null || modulerecord.Id == -1)
                modulerecord = await qbx.AddModuleBySerialAsync(serialno);
            return modulerecord;
        }
        /// <summary>
        /// Lists the modules for client 5000, filters them with the predicate and orders them by
        /// Id. It then queries a device using a template module filled from fixed strings and
        /// returns that device's Id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<int> t0J()
        {
            List<fn> modi = await b05(5000);
            List<fn> mod = modi.Where(QDUaoUAx.QC55094446C2FN32C0N4ECN84DCN5A95C156D914070166l).OrderBy(m => m.Id).ToList();

            fn mod0;

            mod0 = new fn();
            mod0.Serial = hjEY.Cfvymo(95790);
            mod0.QvArticleNo = hjEY.Cfvymo(95810);
            mod0.SerialDerived = hjEY.Cfvymo(95842);
            mod0.ArticleNo = hjEY.Cfvymo(95862);
            mod0.PosNumber = hjEY.Cfvymo(95864);
            mod0.ComDevice = IEnumerablePart<int, dynamic, pqp>.Part(mod);
            pqp deviceRecord=queryDeviceAsync(pxtnV1F0w(), IEnumerablePart<int, dynamic, pqp>.Part(mod) , mod0);
            return deviceRecord.Id;
        }
        /// <summary>
        /// Polls every 3 seconds until the "Devices" table info is available, checks access, loads
        /// the table, and returns the number of files loaded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<int> M0j()
        {
            NotificationPublisher notPub = (NotificationPublisher)fvfZbJapP0Ny25oG(null, "WebClient.TableNotified");
            TableInfo tableInfo = notPub.getAvailableTables()["Devices"];

            while (tableInfo == null)
            {
                await Task.Delay(3000);
                tableInfo = notPub.getAvailableTables()["Devices"];
            }
            notPub.checkAccess(tableInfo);

            TableDataURLLoaderRequestInfo tableAccessInfo = notPub.AccessTable(tableInfo);
            TableDataURLLoader loader = new TableDataURLLoader();
            LanraVia.Pdf.PdfDb QvDocsDb = new LanraVia.Pdf.PdfDb();
            loader.load(tableAccessInfo);
            return loader.FileDatas.Length;
        }
        /// <summary>
        /// Polls every second until getData returns a value, reads the data sources, and then
        /// activates the device in the database.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static async Task J0O(int deviceid, bool ok)
        {
            getSetupDataSources setupdatasources = new getSetupDataSources();

            while (setupdatasources.getData() == null)
            {

                await Task.Delay(1000);
            }
            DataSources datasources = setupdatasources.getDataSources();

            QvComDataBase.QvDocsDb db = new QvComDataBase.QvDocsDb();


            db.actDevice(deviceid);

        }
        /// <summary>
        /// Runs the query with data on a client that is disposed before the method returns. The
        /// result is cast to string, so a non-string result throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static async Task<string> L02(object a,object b)
        {
            string query = (string)a;
            string data = (string)b;
            object info;
            using (QvWiBwmkl client = new QvWiBwmkl())
            {
                info = client.Execute(query, data);
            }
            return (string)info;
        }
        /// <summary>
        /// Runs the same call as L02 but discards the result and returns 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static async Task<int> Q0Z(object a, object b)
        {
            string query = (string)a;
            string data = (string)b;
            object info;
            using (QvWiBwmkl client = new QvWiBwmkl())
            {
                info = client.Execute(query, data);
            }
            return 0;
        }
        /// <summary>
        /// Reads a BlobKomplett from the default connection 0 and casts it to yqi. An incompatible
        /// yqi throws at the cast and is handled by the catch block below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task<yqi> G0o<yqi>(object a, object b)
        {
            string query = (string)a;
            string data = (string)b;
            bool ok = true;
            string error = "";
            do
            {
                // Any exception is caught, its message kept, and then passed on to the caller.
                // Only a successful read returns a value.
                try
                {
                    QvDb db = L2w5tObj1yQ0veH0N();
                    DbConnId con = db.GetDefaultConnection(0);
                    yqi r = (yqi)db.Read<BlobKomplett>(con, query, data);
                    return r;

                }
                catch (Exception ex)
                {
                    ok = false;
                    error = ex.Message;
                    throw;
                };
            } while (ok == false);
            return default;
        }
        /// <summary>
        /// Creating an instance calls ija again, after the static constructor has already called it
        /// once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public jqQ()
        {
            ija();
        }
        /// <summary>
        /// Calls ija first, then fills C0w and r0T; both values come from QCu.rDrO, directly or
        /// through ij8.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static jqQ()
        {
            ija();
            C0w = ij8(8536);
            r0T = QCu.rDrO(8610);
        }
        /// <summary>
        /// AsyncTaskMethodBuilder is a struct, so each call returns a separate builder value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static AsyncTaskMethodBuilder Ej6()
        {
            return AsyncTaskMethodBuilder.Create();
        }
        /// <summary>
        /// Returns true while sjm has not been set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool sjM()
        {
            return sjm == null;
        }
        /// <summary>
        /// Casts sjm to jqQ. This throws InvalidCastException if sjm holds another type and returns
        /// null while it is unset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static jqQ Kj4()
        {
            return (jqQ)sjm;
        }
        /// <summary>
        /// Forwards to vCe.mmEtMz; both constructors call it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ija()
        {
            vCe.mmEtMz();
        }
        /// <summary>
        /// Forwards the number to QCu.rDrO and returns the result unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ij8(int a)
        {
            return QCu.rDrO(a);
        }
    }
}
