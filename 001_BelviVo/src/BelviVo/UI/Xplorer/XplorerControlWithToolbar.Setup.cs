using System;
using System.Threading.Tasks;
using Eto.Forms;
using Imaging;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.UI.Controls;

namespace BelviVo.UI.Xplorer
{
    public partial class XplorerControlWithToolbar : TableLayout, IControl, ISelectionUpdater
    {
        /// <summary>
        /// The tree on the left; the list above the details on the right. The splitter positions
        /// come from the settings that Close stores.
        /// </summary>
        public XplorerControlWithToolbar()
        {
            UniqueId = GetNewNextId();
            _xplorerButton = new Button();
            Instance = this;

            TreeControl = new TreeControl(this);
            ListControl = new ListControl(this);
            DetailsControl = new DetailsControl(this, null, null);

            var xplorersettings = GetXPlorerSettings(GetSettings());
            _splitContainer2 = new Splitter();
            SetSplitterOrientation(_splitContainer2, Orientation.Vertical);
            SetSplitterPanel1(_splitContainer2, ListControl);
            SetSplitterPanel2(_splitContainer2, DetailsControl);
            SetSplitterFixedPanel(_splitContainer2, SplitterFixedPanel.None);
            SetPanel2MinimumSize(_splitContainer2, (int)ToLogicalSize(100));
            SetSplitterRelativePosition(_splitContainer2, GetListDetailsRelativePosition(xplorersettings));

            _splitContainer1 = new Splitter();
            SetSplitterOrientation(_splitContainer1, Orientation.Horizontal);
            SetSplitterPanel1(_splitContainer1, TreeControl);
            SetSplitterPanel2(_splitContainer1, _splitContainer2);
            SetSplitterFixedPanel(_splitContainer1, SplitterFixedPanel.None);
            SetPanel2MinimumSize(_splitContainer1, (int)ToLogicalSize(100));
            SetSplitterRelativePosition(_splitContainer1, GetTreeListRelativePosition(xplorersettings));

            CreateCommands();
            _toolbar = new WrappingGroupedButtonToolbar(0.85f,
                ShowTablesCommand.Button, AddCommand.Button, ImportCommand.Button, ActiveTableCommand.Button,
                RefreshCommand.Button, _arrangePanels.Button);
            LoadToolbarSettings();

            Rows.Add(new TableRow((TableCell)ToTableCell(_toolbar)));
            Rows.Add(new TableRow((TableCell)ToTableCell(_splitContainer1)) { ScaleHeight = true });
            ApplyPanelsMode(XplorerPanelsMode.ListDetailsUnderneath);
        }

        private async Task<Selection> GetCurrentSelection(UID content)
        {
            // The tree goes to the content, or to the position it had last; its selection follows.
            await Reload(content);
            return TreeControl._selection;
        }

        private void UpdateExtraCommands()
        {
            UpdateActiveTableCommand();
        }

        private void ActivateDefaultTable(object sender, EventArgs e)
        {
            XplorerControl_SelectRec(sender, e);
        }

        private void RunImport(object sender, EventArgs e)
        {
            ButtonImport_Click(sender, e);
        }

        private void ApplyConnected()
        {
            ApplyConnectedToSelection();
        }

        private void RefreshTreeNode(object sender, EventArgs e)
        {
            RefreshSelectedNode();
        }

        internal static void SetButtonEnabled(object button, bool enabled)
        {
            ((StatusButtonEx)button).Enabled = enabled;
        }

        internal static void SetButtonText(object button, object text)
        {
            ((StatusButtonEx)button).Text = (string)text;
        }

        internal static void SetButtonToolTip(object button, object text)
        {
            ((StatusButtonEx)button).ToolTip = (string)text;
        }

        internal static void SetButtonToolbarGroup(object button, object group)
        {
            ((StatusButtonEx)button).ToolbarGroup = (string)group;
        }

        internal static void SetButtonAllowed(object button, LicenseFeature feature)
        {
            ((StatusButtonEx)button).Allowed = feature;
        }

        internal static void SetButtonAllowedInitially(object button, LicenseFeature feature)
        {
            ((StatusButtonEx)button).AllowedInitially = feature;
        }

        internal static void SetTcTAllowed(object button, object edition)
        {
            ((StatusButtonEx)button).SetAllowed((IProductEdition)edition);
        }

        internal static void SetButtonStatus(object button, StatusButton.eStatus status)
        {
            ((StatusButton)button).Status = status;
        }

        internal static void SetControlToolTip(object control, object text)
        {
            ((Control)control).ToolTip = (string)text;
        }

        internal static void SetCommandShortcut(object command, Keys keys)
        {
            ((Command)command).Shortcut = keys;
        }

        internal static void SetCommandMenuText(object command, object text)
        {
            ((Command)command).MenuText = (string)text;
        }

        internal static object GetCommandMenuText(object command)
        {
            return ((Command)command).MenuText;
        }

        internal static void SetMenuItemText(object menuitem, object text)
        {
            ((MenuItem)menuitem).Text = (string)text;
        }

        internal static void SetPopupMenuText(object command, object text)
        {
            ((PopupMenuCommandEx)command).MenuText = (string)text;
        }

        internal static void SetPopupAllowedInitially(object command, LicenseFeature feature)
        {
            ((PopupMenuCommandEx)command).AllowedInitially = feature;
        }

        internal static void SetPopupEnabled(object command, bool enabled)
        {
            ((PopupMenuCommandEx)command).Enabled = enabled;
        }

        internal static Keys GetControlKey()
        {
            return Application.Instance.CommonModifier;
        }

        internal static object GetActualVersion()
        {
            return QvxApp.ActualVersion;
        }

        internal static object GetActiveTableTooltip()
        {
            return AppResources.ActiveTableTooltip;
        }

        internal static object GetActiveTableShortcut()
        {
            return AppResources.ActiveTableShortcut;
        }

        internal static object GetTextRefresh()
        {
            return AppResources.TextRefresh;
        }

        internal static object GetTextCollapseAll()
        {
            return AppResources.TextCollapseAll;
        }

        internal static object GetCloudConnected()
        {
            return AppResources.CloudConnected;
        }

        internal static object FormatText(object format, object arg)
        {
            return string.Format((string)format, arg);
        }

        internal static object ConcatTwoStrings(object a, object b)
        {
            return (string)a + (string)b;
        }

        internal static object ConcatThreeStrings(object a, object b, object c)
        {
            return (string)a + (string)b + (string)c;
        }

        internal static object CreateRecord(EnumsConsts.eDatatypes datatype)
        {
            return DbHelper.NewRecord(datatype);
        }

        internal static object ConvertDatatypeToString(EnumsConsts.eDatatypes datatype)
        {
            return DbHelper.DatatypeToString(datatype);
        }

        internal static int GetMarkExCount(object selection)
        {
            return ((Selection)selection).Count;
        }

        internal static bool ReadIsWritable(object selection)
        {
            return ((Selection)selection).IsWritable;
        }

        internal static bool ReadIsConnection(object selection)
        {
            return ((Selection)selection).IsConnection;
        }

        internal static bool ReadIsSingleDatabase(object selection)
        {
            return ((Selection)selection).IsSingleDatabase;
        }

        internal static bool ReadIsSingleCategory(object selection)
        {
            return ((Selection)selection).IsSingleCategorie;
        }

        internal static bool ReadIsBasicDatabaseMarkCategories(object selection)
        {
            return ((Selection)selection).IsBasicDatabaseMarkCategories;
        }

        internal static object ReadMarkExFirstItem(object selection)
        {
            return ((Selection)selection).MarkExFirstItem;
        }

        internal static EnumsConsts.eDatatypes ReadDatatype(object selection)
        {
            return ((Selection)selection).Datatype;
        }

        internal static EnumsConsts.eDatatypes ReadCategoryDatatype(object selection)
        {
            return ((Selection)selection).CategorieDatatype;
        }

        internal static bool MatchDefaultTables(object markex)
        {
            return DefaultTables.Match((IMarkEx)markex);
        }

        internal static void RegisterMarkEx(object connectionmanager, object markex)
        {
            ((BelviVo.Database.ConnectionManager)connectionmanager).UpdateRemoveButton((IMarkEx)markex);
        }

        internal static object ReadToolbars(object settings)
        {
            return ((BelviVo.Settings.Settings)settings).Toolbars;
        }

        internal static bool ReadXplorerDefault(object toolbarsettings)
        {
            return ((BelviVo.Settings.ToolbarSettings)toolbarsettings).XplorerDefault;
        }

        internal static void FilterToolbarButtons(object toolbar, object group, bool enabled)
        {
            ((BelviVo.UI.Controls.WrappingGroupedButtonToolbar)toolbar).FilterButtons((string)group, enabled);
        }

        internal static object ReadSelectedItem(object tree)
        {
            return ((ListPresenter)tree).SelectedItem;
        }

        internal static void SetPresenterConnected(object item, bool connected)
        {
            ((ListPresenterTreeItem)item).Connected = connected;
        }

        internal static void RefreshListPresenter(object tree)
        {
            ((ListPresenter)tree).CollapseChildren();
        }

        internal static void ExecuteTodo(object text)
        {
            MessageBox.Show((string)text);
        }

        internal static object CreateUid(string uidstring, object dboperations)
        {
            return UID.Create(uidstring, (IDbOperations)dboperations);
        }

        internal static object GetDatabaseFactory()
        {
            return QvxApp.DatabaseFactory;
        }

        internal static BelviVo.Database.ConnectionManager GetConnectionManager()
        {
            return QvxApp.ConnectionManager;
        }

        /// <summary>
        /// The handlers the commands and dialogs of the explorer hand on.
        /// </summary>
        private sealed class DelegateCache
        {
            public static readonly DelegateCache Instance = new DelegateCache();

            /// <summary>Nothing follows the details dialog of a new mark.</summary>
            internal void Noop()
            {
            }

            /// <summary>What the add dialog created is shown in the explorers.</summary>
            internal async void RefreshSelectionAsync(Selection selection)
            {
                await QvxApp.CommandManager.UpdateAfterNew(selection, true);
            }
        }

        /// <summary>
        /// A selection that another control made, loaded into the tree, list and details.
        /// </summary>
        private sealed class ControlSelectionContext
        {
            public XplorerControlWithToolbar Owner;
            public Selection selection;
            public Control control;

            public Task LoadControlAsync()
            {
                return Owner.CreateSelectUpdate(selection, control)();
            }
        }
    }
}
