/*
 * Connects the command manager's menu and toolbar clicks to its workflows, and offers a flat set
 * of static helpers that other code calls with untyped arguments. Most click handlers pass sender
 * and args straight to an instance method. The two backup handlers and the print handler instead
 * set up a struct state machine and start it, with this manager as its owner. The delete workflow
 * awaits an update for the current Selection, then returns focus to the control stored in
 * _acticveControl. Each static helper casts its object arguments to one concrete type and reads,
 * writes or calls a single member.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.DragDrop;
using LanraVia.Localization;
using LanraVia.Maps;
using BelviVo.Native;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;
using Access = Imaging;
using System;
using System.Runtime.CompilerServices;

namespace BelviVo.UI
{
    public partial class CommandManager : Access.ISelectionUpdater
    {
        /// <summary>
        /// Each handler below passes sender and args through unchanged. NoInlining keeps every
        /// handler and helper as its own call frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleRenameClick(object sender, EventArgs e)
        {
            // Because the original sender is passed on, OnRename sees the control that raised the
            // click rather than this manager.
            OnRename(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleDuplicateClick(object sender, EventArgs e)
        {
            OnDuplicate(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleSelectAllClick(object sender, EventArgs e)
        {
            OnSelectAll(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleTrashbinClick(object sender, EventArgs e)
        {
            OpenTrashbin(sender, e);
        }

        /// <summary>
        /// Quick and full refresh have separate handlers with separate targets. Neither handler
        /// chooses between them, so which refresh runs depends only on which handler is subscribed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleQuickRefreshMapClick(object sender, EventArgs e)
        {
            OnQuickRefreshMap(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleFullRefreshMapClick(object sender, EventArgs e)
        {
            OnFullRefreshMap(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleShowInMapClick(object sender, EventArgs e)
        {
            OnShowInMap(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleRemoveFromMapClick(object sender, EventArgs e)
        {
            OnRemoveFromMap(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleRemoveAllFromMapClick(object sender, EventArgs e)
        {
            OnRemoveAllFromMap(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleShowInXplorerClick(object sender, EventArgs e)
        {
            OnShowInXplorer(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandlePropertiesClick(object sender, EventArgs e)
        {
            OnProperties(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleSaveNewClick(object sender, EventArgs e)
        {
            OnSaveNew(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleShowOnDiskClick(object sender, EventArgs e)
        {
            OnShowOnDiskClicked(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(BackupGpsStateMachine))]
        private void HandleBackupGpsClick(object sender, EventArgs e)
        {
            // The state machine is a struct held in this local. Start takes it by ref and runs its
            // MoveNext on the calling thread until the first await that does not complete at once,
            // so the click returns to the UI loop only at that point.
            BackupGpsStateMachine stateMachine = default(BackupGpsStateMachine);
            // The builder must be set before Start, because the machine reports completion and
            // unhandled exceptions through it. With an AsyncVoidMethodBuilder there is no task to
            // observe, so an exception is raised on the captured synchronization context instead
            // of being returned to the caller.
            stateMachine.builder = CreateVoidBuilder();
            // owner gives the machine access to this manager's instance members after the click
            // handler has already returned.
            stateMachine.owner = this;
            stateMachine.state = -1;
            stateMachine.builder.Start<BackupGpsStateMachine>(ref stateMachine);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(BackupSelectionStateMachine))]
        private void HandleBackupDbClick(object sender, EventArgs e)
        {
            // Same launch sequence as the GPS backup. sender and e are not handed to the machine,
            // so the workflow cannot tell which control raised it.
            BackupSelectionStateMachine stateMachine = default(BackupSelectionStateMachine);
            stateMachine.builder = CreateVoidBuilder();
            stateMachine.owner = this;
            stateMachine.state = -1;
            stateMachine.builder.Start<BackupSelectionStateMachine>(ref stateMachine);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleImportPhotoClick(object sender, EventArgs e)
        {
            OnImportPhoto(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleExportClick(object sender, EventArgs e)
        {
            OnExport(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [AsyncStateMachine(typeof(PrintListStateMachine))]
        private void HandlePrintListClick(object sender, EventArgs e)
        {
            // Printing also runs fire-and-forget: the handler returns void, so callers get no task
            // to await or cancel.
            PrintListStateMachine stateMachine = default(PrintListStateMachine);
            stateMachine.builder = CreateVoidBuilder();
            stateMachine.owner = this;
            stateMachine.state = -1;
            stateMachine.builder.Start<PrintListStateMachine>(ref stateMachine);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleSendClick(object sender, EventArgs e)
        {
            OnSend(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void RunDeleteWorkflow()
        {
            // Selection is read once, when the call starts, so a selection change during the await
            // does not alter what is updated. Because the method is async void, a failure here
            // reaches the synchronization context rather than any caller.
            await UpdateAfterDelete(Selection);
            // The field is copied to a local after the await, so the null check and Focus use the
            // same reference even if the field is reassigned. Null means there is nothing to
            // refocus, and the step is skipped.
            Control control = _acticveControl;
            if (control != null)
            {
                control.Focus();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeApp()
        {
            // Static, so it can run before any CommandManager exists. Access is the alias for
            // Imaging, so this calls Imaging.Bootstrap.
            Access.Bootstrap.Initialize();
        }

        /// <summary>
        /// Both accessors read ActiveInstance at call time. A caller that checks IsInstanceNull and
        /// then calls GetInstance can still get null if the field changes between the two calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsInstanceNull() { return ActiveInstance == null; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static CommandManager GetInstance() { return ActiveInstance; }
        /// <summary>
        /// From here on, helpers take object and cast inside. Another type throws
        /// InvalidCastException at the cast, and a null reference throws when its member is read,
        /// except where the cast target is string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsSelectionEmpty(object selection) { return ((LanraVia.Db.Selection)selection).IsEmpty; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsAllSameDatatype(object selection) { return ((LanraVia.Db.Selection)selection).IsAllSameDatatype; }
        /// <summary>
        /// The result is returned as object, so callers must cast it back to string themselves.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object EllipseText(object text, int length, bool atStart, bool inMiddle) { return LanraVia.Extensions.Ellipse((string)text, length, atStart, inMiddle); }
        /// <summary>
        /// Null gives true, while a non-string object throws at the cast instead of returning
        /// false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsTextEmpty(object text) { return string.IsNullOrEmpty((string)text); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetButtonText(object button) { return ((StatusButtonEx)button).Text; }
        /// <summary>
        /// Looks text up by numeric id in Imaging.StringResources, not in AppResources like the
        /// text getters below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LookupText(int id) { return Imaging.StringResources.GetString(id); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNewMark(object selection) { return ((LanraVia.Db.Selection)selection).IsNewMark; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetButtonEnabled(object button, bool enabled) { ((StatusButtonEx)button).Enabled = enabled; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetButtonEnabled(object button) { return ((StatusButtonEx)button).Enabled; }
        /// <summary>
        /// The selection is cast before the call, so a non-Selection fails here rather than inside
        /// DbHelper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SaveSelectionAsNew(object selection) { return LanraVia.Db.DbHelper.SaveAsNewString((LanraVia.Db.Selection)selection); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetButtonText(object button, object text) { ((StatusButtonEx)button).Text = (string)text; }
        /// <summary>
        /// QvxApp.MapsManager is read on each call, not cached here; the same holds for the
        /// Xplorer, Live and Undo manager getters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMapsManager() { return QvxApp.MapsManager; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetEmptySelection() { return LanraVia.Db.Selection.Empty; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetXplorerManager() { return QvxApp.XplorerManager; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsControlsEmpty(object controls) { return ((AllControls<Xplorer.XplorerControlWithToolbar>)controls).IsEmpty; }
        /// <summary>
        /// Combined with GetEmptySelection, this sets an empty Selection on the control rather than
        /// null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlSelection(object control, object selection) { ((Xplorer.XplorerControlWithToolbar)control).Selection = (LanraVia.Db.Selection)selection; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetApplicationInstance() { return Eto.Forms.Application.Instance; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsCommandEnabled(object command) { return ((Command)command).Enabled; }
        /// <summary>
        /// Enabled is not checked here; callers that need that guard must call IsCommandEnabled
        /// first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ExecuteCommand(object command) { ((Command)command).Execute(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCutText() { return LanraVia.Localization.AppResources.AppBarCut; }
        /// <summary>
        /// Unlike the object-typed helpers, this returns Keys, so the result can be OR-combined
        /// with other Keys values before SetCommandShortcut without a cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Keys GetControlKey() { return ControlKey; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCommandShortcut(object command, Keys shortcut) { ((Command)command).Shortcut = shortcut; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCommandImage(object command, object image) { ((Command)command).Image = (Eto.Drawing.Image)image; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetToolbarGroup(object button, object group) { ((StatusButtonEx)button).ToolbarGroup = (string)group; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCopyText() { return LanraVia.Localization.AppResources.AppBarCopy; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetButtonAllowed(object button, Access.LicenseFeature allowed) { ((StatusButtonEx)button).Allowed = allowed; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPasteText() { return LanraVia.Localization.AppResources.AppBarPaste; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDeleteButtonText() { return LanraVia.Localization.AppResources.AppBarDeleteButtonText; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRenameText() { return LanraVia.Localization.AppResources.RenameText; }
        /// <summary>
        /// string.Concat treats a null part as empty, so ConcatStrings(null, "x") gives "x". A
        /// non-string part throws at the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object first, object second) { return string.Concat((string)first, (string)second); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTrashbinText() { return LanraVia.Localization.AppResources.TextTrashbin; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRefreshText() { return LanraVia.Localization.AppResources.TextRefresh; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetShowInMapText() { return LanraVia.Localization.AppResources.TextShowInMap; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRemoveFromMapText() { return LanraVia.Localization.AppResources.TextRemoveFromMap; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRemoveAllFromMapText() { return LanraVia.Localization.AppResources.TextRemoveAllFromMap; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetShowInDbText() { return LanraVia.Localization.AppResources.TextShowInDb; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPropertiesText() { return LanraVia.Localization.AppResources.Properties; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetShowOnDiscText() { return LanraVia.Localization.AppResources.TextShowOnDisc; }
        /// <summary>
        /// Each call returns a fresh builder, since one builder tracks exactly one state machine
        /// and must not be shared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static AsyncVoidMethodBuilder CreateVoidBuilder() { return AsyncVoidMethodBuilder.Create(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMarkFirstItem(object selection) { return ((LanraVia.Db.Selection)selection).MarkFirstItem; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMarkSource(object mark) { return ((IMark)mark).Source; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitCopyPaste(object selection, DropAction action) { CopyPasteSelections.Init((LanraVia.Db.Selection)selection, action); }
        /// <summary>
        /// This is the Task-returning counterpart: its Task property lets a caller await the
        /// workflow, which the void builder above cannot offer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static AsyncTaskMethodBuilder CreateTaskBuilder() { return AsyncTaskMethodBuilder.Create(); }
        /// <summary>
        /// Both arguments are passed on uncast, so their types are checked only inside
        /// Delete.DeleteSelectionAsync. The returned object is whatever that call produces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ShowDeleteDialog(object selection, object onConfirm) { return Xplorer.Dialogs.Delete.DeleteSelectionAsync(selection, onConfirm); }
        /// <summary>
        /// row and column go straight to BeginEdit with no range check in this helper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BeginGridEdit(object grid, int row, int column) { ((Grid)grid).BeginEdit(row, column); }
        /// <summary>
        /// path is passed on uncast, unlike the arguments of most helpers here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ProcessFileSystemItem(object path) { BelviVo.Native.FileSystem.OpenExistingPath(path); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetExceptionMessage(object exception) { return ((Exception)exception).Message; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDestViewmodel(object selection) { return ((LanraVia.Db.Selection)selection).DestViewmodel; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AssignDefaultViewmodel(object selection) { DefaultTables.AssignDefaultViewmodelAndCat((LanraVia.Db.Selection)selection); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetInfoDialogs(object manager) { return ((Xplorer.XplorerManager)manager).InfoDialogs; }
        /// <summary>
        /// The map control must implement IMapControlQvm3 or the cast throws. RemoveSelection's
        /// result comes back typed as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RemoveMapSelection(object mapControl, object selection) { return ((IMapControlQvm3)mapControl).RemoveSelection((LanraVia.Db.Selection)selection); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetLiveManager() { return QvxApp.LiveManager; }
        /// <summary>
        /// This requires an IMarkPointEx, a narrower cast than GetMarkSource's IMark, so a mark
        /// accepted by that helper may still throw here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMarkParent(object mark) { return ((IMarkPointEx)mark).Parent; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUndoManager() { return QvxApp.UndoManager; }
        /// <summary>
        /// Despite its name, this opens the mark's details through InfoDialogManager.OpenDetails.
        /// infoDialogs is expected to be the object that GetInfoDialogs returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddInfoMark(object infoDialogs, object mark) { ((Xplorer.InfoDialogManager)infoDialogs).OpenDetails((IMarkEx)mark); }
    }
}
