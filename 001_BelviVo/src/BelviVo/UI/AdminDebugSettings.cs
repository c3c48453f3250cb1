/*
 * Builds the admin/debug settings panel: a version-override picker plus a button that repeatedly
 * triggers the route-planning command. Choosing a picker entry installs a matching edition object
 * with a temporary license as QvxApp.ActualVersion. The static last choice keeps the selection
 * across rebuilt layouts.
 */
using Eto.Forms;
using Imaging;
using System;
using System.Collections.Generic;

namespace BelviVo.UI
{
    public class AdminDebugSettings
    {
        /// <summary>
        /// Static, so the selection survives each new BuildLayout call; null until the first build.
        /// </summary>
        static string _lastChoice = null;

        public AdminDebugSettings()
        {
        }

        public TableLayout BuildLayout()
        {
            // The handler below matches the selected string against these entries by index, so
            // this order decides which branch runs for each label.
            var values = new List<string> { (string)$"No override:{(int)ProductVersion.NoOverride}/TBD", "Console:" + (int) ProductVersion.Console + "/Console Outdoor", 
                "Lite:" + (int) ProductVersion.Lite + "/Spot Lite", "Express:" + (int) ProductVersion.Express + "/Spot Professional", 
                "Pro:" + (int) ProductVersion.Professional + "/Spot Enterprise", "Contour" + (int) ProductVersion.Contour + "/Contour Level Map" };
            // On the first build, the no-override entry is preselected.
            if (String.IsNullOrEmpty(_lastChoice))
            {
                _lastChoice = values[0];
            }
            var picker = new OptionPicker<string>("Version Override", false, false, false);
            picker.Values = values;
            picker.SelectItem(_lastChoice);
            picker.OnNewValue += (s) =>
            {
                _lastChoice = s;
                // The no-override choice leaves ActualVersion unchanged and only writes a license
                // report; the cast throws if the account manager is not a LicenseManager.
                if (s == values[0])
                {
                    ((LicenseManager)QvxApp.AccountManager).WriteLicenseReport();
                } else if (s == values[2])
                {
                    // Entries 2 to 5 each create an edition object, give it a temporary module
                    // license, and install it as the active version.
                    var edition = new BasicEdition();
                    edition.SetLicense(ModuleLicense.CreateTemporary());
                    QvxApp.ActualVersion = edition;
                }
                else if (s == values[3])
                {
                    var trial = new TrialVersion();
                    trial.SetLicense(ModuleLicense.CreateTemporary());
                    QvxApp.ActualVersion = trial;
                }
                else if (s == values[4])
                {
                    var entry = new VersionEntry();
                    entry.SetLicense(ModuleLicense.CreateTemporary());
                    QvxApp.ActualVersion = entry;
                }
                else if (s == values[5])
                {
                    var standard = new StandardVersion();
                    standard.SetLicense(ModuleLicense.CreateTemporary());
                    QvxApp.ActualVersion = standard;
                }
                else if (s == values[1])
                {
                    // Entry 1 takes its object from a factory instead, with no temporary license
                    // set here.
                    QvxApp.ActualVersion = TrialModule.CreateTrialModule();
                }
            };
            var btnTest = new Button()
            {
                Text = StringResources.Get(29002)
            };
            // Once clicked, this loops forever: it shows a rising count on the button and
            // re-clicks the plan-route button once a second. Task.Run keeps the sleep off the UI
            // thread, and another click starts a second loop.
            btnTest.Click += async (s, e) =>
            {
                int count = 0;
                while (true)
                {
                    btnTest.Text = StringResources.Get(29002) + count++;
                    BelviVo.Planning.TourPlanning.PlanNewRouteCommand.Button.PerformClick();
                    await System.Threading.Tasks.Task.Run(() =>
                    {
                        System.Threading.Thread.Sleep(1000);
                    });
                }
            };
            // Stacks the title panel, picker and button as rows.
            return StandardLayouts.CreateTableFromRows(new object[] { StandardLayouts.CreateTitledPanel("Admin/Debug", 0), picker, btnTest });
        }
    }
}
