/*
 * Stores the explorer view's preferences: connection list, default table uids by integer key,
 * column lists per data type, the current tree uid, two splitter ratios, tree text wrapping, and
 * backup and trash options. Only DefaultTablesUid is created in the constructor, so Connections
 * and ListDatatypeColumns stay null until they are assigned. CreateBackupPanel builds editor
 * controls bound by property name and returns a group box that shows the backup-day stepper and
 * the vacuum option.
 */
using System;
using System.Collections.Generic;

using Eto.Drawing;
using Eto.Forms;

using LanraVia.Db;
using LanraVia.Localization;
using LanraVia.NetDrop;
using BelviVo.Settings.Controls;
using BelviVo.UI;
using static BelviVo.UI.Xplorer.ListColumns;

using static BelviVo.UI.StandardLayouts;

namespace BelviVo.Settings
{
    public class XPlorerSettings
    {
        List<string> connections;
        public List<string> Connections { get => connections; set => connections = value; }

        Dictionary<int, string> defaultTablesUid;
        public Dictionary<int, string> DefaultTablesUid { get => defaultTablesUid; set => defaultTablesUid = value; }

        Dictionary<EnumsConsts.eDatatypes, List<Column>> listDatatypeColumns;

        public Dictionary<EnumsConsts.eDatatypes, List<Column>> ListDatatypeColumns { get => listDatatypeColumns; set => listDatatypeColumns = value; }

        string treeCurrentUid;
        public string TreeCurrentUid { get => treeCurrentUid; set => treeCurrentUid = value; }

        /// <summary>
        /// Stored as a fraction rather than in pixels; list and details default to a 0.6 split.
        /// </summary>
        double listDetailsRelativePosition = 0.6;
        public double ListDetailsRelativePosition { get => listDetailsRelativePosition; set => listDetailsRelativePosition = value; }

        double treeListRelativePosition = 0.4;
        public double TreeListRelativePosition { get => treeListRelativePosition; set => treeListRelativePosition = value; }

        bool listTreeTextWrap;
        public bool ListTreeTextWrap { get => listTreeTextWrap; set => listTreeTextWrap = value; }

        DateTime lastBackup;
        public DateTime LastBackup { get => lastBackup; set => lastBackup = value; }

        /// <summary>
        /// Defaults to 3 days; the stepper in CreateBackupPanel limits edits to 0 through 30.
        /// </summary>
        int backupWarningDays=3;
        public int BackupWarningDays { get => backupWarningDays; set => backupWarningDays = value; }

        bool noBackupWarning;
        public bool NoBackupWarning { get => noBackupWarning; set => noBackupWarning = value; }

        bool vacuumAfterEmptyTrash = true;
        public bool VacuumAfterEmptyTrash { get => vacuumAfterEmptyTrash; set => vacuumAfterEmptyTrash = value; }

        public XPlorerSettings()
        {
            DefaultTablesUid = new Dictionary<int, string>();
        }

        public Control CreateBackupPanel()
        {
            // Each panel gets its own flag captured by the lambda, so the restart notice appears
            // at most once per panel, not once per application run.
            bool restartmessage = false;

            BoolSettingControl textwrap = new BoolSettingControl(AppResources.SettingsXplorerTextTreelWrapping, this, nameof(ListTreeTextWrap))
            {
                ValueChangedAction = (s, v) =>
                {
                    // The first toggle shows the notice and later toggles only set the flag again,
                    // e.g. switching the option on and then off produces one message.
                    if (!restartmessage)
                        Helper.ShowMessage(string.Format(AppResources.PleaseRestartAppSetting, nameof(ListTreeTextWrap)), MessageBoxType.Information);
                    restartmessage = true;
                }
            };

            NumericStepperSettingControl days = new NumericStepperSettingControl(AppResources.SettingsXplorerBackupDays, this, nameof(BackupWarningDays), 0, 30);
            BoolSettingControl vacuum = new BoolSettingControl(AppResources.SettingsXplorerVacuum, this, nameof(VacuumAfterEmptyTrash));

            GroupBox group = new GroupBox();
            // The group caption is this literal text and is not looked up in the resources.
            group.Text = "SettingsXplorerBackupDays";
            group.Content = StandardLayouts.CreateVerticalStack(new object[] { days, vacuum });

            return group;
        }
    }
}
