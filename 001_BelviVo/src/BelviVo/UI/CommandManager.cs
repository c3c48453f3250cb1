/*
 * Builds the application's toolbar and menu commands and keeps their enabled state and labels in
 * step with the current selection. The constructor initializes the application, creates an empty
 * selection and an empty list of extra selection updaters, and then creates the commands with
 * their handlers, shortcuts, icons, toolbar groups and license features. ApplySelectionState is
 * called when focus or selection changes. It skips refreshes that would change nothing, may pass
 * the selection on to the active explorer control, and runs the command refresh on the UI thread.
 * Several click handlers act on the shared Selection property.
 */
using Imaging;
using System;
using System.Collections.Generic;
using LanraVia.Localization;
using LanraVia.Maps;
using LanraVia.DragDrop;
using LanraVia.Db;
using LanraVia;

namespace BelviVo.UI
{
    public partial class CommandManager : ISelectionUpdater
    {
        /// <summary>
        /// Most of these fields are assigned in InitializeCommands, which the constructor calls
        /// last, so they are null while the constructor is still running.
        /// </summary>
        public StatusButtonEx CopyCommand;
        public StatusButtonEx CutCommand;
        public StatusButtonEx PasteCommand;
        public StatusButtonEx DeleteCommand;
        public StatusButtonEx DuplicateCommand;
        public StatusButtonEx SelectAllCommand;
        public StatusButtonEx RenameCommand;
        public StatusButtonEx ShowInXplorerCommand;
        public StatusButtonEx RemoveFromMapCommand;
        public StatusButtonEx RemoveAllFromMapCommand;
        public StatusButtonEx FullRefreshMapCommand;
        public StatusButtonEx QuickRefreshMapCommand;
        public StatusButtonEx InfoCommand;
        public StatusButtonEx SaveNewCommand;
        public StatusButtonEx ShowOnDiskCommand;
        public StatusButtonEx BackupDbCommand;
        public StatusButtonEx TrashbinCommand;
        public StatusButtonEx BackupGpsCommand;
        public StatusButtonEx ImportPhotoCommand;
        public StatusButtonEx PrintListCommand;
        public StatusButtonEx ExportCommand;
        public StatusButtonEx SendCommand;
        public StatusButtonEx ShowInMapCommand;
        public StatusButtonEx ZoomInMapCommand_old;


        /// <summary>
        /// Backing field for Selection. The constructor starts it as a new empty Selection, and
        /// ApplySelectionState compares it with the incoming selection using ==.
        /// </summary>
        private LanraVia.Db.Selection _selection;
        /// <summary>
        /// Compared with the incoming control in ApplySelectionState to decide whether a refresh
        /// can be skipped.
        /// </summary>
        private Eto.Forms.Control _acticveControl;
        private SelectionCreator _focussedControl;

        internal string _status;

        /// <summary>
        /// Created empty in the constructor so the list exists before any command is built.
        /// </summary>
        private List<ISelectionUpdater> _moreUpdater;


        internal static CommandManager ActiveInstance;

        /// <summary>
        /// Commands are built after the selection and updater list exist, so handlers that read
        /// Selection never see it uninitialized.
        /// </summary>
        public CommandManager()
        {
            InitializeApp();

            _selection = new LanraVia.Db.Selection();

            _moreUpdater = new List<ISelectionUpdater>();

            InitializeCommands();
        }


        /// <summary>
        /// The Properties command is enabled only for a non-null, non-empty selection whose items
        /// all share one data type. Its text is reset to the localized Properties string on every
        /// call, so a status suffix from an earlier call does not pile up.
        /// </summary>
        public void UpdateCommandStates(LanraVia.Db.Selection selection)
        {
            this.InfoCommand.Enabled = selection != null && !IsSelectionEmpty(selection) && IsAllSameDatatype(selection);
            this.InfoCommand.Text = AppResources.Properties;

            // The selection's ToString result is shortened by Ellipse with a limit of 40. If a
            // non-empty status comes back, the label becomes, for example, "Properties: " followed
            // by that status.
            object status = selection is null ? null : selection.ToString().Ellipse(40, false, true);

            if (!IsTextEmpty(status))
                this.InfoCommand.Text = $"{this.InfoCommand.Text}: {status}";

            // Save-new adds one more condition to the Properties rules: the selection must also
            // pass IsNewMark.
            this.SaveNewCommand.Enabled = selection != null && !IsSelectionEmpty(selection) && IsAllSameDatatype(selection) && IsNewMark(selection);
            // This line reads SaveNewCommand.Enabled, which was set on the previous line, so the
            // two lines must stay in this order. A disabled command shows the generic save text,
            // and an enabled one shows the text from SaveSelectionAsNew.
            this.SaveNewCommand.Text = (selection is null || !SaveNewCommand.Enabled) ? AppResources.AppBarSaveText : (string)SaveSelectionAsNew(selection);
        }


        public LanraVia.Db.Selection Selection
        {
            get { return _selection; }
            private set { _selection = value; }
        }


        /// <summary>
        /// Casts the maps manager to AllControls of MapControlWithToolbar. If the manager has
        /// another type the cast throws InvalidCastException, and if Active is null reading the
        /// field throws NullReferenceException.
        /// </summary>
        private LanraVia.Maps.IMapControlQvm3 ActiveMapControl => ((AllControls<Maps.MapControlWithToolbar>)GetMapsManager()).Active._mapControlQvm3;

        /// <summary>
        /// Incoming selection changes pass through several steps: they are filtered by focus
        /// origin, given an empty selection in place of null, dropped if nothing changed, passed to
        /// the explorer if needed, and then applied to the commands on the UI thread.
        /// </summary>
        public void ApplySelectionState(LanraVia.Db.Selection selection, Eto.Forms.Control acticveControl, SelectionCreator focusedControl)
        {
            // A change with no focus origin is ignored: no state is compared and no command is
            // refreshed.
            if (focusedControl == SelectionCreator.None)
                return;

            // Replacing null with an empty selection means the comparison and UpdateCommands below
            // never receive null.
            if (selection == null)
                selection = (LanraVia.Db.Selection)GetEmptySelection();

            // The refresh is skipped only when the selection, active control and focus origin all
            // match the stored values.
            if (Selection == selection && _acticveControl == acticveControl && _focussedControl == focusedControl) return;

            // Only selections that come from the properties view or the map control are passed to
            // the active explorer instance, and only when the explorer manager has controls.
            if (!IsControlsEmpty(GetXplorerManager()) && (focusedControl == SelectionCreator.Properties || focusedControl == SelectionCreator.MapControl))
                SetControlSelection(((AllControls<Xplorer.XplorerControlWithToolbar>)GetXplorerManager()).ActiveInstance, selection);

            // Eto's Application.Invoke runs the delegate on the UI thread and waits for it to
            // finish. This lets callers on other threads update command state.
            Eto.Forms.Application.Instance.Invoke(delegate
            {
                UpdateCommands(selection, focusedControl, acticveControl);
            });
        }

        /// <summary>
        /// Runs a command only after IsCommandEnabled accepts it. The cast to object selects the
        /// other ExecuteCommand overload rather than calling this method again.
        /// </summary>
        public void ExecuteCommand(Eto.Forms.Command command)
        {
            try
            {
                if (IsCommandEnabled(command))
                    ExecuteCommand((object)command);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Most commands are created with the same steps: handler, text, optional shortcut, a
        /// toolbar bitmap from IconFactory, a toolbar group name, and the license feature that
        /// allows it. Commands that share a ToolbarGroup value are placed in the same group.
        /// </summary>
        private void InitializeCommands()
        {
            // Cut, copy, paste, delete and rename share one toolbar group and all require
            // WriteableDbs.
            this.CutCommand = new StatusButtonEx(new EventHandler<EventArgs>(Cut_Click)) { Text = (string)GetCutText() };
            this.CutCommand.Shortcut = ControlKey | Eto.Forms.Keys.X;
            this.CutCommand.Image = (Eto.Drawing.Image)Icons.IconFactory.GetToolbarBitmap(LookupText(30944), 0, 2);
            this.CutCommand.ToolbarGroup = (string)LookupText(29606);
            this.CutCommand.Allowed = LicenseFeature.WriteableDbs;

            this.CopyCommand = new StatusButtonEx(new EventHandler<EventArgs>(Copy_Click)) { Text = (string)GetCopyText() };
            this.CopyCommand.Shortcut = ControlKey | Eto.Forms.Keys.C;
            this.CopyCommand.Image = (Eto.Drawing.Image)Icons.IconFactory.GetToolbarBitmap(LookupText(30954), 0, 2);
            this.CopyCommand.ToolbarGroup = (string)LookupText(29606);
            this.CopyCommand.Allowed = LicenseFeature.WriteableDbs;

            this.PasteCommand = new StatusButtonEx(new EventHandler<EventArgs>(OnPasteClick));
            this.PasteCommand.Text = (string)GetPasteText();
            this.PasteCommand.Shortcut = ControlKey | Eto.Forms.Keys.V;
            this.PasteCommand.Image = (Eto.Drawing.Image)Icons.IconFactory.GetToolbarBitmap(LookupText(30966), 0, 2);
            this.PasteCommand.ToolbarGroup = (string)LookupText(29606);
            this.PasteCommand.Allowed = LicenseFeature.WriteableDbs;

            this.DeleteCommand = new StatusButtonEx(new EventHandler<EventArgs>(DeleteSelection_Click));
            this.DeleteCommand.Text = (string)GetDeleteButtonText() + (string)LookupText(32);
            this.DeleteCommand.Shortcut = Eto.Forms.Keys.Delete;
            this.DeleteCommand.Image = (Eto.Drawing.Image)Icons.IconFactory.GetToolbarBitmap(LookupText(30980), 0, 2);
            this.DeleteCommand.ToolbarGroup = (string)LookupText(29606);
            this.DeleteCommand.Allowed = LicenseFeature.WriteableDbs;

            this.RenameCommand = new StatusButtonEx(new EventHandler<EventArgs>(HandleRenameClick)) { Text = (string)GetRenameText() + (string)LookupText(32) };
            this.RenameCommand.ToolbarGroup = (string)LookupText(29606);
            this.RenameCommand.Allowed = LicenseFeature.WriteableDbs;

            // Duplicate gets a shortcut but no image or toolbar group here.
            this.DuplicateCommand = new StatusButtonEx(new EventHandler<EventArgs>(HandleDuplicateClick)) { Text = AppResources.AppBarDuplicate, Shortcut = ControlKey | Eto.Forms.Keys.D };
            this.DuplicateCommand.Allowed = LicenseFeature.WriteableDbs;

            this.SelectAllCommand = new StatusButtonEx(new EventHandler<EventArgs>(HandleSelectAllClick));
            this.SelectAllCommand.Text = AppResources.SelectAll;
            this.SelectAllCommand.Shortcut = ControlKey | Eto.Forms.Keys.A;

            // Trash bin uses its own toolbar group and, like the editing commands, requires
            // WriteableDbs.
            this.TrashbinCommand = new StatusButtonEx(new EventHandler<EventArgs>(HandleTrashbinClick));
            this.TrashbinCommand.Text = (string)GetTrashbinText() + (string)LookupText(32);
            this.TrashbinCommand.Image = (Eto.Drawing.Image)Icons.IconFactory.GetToolbarBitmap(LookupText(31014), 0, 2);
            this.TrashbinCommand.ToolbarGroup = (string)LookupText(29726);
            this.TrashbinCommand.Allowed = LicenseFeature.WriteableDbs;

            // The two map refresh commands get only a handler and text, with no shortcut, image,
            // group or license feature.
            this.QuickRefreshMapCommand = new StatusButtonEx(new EventHandler<EventArgs>(HandleQuickRefreshMapClick)) { Text = (string)GetRefreshText() + (string)LookupText(31034) };

            this.FullRefreshMapCommand = new StatusButtonEx(new EventHandler<EventArgs>(HandleFullRefreshMapClick)) { Text = AppResources.TextRefresh + (string)LookupText(31044) };

            this.ShowInMapCommand = new StatusButtonEx(new EventHandler<EventArgs>(HandleShowInMapClick));
            this.ShowInMapCommand.Text = (string)GetShowInMapText();
            this.ShowInMapCommand.Shortcut = ControlKey | Eto.Forms.Keys.M;
            this.ShowInMapCommand.Image = (Eto.Drawing.Image)Icons.IconFactory.GetToolbarBitmap(LookupText(31056), 0, 2);
            this.ShowInMapCommand.ToolbarGroup = (string)LookupText(29646);

            this.RemoveFromMapCommand = new StatusButtonEx(new EventHandler<EventArgs>(HandleRemoveFromMapClick));
            this.RemoveFromMapCommand.Text = (string)GetRemoveFromMapText();
            this.RemoveFromMapCommand.Shortcut = ControlKey | Eto.Forms.Keys.R;
            this.RemoveFromMapCommand.Image = (Eto.Drawing.Image)Icons.IconFactory.GetToolbarBitmap(LookupText(31078), 0, 2);
            this.RemoveFromMapCommand.ToolbarGroup = (string)LookupText(29646);

            this.RemoveAllFromMapCommand = new StatusButtonEx(new EventHandler<EventArgs>(HandleRemoveAllFromMapClick));
            this.RemoveAllFromMapCommand.Text = (string)GetRemoveAllFromMapText();

            this.ShowInXplorerCommand = new StatusButtonEx(new EventHandler<EventArgs>(HandleShowInXplorerClick));
            this.ShowInXplorerCommand.Text = (string)GetShowInDbText();
            this.ShowInXplorerCommand.Shortcut = ControlKey | Eto.Forms.Keys.B;
            this.ShowInXplorerCommand.Image = (Eto.Drawing.Image)Icons.IconFactory.GetToolbarBitmap(LookupText(31094), 0, 2);
            this.ShowInXplorerCommand.ToolbarGroup = (string)LookupText(29686);

            // This starting text is replaced by the localized Properties label, plus a status
            // suffix when there is one, each time UpdateCommandStates runs.
            this.InfoCommand = new StatusButtonEx(new EventHandler<EventArgs>(HandlePropertiesClick));
            this.InfoCommand.Text = (string)GetPropertiesText();
            this.InfoCommand.Shortcut = Eto.Forms.Keys.F2;
            this.InfoCommand.Image = (Eto.Drawing.Image)Icons.IconFactory.GetToolbarBitmap(LookupText(25414), 0, 2);
            this.InfoCommand.ToolbarGroup = (string)LookupText(29686);

            // This starting text is replaced by UpdateCommandStates, which uses the generic save
            // text or the result of SaveSelectionAsNew.
            this.SaveNewCommand = new StatusButtonEx(new EventHandler<EventArgs>(HandleSaveNewClick)) { Text = (string)LookupText(31112) };
            this.SaveNewCommand.Image = (Eto.Drawing.Image)Icons.IconFactory.GetToolbarBitmap(LookupText(31124), 0, 2);
            this.SaveNewCommand.ToolbarGroup = (string)LookupText(29686);

            this.ShowOnDiskCommand = new StatusButtonEx(new EventHandler<EventArgs>(HandleShowOnDiskClick));
            this.ShowOnDiskCommand.Text = (string)GetShowOnDiscText();

            this.BackupGpsCommand = new StatusButtonEx(new EventHandler<EventArgs>(HandleBackupGpsClick));
            this.BackupGpsCommand.Text = (string)LookupText(31136);
            this.BackupGpsCommand.Allowed = LicenseFeature.WriteableDbs;

            this.BackupDbCommand = new StatusButtonEx(new EventHandler<EventArgs>(HandleBackupDbClick));
            this.BackupDbCommand.Text = (string)LookupText(31160);
            this.BackupDbCommand.Allowed = LicenseFeature.WriteableDbs;

            // Import photo starts disabled, and something else must enable it. It also requires
            // the QvPhoto license feature.
            this.ImportPhotoCommand = new StatusButtonEx(new EventHandler<EventArgs>(HandleImportPhotoClick)) { Text = (string)LookupText(31182) };
            this.ImportPhotoCommand.Enabled = false;
            this.ImportPhotoCommand.Image = (Eto.Drawing.Image)Icons.IconFactory.GetToolbarBitmap(LookupText(31220), 0, 2);
            this.ImportPhotoCommand.ToolbarGroup = (string)LookupText(31236);
            this.ImportPhotoCommand.Allowed = LicenseFeature.QvPhoto;

            // Export starts disabled and sets no license feature here.
            this.ExportCommand = new StatusButtonEx(new EventHandler<EventArgs>(HandleExportClick)) { Text = (string)LookupText(31256) };
            this.ExportCommand.Enabled = false;
            this.ExportCommand.Image = (Eto.Drawing.Image)Icons.IconFactory.GetToolbarBitmap(LookupText(25966), 0, 2);
            this.ExportCommand.ToolbarGroup = (string)LookupText(29748);

            // Print list starts disabled and requires the Print feature. Send, below, starts
            // disabled and requires GpsSendReceive.
            this.PrintListCommand = new StatusButtonEx(new EventHandler<EventArgs>(HandlePrintListClick));
            this.PrintListCommand.Text = AppResources.TextPrintLists + (string)LookupText(32);
            this.PrintListCommand.Enabled = false;
            this.PrintListCommand.Image = (Eto.Drawing.Image)Icons.IconFactory.GetToolbarBitmap(LookupText(31278), 0, 2);
            this.PrintListCommand.ToolbarGroup = (string)LookupText(25912);
            this.PrintListCommand.Allowed = LicenseFeature.Print;

            this.SendCommand = new StatusButtonEx(new EventHandler<EventArgs>(HandleSendClick));
            this.SendCommand.Text = AppResources.TextSend + (string)LookupText(32);
            this.SendCommand.Enabled = false;
            this.SendCommand.Image = (Eto.Drawing.Image)Icons.IconFactory.GetToolbarBitmap(LookupText(31292), 0, 2);
            this.SendCommand.ToolbarGroup = (string)LookupText(29748);
            this.SendCommand.Allowed = LicenseFeature.GpsSendReceive;
        }


        /// <summary>
        /// Keys is a flags enum, so ControlKey | Keys.X combines the modifier and the letter into
        /// the single value for Ctrl+X.
        /// </summary>
        public static Eto.Forms.Keys ControlKey => Eto.Forms.Keys.Control;

        /// <summary>
        /// Uses only the first item of the current selection. If that item is not an IMark, the
        /// cast throws. The item's source string is then handed to ProcessFileSystemItem.
        /// </summary>
        private void OnShowOnDiskClicked(object sender, EventArgs e)
        {
            IMark mark = (IMark)GetMarkFirstItem(Selection);
            ProcessFileSystemItem((string)GetMarkSource(mark));
        }

        /// <summary>
        /// Copy and cut differ only in the DropAction passed to InitCopyPaste: Kopie here, Move in
        /// OnCutSelection.
        /// </summary>
        private void OnCopySelection(object sender, EventArgs e)
        {
            InitCopyPaste(Selection, DropAction.Kopie);
        }

        private void OnCutSelection(object sender, EventArgs e)
        {
            InitCopyPaste(Selection, DropAction.Move);
        }

        /// <summary>
        /// InitializeAsync is started but not awaited, so the handler returns before the trash bin
        /// has finished initializing.
        /// </summary>
        private void OpenTrashbin(object sender, EventArgs e)
        {
            new Xplorer.Trashbin().InitializeAsync();
        }
    }
}
