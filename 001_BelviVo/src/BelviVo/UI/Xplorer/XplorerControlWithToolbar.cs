/*
 * Hosts an explorer panel that combines a tree, a list and a details view inside two splitters,
 * with a toolbar whose commands follow a shared Selection. Setting Selection always calls
 * InvokeUpdateCommands. UpdateAfterDelete, UpdateAfterChange and UpdateAfterNew each store the new
 * selection first and then await the list and tree refreshes in a fixed order. CreateCommands
 * builds the buttons and tags most of them with a toolbar group, and LoadToolbarSettings later
 * filters the toolbar by those same groups. Close writes both splitter positions back into the
 * settings.
 */
using System;
using System.Threading.Tasks;
using LanraVia.Db;
using BelviVo.UI.Controls;
using Eto.Forms;
using Eto.Drawing;

namespace BelviVo.UI.Xplorer
{
    public partial class XplorerControlWithToolbar : Eto.Forms.TableLayout, IControl, Imaging.ISelectionUpdater
    {
        /// <summary>
        /// Outer splitter: its first panel holds the tree, or the list in side-by-side mode.
        /// </summary>
        Eto.Forms.Splitter _splitContainer1;
        /// <summary>
        /// Inner splitter: its first panel holds the list, or is emptied in side-by-side mode.
        /// </summary>
        Eto.Forms.Splitter _splitContainer2;
        WrappingGroupedButtonToolbar _toolbar;
        public TreeControl TreeControl;
        public ListControl ListControl;
        public DetailsControl DetailsControl;
        /// <summary>
        /// Reads and writes the text of _xplorerButton, so the title lives on that button rather
        /// than in a field.
        /// </summary>
        public string Title { get => (string)GetControlText(_xplorerButton); set => SetControlText(_xplorerButton, value); }
        int _order;
        public int Order { get => this._order; set => _order = value; }
        int _uniqueId;
        /// <summary>
        /// The private setter means only this class can assign the id.
        /// </summary>
        public int UniqueId { get => _uniqueId; private set => _uniqueId = value; }
        public enum XplorerPanelsMode { DetailsOnly, ListOnly, ListDetailsUnderneath, ListDetailsSideBySide}
        /// <summary>
        /// ListOnly has no case of its own and falls to default, so it gets the same layout as
        /// ListDetailsUnderneath.
        /// </summary>
        public void ApplyPanelsMode(XplorerPanelsMode mode)
        {
            switch (mode)
            {
                // The tree and the list stay in their panels but are hidden with a minimum of 0,
                // so only the details view is shown.
                case XplorerPanelsMode.DetailsOnly:
                    SetSplitterPanel1(this._splitContainer1, this.TreeControl);
                    SetPanel1MinimumSize(this._splitContainer1, 0);
                    SetControlVisible(GetSplitterPanel1(this._splitContainer1), false);
                    this._splitContainer2.Panel1 = this.ListControl;
                    SetPanel1MinimumSize(this._splitContainer2, 0);
                    SetControlVisible(this._splitContainer2.Panel1, false);
                    break;
                // The list moves into the outer splitter's first panel with a minimum of 50, and
                // the inner splitter's first panel is cleared, so the list sits beside the
                // details.
                case XplorerPanelsMode.ListDetailsSideBySide:
                    SetSplitterPanel1(this._splitContainer1, this.ListControl);
                    SetControlVisible(GetSplitterPanel1(this._splitContainer1), true);
                    SetPanel1MinimumSize(this._splitContainer1, 50);
                    SetSplitterPanel1(this._splitContainer2, null);
                    SetPanel1MinimumSize(this._splitContainer2, 0);
                    break;
                // Three-pane layout: tree visible with a minimum of 50, list visible with a
                // minimum of 100.
                default:
                    SetSplitterPanel1(this._splitContainer1, this.TreeControl);
                    SetPanel1MinimumSize(this._splitContainer1, 50);
                    SetControlVisible(GetSplitterPanel1(this._splitContainer1), true);
                    SetSplitterPanel1(this._splitContainer2, this.ListControl);
                    SetPanel1MinimumSize(this._splitContainer2, 100);
                    SetControlVisible(GetSplitterPanel1(this._splitContainer2), true);
                    break;
            }
        }
        public void ActiveChanged(bool active) { }
        /// <summary>
        /// Resolves the selection for the given content, then refreshes the command states.
        /// </summary>
        public async Task Init(LanraVia.Db.UID content)
        {
            this.Selection = await GetCurrentSelection(content);
            this.InvokeUpdateCommands();
        }
        /// <summary>
        /// Saves the list/details split and the tree/list split so the layout can be restored
        /// later.
        /// </summary>
        public void Close()
        {
            ((BelviVo.Settings.Settings)GetSettings()).XPlorer.ListDetailsRelativePosition = GetSplitterRelativePosition(this._splitContainer2);
            SetTreeListRelativePosition(QvxApp.Settings.XPlorer, GetSplitterRelativePosition(this._splitContainer1));
        }
        public void SetFocus() { }

        /// <summary>
        /// Returns null when nothing is selected, otherwise the UID of the selection's first item.
        /// </summary>
        public LanraVia.Db.UID Content { get { var s = this.Selection; if (s == null) return null; return (LanraVia.Db.UID)GetUidFirstItem(s); } }
        LanraVia.Db.Selection _selection;
        /// <summary>
        /// Each assignment refreshes the commands, so the toolbar always reflects the latest
        /// selection.
        /// </summary>
        public LanraVia.Db.Selection Selection { get => this._selection; 
            set { this._selection = value; this.InvokeUpdateCommands(); }
        }
        public StatusButtonEx ActiveTableCommand;
        public StatusButtonEx AddCommand;
        public StatusButtonEx RefreshCommand;
        public StatusButtonEx ImportCommand;
        public StatusButtonEx ShowTablesCommand;
        StatusButtonEx _arrangePanels;
        public Eto.Forms.CheckCommand ConnectedCheckCommand;

        public async Task UpdateAfterDelete(LanraVia.Db.Selection selection)
        {
            this.Selection = selection;
            this.InvokeUpdateCommands();
            // Only the tree is told about a delete; the list is not refreshed here.
            await this.TreeControl.UmAfterDelete(selection);
        }

        public async Task UpdateAfterChange(LanraVia.Db.Selection selection, Eto.Forms.Control control, LanraVia.Db.WhatsChanging whatchanging)
        {
            this.Selection = selection;
            this.InvokeUpdateCommands();
            // The list applies the new selection before the tree hears about the change.
            await this.ListControl.ApplySelectionAsync(selection);
            await this.TreeControl.UmAfterChange(selection, control, whatchanging);
        }

        public async Task UpdateAfterNew(LanraVia.Db.Selection selection, bool selectionisparentofnewdata)
        {
            this.Selection = selection;
            this.InvokeUpdateCommands();
            // The flag says whether the selection is the parent of the new data, and both the list
            // and the tree receive it.
            await this.ListControl.UpdateAfterNew(selection, selectionisparentofnewdata);
            await this.TreeControl.RefreshSelectionAsync(selection, selectionisparentofnewdata);
        }
        /// <summary>
        /// Selection stays unchanged; only the list and the details views redraw for the new units.
        /// </summary>
        public async Task UpdateAfterUnitsChange()
        {
            await this.ListControl.UpdateAfterUnitsChange();
            await this.DetailsControl.UpdateAfterUnitsChange();
        }

		public async Task UpdateMarkEx(LanraVia.Db.IMarkEx markex)
		{
            await this.ListControl.UpdateMarkEx(markex);
		}
		/// <summary>
		/// Unlike UpdateMarkEx, this also updates the tree.
		/// </summary>
		public async Task UpdateMarkExAlternate(LanraVia.Db.IMarkEx markex)
		{
			await this.ListControl.UpdateMarkExAlternate(markex);
			await this.TreeControl.UpdateMarkExAlternate(markex);
		}
		/// <summary>
		/// Temporarily swaps this instance's selection for one built from the mark, then runs
		/// ActiveTableCommand on the manager's active instance, which need not be this one. The
		/// original selection is restored afterwards, and each assignment refreshes the commands.
		/// </summary>
		public void ApplyMarkAndExecute(LanraVia.Db.IMarkEx markex)
		{
			var selorg = this.Selection;
			this.Selection = new LanraVia.Db.Selection(markex);
			((AllControls<XplorerControlWithToolbar>)GetXplorerManager()).ActiveInstance.ActiveTableCommand.Execute();
			this.Selection = selorg;
        }

        /// <summary>
        /// Builds the active-table button in the same toolbar group as Add, limited to the
        /// WriteableDbs license feature.
        /// </summary>
        private void BuildActiveTableCommand()
        {
            XplorerControlWithToolbar _am = this;
            StatusButtonEx sBE = new StatusButtonEx(this.OnActiveTableClick)
            {
                Text = (string)GetActiveTableActivateText()
            };
            SetCommandImage(sBE, Icons.IconFactory.GetToolbarBitmap(GetResourceString(42308), 0, 2));
            sBE.ToolbarGroup = (string)GetResourceString(42334);
            sBE.Allowed = Imaging.LicenseFeature.WriteableDbs;
            _am.ActiveTableCommand = sBE;
        }

        /// <summary>
        /// When nothing is selected, or the selection spans more than one category, the button is
        /// reset to Normal and disabled. Otherwise it is enabled only for basic database mark
        /// categories, shows Active when the first mark matches the default tables, and its tooltip
        /// names the category datatype.
        /// </summary>
        private void UpdateActiveTableCommand()
        {
            if (this.Selection == null || !ReadIsSingleCategory(this.Selection))
            {
                this.ActiveTableCommand.Button.Status = StatusButton.eStatus.Normal;
                SetButtonEnabled(this.ActiveTableCommand, false);
                return;
            }
            SetButtonEnabled(this.ActiveTableCommand, ReadIsBasicDatabaseMarkCategories(this.Selection));
            SetButtonStatus(GetButton(this.ActiveTableCommand),
                MatchDefaultTables(ReadMarkExFirstItem(this.Selection)) ? StatusButton.eStatus.Active : StatusButton.eStatus.Normal);
            SetControlToolTip(GetButton(this.ActiveTableCommand),
                FormatText(GetActiveTableTooltip(), ConvertDatatypeToString(ReadCategoryDatatype(this.Selection))));
        }

        /// <summary>
        /// Builds all toolbar commands. Arrange, ShowTables, Add and Import get the toolbar groups
        /// that LoadToolbarSettings filters; Refresh gets no group here, so that filter does not
        /// touch it.
        /// </summary>
        private void CreateCommands()
        {
            StatusButtonEx arrange = new StatusButtonEx(this.ShowArrangeMenu);
            SetCommandImage(arrange, Icons.IconFactory.GetToolbarBitmap(GetResourceString(42354), 0, 2));
            SetButtonToolTip(arrange, GetResourceString(42384));
            SetButtonToolbarGroup(arrange, Imaging.StringResources.GetString(42416));
            SetButtonAllowedInitially(arrange, Imaging.LicenseFeature.OnlyQvNotEr);
            this._arrangePanels = arrange;

            StatusButtonEx showTables = new StatusButtonEx(this.OnShowTablesClick);
            SetCommandImage(showTables, Icons.IconFactory.GetToolbarBitmap(GetResourceString(42436), 0, 2));
            showTables.ToolTip = (string)GetActiveTableShortcut();
            SetButtonToolbarGroup(showTables, GetResourceString(42416));
            this.ShowTablesCommand = showTables;

            StatusButtonEx add = new StatusButtonEx(this.OnAddClick);
            // Control+N triggers Add.
            SetCommandShortcut(add, GetControlKey() | Keys.N);
            add.Image = (Image)Icons.IconFactory.GetToolbarBitmap(GetResourceString(42458), 0, 2);
            add.ToolbarGroup = (string)GetResourceString(42334);
            SetButtonAllowed(add, Imaging.LicenseFeature.WriteableDbs);
            this.AddCommand = add;

            StatusButtonEx import = new StatusButtonEx(this.OnImportClick);
            SetButtonText(import, GetResourceString(42488));
            import.Enabled = false;
            SetCommandImage(import, Icons.IconFactory.GetToolbarBitmap(GetResourceString(42510), 0, 2));
            SetButtonToolbarGroup(import, Imaging.StringResources.GetString(31236));
            SetButtonAllowed(import, Imaging.LicenseFeature.WriteableDbs);
            this.ImportCommand = import;

            // A menu check command, not a toolbar button; toggling it calls OnConnectedChanged.
            var fp = new Eto.Forms.CheckCommand(this.OnConnectedChanged);
            SetCommandMenuText(fp, GetCloudConnected());
            this.ConnectedCheckCommand = fp;

            StatusButtonEx refresh = new StatusButtonEx(this.OnRefreshClick)
            {
                Text = (string)GetTextRefresh()
            };
            SetCommandImage(refresh, Icons.IconFactory.GetToolbarBitmap(GetResourceString(982), 0, 2));
            this.RefreshCommand = refresh;

            // Must run after the other commands exist, because it assigns ActiveTableCommand,
            // which UpdateActiveTableCommand and ApplyMarkAndExecute use.
            BuildActiveTableCommand();
        }

		/// <summary>
		/// Applies the saved XplorerDefault setting to each of the three toolbar groups that
		/// CreateCommands assigned.
		/// </summary>
		public void LoadToolbarSettings()
		{
			var settings = (BelviVo.Settings.ToolbarSettings)ReadToolbars(GetSettings());
			_toolbar.FilterButtons((string)GetResourceString(42334), settings.XplorerDefault);
            FilterToolbarButtons(_toolbar, GetResourceString(42416), ReadXplorerDefault(settings));
			FilterToolbarButtons(_toolbar, GetResourceString(31236), settings.XplorerDefault);
		}

        /// <summary>
        /// Does nothing unless the tree's selected item is a ListPresenterTreeItem; otherwise it
        /// copies the check command's state onto that presenter.
        /// </summary>
        private void ApplyConnectedToSelection()
        {
            var item = ReadSelectedItem(this.TreeControl._tree) as ListPresenterTreeItem;
            if (item != null)
                SetPresenterConnected(item, this.ConnectedCheckCommand.Checked);
        }
		Eto.Forms.Button _xplorerButton;

        /// <summary>
        /// A single static reference shared by all instances.
        /// </summary>
        internal static XplorerControlWithToolbar Instance;
    }

}
