/*
 * A horizontal control shows a caption, a button carrying the current symbol's bitmap and the
 * symbol's full name, and opens a modal dialog for choosing a symbol from a symbol set. In the
 * dialog, choosing a set runs Refresh2, which builds grid items on a worker thread in UpdateItems.
 * SetItemlist then runs UpdateList on the UI thread to filter, sort and fill the grid and to
 * select the row matching Value. Confirming copies the selected item's icon path into Value and
 * raises OnNewValue. A lock and a version counter keep only the newest load's items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Localization;
using LanraVia.Files;
using BelviVo.UI.Icons;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;
using Imaging;

namespace BelviVo.UI
{
    public class SymbolPicker : StackLayout
    {

        Label label;
        Button _symbolButton;
        Label _symbolName;
        string _symbol;
        int _symbolHeight;
        /// <summary>
        /// Marker text for several differing values; the Value setter shows no image for it, and
        /// HasValue compares against it.
        /// </summary>
        string _multi = GetText(11416);
        public delegate void ValueChangedDelegate(Control sender);
        /// <summary>
        /// Raised only from ApplySelectedSymbol, not when Value is assigned in code or by
        /// SetValueFromList.
        /// </summary>
        public event ValueChangedDelegate OnNewValue;

        /// <summary>
        /// A labelWidth of zero or less leaves the label at its natural width; symbolHeight is the
        /// button height and the icon size used for grid rows.
        /// </summary>
        public SymbolPicker(int labelWidth = 0, int symbolHeight = 24)
        {
            _symbolHeight = symbolHeight;

            label = new Eto.Forms.Label { Text = GetText(30172) };

            if (labelWidth > 0)
            {
                label.Width = labelWidth;
            }

            _symbolButton = new SyncButton { Width = _symbolHeight, Height = _symbolHeight };

            this._symbolButton.Click += SymbolClicked;

            this._symbolName = new Eto.Forms.Label();

            this.Padding = 0;
            this.Spacing = 6;
            this.Orientation = Orientation.Horizontal;
            this.VerticalContentAlignment = VerticalAlignment.Center;

            this.Items.Add(label);
            this.Items.Add(_symbolButton);
            this.Items.Add(_symbolName);
        }

        static string GetText(int id)
        {
            return StringResources.aJl2(id);
        }

        public string Value
        {
            get { return _symbol; }

            set
            {
                this._symbol = value;

                // The multi marker, null and empty get no bitmap; any other value is rendered
                // through the style factory as a MarkStyle.
                _symbolButton.Image = value != _multi && !string.IsNullOrEmpty(value) ?
                    QvxApp.StyleFactory.GetBitmap(new MarkStyle { Symbol = value, Flagstyle = 1 }, 0f, "") : null;


                if (_symbolButton.Image != null)
                {
                    // Keeps the bitmap's aspect ratio at the fixed height: a 48x32 bitmap with
                    // height 24 gives ratio 1.5 and width 36. With no image the button keeps its
                    // previous size.
                    float ratio = (float)_symbolButton.Image.Width / _symbolButton.Image.Height;
                    this._symbolButton.Size = new Size((int)(_symbolHeight * ratio), _symbolHeight);
                }

                string text = "";

                // Placeholder shown until the background lookup below finishes.
                _symbolName.Text = GetText(32);

                Task.Run(() =>
                {
                    // Runs on a worker thread; values of 100 characters or more are not looked up
                    // and get a fixed text instead.
                    text = value == this._multi ? 
                    this._multi : value.Length < 100 ? 
                    QvxApp.StyleFactory.FindSymbolFullName(value) : GetText(220984);


                }).ContinueWith(t => Eto.Forms.Application.Instance.Invoke(() =>
                {
                    // A newer Value may have been set meanwhile, and this stale name must not
                    // overwrite it.
                    if (this._symbol == value)
                        _symbolName.Text = text;
                    return text;
                }));
            }
        }



        /// <summary>
        /// Called with a column when the grid asks for a re-sort, and with none from the filter and
        /// SetItemlist, where column 1 is used. Until UpdateItems has produced items it leaves the
        /// grid as it is.
        /// </summary>
        private void UpdateList(GridColumn c = null)
        {
            if (c == null)
            {
                c = _list.Columns[1];
            }

            if (_symbolGridItems == null) return;
            IEnumerable<Symbol> symbols = _symbolGridItems.Select(s2 => s2.Symbol);

            if (!string.IsNullOrEmpty(_filter.Text))
            {
                // Case-insensitive substring match on the symbol name against the trimmed filter.
                symbols = from s in symbols where LanraVia.Extensions.ContainsCaseInvariant(s.Name, _filter.Text.Trim()) select s;
            }

            if (c != null)
            {
                symbols = (c as PresenterExtensions.PresenterGridColumn).SortItems(symbols);
            }

            if (symbols != null)
            {
                _list.DataStore = new TreeGridItemCollection(symbols.Select((symbol) => new SymbolGridItem(symbol, _symbolHeight)));
            }
            // Every rebuild selects the current Value's row again and refreshes the buttons.
            InsertAndSelectSymbol();
        }

        /// <summary>
        /// A grid row for one Symbol; its constructor renders the bitmap at once, which is why
        /// UpdateItems builds rows off the UI thread.
        /// </summary>
        internal class SymbolGridItem : ListPresenterItem
        {
            public Symbol Symbol
            {
                get
                {
                    return _symbol;
                }

                private set
                {
                    this._symbol = value;
                }
            }

            private Symbol _symbol;
            private Image _icon;

            public SymbolGridItem(Symbol symbol, int size) : base(null)
            {
                this.Symbol = symbol;

                // Iconpath is what ApplySelectedSymbol later writes into Value.
                this.Iconpath = Rootfolder.ToQvmPath(symbol.Resource);

                Waypoint waypoint = new Waypoint
                {
                    Name = Name,
                    Symbol = Iconpath,
                    Size1 = 100
                };

                _icon = QvxApp.StyleFactory.GetBitmap(waypoint, size, "");
            }

            public string Name
            {
                get { return Symbol.Name; }
            }

            private string _iconpath;
            public string Iconpath
            {
                get => _iconpath;

                private set
                {
                    _iconpath = value;
                }
            }

            protected override Image Icon {
                get {
                    return _icon;
                }
            }
        }
        private ListPresenter _list;
        LabelTextbox _filter;
        /// <summary>
        /// Written by UpdateItems under _itemsLock and read by UpdateList.
        /// </summary>
        private IEnumerable<SymbolGridItem> _symbolGridItems;
        private SymbolSet _loadingSet;
        /// <summary>
        /// Refresh2 sets _loadingSet and increments this, and UpdateItems keeps its result only if
        /// the version is unchanged. If sets A and then B are chosen quickly, the versions are 1
        /// and 2, and A's late result is dropped.
        /// </summary>
        private int _loadVersion;
        private readonly object _itemsLock = new object();
        ReportProgressControl progress2;
        OptionPicker<SymbolSet> picker;
        SyncButton symbolsetoptions;
        DialogEx dialog;


        /// <summary>
        /// Builds a new dialog on every click, replacing _list, picker, progress2 and the other
        /// dialog fields.
        /// </summary>
        private async void SymbolClicked(object a, EventArgs b)
        {
            this._list = new ListPresenter(SelectionCreator.BaseSelectionCreator, null, null, false, false, false, c => UpdateList(c), null);

            _list.Columns.Add(PresenterExtensions.IconColumn);

            _list.Columns.Add(PresenterExtensions.CreateTextColumn(GetText(16426), GetText(16426), GetText(16426), TextAlignment.Left, false, 0, false));

            // This third column is shown only for a FolderSymbolSet, as set in Refresh2.
            _list.Columns.Add(PresenterExtensions.CreateTextColumn(GetText(221004), AppResources.MenuFile, GetText(221024), TextAlignment.Left, false, 0, false));


            _list.SelectedItemChanged += (s1, e1) => { UpdateButtons(); };

            _filter = new LabelTextbox(GetText(23774), "", 90, 0, false, true, "");


            _filter.OnNewValue += (s2) => { UpdateList(); };

            picker = new OptionPicker<SymbolSet>(GetText(221044), 90, 0, 0);

            picker.ValueLabels = QvxApp.StyleFactory.SymbolSets.Select(s => s.Name).ToList();

            picker.Values = QvxApp.StyleFactory.SymbolSets;

            picker.OnNewValue += (s2) => { Refresh2(); };

            symbolsetoptions = new SyncButton { Image = IconFactory.GetToolbarBitmap(GetText(928), 0, 2), Size = EtoHelper.ButtomImageSize };


            // The options menu either imports icon files into the symbols folder or reloads the
            // selected set.
            symbolsetoptions.Click += (s3, e3) => {

                var menu = new List<MenuItem>();

                var open = new PopupMenuCommandEx((s5, e5) => { Import(); }) { Text = GetText(217042) };


                menu.Add(open);

                menu.Add(new SeparatorMenuItem());

                var reload = new PopupMenuCommandEx((s6, e6) => { RefreshList2(); }) { Text = AppResources.TextRefresh };

                menu.Add(reload);


                var contextMenu = new ContextMenuEx();

                contextMenu.Items.AddRange(menu);

                contextMenu.ShowMenuWithoutAnchor();
            };

            this.progress2 = new ReportProgressControl(false, false, false);

            var layout2 = StandardLayouts.CreateHorizontalStack(_filter, null, progress2);

            var layout = StandardLayouts.CreateHorizontalStack(new StackLayoutItem(picker, true), symbolsetoptions);


            var content = new StackLayout { Orientation = Orientation.Vertical, HorizontalContentAlignment = HorizontalAlignment.Stretch, Padding = 6, Spacing = 6 };

            content.Items.Add(layout);

            content.Items.Add(layout2);

            content.Items.Add(new StackLayoutItem(_list, true));

            var dialog = this.dialog = new DialogEx(GetText(30172), AppResources.ChooseNewSymbol, content, GetText(221066), new Action(ApplySelectedSymbol), true, true, false);

            dialog.Size = new Size(300, 500);

            dialog.HideKeepOpen();

            // Half a second after start, this selects the set containing Value, or else the set
            // used last, which is static and so carries over between dialogs.
            var timer = new UITimer { Interval = 0.5 };

            timer.Elapsed += (s4, e4) =>
            {
                timer.Stop();

                QvxApp.StyleFactory.TryFindSymbolSet(this.Value, out SymbolSet symbolset, out Symbol symbol);

                picker.SelectedItem = symbolset ?? _currentSymbolSet;

                UpdateButtons();
            };

            timer.Start();

            await dialog.ShowModalAsync();
        }

        /// <summary>
        /// Does nothing when no row is selected.
        /// </summary>
        void ApplySelectedSymbol()
        {
            var symbol = _list.SelectedItem as SymbolGridItem;

            if (symbol == null) return;

            this.Value = symbol.Iconpath;

            if (this.OnNewValue != null)
                this.OnNewValue(this);
        }

        /// <summary>
        /// The getter reports only the label's state; the setter keeps all three parts in step.
        /// </summary>
        public override bool Enabled
        {

            get
            {
                return label.Enabled;
            }

            set
            {

                label.Enabled = value;

                _symbolButton.Enabled = value;

                _symbolName.Enabled = value;
            }
        }



        /// <summary>
        /// Also true for an empty or null Value.
        /// </summary>
        public bool HasValue => Value != _multi;


        private void Refresh2()
        {
            _currentSymbolSet = picker.SelectedItem;

            // Expects a set to be selected.
            symbolsetoptions.Enabled = _currentSymbolSet.HasOptions;

            _list.Columns[2].Visible = _currentSymbolSet is FolderSymbolSet;

            _list.ReloadAll();

            // SetItemlist reports Finished after the grid is rebuilt.
            progress2.ReportProgress("", LanraVia.eReportStatus.RefreshingData, 0);


            // Building the items loads every icon bitmap, so it runs off the UI thread.
            // SetItemlist then rebuilds the grid on the UI thread. _loadingSet must be
            // assigned before this, because UpdateItems reads it.
            lock (_itemsLock)
            {
                _loadingSet = _currentSymbolSet;
                _loadVersion++;
            }
            // ContinueWith without options runs SetItemlist however UpdateItems ends, including
            // for a superseded load. In that case UpdateList shows whatever _symbolGridItems
            // currently holds.
            Task.Run(UpdateItems).
              ContinueWith(SetItemlist);
        }

        /// <summary>
        /// Selects, focuses and scrolls to the first row that the set matches with Value; when no
        /// row matches, the selection is left as it is.
        /// </summary>
        private void InsertAndSelectSymbol()
        {
            var symbolset = picker.SelectedItem;

            for (var index = 0; index < _list.DataStore.Count; index++)
            {
                var item = _list.DataStore[index] as SymbolGridItem;

                if (symbolset.MatchWithSymbol(item.Symbol, Value))
                {
                    _list.Focus();
                    _list.SelectRow(index);
                    _list.ScrollToRow(index);
                    break;
                }
            }

            UpdateButtons();
        }

        private void UpdateButtons()
        {
            var symbolset = picker.SelectedItem;

            symbolsetoptions.Enabled = symbolset != null && symbolset.HasOptions;

            // The dialog's OK button needs both a set and a selected row.
            dialog.DefaultButton.Enabled = symbolset != null && _list.SelectedItem != null;
        }

        private void RefreshList2()
        {
            picker.SelectedItem.Refresh();

            Refresh2();
        }

        /// <summary>
        /// Collapses many values into one: ["a","a"] gives "a", ["a","b"] gives the multi marker,
        /// and an empty list gives "". Each assignment to Value starts its own image and name
        /// update.
        /// </summary>
        public void SetValueFromList(List<string> list)
        {
            this.Value = "";


            for (var i = 0; i < list.Count; i++)
            {
                // Null entries fail this pattern test and are skipped.
                if (list[i] is string value)
                {
                    if (i == 0) this.Value = value;

                    else if (this.Value != value)
                    {
                        this.Value = _multi;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Static, so it is shared by every SymbolPicker instance.
        /// </summary>
        static SymbolSet _currentSymbolSet;


        private void SetItemlist(Task a)
        {
            // The continuation runs on a pool thread, so grid and progress updates are marshalled
            // onto the UI thread.
            Eto.Forms.Application.Instance.Invoke(() =>
            {
                UpdateList();

                progress2.ReportProgress("", LanraVia.eReportStatus.Finished, 0);
            });
        }

        private void UpdateItems()
        {
            SymbolSet set;
            int version;
            lock (_itemsLock)
            {
                set = _loadingSet;
                version = _loadVersion;
            }
            // Built outside the lock so the slow bitmap work does not block Refresh2 from starting
            // a newer load.
            var items = set.Symbols.Select((symbol) => new SymbolGridItem(symbol, _symbolHeight)).ToList();
            lock (_itemsLock)
            {
                if (version == _loadVersion) _symbolGridItems = items;
            }
        }

        /// <summary>
        /// Copies each picked file into the symbols folder under its own file name, then reloads
        /// the selected set. If the dialog returns null, nothing changes.
        /// </summary>
        private void Import()
        {
            var filenames = OpenFileDialogEx.PickFiles(FileDialogPurpose.ImportIcons, GetText(30188), null, this);

            if (filenames != null)
            {
                foreach (var filename in filenames)
                {
                    var name = Path.GetFileName(filename);

                    QvxApp.FileOperations.CopyFile(filename, Path.Combine(QvxApp.SymbolsDir, name), false, false);
                }

                picker.SelectedItem.Refresh();

                Refresh2();
            }
        }
    }
}
