/*
 * Builds and drives a panel for editing one map's calibration: a mode picker with datum and
 * projection-parameter dialogs, a grid of calibration points with cursor-based tools, and a
 * reimport tool. CreateCalibrationPanel must run before LoadMap or any handler, because they all
 * use the controls it creates. LoadMap binds a map, hides the panel when that map needs no
 * calibration, and fills the grid. Each edit changes the shared CalibrationInfo in _cali and ends
 * in ReloadCaliStatus. That call copies the grid back into _cali through the CalibrationInfo
 * getter and raises OnCalibrationChanged. The cursor tools need the map layer that shows the map,
 * which is looked up lazily and cached until that layer is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Maps.Projection;
using SylaNor.Maps.Source;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;
using Eto.Forms;
using Eto.Drawing;
using Imaging;
using StandardLayouts = BelviVo.UI.StandardLayouts;
namespace BelviVo.UI.Calibration
{
    public class CalibrationControl
    {
        GridView _grid;
        private Label _statusPoints;
        private Label _statusCali;
        private LabelCheckbox _chkCalpoints;
        private LabelCheckbox _chkPointsAreWgs;
        private Button _addButton;
        private Button _deleteButton;
        private Button _setButton;
        private Button _showButton;
        private Button _readWorldfileButton;
        private StackLayout _stack;
        private OptionPicker<CalMode> _calmodePicker;
        private Button _paramsButton;
        private Button _datumButton;

        private ButtonWithProgress _reimportButton;

        /// <summary>
        /// The calibration being edited. It is null when the loaded map needs none, and the panel
        /// is then hidden.
        /// </summary>
        private CalibrationInfo _cali;
        private MapEx _mapex;

        /// <summary>
        /// Raised from ReloadCaliStatus with the synced calibration, except while the
        /// CalibrationInfo setter is running.
        /// </summary>
        public event CalibrationChangedDelegate OnCalibrationChanged;

        public CalibrationControl()
        {

        }

        /// <summary>
        /// Creates every control that the other members use. The returned stack is also the control
        /// LoadMap hides or shows.
        /// </summary>
        public Control CreateCalibrationPanel(bool withDetails)
        {
            _statusCali = new Label { Width = 350 };
            // Labels and values are matched by index, so only the LatLon and Tie2D modes can be
            // picked.
            _calmodePicker = new OptionPicker<CalMode>(AppResources.CalMode, 50, 150)
            {
                ValueLabels = new List<string> { AppResources.CalModeLatlon, AppResources.CalModeTie2D },
                Values = new List<CalMode> { CalMode.LatLon, CalMode.Tie2D }
            };
            _calmodePicker.OnNewValue += _calmodePicker_OnNewValue;
            _datumButton = new SyncButton() { Text = AppResources.CalButtonDatum };
            _datumButton.Click += CalMode_DatumClicked;
            _paramsButton = new SyncButton { Text = AppResources.CalButtonEditProjParams };
            // Starts disabled. The mode handler enables it for any mode other than LatLon.
            _paramsButton.Enabled = false;
            _paramsButton.Click += CalMode_InvertAsync;

            _reimportButton = new ButtonWithProgress(AppResources.CaliReimport, 0, true, false);
            _reimportButton.Click += Reimport_ReloadButtonClicked;

            var stack3 = new ExpanderEx(AppResources.CaliReimportShort, expanded: true, open: true) { Header = AppResources.TextTools, Content = StandardLayouts.CreateVerticalStack(_reimportButton, new Padding(0)) };
            var stack2 = new ExpanderEx(AppResources.CaliReimportShort, expanded: true, open: true) { Header = AppResources.TextTools, Content = StandardLayouts.CreateVerticalStack(_calmodePicker, StandardLayouts.CreateHorizontalStack(_datumButton, _paramsButton), new Padding(0)) };
            var points = CreatePointsPanel();

            var helpbutton = new WikiHelpButton("gis-qv-ins.md#Calibration-Map-Elements");

            _stack = StandardLayouts.CreateVerticalStack(HorizontalAlignment.Right, new Padding(0), _statusCali, helpbutton, stack2, points, stack3);
            return _stack;
        }

        /// <summary>
        /// Keeps the two parameter buttons exclusive: LatLon enables only the datum dialog, and
        /// every other mode enables only the full parameter dialog. The mode is written straight
        /// into _cali, so a calibration must be loaded.
        /// </summary>
        private void _calmodePicker_OnNewValue(CalMode t)
        {
            _paramsButton.Enabled = t != CalMode.LatLon;
            _datumButton.Enabled = t == CalMode.LatLon;
            _cali.CalMode = t;
            ReloadCaliStatus();
        }

        private async void CalMode_DatumClicked(object sender, EventArgs e)
        {
            // The datum-only picker is seeded with the current parameters. The callback given to
            // DialogEx writes the chosen value back and refreshes the status.
            var picker = new ParamsControl(ParameterMode.Datums)
            {
                Value = _cali.ToProjParams()
            };
            DialogEx _dialog = new DialogEx(
                AppResources.CalChooseHint1,
                AppResources.CaliChooseHint1,
                picker.PickerControl,
                "gis-qv-ins.md#Calibration-Map-Elements",
                () =>
                {
                    _cali.SetProjParams(picker.Value);
                    ReloadCaliStatus();
                },
                true,
                true,
                false
            );
            _dialog.Size = new Size(600, 500);
            _dialog.HideKeepOpen();
            await _dialog.ShowModalAsync();
        }

        private async void CalMode_InvertAsync(object sender, EventArgs e)
        {
            // Same flow as the datum dialog, but every parameter kind can be edited.
            var picker = new ParamsControl(ParameterMode.All)
            {
                Value = _cali.ToProjParams()
            };
            DialogEx _dialog = new DialogEx(
                AppResources.CalChooseHint1,
                AppResources.CaliChooseHint1,
                picker.PickerControl,
                "gis-qv-ins.md#Calibration-Map-Elements",
                () =>
                {
                    _cali.SetProjParams(picker.Value);
                    ReloadCaliStatus();
                },
                true,
                true,
                false
            );
            _dialog.Size = new Size(600, 500);
            _dialog.HideKeepOpen();
            await _dialog.ShowModalAsync();
        }

        private async void Reimport_ReloadButtonClicked(object from, EventArgs e)
        {
            string message;
            // When no file can be resolved, the out message explains why and is shown on the
            // button instead of reading.
            string file = MapSourceExtensions.ResolveMapFile(_mapex.Mark as MapItem, out message);
            if (string.IsNullOrEmpty(file))
            {
                _reimportButton.ReportProgress.Invoke(message, eReportStatus.Idle, 0);
                return;
            }
            try
            {
                MapItem newmap = null;
                // Reading runs on a worker thread and reports through the button's progress
                // callback. The result is captured by the lambda.
                await Task.Run(() => newmap = (MapItem)MapSourceFactory.ReadMapItem(file, _reimportButton.ReportProgress));
                // Assigning through the private setter refreshes the mode picker, the WGS checkbox
                // and the status label without raising OnCalibrationChanged. The map's area is
                // then taken from the reread item.
                CalibrationInfo = newmap.Calibration;
                (_mapex.Mark as MapItem).SetArea(newmap.Area(0));
                // The grid must be rebuilt from the new points before the status reload, because
                // that reload reads the grid back into _cali.
                ReloadGrid();
                UpdatePointsStatus();
                ReloadCaliStatus();
                _reimportButton.ReportProgress.Invoke(AppResources.TextDone, eReportStatus.Success, 0);
            }
            catch (Exception ex)
            {
                // A failure anywhere in reading or applying the map is shown on the progress
                // button.
                _reimportButton.ReportProgress.Invoke(ex.Message, eReportStatus.Error, 0);
            }
        }

        internal void LoadMap(MapEx mapex)
        {
            // Point editing is switched off when a different map is loaded, so the mode does not
            // carry over between maps.
            if (!_mapex.IsSame(mapex))
                _chkCalpoints.Value = false;
            _mapex = mapex;
            // Clearing the cache makes the MapLayer property search again for the layer that shows
            // the new map.
            _maplayer = null;
            _mapControl = null;
            _reimportButton.ReportProgress.Invoke("", eReportStatus.Idle, 0);
            // The panel is hidden when there is no map, or when the map's flags say calibration is
            // not needed or cannot be used.
            if (_mapex == null
                || (mapex.Mark as MapItem).Calibration.DontNeedThis
                || (mapex.Mark as MapItem).Qv7CantUse)
            {
                _cali = null;
                _stack.Visible = false;
            }
            else
            {
                CalibrationInfo = (_mapex.Mark as MapItem).Calibration;
                // The checkbox follows ShowCalpoints on the layer's own map object when a layer is
                // found, and otherwise on the passed map.
                _chkCalpoints.Value = MapLayer != null ? (MapLayer.MarkEx as MapEx).ShowCalpoints : _mapex.ShowCalpoints;
                _stack.Visible = true;
            }

            // ReloadGrid also handles a null _cali, so this order works for both branches.
            ReloadGrid();
            UpdateButtons();
        }

        IMapLayer _maplayer;
        /// <summary>
        /// Finds the layer holding the map on first use and gets _mapControl through the out
        /// parameter. It hooks Disposed so that stale references are dropped. If no layer is found,
        /// the search repeats on every access.
        /// </summary>
        private IMapLayer MapLayer
        {
            get
            {
                if (_maplayer == null)
                {
                    _maplayer = QvxApp.MapsManager.FindMapContainingMark(_mapex, out _mapControl);
                    if (_maplayer != null)
                        _maplayer.Disposed += MapLayer_Disposed;
                }
                return _maplayer;
            }
        }

        private void MapLayer_Disposed(object sender, EventArgs e)
        {
            _maplayer = null;
            _mapControl = null;
        }

        IMapControlQvm3 _mapControl;

        /// <summary>
        /// Reading this property changes _cali. It replaces the point list with the grid rows in
        /// display order, sets the lat/lon flag from the checkbox, and clears the bounding polygon.
        /// </summary>
        public CalibrationInfo CalibrationInfo
        {
            get
            {
                // The CalPoint objects are the ones the grid rows wrap, so coordinates already
                // parsed through CooString are carried over.
                _cali.CalibrationPoints = _grid.DataStore.Select(p=> (p as CalPointGridItem).CalPoint).ToList();
                _cali.CalPointsAreLatLon = _chkPointsAreWgs.Value.Value;
                _cali.BoundingPolygon = null;
                return _cali;
            }
            private set
            {
                // While this flag is set, any ReloadCaliStatus call caused by changing the
                // controls below returns early.
                _noEvent = true;
                _cali = value;

                _calmodePicker.SelectedItem = _cali.CalMode;

                _chkPointsAreWgs.SetValueSilently(_cali.CalPointsAreLatLon);

                _statusCali.Text = _cali.IsCalibrated ? _cali.ToString() : AppResources.CalIncomplete + ": " + _cali.ReasonIfCaliNotOk;
                // An incomplete calibration is shown in orange. A complete one uses the picker's
                // background color.
                _statusCali.BackgroundColor = _cali.IsCalibrated ? _calmodePicker.BackgroundColor : Colors.Orange;

                _noEvent = false;
            }
        }

        bool _noEvent;

        /// <summary>
        /// The event argument comes from the CalibrationInfo getter, so listeners and the status
        /// text see the grid's current points.
        /// </summary>
        void ReloadCaliStatus()
        {
            if (_noEvent) return;
            var d = OnCalibrationChanged;
            if (d != null) d(CalibrationInfo);

            _statusCali.Text = _cali.IsCalibrated ? _cali.ToString() : AppResources.CalIncomplete + ": " + _cali.ReasonIfCaliNotOk;
            // Clears any earlier reimport message once the calibration has changed.
            _reimportButton.ReportProgress.Invoke("", eReportStatus.Idle, 0);
        }

        /// <summary>
        /// One grid row for a calibration point. It shows and parses the geo coordinate as WGS text
        /// or as two plain numbers, depending on IsWgs.
        /// </summary>
        public class CalPointGridItem : GridItem
        {
            private CalibrationInfo.CalibrationPoint _calPoint;
            private string _name;
            private bool _iswgs;
            private bool _dirty;
            private string _coostring;

            public CalibrationInfo.CalibrationPoint CalPoint { get => _calPoint; set { _calPoint = value; } }
            public string Name { get => _name; set { _name = value; } }
            /// <summary>
            /// Empty when both the geo and the map point are valid. Otherwise it holds the row name
            /// and a not-used note, which UpdatePointsStatus collects.
            /// </summary>
            public string ParseResult => CalPoint.GeoPoint.IsOk && CalPoint.MapPoint.IsOk ? ""
                : Name + AppResources.CaliLabelNotUsedUnknown;

            public bool IsWgs { get => _iswgs; set { _iswgs = value; } }
            /// <summary>
            /// Returns the flag and resets it, so each text change is reported only once.
            /// </summary>
            internal bool ConsumeDirty() { var d = _dirty; _dirty = false; return d; }
            public string CooString { 
                get {
                    // In plain mode the text is rebuilt from X:Y each time the geo point is valid.
                    // If it is not valid, the last typed text stays visible.
                    if (!IsWgs)
                    {
                        if (CalPoint.GeoPoint.IsOk)
                            _coostring = $"{CalPoint.GeoPoint.X.Value.ToString(Units.fmt_0d0)}:{CalPoint.GeoPoint.Y.Value.ToString(Units.fmt_0d0)}";
                    }
                    else if (string.IsNullOrEmpty(_coostring) && CalPoint.GeoPoint.IsOk)
                        _coostring = Units.ToStringCoo(new Coordinate(CalPoint.GeoPoint.Y.Value, CalPoint.GeoPoint.X.Value));
                    // In WGS mode the text is formatted only once and then cached. Y goes first
                    // because X holds the longitude.
                    return _coostring;
                }
                set
                {
                    // Dirty is checked against the old text before it is replaced.
                    _dirty = _coostring != value;
                    // The geo point is cleared first, so text that fails to parse leaves the point
                    // invalid and its ParseResult shows this.
                    CalPoint.GeoPoint.X = null;
                    CalPoint.GeoPoint.Y = null;
                    _coostring = value;
                    if (IsWgs)
                    {
                        Coordinate kook = null;
                        if (!Coordinatesystems.TryParse(value, ref kook))
                            return;
                        // Longitude goes to X and latitude to Y. The stored text is then replaced
                        // by the standard coordinate format.
                        CalPoint.GeoPoint.X = kook.Longitude;
                        CalPoint.GeoPoint.Y = kook.Latitude;
                        var coo = new Coordinate(CalPoint.GeoPoint.Y.Value, CalPoint.GeoPoint.X.Value);
                        _coostring = Units.ToStringCoo(coo);
                    }
                    else
                    {
                        var ax = Coordinatesystems.ParseNumbers(value);
                        // Exactly two numbers are needed, such as the getter's "X:Y" text. With
                        // any other count the point stays unset.
                        if (ax.Count != 2) return;
                        CalPoint.GeoPoint.X = ax[0];
                        CalPoint.GeoPoint.Y = ax[1];
                        _coostring = value;
                    }
                }
            }
        }

        private CalPointGridItem SelectedPoint => _grid.SelectedItem as CalPointGridItem;

        void UpdatePointsStatus()
        {
            // Rows with valid points give empty strings. For example, with P1 valid and P2 not,
            // the join is "  P2…", and Trim removes the leading spaces.
            List<string> points = _grid.DataStore.Select(p => (p as CalPointGridItem).ParseResult).ToList();
            _statusPoints.Text = String.Join("  ", points).Trim();
        }

        Control CreatePointsPanel()
        {
            // Only the world-file and add buttons start enabled. UpdateButtons sets the final
            // state after each load or selection change.
            _readWorldfileButton = new SyncButton { Text = "🌐" };
            _readWorldfileButton.Width = 30;
            _readWorldfileButton.ToolTip = AppResources.CaliWorldfile;
            _readWorldfileButton.Click += ReadWorldfileButton_Click;

            // calibration points
            _addButton = new SyncButton();
            _addButton.Text = AppResources.TextAdd;
            _addButton.Width = 30;
            _addButton.ToolTip = AppResources.CaliAddpointCursor;
            _addButton.Click += AddButton_Click;

            _deleteButton = new SyncButton();
            _deleteButton.Text = "-";
            _deleteButton.Width = 30;
            _deleteButton.Enabled = false;
            _deleteButton.Click += DeleteButton_Click;

            _setButton = new SyncButton();
            _setButton.Text = "🎯";
            _setButton.Width = 30;
            _setButton.Enabled = false;
            _setButton.Click += SetButton_Click;

            _showButton = new SyncButton() { Text = "🔎" };
            _showButton.Width = 30;
            _showButton.Enabled = false;
            _showButton.Click += ShowButton_Click;

            _statusPoints = new Label();

            _grid = new GridView // define results grid
            {
                Size = new Size(400, 200)
            };
            // Columns bind to CalPointGridItem properties by name through nameof, so renaming a
            // property keeps the binding.
            _grid.Columns.Add(PresenterExtensions.CreateTextColumn(nameof(CalPointGridItem.Name), nameof(CalPointGridItem.Name), null, TextAlignment.Left, false, 0, false));
            _grid.Columns.Add(PresenterExtensions.CreateTextColumn(nameof(CalPointGridItem.CooString), AppResources.TextCoordinate, null, TextAlignment.Center, false, 110, false));
            _grid.Columns.Add(PresenterExtensions.CreateTextColumn(nameof(CalPointGridItem.ParseResult), AppResources.TextParseResult, null, TextAlignment.Center, true, 200, false));
            _grid.CellEdited += Grid_CellEdited;
            _grid.SelectionChanged += Grid_SelectionChanged;
            _grid.CellDoubleClick += Grid_CellDoubleClick;

            // Toggling this checkbox rebuilds the rows, because IsWgs is set on each row only when
            // the grid is loaded.
            _chkPointsAreWgs = new LabelCheckbox("Points are WGS84");
            _chkPointsAreWgs.OnNewValue += _chkPointsAreWgs_OnNewValue;

            _chkCalpoints = new LabelCheckbox(AppResources.CaliEditPoints);
            _chkCalpoints.OnNewValue += _chkCalpoints_OnNewValue;

            // The points section starts collapsed.
            var sampleButtons = new ExpanderEx(AppResources.CaliCheckpoints, expanded: false, open: true)
            {
                Header = AppResources.TextPoints,
                Content = StandardLayouts.CreateVerticalStack(_chkCalpoints, StandardLayouts.CreateHorizontalStack(_showButton, _setButton, _addButton, _deleteButton, _readWorldfileButton, _chkPointsAreWgs), _grid, _statusPoints, new Padding(0))
            };
            return sampleButtons;
        }

        private void Grid_CellEdited(object sender, GridViewCellEventArgs c)
        {
            // The status is recomputed only when the edited text really changed, which
            // ConsumeDirty reports once.
            if ((c.Item as CalPointGridItem)?.ConsumeDirty() ?? false)
            {
                UpdatePointsStatus();
                ReloadCaliStatus();
            }
        }

        private void Grid_SelectionChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void Grid_CellDoubleClick(object sender, GridCellMouseEventArgs y)
        {
            // A double-click on the name or coordinate column centers the map on the point, but
            // only when the show button allows it.
            if (y.Column != 0 && y.Column != 1) return;
            if (_showButton.Enabled)
                _showButton.PerformClick();
        }

        private async void ReadWorldfileButton_Click(object a, EventArgs b)
        {
            var map = _mapex.Mark as MapItem;
            var dir = System.IO.Path.GetDirectoryName(map.Url);
            // The file picker opens in the folder of the map file.
            var file = OpenFileDialogEx.PickFile(FileDialogPurpose.Unspecified, AppResources.CaliDetectWorldfile, dir, null);
            if (string.IsNullOrEmpty(file))
                return;
            // The points are applied to the map item, and the grid is then rebuilt from _cali
            // before the status reload.
            Worldfile.ApplyCalPointsFromWorldfile(map, file);
            ReloadGrid();
            UpdatePointsStatus();
            ReloadCaliStatus();
        }

        private async void AddButton_Click(object a, EventArgs b)
        {
            Tuple<double, double> xy;
            // Adding needs a cursor position on the map. Without one, TryGetCursorPixel shows a
            // hint and the add is aborted.
            var rl = TryGetCursorPixel(out xy);
            if (!rl) return;

            Coordinate coo = Coordinate.Empty;
            var ask = string.Format(AppResources.CaliAddpointEnterCoo, xy.Item1, xy.Item2);
            // The prompt shows the pixel position and offers an empty coordinate as the default.
            // Text that does not parse cancels the add.
            string text = await Ask.PromptNameAsync(ask, Units.ToStringCoo(coo));
            if (!Coordinatesystems.TryParse(text, ref coo))
                return;

            // Create takes latitude and longitude first, then the pixel x and y.
            var p = CalibrationInfo.CalibrationPoint.Create(coo.Latitude, coo.Longitude, xy.Item1, xy.Item2);
            _cali.CalibrationPoints.Add(p);
            // ReloadGrid must come before ReloadCaliStatus. Otherwise the getter would overwrite
            // the list with the old rows and drop the new point.
            ReloadGrid();
            UpdatePointsStatus();
            ReloadCaliStatus();
            // The new point is last, so its row index is the count minus one.
            _grid.SelectRow(_cali.CalibrationPoints.Count() - 1);
        }

        private void DeleteButton_Click(object a, EventArgs b)
        {
            if (SelectedPoint == null)
                return;
            if (!Helper.AskYesNo(string.Format(AppResources.AskDelete, SelectedPoint.Name), null, MessageBoxDefaultButton.OK))
                return; 
            // The grid is rebuilt afterwards, so the following points are renumbered: deleting P2
            // of three makes the old P3 become P2.
            _cali.CalibrationPoints.Remove(SelectedPoint.CalPoint);
            ReloadGrid();
            UpdatePointsStatus();
            ReloadCaliStatus();
        }

        private void SetButton_Click(object a, EventArgs b)
        {
            Tuple<double, double> xy;
            var s = TryGetCursorPixel(out xy);
            if (!s) return;
            // The button tooltip, which UpdateButtons sets with the point name, is prefixed to the
            // confirmation format that takes the pixel values.
            var r = _setButton.ToolTip + AppResources.CalSetPointXYconfirm;
            var c = SelectedPoint;
            if (!Helper.AskYesNo(string.Format(r, xy.Item1, xy.Item2), null, MessageBoxDefaultButton.OK)) return;
            // The selected point's pixel is changed in place, so the grid rows pick it up again on
            // rebuild.
            c.CalPoint.MapPoint.X = xy.Item1;
            c.CalPoint.MapPoint.Y = xy.Item2;
            ReloadGrid();
            UpdatePointsStatus();
            ReloadCaliStatus();
        }

        private void ShowButton_Click(object a, EventArgs b)
        {
            // Uses the cached layer and does nothing when there is no layer or the pixel cannot be
            // converted to a coordinate.
            Coordinate xy = _maplayer == null ? null : MapSourceExtensions.PointToCoordinate(_maplayer, SelectedPoint.CalPoint.MapPoint);
            if (xy == null) return;
            _mapControl.Center = xy;
        }

        /// <summary>
        /// Show correct tooltips
        /// </summary>
        private void UpdateButtons()
        {
            // Every point tool needs both a found map layer and the edit-points checkbox. Tools
            // that act on one point also need a selection.
            var gi = SelectedPoint;
            bool UseCoo = MapLayer != null;
            var SaveCooIsOk = _chkCalpoints.Value.Value;
            _deleteButton.Enabled = UseCoo & SaveCooIsOk && gi != null;
            _showButton.Enabled = UseCoo & SaveCooIsOk && gi != null;
            _setButton.Enabled = UseCoo & SaveCooIsOk && gi != null;
            _addButton.Enabled = UseCoo & SaveCooIsOk;
            _grid.Enabled = UseCoo & SaveCooIsOk;
            _chkPointsAreWgs.Enabled = UseCoo & SaveCooIsOk;
            // With no selection the tooltips keep the last point's name, while the buttons that
            // need a point are disabled.
            if (gi == null) return;
            _deleteButton.ToolTip = string.Format(AppResources.CaliDeletePoint, gi.Name);
            _showButton.ToolTip = string.Format(AppResources.CaliCenterPointMap, gi.Name);
            _setButton.ToolTip = string.Format(AppResources.CaliSetPixelXy, gi.Name);
        }

        private bool TryGetCursorPixel(out Tuple<double, double> xy)
        {
            // Uses the control found by the MapLayer lookup. A missing cursor, extra data or pixel
            // all lead to the failure path.
            var kook = _mapControl.CursorLocation;
            var proj = kook?.More;
            var r = proj?.Pixel;
            if (r == null)
            {
                _statusPoints.Text = AppResources.CursorNotSet;
                xy = null;
                return false;
            }
            xy = r;
            return true;
        }

        private void _chkPointsAreWgs_OnNewValue(Control obj)
        {
            ReloadGrid();
        }

        private void _chkCalpoints_OnNewValue(Control obj)
        {
            // Editing cannot be switched on without a layer showing the map. The hint is shown and
            // the checkbox is switched back off.
            if (MapLayer == null)
            {
                if (_chkCalpoints.Value.Value)
                {
                    Helper.ShowMessage(AppResources.CaliHint2, MessageBoxType.Information);
                    _chkCalpoints.Value = false;
                    return;
                }
            }
            else
            {
                var h = _mapex;
                // Stores the choice on the map and tells the layer that everything changed, so the
                // points are redrawn.
                h.ShowCalpoints = _chkCalpoints.Value.Value;
                MapLayer.OnDataChanged(_mapex, WhatsChanging.Everything);
            }
            UpdateButtons();
        }

        void ReloadGrid()
        {
            int i = 0;
            // Row names P1, P2 and so on come from position and are not stored. With a null _cali
            // the grid gets a null list.
            var items = _cali?.CalibrationPoints.Select(p =>
            {
                var gi = new CalPointGridItem { CalPoint = p };
                gi.Name = "P" + (++i).ToString();
                gi.IsWgs = _chkPointsAreWgs.Value.Value;
                return gi;
            }).ToList();

            _grid.DataStore = null;
            _grid.DataStore = items;
        }
    };
}
