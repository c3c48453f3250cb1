/*
 * Builds the Eto.Forms commands behind the main menu and toolbar, and the helpers they call, in
 * this part of CommandManager. The constructor creates every command and gives it a handler and
 * menu text, and sometimes a shortcut or tooltip. Handlers pass the work on to the main window,
 * the active map, export, backup, the undo manager or the settings store. Most handlers read the
 * shared Selection property when they run, not when they are built. The edit, undo and export
 * commands are also exposed through wrapper properties that return the Actual instance through
 * try_catch_rethrow.
 */
using BelviVo.Settings;
using BelviVo.UI.Maps;
using QvX.ExtensionMethods;
using static LanraVia.Extensions;
using LanraVia.Export;
using LanraVia.Import;
using System;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using BelviVo.Import;
using BelviVo;
using Eto.Forms;
using Eto.Drawing;
using BelviVo.Properties;
using BelviVo.Export;
using LanraVia.Db;
using qvxlib;
using BelviVo.Languages;
using Imaging;
using Keys = Eto.Forms.Keys;

namespace BelviVo.UI
{
    public partial class CommandManager : ISelectionUpdater
    {
        void AddSelectionToMap(Selection s = null)
        {
            // A null argument means the current Selection, so menu handlers can call this with no
            // arguments.
            if (s == null)
                s = Selection;
            QvxApp.MapsManager.Active.ShowSelectionInMap(s, MapSettings.ShowInMapParameters.JustAddToMapCurrent);
        }

        public CommandManager()
            : base()
        {
            // Eto's Command takes an EventHandler, so this async lambda becomes async void: the
            // handler returns at the first await, and the export goes on after it.
            ActualExportSelectionToFile = new Command(async (sender, e) =>
            {
                await Export.Export.RunSelectionAsync(Selection);
            }) { MenuText = Resources.ExportSelectionToFile.AddMore() };

            ShowMapWindow = new Command((sender, e) =>
            {
                MainWindow.ShowMapWindow();
            }) { MenuText = Resources.ShowMapCommand + "...", };

            ShowBuffersWindow = new Command((sender, e) =>
            {
                MainWindow.ShowBuffersWindow();
            })
            { MenuText = Resources.Buffers_Show_now + "..." };
            InsertFileIntoMap = new Command((sender, e) =>
            {
                MainWindow.LoadAndBrowseFileIntoMap();
            })
            { MenuText = Resources.InsertFileIntoMapCommand + "...", ToolTip = Resources.InsertFileIntoMapCommand + "...", Shortcut = Application.Instance.CommonModifier | Keys.I };
            ZoomToExtentsCommand = new Command((sender, e) =>
            {
                // Zooming is skipped while the status control reports that a blocking background
                // task is running.
                if (StatusControl.IsBlockingBackgroundWorker)
                    return;
                AllControls.Get<MapControlWithToolbar>().Active.ZoomOutMax();
            })
            { MenuText = Resources.ZoomMenu_ZoomToExtents, Shortcut = Application.Instance.CommonModifier | Keys.E };

            ExportMapCommand = new Command((sender, e) =>
            {
                MainWindow.EmbeddedMapWindow.MapControlWithToolbar.ExportMap();

            })
            { MenuText = Resources.ExportMapToPNG + "..." };
            ShowSelectionCommand = new Command((sender, e) =>
            {
                AddSelectionToMap();
            })
            { MenuText = Resources.ShowSelectionInMap };

            ActualEditSelectionCommand = new Command((sender, e) =>
            {
                ShowTableForm(Selection);
            })
            { MenuText = Resources.EditSelectionCommand, Enabled = Selection.Items.Count() > 0 };

            ActualUndoCommand = new Command((sender, e) =>
            {
                // Runs the shared undo manager's own command, so undo logic stays in one place.
                QvxApp.UndoManager.UndoCommand.Execute();
            }) { MenuText = Resources.Mainform_undo_.AddMore() };


            ModifyDatabaseCommand = new Command((sender, e) =>
            {
                ShowSqlEditDialog();
            })
            { MenuText = Resources.ModifyDbCommand + "..." };

            BackupDatabaseCommand = new Command(async (sender, e) =>
            {
                // The current selection is passed to the backup routine, and the routine is
                // awaited in the same async-void way as the export handler.
                await BackupTools.BackupDbs(Selection);
            })
            { MenuText = Resources.BackupDatabaseCommand + "..." };
            AddCurrentSelectionToImageCommand = new Command((sender, e) =>
            {
                AddCurrentSelectionToImage();
            })
            { MenuText = Resources.AddCurrentSelectionToImageCommand + "..." };

            AddSelectedImageToCurrentSelectionCommand = new Command((sender, e) =>
            {
                AddSelectedImageToCurrentSelection();
            })
            { MenuText = Resources.AddSelectedImageToCurrentSelectionCommand + "..." };

            EnableCloudCommand = new Command((sender, e) =>
            {
                // This command and the next differ only in the value written to
                // cloudcontrolinmenu. Both call Save straight after, so the change is saved at
                // once.
                AllSettings.Cloud.cloudcontrolinmenu = true;

                QvXLibSettings.Save();
            })
            { MenuText = Resources.SettingSync };

            DisableCloudCommand = new Command((sender, e) =>
            {
                AllSettings.Cloud.cloudcontrolinmenu = false;
                QvXLibSettings.Save();

            })
            { MenuText = Resources.DisableSync };
        }

        async void SetDeviceForSelection()
        {
            // Hands the current selection to the import dialogs' file download and awaits it.
            // Because the method is async void, callers can't await it.
            await Import.ImportDialogs.DownloadFile(Selection);
        }

        /// <summary>
        /// The active map must be a MapControl. Otherwise the `as` cast yields null and the call
        /// throws NullReferenceException.
        /// </summary>
        public void AddSelectedImageToCurrentSelection()
        {
            (BelviVo.UI.Maps.MapsManager.Active as BelviVo.UI.Maps.MapControl).CurrentMap.HitTestAddToCurrentSelectionMap();
        }


        /// <summary>
        /// The public getter returns ActualExportSelectionToFile through try_catch_rethrow with
        /// true. The constructor assigns the underlying property.
        /// </summary>
        public Command ExportSelectionToFile { get { return try_catch_rethrow(() => ActualExportSelectionToFile, true); } }
        public Command ActualExportSelectionToFile { get; private set; }
        public Command ExportSettings { get; private set; }

        public Command ShowMapWindow { get; set; }
        public Command ShowBuffersWindow { get; set; }
        public Command InsertFileIntoMap { get; set; }
        public Command ZoomToExtentsCommand { get; set; }
        public Command ExportMapCommand { get; set; }
        public Command ShowSelectionCommand { get; set; }
        /// <summary>
        /// Same wrapper pattern as ExportSelectionToFile, over the command the constructor builds.
        /// </summary>
        public Command EditSelectionCommand { get { return try_catch_rethrow(() => ActualEditSelectionCommand, true); } }

        public Command ActualEditSelectionCommand { get; set; }


        /// <summary>
        /// Same wrapper pattern, over the command that calls the undo manager.
        /// </summary>
        public Command UndoCommand { get { return try_catch_rethrow(() => ActualUndoCommand, true); } }
        public Command ActualUndoCommand { get; set; }

        public Command ModifyDatabaseCommand { get; set; }
        public Command BackupDatabaseCommand { get; set; }
        public Command AddCurrentSelectionToImageCommand { get; private set; }
        public Command AddSelectedImageToCurrentSelectionCommand { get; private set; }
        public Command EnableCloudCommand { get; private set; }
        public Command DisableCloudCommand { get; private set; }

        public void AddCurrentSelectionToImage()
        {
            // Select is deferred, so the marks are read only when AddStuff enumerates them. A mark
            // that isn't an IMarkPoint becomes a null entry, not a skipped one.
            var marks = Selection.Items
                .Select(m => m.Mark as IMarkPoint);
			(AllControls.Get<MapsManager>().Active as MapControl).CurrentMap.Buffers.SelectionBuffer.AddStuff(marks);

		}
	}
}
