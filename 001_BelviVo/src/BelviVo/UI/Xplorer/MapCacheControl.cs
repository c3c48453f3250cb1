/*
 * Shows and manages the local tile cache of the single selected map item, as a lazily built tab in
 * a details panel. CreateContent builds the controls first, and Refresh returns early until it has
 * run. Refresh reads the selection and the active map, then RefreshGuiContent enables the groups
 * according to the cache mode and whether the map has a layer in the active map. RefreshAwait
 * collects the tiles for the chosen zoom range, region and radius, with a cap of 10000, and sets
 * _canDownload. OnStartCacheFill then downloads that list on a background task, reporting through
 * the shared progress control.
 */
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.DragDrop;
using LanraVia.Localization;
using static LanraVia.Maps.MapHelpers;
using LanraVia.Tiles;
using BelviVo.Settings;
using BelviVo.UI.Maps;
using SylaNor.Maps.Source;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelviVo.UI.Xplorer
{

    /// <summary>
    /// Provides direct access to the online tile cache of the active map (currently only for item types MapItem only).
    /// </summary>

    public class MapCacheControl : LazyTabPage, IDetails
    {

        readonly DetailsControl _details;


        MapItem _map;
        OptionPicker<RegionToCache> pickRegion;
        OptionPicker<int> pickCache;
        LabelNumericStepper stepperMinLevel, stepperMaxLevel, stepperRadius;

        /// <summary>
        /// Members start at 1 and are stored as int in the settings, so a stored 0 has no member
        /// and is replaced by 1 in CreateContent.
        /// </summary>
        enum RegionToCache { CurrentMapDetail = 1, AroundLoadedTracksRoutesWps = 2, AroundWPsRwps = 3 }
        ReportProgressControl _progress;
        Label _cacheinfoLabel;
        Eto.Forms.Button _startcachefillButton, _checkcachefillButton;
        Eto.Forms.Button _cacheinfoButton, _deletecacheButton;

        MapControlWithToolbar _activeMap = null;


        GroupBox grpFillCache;
        GroupBox grpCacheInfo;


        /// <summary>
        /// Layer of the selected map in the active map control; null when none is found.
        /// </summary>
        IMapLayer _mapLayer;
        /// <summary>
        /// Tiles from the last CollectTiles call; DownloadTiles uses this list, and RefreshAwait
        /// uses its count for the cap check.
        /// </summary>
        List<WebTile> _tiles;
        /// <summary>
        /// lastMaxZoom is the max zoom used by the last actual CollectTiles call.
        /// </summary>
        int lastMaxZoom;

        /// <summary>
        /// True only when the last collection stayed under the cap and found at least one tile;
        /// OnStartCacheFill refuses to start without it.
        /// </summary>
        bool _canDownload;

        /// <summary>
        /// The content is only built later through CreateContentFunc, so every control field stays
        /// null until the tab is first loaded.
        /// </summary>
        public MapCacheControl(DetailsControl details)
        {
            _details = details;
            _tiles = new List<WebTile>();

            Text = AppResources.TabCache;
            _isScrollable = true;
            CreateContentFunc = CreateContent;
        }


        internal override void LazyLoad()
        {
            base.LazyLoad();

            Refresh();
        }

        List<Command> IDetails.ToolbarCommands { get { return new List<Command>(); } }

        /// <summary>
        /// Refreshes the entire visible control.
        /// </summary>
        public void Refresh()
        {
            if (NeedLazyLoad)
                return;

            _mapLayer = null;
            _activeMap = null;

            // _map is a MapItem only when exactly one item is selected and that item is a map;
            // otherwise it is null.
            _map = (_details._selection.IsSingle ? _details._selection.MarkFirstItem : null) as MapItem;

            _activeMap = QvxApp.MapsManager.Active;

            // The handler is detached while the stored cache mode is loaded into the picker, so
            // loading a value does not call back into the details control as a user change would.
            pickCache.OnNewValue -= pickCache_SelectionIndexChanged;
            pickCache.SelectedItem = _map.CacheModeOptionPicker;

            pickCache.OnNewValue += pickCache_SelectionIndexChanged;


            // RefreshGuiContent runs before RefreshAwait so that grpFillCache.Enabled, which
            // RefreshAwait checks first, reflects the new cache mode and layer.
            RefreshGuiContent();
            RefreshMapLayer();
            RefreshAwait();
        }

        public void SaveChanges(ref LanraVia.Db.WhatsChanging whatsChanging)
        {
            if (NeedLazyLoad)
                return;

            // Writes the picked cache mode (1 to 4) back to the map item.
            _map.CacheModeOptionPicker = pickCache.SelectedItem;
        }

        void RefreshMapLayer()
        {
            try
            {
                // If the lookup throws, the exception is swallowed and _mapLayer is not assigned,
                // so it keeps its earlier value.
                _mapLayer = _activeMap._mapControlQvm3.PerformCommand(Commands.FindLayer, _details._selection.MarkExFirstItem) as IMapLayer;
            }
            catch (Exception)
            {

            }
        }

        void OnClearCache(object sender, EventArgs e)
        {
            RefreshMapLayer();

            // Clearing is refused while the map has a layer in the active map; the user only gets
            // a warning.
            if (_mapLayer != null)
            {
                Helper.ShowMessage(StringResources.aJl2(36832), MessageBoxType.Warning);
                return;
            }

            try
            {
                var path = QvxApp.DatabaseFactory.GetTileCacheName(_map);

                // A missing cache file is reported in the label and no confirmation is shown.
                if (!QvxApp.FileOperations.FileExists(path))
                {
                    _cacheinfoLabel.Text = StringResources.aJl2(37046);
                    return;
                }

                if (!Helper.ConfirmAction(AppResources.TextClearCache + StringResources.aJl2(1378) + path, null, MessageBoxDefaultButton.OK))
                    return;

                var cacheDb = LanraVia.Db.FileEx.Create(path, QvxApp.DatabaseFactory);

                // The label changes only when DeleteDbs returns true; errors are shown in the
                // label by the catch below.
                if (QvxApp.DatabaseFactory.DeleteDbs(cacheDb))
                {
                    _cacheinfoLabel.Text = StringResources.aJl2(37028);
                }
            }
            catch (Exception ex)
            {
                _cacheinfoLabel.Text = LanraVia.HelperX.CreateExeptionMessage(ex, false);
            }
        }

        void ShowCacheInfo(object sender, EventArgs e)
        {
            try
            {

                var dbv = QvxApp.DatabaseFactory.GetTileCache(_map);

                // The description depends on whether the map is an online POI layer; any error
                // from opening the cache ends up in the label.
                _cacheinfoLabel.Text = SylaNor.Maps.Source.QvmdbCacheTileReader.FormatDescription(dbv, _map.IsOnlinePoiLayer);
            }
            catch (Exception ex)
            {
                _cacheinfoLabel.Text = LanraVia.HelperX.CreateExeptionMessage(ex, false);
            }
        }

        void OnExportCacheAsMap(object sender, EventArgs e)
        {

            // The cache connection is cast to SQLiteConnectionEx to get its database file path,
            // and that file is registered as a copy selection so that a later paste copies it as a
            // map.
            LanraVia.Db.CopyPasteSelections.Init(LanraVia.Db.FileEx.Create(((SQLiteConnectionEx)QvxApp.DatabaseFactory.GetTileCache(_map).GetConenction()).DatabasePath, QvxApp.DatabaseFactory), LanraVia.DragDrop.DropAction.Copy);

            Helper.ShowMessage(StringResources.aJl2(37096), MessageBoxType.Information);
        }

        void pickCache_SelectionIndexChanged(int index)
        {
            // A new cache mode affects the details panel as well, so the details panel is updated
            // from the selection before this page's enablement is worked out again.
            _details.UpdateFromSelection(true, true);
            RefreshGuiContent();
        }

        async void OnCheckCacheFill(object sender, EventArgs e)
        {
            await RefreshAwait();
        }

        async void OnStartCacheFill(object sender, EventArgs e)
        {
            // The layer, the tile list and _canDownload are all checked again at click time, since
            // the map or the settings may have changed since the last collection.
            RefreshMapLayer();

            if (_mapLayer == null)
                return;

            if (_tiles.Count == 0)
                return;

            if (!_canDownload)
                return;

            // The download runs on a thread-pool task so that the UI thread stays free while
            // _progress reports.
            await Task.Run(() => DownloadTiles());
        }

        async Task DownloadTiles()
        {
            await (_mapLayer as SylaNor.Maps.Source.MercatorTileMapSource).DownloadTilesAsync(_tiles, _progress);
        }

        void RefreshGuiContent()
        {
            RefreshMapLayer();

            _cacheinfoLabel.Text = "";
            // For online POI layers the fill group is hidden and disabled. Otherwise it is enabled
            // only for cache modes 3 and 4, and only when the map has a layer.
            grpFillCache.Visible = !_map.IsOnlinePoiLayer;

            if (_map.IsOnlinePoiLayer)
            {
                grpFillCache.Enabled = false;
            }
            else if (pickCache.SelectedItem >= 3)
            {
                if (_mapLayer == null)
                {
                    _cacheinfoLabel.Text = AppResources.InfoMapErrorNoLayer;
                    grpFillCache.Enabled = false;
                }
                else
                {
                    grpFillCache.Enabled = true;
                }
            }
            else
            {
                _cacheinfoLabel.Text = AppResources.InfoMapCacheOnly;
                grpFillCache.Enabled = false;
            }
            // The info and delete buttons follow the same rule of cache mode 3 or 4, but they do
            // not need a layer.
            _cacheinfoButton.Enabled = (pickCache.SelectedItem > 2);

            _deletecacheButton.Enabled = pickCache.SelectedItem > 2;
        }

        Control CreateContent()
        {
            // Shared label width (w), height (h) and picker width (c) for the steppers and
            // pickers.
            int w = 60, h = 80, c = 200;

            Eto.Forms.TableLayout tlLayoutMain = new Eto.Forms.TableLayout();

            tlLayoutMain.Spacing = new Size(3, 3);

            stepperMinLevel = new LabelNumericStepper(AppResources.TileZMinimum, 2, 2, 18, 1, w, h);
            stepperMaxLevel = new LabelNumericStepper(StringResources.aJl2(37394), 8, 2, 18, 1, w, h);

            stepperMinLevel.OnNewValue += OnMinLevelChanged;
            stepperMaxLevel.OnNewValue += OnMaxLevelChanged;

            stepperRadius = new LabelNumericStepper(AppResources.Radius, 1000, 0, 1000000, 1000, w, h);
            stepperRadius.OnNewValue += OnRadiusChanged;


            _progress = new ReportProgressControl(false, true);

            _startcachefillButton = new SyncButton(); _startcachefillButton.Text = StringResources.aJl2(11516);
            _checkcachefillButton = new SyncButton(); _checkcachefillButton.Text = AppResources.OnlineMapTileCacheCheckCacheFill;


            _startcachefillButton.Click += OnStartCacheFill;
            _checkcachefillButton.Click += OnCheckCacheFill;

            {
                // The handler is attached before SelectedItem is set below, so it already runs
                // during construction; grpFillCache is still null at that point.
                pickRegion = new OptionPicker<RegionToCache>(StringResources.aJl2(28298), w, c, 0);
                pickRegion.ValueLabels = new List<string> { AppResources.RegionCurrentMapDetail, AppResources.RegionAroundLoadedTracksRoutesWps, AppResources.RegionAroundWPsRwps };
                pickRegion.Values = new List<RegionToCache> { RegionToCache.CurrentMapDetail, RegionToCache.AroundLoadedTracksRoutesWps, RegionToCache.AroundWPsRwps };

                pickRegion.OnNewValue += PicklRegion_OnNewValue;

                if (QvxApp.Settings.Maps.RegionToCache == 0)
                {
                    QvxApp.Settings.Maps.RegionToCache = 1;
                }

                // Restores the last region from the settings, which triggers
                // PicklRegion_OnNewValue and so the radius enablement.
                pickRegion.SelectedItem = (RegionToCache)QvxApp.Settings.Maps.RegionToCache;
            }


            {
                // No change handler is attached here; Refresh attaches
                // pickCache_SelectionIndexChanged after loading the map's value.
                pickCache = new OptionPicker<int>(StringResources.aJl2(34536), w, c, 0);
                pickCache.ValueLabels = new List<string> { AppResources.ParameterMapAutorefresh, AppResources.ParameterServerOnly, AppResources.ParameterCacheServer, AppResources.ParameterCacheOnly };
                // Values 1 to 4 match the four labels in order; RefreshGuiContent treats 3 and 4
                // as modes that use the cache.
                pickCache.Values = new List<int> { 1, 2, 3, 4 };
            }

            _cacheinfoLabel = new Label();

            _cacheinfoLabel.Wrap = WrapMode.Character;


            _cacheinfoButton = new SyncButton(); _cacheinfoButton.Text = AppResources.InformationGms;
            _deletecacheButton = new SyncButton(); _deletecacheButton.Text = AppResources.TextClearCache + StringResources.aJl2(32);

            _deletecacheButton.Click += OnClearCache;
            _cacheinfoButton.Click += ShowCacheInfo;

            var exportButton = new SyncButton(); exportButton.Text = StringResources.aJl2(37570);
            exportButton.Click += OnExportCacheAsMap;

            {
                Eto.Forms.StackLayout cacheinfoStackLayout = new Eto.Forms.StackLayout();

                cacheinfoStackLayout.Orientation = Eto.Forms.Orientation.Vertical;

                cacheinfoStackLayout.Items.Add(pickCache);
                cacheinfoStackLayout.Items.Add(StandardLayouts.CreateHorizontalStack(_cacheinfoButton, _deletecacheButton, 6));
                cacheinfoStackLayout.Items.Add(_cacheinfoLabel);

                cacheinfoStackLayout.Padding = 6;
                cacheinfoStackLayout.Spacing = 3;

                grpCacheInfo = new GroupBox { Text = AppResources.TextCacheInfo, Content = cacheinfoStackLayout };
            }


            {
                Eto.Forms.StackLayout layout = new Eto.Forms.StackLayout();
                layout.Orientation = Eto.Forms.Orientation.Vertical;

                layout.Items.Add(pickRegion); ;
                layout.Items.Add(stepperMinLevel);
                layout.Items.Add(stepperMaxLevel);
                layout.Items.Add(stepperRadius);
                layout.Items.Add(StandardLayouts.CreateHorizontalStack(_startcachefillButton, null));
                layout.Items.Add(_progress);

                layout.Padding = 6;
                layout.Spacing = 3;

                grpFillCache = new GroupBox { Text = AppResources.TextCacheFill, Content = layout };
            }

            tlLayoutMain.Rows.Add(grpCacheInfo);
            tlLayoutMain.Rows.Add(grpFillCache);

            tlLayoutMain.Rows.Add(null); // scaleable empty

            return tlLayoutMain;
        }

        async void PicklRegion_OnNewValue(RegionToCache index)
        {
            // The chosen region is stored in the settings at once, so the next CreateContent
            // restores it.
            QvxApp.Settings.Maps.RegionToCache = (int)index;

            // The radius only applies to regions around items; the current map detail needs none.
            stepperRadius.Enabled = index != RegionToCache.CurrentMapDetail;

            // The region picker is set during CreateContent before grpFillCache exists.
            if (grpFillCache != null)
                await RefreshAwait();
        }

        async void OnRadiusChanged(Control control)
        {
            await RefreshAwait();
        }

        async void OnMaxLevelChanged(Control control)
        {
            await RefreshAwait();
        }

        async void OnMinLevelChanged(Control control)
        {
            await RefreshAwait();
        }
        async Task RefreshAwait()
        {
            // Tiles are collected only while the fill group is enabled, which is cache mode 3 or 4
            // with a layer present.
            if (!this.grpFillCache.Enabled)
                return;

            int MAX = 10000;
            bool hasMore = false;
            try
            {
                RefreshMapLayer();

                // Downloading is blocked during collection; the finally block sets both values
                // again on every exit, including the early return and a swallowed exception.
                _startcachefillButton.Enabled = false;
                _canDownload = false;

                if (_mapLayer == null)
                    return;

                // The two steppers may be in either order. For example, min 12 and max 8 give zmin
                // 8 and zmax 12.
                var zmax = Math.Max(stepperMinLevel.Value, stepperMaxLevel.Value);
                var zmin = Math.Min(stepperMinLevel.Value, stepperMaxLevel.Value);

                int maxZoom = (int)zmax;
                int minZoom = (int)zmin;

                // The region is passed on as its int value, 1 to 3.
                int region = (int)pickRegion.SelectedItem;

                var radius = (int)stepperRadius.Value;


                // Each extra zoom level splits every tile into four, so a raise of the max zoom is
                // skipped while the current list times four already exceeds MAX (e.g. 3000 tiles ×
                // 4 = 12000 > 10000). lastMaxZoom keeps the last collected max zoom, so a lower max
                // zoom collects again.
                if (maxZoom > lastMaxZoom && _tiles.Count * 4 > MAX)
                {
                    hasMore = true;
                }
                else
                {
                    lastMaxZoom = maxZoom;
                    // CollectTiles stops at MAX and reports the rest through hasMore. A layer that
                    // is not a MercatorTileMapSource gives an empty list.
                    _tiles = (_mapLayer as MercatorTileMapSource)?.CollectTiles(minZoom, maxZoom, radius, region, _progress, out hasMore, MAX) ?? new List<WebTile>();
                }
            }
            catch (Exception) { }
            finally
            {
                // When the cap was hit, the limit message replaces the tile count and downloading
                // stays off.
                if (hasMore)
                {
                    _progress.ReportProgress(string.Format(AppResources.CacheFillLimit, MAX), LanraVia.eReportStatus.Error);
                    _canDownload = false;
                }
                else
                {
                    _progress.ReportProgress(string.Format(AppResources.CacheTilesToLoad, _tiles.Count), LanraVia.eReportStatus.Error);
                    // The start button is enabled only when there is at least one tile to
                    // download.
                    _canDownload = _tiles.Count > 0;
                }

                _startcachefillButton.Enabled = _canDownload;

            }
        }

    }
}
