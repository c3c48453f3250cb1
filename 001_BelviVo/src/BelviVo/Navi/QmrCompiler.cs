/*
 * Lets the user pick PBF files, then shows a window for choosing routing profiles and compiling
 * them into QMR output. A shared closure, checkparameter, reads the check boxes on every change,
 * enables the start button only when a profile is chosen and writes a size and time estimate into
 * the result box. Clicking start awaits QvxItinero.QmrTools.CompileQmrMulti with the files, the
 * routing root and the chosen flags, reports progress through the button and adds the outcome and
 * elapsed time to the result box.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using BelviVo.UI;
using BelviVo.UI.Controls;
using BelviVo.UI.Xplorer.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Texts = id.Kc9;


namespace BelviVo.Navi
{
    public class QmrCompiler
    {
        public static async Task syV()
        {
            CheckBox chkDriving = null;
            CheckBox chkOverland = null;
            CheckBox chkBicycle = null;
            CheckBox chkWalking = null;
            CheckBox chkContract = null;
            CheckBox chkJoin = null;
            ButtonWithProgress start = null;
            TextBoxReadonly txtResults = new TextBoxReadonly();

            List<string> files = BelviVo.UI.Xplorer.Dialogs.OpenFileDialogEx.Ysy(FileDialogPurpose.ImportPbf, LanraVia.Localization.AppResources.QmrSelectPbf, "", QvxApp.MainWindow);

            // A null list returns before any window is built.
            if (files == null)
                return;

            // The combined byte size of all chosen files is computed once and reused by every
            // estimate.
            long infilessize = files.Sum(f => new System.IO.FileInfo(f).Length);

            BelviVo.UI.Controls.FormEx dialog = null;

            // The closure captures the check boxes and the start button, which are still null
            // here, so it must not run until they are assigned.
            Action checkparameter = () =>
            {
                int sizeFactor = (chkContract.Checked == true) ? 2 : 1;

                int timeFactor = (chkContract.Checked == true) ? 8 : 1;

                int profileCount = (chkDriving.Checked == true) ? 1 : 0;

                profileCount += (chkOverland.Checked == true) ? 1 : 0;

                profileCount += (chkBicycle.Checked == true) ? 1 : 0;

                profileCount += (chkWalking.Checked == true) ? 1 : 0;

                start.Enabled = profileCount != 0;

                // With a 300,000,000-byte input, contraction on and two profiles, the estimate is
                // 300e6 × 2 × 2 / 2 = 600,000,000 bytes.
                long outputSize = (long)(infilessize * sizeFactor * profileCount / 2f);

                // The same input gives 300e6 × 8 × 2 / 2 / 600000 = 4000 seconds.
                TimeSpan duration = TimeSpan.FromSeconds(infilessize * timeFactor * profileCount / 2f / 600000f);

                ((TextControl)txtResults).Text = string.Format(LanraVia.Localization.AppResources.QmrEstimations, files.Count, LanraVia.Geo.Units.FormatSizeMem(infilessize), LanraVia.Geo.Units.ToStringDuration(duration), LanraVia.Geo.Units.FormatSizeMem(outputSize));
            };

            // The initial check states below come from this default profile's flags.
            LanraVia.Navi.Profiles.Profile profile = new LanraVia.Navi.Profiles.Profile(LanraVia.Navi.Profiles.OptionFlags.VehicleCar | LanraVia.Navi.Profiles.OptionFlags.VehicleFastest);

            // Entries 2, 3 and 4 are read, so the resource must split into at least five parts.
            string[] options = LanraVia.Localization.AppResources.NaviOptions.Split('|');

            chkDriving = new CheckBox { Text = options[2], Checked = profile.HasFlag(LanraVia.Navi.Profiles.OptionFlags.VehicleCar) };
            chkOverland = new CheckBox { Text = options[2] + Texts.XpSl(223590), Checked = false, ToolTip = Texts.XpSl(223612) };
            chkBicycle = new CheckBox { Text = options[4], Checked = profile.HasFlag(LanraVia.Navi.Profiles.OptionFlags.VehicleBicycle) };
            chkWalking = new CheckBox { Text = options[3], Checked = profile.HasFlag(LanraVia.Navi.Profiles.OptionFlags.VehicleWalking) };
            chkContract = new CheckBox { Text = LanraVia.Localization.AppResources.QmrParameterContracted, Checked = true };
            // Merging is offered only when more than one file was chosen.
            chkJoin = new CheckBox { Text = LanraVia.Localization.AppResources.QmrMergePbfs, Checked = false, Enabled = files.Count > 1 };

            // Contraction stays checked and cannot be changed, so estimates use factors 2 and 8.
            chkContract.Enabled = false;

            chkDriving.CheckedChanged += (x, y) => checkparameter();

            chkOverland.CheckedChanged += (x, y) => checkparameter();

            chkBicycle.CheckedChanged += (x, y) => checkparameter();

            chkWalking.CheckedChanged += (x, y) => checkparameter();

            chkContract.CheckedChanged += (x, y) => checkparameter();

            start = new ButtonWithProgress(Texts.XpSl(28062), 0, false, true) { Padding = new Padding(0, 6) };

            // This runs once after the start button exists, filling the estimate and setting
            // whether start is enabled before the window opens.
            checkparameter();

            var layout = new TableLayout { Padding = 6, Spacing = new Size(5, 5), Rows = { chkDriving, chkBicycle, chkWalking, chkContract, chkJoin, start, txtResults.CreateRow() } };

            dialog = new BelviVo.UI.Controls.FormEx(LanraVia.Localization.AppResources.QmrNew, LanraVia.Localization.AppResources.QmrHint, layout, Texts.XpSl(223788), null, true, true) { Minimizable = true, ShowInTaskbar = true, Size = new Size(650, 400) };

            Action importaction = async () =>
            {
                // This start time is subtracted at the end to report the elapsed time.
                var stopwatchloader = System.DateTime.Now;

                // Disabled during the compile so a second click cannot start another run; it is
                // enabled again when the run ends.
                start.Enabled = false;

                string foutname;
                try
                {
                    // start.ReportProgress is passed in, so the compile's progress shows on the
                    // button.
                    foutname = await QvxItinero.QmrTools.CompileQmrMulti(files, QvxApp.RoutingRoot, chkDriving.Checked.Value, chkOverland.Checked.Value, chkWalking.Checked.Value, chkBicycle.Checked.Value, chkContract.Checked.Value, chkJoin.Checked.Value, start.ReportProgress);
                }
                catch (Exception ex)
                {
                    // On failure the message is appended and the button is marked failed and
                    // enabled again, and the return skips the success steps.
                    txtResults.Text = txtResults.Text + Environment.NewLine + ex.Message;
                    start.ReportProgress("", LanraVia.eReportStatus.FailedNS, 0);
                    start.Enabled = true;
                    return;
                }

                txtResults.Text = txtResults.Text + Texts.XpSl(24902) + foutname;

                // The QMR list is refreshed before success is reported.
                LanraVia.Navi.RouterDbFactory.RefreshQmrList();

                start.ReportProgress("", LanraVia.eReportStatus.SucceededNS, 0);

                start.Enabled = true;

                txtResults.Text = txtResults.Text + System.String.Format(Texts.XpSl(234524), LanraVia.Geo.Units.ToStringDuration(System.DateTime.Now - stopwatchloader));

                dialog.Show();
            };

            start.Click += (x, y) => importaction();

            // Closing the window sets the button to the failed status.
            dialog.Closing += (x, y) => start.ReportProgress("", LanraVia.eReportStatus.FailedNS, 0);

            dialog.Size = new Size(450, 550);

            dialog.Show();
        }
    }
}
