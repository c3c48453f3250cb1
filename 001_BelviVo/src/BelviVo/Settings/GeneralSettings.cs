/*
 * Holds the application's general preferences (interface culture, update checks, module checks,
 * bug reports, usage statistics and drop settings) as plain properties with defaults, and builds
 * Eto controls that edit them. Each editor control receives this object together with a property
 * name produced by nameof, so the names stay in step with the properties when they are renamed.
 * CreateCultureSelector and CreateUpdatePanel are independent of each other and each returns a new
 * control tree on every call.
 */
using Eto.Forms;
using Eto.Drawing;

using BelviVo.Settings.Controls;

using BelviVo.UI;
using static BelviVo.UI.StandardLayouts;

using LanraVia;
using LanraVia.Localization;
using LanraVia.NetDrop;

namespace BelviVo.Settings
{
    public class GeneralSettings
    {
        /// <summary>
        /// Starts empty rather than null; CreateCultureSelector also turns a null assigned later
        /// back into an empty string.
        /// </summary>
        string culture = string.Empty;

        /// <summary>
        /// Gets or sets Culture.
        /// </summary>
        public string Culture { get => culture; set => culture = value; }


        bool updateCheckDevs;

        /// <summary>
        /// Gets or sets UpdateCheckDevs.
        /// </summary>
        public bool UpdateCheckDevs { get => updateCheckDevs; set => updateCheckDevs = value; }

        bool updateAutoCheck = true;

        /// <summary>
        /// Gets or sets UpdateAutoCheck.
        /// </summary>
        public bool UpdateAutoCheck { get => updateAutoCheck; set => updateAutoCheck = value; }

        bool automaticCheckForNewModules = true;

        /// <summary>
        /// Gets or sets AutomaticCheckForNewModules.
        /// </summary>
        public bool AutomaticCheckForNewModules { get => automaticCheckForNewModules; set => automaticCheckForNewModules = value; }

        bool sendBugReports = true;
        public bool SendBugReports { get => sendBugReports; set => sendBugReports = value; }

        bool sendUsageStatistics = true;
        public bool SendUsageStatistics { get => sendUsageStatistics; set => sendUsageStatistics = value; }

        /// <summary>
        /// Created with the object, so NetDropSettings is non-null unless a caller assigns null.
        /// </summary>
        DropSettings netDropSettings = new DropSettings();
        public DropSettings NetDropSettings { get => netDropSettings; set => netDropSettings = value; }

        /// <summary>
        /// Render a control editing the Settings object
        /// </summary>
        public Control CreateCultureSelector(int width, int height)
        {
            // Gives the picker a non-null current value even if Culture was set to null after
            // construction.
            if (Culture == null) Culture = "";
            // Index 0 and the doubled height are passed to the picker with the culture codes,
            // their display names and flag resources; the callback pushes the newly chosen Culture
            // into the application settings and then shows a restart notice formatted with that
            // culture code.
            PickerSettingControl<string> pr = new PickerSettingControl<string>(AppResources.UILanguage, this, nameof(Culture), LocalizedStrings.AllSupportedCultures, LocalizedStrings.AllSupportedCulturesNames, 0, width, height * 2,
                (a, b) =>
                {
                    QvxApp.Settings.SetCulture(Culture);
                    Helper.ShowMessage(string.Format(AppResources.PleaseRestartAppSetting, Culture), MessageBoxType.Information);
                },false, LocalizedStrings.AllSupportedCultureFlagResources);
            // The layout helper receives the picker, a zero padding and a colour in one mixed
            // array.
            return StandardLayouts.CreateHorizontalStack(new object[] { pr, new Padding(0), Colors.LightYellow });

        }

        public Control CreateUpdatePanel()
        {
            BoolSettingControl autoupdate = new BoolSettingControl(QvLoc.Resources.Resources7.r0752, this, nameof(UpdateAutoCheck));
            BoolSettingControl devs = new BoolSettingControl(QvLoc.Resources.Resources7.r4045, this, nameof(UpdateCheckDevs));
            BoolSettingControl bugs = new BoolSettingControl(AppResources.SendBugReportParameter, this, nameof(SendBugReports));
            BoolSettingControl stats = new BoolSettingControl(AppResources.SendUsageStats, this, nameof(SendUsageStatistics));
            BoolSettingControl automodcheck = new BoolSettingControl(AppResources.AutomaticCheckForNewModules, this, nameof(AutomaticCheckForNewModules));

            GroupBox tb = new GroupBox();
            tb.Text = "Settings";

            // The stack order sets the on-screen order, which differs from the order the controls
            // are created in.
            tb.Content = StandardLayouts.CreateVerticalStack(new object[] { devs, autoupdate, automodcheck, stats, bugs, Colors.LightSteelBlue });

            return tb;
        }


    }
}
