/*
 * Connects NetDrop to the QVX app: it builds the send and settings controls, describes where
 * received data will go, and imports received packages. The constructor stores the settings and
 * then sets the licensed feature, which runs SetAllowed and computes _ok. SettingsInstance must be
 * assigned first because SetAllowed writes Listening on it. _ok then decides whether the settings
 * toggle is enabled, what the status label shows and how the group title is prefixed.
 */
using Eto.Forms;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.Packages;
using BelviVo.UI;
using System;
using System.IO;
using System.Threading.Tasks;
using NetDrop = LanraVia.NetDrop;

namespace BelviVo.Import
{
    /// <summary>
    /// Implementation of NetDrop functionality for QVX apps
    /// </summary>
    public class NetDropWorkerQvx : LanraVia.NetDrop.IWorkerPlatform, IFeatureAccess
    {
        public NetDropWorkerQvx(LanraVia.NetDrop.DropSettings settings)
        {
            SettingsInstance = settings;
            AllowedInitially = LicenseFeature.NetDrop; //Normally set on MM, but often needed on RM, because then NetDrop can be activated (and is usable) before MM is opened
            MenuGuard.Register(this);
        }

        private LanraVia.NetDrop.DropSettings _settingsInstance;
        /// <summary>
        /// Result of the last SetAllowed check; SettingsControl reads it when it builds the control
        /// and again on each status update.
        /// </summary>
        private bool _ok;
        public LanraVia.NetDrop.DropSettings SettingsInstance { get { return _settingsInstance; }
            set { _settingsInstance = value; }
        }

        /// <summary>
        /// Creates a generic control to be displayed on the left side (for additional info, like checkboxes for group selection or socket port, if available)
        /// </summary>
        public object CreateSendParameterControl(string type)
        {
            return new Panel() { Content = new Label() { Text = type }, Padding = new Eto.Drawing.Padding(6) };
        }

        /// <summary>
        /// Info about what will be exported after once clicking the button.
        /// </summary>
        public string GetDestinationInfo(EnumsConsts.eDatatypes datatype)
        {
            string table = default;
            // Both branches use the same format string with the app's short name and datatype
            // text. Sample gets a fixed resource text as its destination, while every other
            // datatype gets the database name of its default menu table.
            switch (datatype)
            {
                case EnumsConsts.eDatatypes.Sample:
                    return string.Format(StringResources.aJl2(25982), PlatformDependant.AppNameShort, DbHelper.DatatypesToString(datatype), StringResources.aJl2(26030));
                default:
                    table = DbHelper.GetDatabaseName(DefaultTables.GetDefaultTableForMenu(datatype).Item2, false);
                    break;
            }
            return string.Format(StringResources.aJl2(25982), PlatformDependant.AppNameShort, DbHelper.DatatypesToString(datatype), table);
        }

        /// <summary>
        /// Called once a package is received
        /// </summary>
        /// <returns>Summary</returns>
        public async Task<string> DoImport(LanraVia.NetDrop.DropPackage package)
        {
            string summary = "";
            Selection sel = package.Selection;
            // A basic database mark is saved directly with the default viewmodel and category. The
            // command and explorer managers are then refreshed, and the summary names the
            // selection and the database of its first mark.
            if (sel.IsBasicDatabaseMark)
            {
                DefaultTables.AssignDefaultViewmodelAndCat(sel);
                sel.Save(true);
                string text = DbHelper.GetDatabaseName(sel.MarkExFirstItem, true);
                summary = string.Format(AppResources.ImportSuccessful + StringResources.aJl2(218262), sel.ToString(), text);

                await QvxApp.CommandManager.UpdateAfterNew(sel, false);
                await QvxApp.XplorerManager.ProcessMarkAsync(sel.MarkExFirstItem);
                return summary;
            }

            // Otherwise each FileEx mark is written to a temp file, imported as a package and
            // deleted, and other mark types are skipped. The connection root is recreated only if
            // at least one import returned true.
            bool imported = false;
            ReportProgressNoControl report = new ReportProgressNoControl();
            PackageImporter imp = new PackageImporter();
            foreach (var mark in sel)
            {
                if (mark is FileEx fe)
                {
                    string file = fe.WriteBytesToFile(QvxApp.TempDir);
                    if (await imp.ImportAsync(file, report.AppendSummaryLine, null, null, true))
                        imported = true;
                    File.Delete(file);
                }
            }
            if (imported)
            {
                await QvxApp.ConnectionManager.CreateRootAsync();
            }
            // The summary is built from the lines that each import appended through
            // report.AppendSummaryLine.
            summary = report.Summary;
            return summary;
        }

        public object SettingsControl()
        {
            QvxApp.NetDropManager.CheckStillSameIP();
            Label lblStatus = new Label();
            Action<string> statusaction = new Action<string>(delegate (string status)
            {
                // Status events may arrive off the UI thread, so the label update goes through
                // Application.Invoke. While _ok is false, the label shows the not-available text
                // instead of the reported status.
                Eto.Forms.Application.Instance.Invoke(new Action(delegate
                {
                    lblStatus.Text = _ok ? status : AppResources.NetDropNotAvailable;
                }));
            });

            // This subscription keeps the label following later status changes, and the call below
            // shows the current status right away.
            QvxApp.NetDropManager.OnWorkerStatusChanged += new LanraVia.NetDrop.StatusChangedDelegate(delegate(string s)
            {
                statusaction(s);
            });
            
            statusaction(QvxApp.NetDropManager.WorkerStatus);
            var boolSettingControl = new BelviVo.Settings.Controls.BoolSettingControl(AppResources.ActivateAppTitle, SettingsInstance, StringResources.aJl2(26058), 0);
            boolSettingControl.Enabled = _ok;
            string title = StringResources.aJl2(26080);
            GroupBox grp = new GroupBox();
            grp.Text = title.TogglePrefix(StringResources.aJl2(11416), !_ok);
            grp.Content = BelviVo.UI.StandardLayouts.CreateVerticalStack(new object[] { boolSettingControl, lblStatus });
            return grp;
        }

        /// <summary>
        /// Feature that SetAllowed checks; assigning it alone does not recheck, while assigning
        /// AllowedInitially does.
        /// </summary>
        public LicenseFeature Allowed { get; set; }
        /// <summary>of the app (which can override it by setting <see cref="Allowed"/>)</summary>
        public LicenseFeature AllowedInitially { set { Allowed = value; SetAllowed(QvxApp.ActualVersion); } }

        public void SetAllowed(IProductEdition version)
        {
            // When the edition lacks the feature, listening is switched off in the shared
            // settings, so the stored settings never keep NetDrop active without a license.
            _ok = version.HasFeature(Allowed);
            if (!_ok)
                _settingsInstance.Listening = false;
        }
    }
}
