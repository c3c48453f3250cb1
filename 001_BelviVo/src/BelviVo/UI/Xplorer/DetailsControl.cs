/*
 * Shows and edits the details of a selection of marks in one panel laid out as three rows: an
 * optional title, a toolbar row, and a lazily loaded tab control. ShowDetails first goes through
 * CheckDirtySave, then checks existing address book marks for duplicates, stores the selection,
 * builds the tabs and picks a tab, either the one last used for that data type or the one asked
 * for. The save button's Enabled state serves as the dirty flag: MarkDirty sets it,
 * CheckDirtySavedCancel reads it to decide whether to prompt, and SaveChanges2 writes the name and
 * rating to every mark before letting each tab page store its own fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Eto.Forms;
using Eto.Drawing;
using LanraVia;
using LanraVia.Db;
using BelviVo.UI.Controls;
using BelviVo.UI.Icons;
using BelviVo.Settings;
using LanraVia.Localization;
using BelviVo.UI.Maps;
using Imaging;
using Mark = LanraVia.Db.IMark;

namespace BelviVo.UI.Xplorer
{
    public partial class DetailsControl : Eto.Forms.Panel
    {
        /// <summary>
        /// When this is non-null, UpdateToolbarState returns early, so the show-in-explorer and
        /// change-table commands stay disabled for a nested details panel.
        /// </summary>
        public DetailsControl ParentDetailsControl
        {
            get { return parentDetails; }
            set { parentDetails = value; }
        }
        private XplorerControlWithToolbar _xplorer;
        internal LanraVia.Db.Selection _selection;
        protected LabelTextbox _txtName;
        protected RatingControl _ratingControl;
        private StatusButtonEx _nextCommand;
        private StatusButtonEx _previousCommand;
        internal LazyTabControl _lazyTabControl;
        private TableLayout _table;
        private Action<LanraVia.Db.Selection> _actionAfterSave;
        /// <summary>
        /// Static, so it is shared by every instance; maps a selection's data type to the tab index
        /// last chosen, written by OnTabSelectionChanged and read by ShowDetails when no tab type
        /// is requested.
        /// </summary>
        private static Dictionary<LanraVia.Db.EnumsConsts.eDatatypes, int> _lastTabIndex;
        private DetailsControl parentDetails;
        protected Button _optionsButton;
        private bool _maximize;
        protected StatusButtonEx _saveButton;
        private Command _showInXplorerCommand;
        private Command _changeTableCommand;
        private Command _newCommand;
        private Command _closeCommand;
        /// <summary>
        /// The selection last pushed to the map by ShowPreviewOnMap; ClearPreviewFromMap resets it
        /// to null, so a second clear does nothing.
        /// </summary>
        private LanraVia.Db.Selection _preview;
        private UITimer _timer;
        /// <summary>
        /// One-shot flag: when it is set, CheckDirtySavedCancel clears it and lets the caller
        /// proceed without a prompt.
        /// </summary>
        private bool _save;
        internal static DetailsControl Instance;

        /// <summary>
        /// Any argument may be null; a null or empty title leaves row 0 of the table empty.
        /// </summary>
        public DetailsControl(
            XplorerControlWithToolbar xploreresWithToolbar,
            Action<Selection> actionAfterSave, string title)
        {
            _xplorer = (xploreresWithToolbar);
            _actionAfterSave = (actionAfterSave);
            _lazyTabControl = new LazyTabControl();
            _lazyTabControl.BackgroundColor = SystemColors.Control;
            GotFocus += OnTabSelectionRequested;
            MouseDown += OnLoadTabsRequested;
            LoadComplete += HandleLoadComplete;

            // One column and three rows: the title goes in row 0, the toolbar in row 1 (added by
            // InitializeControls) and the tabs in row 2.
            _table = new TableLayout(1, 3);


            _table.Add(
                new Panel()
                {
                    Padding = 3,
                    Content = _lazyTabControl
                }, 0, 2, true, true);

            if (!string.IsNullOrEmpty(title))
            {
                var title2 = new Label { Text = title };
                var pTitle = new Panel() { BackgroundColor = Colors.White, Padding = new Padding(12, 12, 6, 12), Content = title2 };
                _table.Add(pTitle, 0, 0, true, false);
            }

            // Must run after _table exists, because InitializeControls adds the toolbar row to it.
            InitializeControls();

            Content = _table;
        }

        /// <summary>A panel that holds selection without explorer, save action or title.</summary>
        public DetailsControl(Selection selection) : this(null, null, null)
        {
            _selection = selection;
        }

        /// <summary>
        /// Puts the cursor in the name box once the panel has loaded.
        /// </summary>
        private void HandleLoadComplete(object sender, EventArgs e)
        {
            if (_txtName != null)
                FocusControl(_txtName);
        }

        /// <summary>
        /// Forces the lazy page to load its content before handing it out, so callers always get a
        /// filled page.
        /// </summary>
        public Control GetTabPage(int index)
        {
            var page = _lazyTabControl.Pages[index] as LazyTabPage;
            LoadTabPage(page);
            return page;
        }

        /// <summary>
        /// With no preferred tab, ShowDetails falls back to the tab index stored for the
        /// selection's data type.
        /// </summary>
        public void ResetSelection()
        {
            var selection = _selection;

            _selection = null;

            ShowDetails(selection, null);
        }

        /// <summary>
        /// Back to the empty control of the start (a planner closes its mark): unsaved edits are
        /// asked for first, and a cancel keeps what is shown.
        /// </summary>
        public async Task InitializeAsync()
        {
            if (!await CheckDirtySavedCancel())
                return;
            _selection = null;
            _lazyTabControl.Pages.Clear();
        }

        /// <summary>
        /// All of the work runs inside the callback given to CheckDirtySave, so unsaved edits of
        /// the previous selection are dealt with first.
        /// </summary>
        public virtual async Task ShowDetails(Selection selection,
            Type selectedtab = null)
        {
            await CheckDirtySave(
                async () =>
                {                   
                    // Only address book marks that are not new are checked; when a duplicate is
                    // found, it is selected in navigation.
                    foreach(LanraVia.Db.IMarkEx m in selection)
                    {
                        // special deduplicate imports before showing details 
                        if (m.MarkTable == "Addressbook" && !selection.NewMarks.Contains(m.MarkFirstItem))
                        {
                            Mark dup = BelviVo.UI.Tools.DedupTools.DedupAddressbookMark(m.MarkFirstItem);
                            if (dup != null) LanraVia.Db.Execute.NavigationSelect(dup, false);
                        }
                    }

                    _selection = selection;
                    
                    InitTabs(_lazyTabControl);

                    _lazyTabControl.SelectedIndexChanged += OnTabSelectionChanged;

                    // Example: if tab 2 was last chosen for this data type and no tab type is
                    // asked for, tab 2 is selected. In that branch, the pages get no
                    // SelectionUpdate.
                    if (selectedtab==null && _lastTabIndex.ContainsKey(_selection.mSelectionDataType))
                        _lazyTabControl.SelectedIndex = _lastTabIndex[_selection.mSelectionDataType];
                    
                    else
                    {
                        var index = 0;

                        // Every lazy page gets SelectionUpdate; if several pages match
                        // selectedtab, the last match wins, and if none match, the index is left
                        // as it was.
                        foreach (var t in _lazyTabControl.Pages)
                        {
                            if (t is LazyTabPage tab)
                            {
                                tab.SelectionUpdate();
                                if (tab.DataControlType != null && tab.DataControlType == selectedtab)
                                    _lazyTabControl.SelectedIndex = index;
                            }

                            // Counts all pages, including those that are not lazy, so the count
                            // lines up with SelectedIndex.
                            index++;
                        }
                    }

                    // The save button is only enabled here when the panel has a save action.
                    if (_actionAfterSave != null) 
                        _saveButton.Enabled = true;
                });
        }

        private void OnTabSelectionChanged(object sender, EventArgs e)
        {
            // A value of -1 means no page is selected, so nothing is stored for the data type.
            if (_lazyTabControl.SelectedIndex <= -1)
                return;

            _lastTabIndex[_selection.mSelectionDataType] = _lazyTabControl.SelectedIndex;

            if (_lazyTabControl.SelectedPage is LazyTabPage tab)
                InvokeTabSelected(tab);
        }

        private void InitializeControls()
        {
            _optionsButton = ToolbarExExtensions.CreateToolbarButton("", GetRegistryObject(38268), GetRegistryObject(24922), null);
            _optionsButton.Click += OnContextMenuOpening;

            _txtName = new LabelTextbox("", "", 0, 0, false, true, "");
            _txtName.AllowDrop = false;
            _txtName.OnNewValue += HandleNameEdited;
            _txtName.OnEnterPressed += OnNameEnterPressed;
            // Pressing Escape in the name box gives focus back to the active list.
            SubscribeLabelEscPressed(_txtName, new LabelTextbox.EnterPressedDelegate(DelegateCache.Instance.FocusActiveList));

            _ratingControl = new RatingControl();
            _ratingControl.OnNewValue += OnRatingChanged;

            // The next and previous buttons move the row selection in the active list through the
            // shared delegates.
            _nextCommand = new StatusButtonEx(DelegateCache.Instance.SelectNextListRow)
            {
                Text = (string)GetRegistryObject(38308),
                ToolTip = StringResources.GetString(38314),
                Enabled = true,
                ToolbarGroup = ""
            };
            _previousCommand = new StatusButtonEx(DelegateCache.Instance.SelectPreviousListRow)
            {
                Text = (string)GetRegistryObject(38362),
                ToolTip = (string)GetRegistryObject(38368),
                Enabled = true,
                ToolbarGroup = ""
            };

            // Has to come before the layout is built, because the layout uses _saveButton.Button.
            CreateCommands();

            var layout = StandardLayouts.CreateHorizontalStack(new object[] { _optionsButton, _saveButton.Button,
                new StackLayoutItem(_txtName, true), _ratingControl,
                StandardLayouts.CreateHorizontalStack(new object[] { _previousCommand.Button, _nextCommand.Button, 0, new Padding(0) }),
                new Padding(3), .85f });

            _table.Add(layout, 0, 1, true, false);
        }

        private void CreateCommands()
        {
            _saveButton = new StatusButtonEx(OnSaveRequestedAsync);
            _saveButton.Button.Text = AppResources.AppBarSaveText;
            // Starts disabled; enabling it later marks the panel as holding unsaved edits.
            _saveButton.Enabled = false;
            SetCommandImage(_saveButton, IconFactory.GetToolbarBitmap(StringResources.GetString(31124), 0, 2));
            _saveButton.ToolbarGroup = "";
            SetStatusButtonAllowedInitially(_saveButton, LicenseFeature.WriteableDbs);

            _showInXplorerCommand = new Command(OnShowInXplorer);
            _showInXplorerCommand.Image = IconFactory.GetToolbarBitmap(StringResources.GetString(31094), 0, 2);

            _changeTableCommand = new Command(OnChangeTableAsync);
            _changeTableCommand.MenuText = "";
            _changeTableCommand.Image = IconFactory.GetToolbarBitmap(StringResources.GetString(38424), 0, 2);

            _closeCommand = new Command(OnCloseTourPlanAsync);
            SetCommandMenuText(_closeCommand, GetCloseButtonText());
        }

        private void UpdateToolbarState()
        {
            // Both commands are disabled first, so every early return below leaves them off.
            _showInXplorerCommand.Enabled = false;
            _changeTableCommand.Enabled = false;

            // For a tour planning selection, the next button is hidden, the previous button is
            // disabled and the rating is hidden.
            _nextCommand.Button.Visible = !IsSelectionTourPlanning(_selection);
            _previousCommand.Button.Enabled = !IsSelectionTourPlanning(_selection);
            _ratingControl.Visible = !IsSelectionTourPlanning(_selection);

            if (_selection.IsActiveNavi || ParentDetailsControl != null)
                return;

            // The remaining commands only apply to a standalone panel, meaning one with no
            // explorer, with a non-empty selection that is not the active navigation.
            if (_xplorer != null || IsSelectionEmpty(_selection))
                return;

            // The menu text joins the show-in-database text with the name of the first mark's
            // database.
            _showInXplorerCommand.Enabled = !IsSelectionBasicDatabaseMarkNew(_selection);
            SetCommandMenuText(_showInXplorerCommand,
                ConcatFourStrings(GetShowInDbText(), GetRegistryObject(9778),
                    GetDatabaseNameForMark(_selection.MarkExFirstItem, true), GetRegistryObject(9786)));

            _changeTableCommand.MenuText = string.Format(
                AppResources.TableChangeCommand, GetDatabaseNameForMark(_selection.MarkExFirstItem, true));

            // Changing the table is offered only for a new mark of the basic database whose
            // selection is writable.
            _changeTableCommand.Enabled =
                IsSelectionBasicDatabaseMarkNew(_selection) && 
                _selection.IsWritable;
        }

        /// <summary>
        /// Returns true when the caller may go on. It does so without asking when the one-shot flag
        /// is set or the save button is disabled. Yes saves, No reloads the current selection and
        /// drops the edits, and any other answer returns false.
        /// </summary>
        public virtual async Task<bool> CheckDirtySavedCancel()
        {
            if (_save)
            {
                _save = false;
                return true;
            }

            if (!_saveButton.Enabled)
                return true;

            var answer = MessageBox.Show(
                AppResources.CancelOrSaveMessageText,
                AppResources.CancelOrSaveMessageHeading,
                MessageBoxButtons.YesNoCancel,
                MessageBoxType.Question);

            if (answer == DialogResult.Yes)
            {
                OnSaveRequestedAsync(null, null);

                return true;
            }

            if (answer == DialogResult.No)
            {
                ShowDetails(_selection);

                return true;
            }

            // cancelled.
            return false;
        }

        /// <summary>
        /// The selection is recorded as the preview even when no map is active, so a later
        /// ClearPreviewFromMap still resets it.
        /// </summary>
        internal void ShowPreviewOnMap()
        {
            _preview = _selection;

            var map = ((AllControls<MapControlWithToolbar>)GetMapsManager()).ActiveInstance;
            if (map != null)
                map.ShowSelectionInMap(_preview, MapSettings.ShowInMapParameters.JustAddToMapCurrent);
        }

        /// <summary>
        /// Removes the preview from whichever map is active at the time of the call, then forgets
        /// it.
        /// </summary>
        protected void ClearPreviewFromMap()
        {
            if (_preview == null) return;

            var map = ((AllControls<MapControlWithToolbar>)GetMapsManager()).ActiveInstance;

            if (map != null)
                RemoveMapSelection(map._mapControlQvm3, _preview);

            _preview = null;
        }

        /// <summary>
        /// Renames the label and every mark in the selection, refreshes, and then clears the dirty
        /// state, so the rename does not ask to be saved.
        /// </summary>
        internal void ApplyRename(string aText)
        {
            SetLabelText(_txtName, aText);

            foreach (var tt in _selection)
                SetMarkName(tt.Mark, aText);

            UpdateFromSelection(true, true);

            MarkDirty(false);
        }

        private void MarkDirty(bool dirty)
        {
            // The change is posted to the UI thread, so Enabled is updated after this method
            // returns, not during it.
            Application.Instance.AsyncInvoke(() => _saveButton.Enabled = dirty);
        }

        /// <summary>
        /// Stores the dirty fields back.
        /// </summary>
        internal void SaveChanges2(out WhatsChanging changed)
        {
            try
            {
                var renameX = new RenameX(_txtName.Text, _selection);

                for (var i = 0; i < _selection.Count; i++)
                {
                    if (HasLabelValue(_txtName))
                        SetMarkName(_selection[i].Mark, DoMarkRename(renameX, GetLabelText(_txtName), _selection[i]));

                    if (HasRatingValue(_ratingControl))
                        SetMarkRating(_selection[i].Mark, _ratingControl.SelectedItem);
                }

                changed = WhatsChanging.AllIncludingFieldsRating;

                foreach (TabPage t in _lazyTabControl.Pages)
                    (t as IDetails).SaveChanges(ref changed);
            }
            catch (Exception)
            {
                changed = WhatsChanging.Nothing;
            }
        }

        private void NoOp()
        {
        }
    }
}
