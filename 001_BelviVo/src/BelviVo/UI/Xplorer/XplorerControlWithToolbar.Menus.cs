/*
 * Builds the explorer toolbar's popup menus and keeps its Add, Import and Remove Connection
 * commands in step with the current Selection. The menu builders are called from click handlers,
 * which mostly pass the call on to other methods of the class. UpdateCommandStates first resets
 * the commands to disabled, then turns some back on depending on what kind of selection it sees.
 * InvokeUpdateCommands runs that refresh on the UI thread, and only while the XplorerManager has
 * an active instance. The static helpers at the end each cast an object argument to an Eto
 * control, splitter, settings or selection type and read or set one property on it.
 */
using LanraVia.Db;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Localization;
using Imaging;
using BelviVo.UI.Icons;

namespace BelviVo.UI.Xplorer
{
    public partial class XplorerControlWithToolbar : TableLayout, IControl, ISelectionUpdater
    {
        /// <summary>
        /// Builds a context menu with one item per default table, for six datatypes. Clicking an
        /// item gets or creates a category on Selection.DestViewmodel, named by the tuple's first
        /// value and typed by the Datatype of the Categorie in its mark, then asks the
        /// CommandManager to refresh after the new entry.
        /// </summary>
        private void BuildTableMenu(object sender, EventArgs e)
        {
            var menu = new ContextMenuEx();

            var list = new List<Tuple<string, IMarkEx>>
            {
                DefaultTables.GetDefaultTableForMenu(EnumsConsts.eDatatypes.Items),
                DefaultTables.GetDefaultTableForMenu(EnumsConsts.eDatatypes.Roadmap),
                DefaultTables.GetDefaultTableForMenu(EnumsConsts.eDatatypes.User),
                DefaultTables.GetDefaultTableForMenu(EnumsConsts.eDatatypes.Waypoints),
                DefaultTables.GetDefaultTableForMenu(EnumsConsts.eDatatypes.Todo),
                DefaultTables.GetDefaultTableForMenu(EnumsConsts.eDatatypes.ToolBoxes)
            };


            foreach (var cmd in list) 
            {
                // A null tuple produces no menu item, so the menu can hold fewer than six entries.
                if (cmd == null) continue;

                var m = new ButtonMenuItem();
                SetMenuItemText(m, cmd.Item1);
                // The foreach variable is scoped to each pass of the loop, so each delegate keeps
                // its own tuple. Selection is read when the item is clicked, not when the menu is
                // built. The cast to Categorie happens only on click and throws if the mark is a
                // different type.
                m.Command = new Command(delegate
                {
                    Selection.DestViewmodel.GetOrCreateCategorieId(cmd.Item1, ((Categorie)cmd.Item2.Mark).Datatype);
                    QvxApp.CommandManager.UpdateAfterNew(Selection, true);
                });

                menu.Items.Add(m);
            }


            // If sender is not a Control, the as-cast passes null to ShowMenu.
            menu.ShowMenu(sender as Control);
        }

        /// <summary>
        /// Declared async void so it can serve directly as an event handler. It opens a
        /// StorageSearchDialog modelessly, with the main form as owner.
        /// </summary>
        private async void ShowStorageSearchAsync(object sender, EventArgs e)
        {
            var dlg = new StorageSearchDialog();
            await dlg.ShowModelessAsync((Control) Application.Instance.MainForm);
        }

        private void InvokeUpdateCommands()
        {
            // Application.Instance.Invoke marshals UpdateCommandStates onto the UI thread. Without
            // an active explorer instance the refresh is skipped altogether.
            if (QvxApp.XplorerManager.ActiveInstance != null)
                Application.Instance.Invoke(UpdateCommandStates);
        }

        private void UpdateCommandStates()
        {
            // Stays false when the selection is null or holds no marks, so the commands reset
            // below remain disabled.
            bool writable = false;

            // The reset runs before any selection checks, so a command that no branch below
            // enables ends up disabled. For example, a multi-item selection whose datatype is not
            // User leaves both Add and Import off.
            SetButtonEnabled(QvxApp.ConnectionManager.RemoveConnectionCommand, false);
            SetTcTAllowed(AddCommand, GetActualVersion());
            AddCommand.Enabled = false;
            ImportCommand.Enabled = false;
            UpdateExtraCommands();

            Selection selection = Selection;
            if (selection != null && GetMarkExCount(selection) > 0)
            {
                writable = ReadIsWritable(Selection);

                // For a connection selection, the first selected mark is registered with the
                // ConnectionManager.
                if (ReadIsConnection(Selection))
                    RegisterMarkEx(QvxApp.ConnectionManager, ReadMarkExFirstItem(Selection));

                if (Selection.IsSingleFolder)
                {
                    // For a single folder, Import follows writability, but Add is enabled even
                    // when the folder is read-only.
                    SetButtonEnabled(ImportCommand, writable);
                    SetButtonToolTip(ImportCommand, ConcatThreeStrings(GetResourceString(42830), GetDatabaseText(), StringResources.aJl2(32)));
                    SetButtonEnabled(AddCommand, true);
                    SetButtonText(AddCommand, ConcatTwoStrings(CreateRecord(EnumsConsts.eDatatypes.Database), GetResourceString(32)));
                }
                else if (ReadIsSingleDatabase(Selection))
                {
                    // For a single database, Add needs both a writable selection and a store that
                    // is not cloud, FTP or file.
                    bool notCloud = !Selection.IsCloudOrFtpOrFile;
                    SetButtonEnabled(AddCommand, notCloud & writable);
                    SetButtonText(AddCommand, ConcatTwoStrings(CreateRecord(ReadDatatype(Selection)), GetResourceString(32)));
                }
                else if (Selection.IsSingleCategorie)
                {
                    // For a single category, Add and Import both follow writability, and their
                    // text and tooltip use the category's datatype.
                    SetButtonEnabled(AddCommand, writable);
                    SetButtonText(AddCommand, ConcatTwoStrings(CreateRecord(ReadCategoryDatatype(Selection)), GetResourceString(32)));
                    SetButtonToolTip(ImportCommand, ConcatThreeStrings(GetResourceString(42830), ConvertDatatypeToString(ReadCategoryDatatype(Selection)), GetResourceString(32)));
                    SetButtonEnabled(ImportCommand, writable);
                }
                else
                {
                    EnumsConsts.eDatatypes type = ReadDatatype(Selection);

                    // Any other selection enables Add only when the datatype is User, and then
                    // labels it with the Tracks record text.
                    if (type == EnumsConsts.eDatatypes.User)
                    {
                        SetButtonEnabled(AddCommand, writable);
                        SetButtonText(AddCommand, ConcatTwoStrings(CreateRecord(EnumsConsts.eDatatypes.Tracks), StringResources.aJl2(32)));
                    }
                }
            }

            // Set after every branch, so the tooltip always repeats the Add command's current menu
            // text, even while the command is disabled.
            AddCommand.ToolTip = (string) GetCommandMenuText(AddCommand);
        }

        private void OnRefreshTreeClick(object sender, EventArgs e)
        {
            // Also wired as the click handler of the collapse-all item in the connection menu.
            RefreshListPresenter(TreeControl._tree);
        }

        private void SetDbWritableCommand_Click(object sender, EventArgs e)
        {
            ExecuteTodo(GetResourceString(42536));
        }

        private void SetDbReadonlyCommand_Click(object sender, EventArgs e)
        {
            ExecuteTodo(GetResourceString(42592));
        }

        /// <summary>
        /// Item order in the menu: the three add-connection commands, the FTP server command,
        /// Remove Connection, then a collapse-all item, each group split by a separator. Remove
        /// Connection keeps whatever enabled state UpdateCommandStates gave it.
        /// </summary>
        private void ShowAddConnectionMenu(object sender, EventArgs e)
        {
            var m = new ContextMenuEx();

            m.Items.Add(QvxApp.ConnectionManager.AddFolderConnectionCommand);
            m.Items.Add(QvxApp.ConnectionManager.AddCloudConnectionCommand);
            m.Items.Add(QvxApp.ConnectionManager.AddFtpConnectionCommand.CreateMenuItem());

            m.Items.Add(new SeparatorMenuItem());
            m.Items.Add(QvxApp.ConnectionManager.FtpServerCommand);

            m.Items.Add(new SeparatorMenuItem());

            m.Items.Add(QvxApp.ConnectionManager.RemoveConnectionCommand.CreateMenuItem());

            var collapseAll = new ButtonMenuItem();

            SetMenuItemText(collapseAll, GetTextCollapseAll());
            
            // The collapse-all item has no command of its own; its Click event is handled by
            // OnRefreshTreeClick.
            collapseAll.Click += OnRefreshTreeClick;

            m.Items.Add(new SeparatorMenuItem());

            m.Items.Add(collapseAll);


            m.ShowMenu(sender as Button);

        }

        private void OnActiveTableClick(object sender, EventArgs e)
        {
            ActivateDefaultTable(sender, e);
        }

        /// <summary>
        /// Offers three panel layouts. Each one is gated by the WriteableDbs license feature and
        /// marked enabled. The menu opens under the _arrangePanels button instead of under sender.
        /// </summary>
        private void ShowArrangeMenu(object sender, EventArgs e)
        {
            var m = new ContextMenuEx();

            var cmdNormal = new PopupMenuCommandEx(OnNormalModeClick);
            SetPopupMenuText(cmdNormal, StringResources.aJl2(27004));
            SetCommandImage(cmdNormal, IconFactory.GetToolbarBitmap(GetResourceString(42354), 0, 2));
            SetPopupAllowedInitially(cmdNormal, LicenseFeature.WriteableDbs);
            SetPopupEnabled(cmdNormal, true);

            m.Items.Add(cmdNormal);


            var cmdDetails = new PopupMenuCommandEx(OnDetailsOnlyClick);
            SetPopupMenuText(cmdDetails, GetResourceString(42648));
            SetCommandImage(cmdDetails, IconFactory.GetToolbarBitmap(StringResources.aJl2(42686), 0, 2));
            SetPopupAllowedInitially(cmdDetails, LicenseFeature.WriteableDbs);
            cmdDetails.Enabled = true;

            m.Items.Add(cmdDetails);


            var cmdSideBySide = new PopupMenuCommandEx(OnListDetailsClick);
            SetPopupMenuText(cmdSideBySide, StringResources.aJl2(42732));
            SetCommandImage(cmdSideBySide, IconFactory.GetToolbarBitmap(GetResourceString(42776), 0, 2));
            SetPopupAllowedInitially(cmdSideBySide, LicenseFeature.WriteableDbs);
            SetPopupEnabled(cmdSideBySide, true);

            m.Items.Add(cmdSideBySide);


            m.ShowMenu((Control) GetButton(_arrangePanels));
        }

        private void OnNormalModeClick(object sender, EventArgs e)
        {
            // The normal mode is the layout with details underneath the list.
            ApplyPanelsMode(XplorerPanelsMode.ListDetailsUnderneath);
        }

        private void OnDetailsOnlyClick(object sender, EventArgs e)
        {
            ApplyPanelsMode(XplorerPanelsMode.DetailsOnly);
        }

        private void OnListDetailsClick(object sender, EventArgs e)
        {
            ApplyPanelsMode(XplorerPanelsMode.ListDetailsSideBySide);
        }

        private void OnShowTablesClick(object sender, EventArgs e)
        {
            BuildTableMenu(sender, e);
        }

        private void OnAddClick(object sender, EventArgs e)
        {
            // The Add handler opens the storage search dialog.
            ShowStorageSearchAsync(sender, e);
        }

        private void OnImportClick(object sender, EventArgs e)
        {
            RunImport(sender, e);
        }

        private void OnConnectedChanged(object sender, EventArgs e)
        {
            ApplyConnected();
        }

        private void OnRefreshClick(object sender, EventArgs e)
        {
            RefreshTreeNode(sender, e);
        }

        /// <summary>
        /// The static helpers below cast their object argument directly, so passing the wrong type
        /// throws InvalidCastException instead of returning null.
        /// </summary>
        internal static object GetControlText(object control)
        {
            return ((TextControl) control).Text;
        }

        internal static void SetControlText(object control, object text)
        {
            ((TextControl) control).Text = (string) text;
        }

        internal static int GetNewNextId()
        {
            // Returns DbExtensions.NewNextID as it reads at the time of the call.
            return DbExtensions.NewNextID;
        }

        internal static void FocusControl(object control)
        {
            ((Control) control).Focus();
        }

        internal static void SetSplitterOrientation(object splitter, Orientation orientation)
        {
            ((Splitter) splitter).Orientation = orientation;
        }

        internal static void SetSplitterPanel1(object splitter, object panel)
        {
            ((Splitter) splitter).Panel1 = (Control) panel;
        }

        internal static void SetSplitterFixedPanel(object splitter, SplitterFixedPanel fixedPanel)
        {
            ((Splitter) splitter).FixedPanel = fixedPanel;
        }

        internal static object GetSettings()
        {
            return QvxApp.Settings;
        }

        internal static object GetXPlorerSettings(object settings)
        {
            return ((BelviVo.Settings.Settings) settings).XPlorer;
        }

        internal static double GetListDetailsRelativePosition(object settings)
        {
            // Reads the saved split of the list/details splitter from an XPlorerSettings object,
            // which GetXPlorerSettings can supply.
            return ((BelviVo.Settings.XPlorerSettings) settings).ListDetailsRelativePosition;
        }

        internal static double ToLogicalSize(double value)
        {
            // Returns whatever EtoHelper.SplitterPositionOrMiddle gives for value; this method
            // adds no logic of its own.
            return EtoHelper.SplitterPositionOrMiddle(value);
        }

        internal static void SetPanel1MinimumSize(object splitter, int size)
        {
            ((Splitter) splitter).Panel1MinimumSize = size;
        }

        internal static void SetPanel2MinimumSize(object splitter, int size)
        {
            ((Splitter) splitter).Panel2MinimumSize = size;
        }

        internal static void SetSplitterPanel2(object splitter, object panel)
        {
            ((Splitter) splitter).Panel2 = (Control) panel;
        }

        internal static double GetTreeListRelativePosition(object settings)
        {
            return ((BelviVo.Settings.XPlorerSettings) settings).TreeListRelativePosition;
        }

        internal static void SetSplitterRelativePosition(object splitter, double position)
        {
            ((Splitter) splitter).RelativePosition = position;
        }

        internal static object GetDatabaseText()
        {
            return AppResources.DatabaseText;
        }

        internal static object GetButton(object statusButton)
        {
            return ((StatusButtonEx) statusButton).Button;
        }

        internal static object GetCommandManager()
        {
            return QvxApp.CommandManager;
        }

        internal static object ToTableCell(object control)
        {
            // The second cast uses Eto's conversion from Control to TableCell, so the result is a
            // cell wrapping the control.
            return (TableCell) (Control) control;
        }

        internal static object GetSplitterPanel1(object splitter)
        {
            return ((Splitter) splitter).Panel1;
        }

        internal static void SetControlVisible(object control, bool visible)
        {
            ((Control) control).Visible = visible;
        }

        internal static object GetUidFirstItem(object selection)
        {
            return ((Selection) selection).UidFirstItem;
        }

        internal static double GetSplitterRelativePosition(object splitter)
        {
            return ((Splitter) splitter).RelativePosition;
        }

        /// <summary>
        /// Writes the tree/list splitter position back into the settings object, mirroring
        /// GetTreeListRelativePosition.
        /// </summary>
        internal static void SetTreeListRelativePosition(object settings, double position)
        {
            ((BelviVo.Settings.XPlorerSettings) settings).TreeListRelativePosition = position;
        }

        internal static object GetActiveTableActivateText()
        {
            return AppResources.ActiveTableActivate;
        }

        internal static object GetResourceString(int id)
        {
            // Returns the string boxed as object; the concatenation helpers above take it in that
            // form.
            return StringResources.aJl2(id);
        }

        internal static void SetCommandImage(object command, object image)
        {
            ((Command) command).Image = (Image) image;
        }

        internal static object GetXplorerManager()
        {
            return QvxApp.XplorerManager;
        }
    }
}
