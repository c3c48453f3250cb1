/*
 * Lets the user pick a ProjParams either from a database-backed list or from user-entered values,
 * shown as two tabs of a TabControl. ParamsControl reads Value from whichever tab is selected,
 * while setting Value pushes it to both inner pickers and then switches tabs. ProjectionsDbPicker
 * fills a grid from the projections database through a QueryCursor, filtered by a type option and
 * a free-text filter. Any change to either filter rebuilds the query and replaces the grid's data
 * store. Selection changes in the grid raise that picker's OnNewValue.
 */
using System;
using System.Linq;
using System.Threading;
using Eto.Forms;
using Eto.Drawing;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.UI.Xplorer;
using static LanraVia.Db.EnumsConsts;
using System.Collections.Generic;

namespace BelviVo.UI.Calibration
{
    public class ParamsControl : IProjParamsPicker<ProjParams>
    {
        public Control PickerControl => _tab;
        public ProjParams Value { get => GetValue(); set => SetValue(value); }

        public event ProjParamsChangedDelegate<ProjParams> OnNewValue;

        /// <summary>
        /// Inner pickers: the database list (tab 0) and the user-value picker (tab 1).
        /// </summary>
        IProjParamsPicker<ProjParams> _proj, _user;
        TabControl _tab;

        public ParamsControl(ParameterMode mode)
        {
            _proj = new ProjectionsDbPicker(mode);
            _user = new UserProjParamPicker(mode);

            _tab = new TabControl() { BackgroundColor = SystemColors.Control };
            _tab.Pages.Add(new TabPage() { Text = AppResources.TextPredefined, Content = _proj.PickerControl });
            _tab.Pages.Add(new TabPage() { Text = AppResources.TextUservalues, Content = _user.PickerControl });
        }

        ProjParams GetValue()
        {
            // Tab 0 holds the database picker, so its selection wins while that tab is shown.
            if (_tab.SelectedIndex == 0)
                return _proj.Value;
            else
                return _user.Value;
        }

        void SetValue(ProjParams value)
        {
            _proj.Value = value;
            _user.Value = value;

            // A Number of 0 switches to the user-values tab; any other number, e.g. 5, shows the
            // predefined tab. The value must not be null, since Number is read.
            _tab.SelectedIndex = value.Number == 0 ? 1 : 0;
        }
    }

    public class ProjectionsDbPicker : IProjParamsPicker<ProjParams>
    {
        public Control PickerControl => _table;
        public ProjParams Value
        {
            get
            {
                // Yields null when no row is selected or the row is not a ListPresenterGridItem.
                ListPresenterGridItem item = _list.SelectedItem as ListPresenterGridItem;
                if (item == null) return null;

                return item.Mark as ProjParams;
            }

            set
            {
                // Finds the first row whose Mark equals the value, assuming every row is a
                // ListPresenterGridItem; with no match, the current selection stays as it is.
                var sel = _list.DataStore.FirstOrDefault(i => ((i as ListPresenterGridItem).Mark as ProjParams).Equals(value));
                if (sel != null)
                {
                    // The item's IndexOf serves as the grid row index for selecting and scrolling.
                    int index = (sel as ListPresenterGridItem).IndexOf;
                    _list.SelectRow(index);
                    _list.ScrollToRow(index);
                    _list.Focus();
                }
            }
        }
        public event ProjParamsChangedDelegate<ProjParams> OnNewValue;
        GridView _list;
        Label _counts;
        OptionPicker<string> pickerType;
        LabelTextbox textfilter;
        TableLayout _table;

        public ProjectionsDbPicker(ParameterMode mode)
        {
            _list = new GridView();
            _list.Columns.Add(PresenterExtensions.CreateTextColumn(Consts.Projections_Number, Consts.Projections_Number_Tag, alignment: TextAlignment.Right));
            _list.Columns.Add(PresenterExtensions.CommentColumn);
            _list.Columns.Add(PresenterExtensions.CreateTextColumn(Consts.Projections_Name, Consts.Projections_Name_Tag));
            _list.SelectionChanged += (s, a) =>
            {
                ListPresenterGridItem gridItem = _list.SelectedItem as ListPresenterGridItem;
                var params1 = gridItem?.Mark as ProjParams;
                // When the selection is cleared, params1 is null and subscribers receive null.
                if (OnNewValue == null) return;
                OnNewValue(params1);
            };

            _counts = new Label();

            textfilter = new LabelTextbox(Consts.Projections_filter, "");

            pickerType = new OptionPicker<string>("");
            if (mode == ParameterMode.Projections)
            {
                // Labels and stored values are paired by position, so both lists must keep the
                // same order and length.
                pickerType.ValueLabels = new List<string> { AppResources.FindAll, Consts.Global_geodesy, QvLoc.Resources.Resources7.r1827 };
                pickerType.Values = new List<string> { Consts.projection, Consts.geodesy, Consts.custom };
            }
            else if (mode == ParameterMode.Datums)
            {
                pickerType.ValueLabels = new List<string> { Consts.Projections_Ellipsoid };
                pickerType.Values = new List<string> { Consts.Ellipsoid };
            }

            pickerType.OnNewValue += s => FilterList(pickerType.SelectedItem, textfilter.Text);
            pickerType.SelectedItem = pickerType.Values.First();

            textfilter.OnNewValue += s => FilterList(pickerType.SelectedItem, textfilter.Text);

            _table = StandardLayouts.CreateTableFromRows(
                StandardLayouts.CreateHorizontalStack(pickerType, textfilter, null, _counts, 6),
                new TableRow(_list) { ScaleHeight = true },
                new Size(6, 6));
        }

        /// <summary>
        /// Builds a query from the type value plus an optional text match. For example, with filter
        /// "O'Ha", quotes are doubled to "O''Ha", and the query becomes type + " AND (code LIKE
        /// '%O''Ha%' OR name LIKE '%O''Ha%')". An empty filter leaves the type value alone.
        /// </summary>
        void FilterList(string type, string filter)
        {
            var db = (ViewModel)QvxApp.DatabaseFactory.ProjectionsDb;

            string query = type;
            if (!string.IsNullOrEmpty(filter))
            {
                string safeFilter = filter.Replace("'", "''");
                query += $" AND (code LIKE '%{safeFilter}%' OR name LIKE '%{safeFilter}%')";
            }

            // The cursor reports progress through the main window's status and cannot be
            // cancelled.
            var cur = new QueryCursor(QvxApp.MainWindow.ShowStatus, CancellationToken.None);
            cur.SetQuery<ProjParams>(db.GetConenction(), Consts.Projections, 0, query, null);
            _list.DataStore = cur;

            // The count from the new cursor drives the record-count label beside the filters.
            int count = cur.Count;
            _counts.Text = DbHelper.CountRecords(eDatatypes.ProjParam, count);           
        }
    }
}
