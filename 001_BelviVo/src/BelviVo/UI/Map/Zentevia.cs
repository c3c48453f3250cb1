/*
 * Lets the user switch the shown map for another map from the map database that covers the centre
 * of the active map view. OpenMapAsync is the entry point: without the ChooseMaps licence feature
 * it only fills the map menus. For WhatMap.All it opens a modal search dialog of maps; for the
 * other values it picks one map by scale and shows it, reporting progress on the map control
 * meanwhile. In the dialog the class serves as the IPresenterExtra of the search control:
 * selection changes enable a toolbar button, and the button, the context menu and a double click
 * all use the same menu items. The dialog field is set when the dialog is built and is used to
 * close it from the first menu item.
 */
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Portal;
using LanraVia.Search;
using BelviVo.Search;
using BelviVo.Settings;
using BelviVo.UI.Icons;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SylaNor.Maps.Source;
namespace BelviVo.UI.Map
{
    public partial class Zentevia : IPresenterExtra
    {
        
        #region Zentevia

        /// <summary>
        /// Chooses what OpenMapAsync does: All shows the search dialog, while the other values pick
        /// one map by scale number, where a larger scale has a smaller number.
        /// </summary>
        public enum WhatMap
        {
            All,
            SmallerScale,
            SmallestScale,
            LargerScale,
            LargestScale,
        }

        // ///////////////////////////////////////////////////////////////////////////

        private Button btnItemclick;

        public static async Task OpenMapAsync(
            WhatMap whatmap)
        {
            try
            {
                MapControlWithToolbar activemap = QvxApp.MapsManager.Active;

                // Without the ChooseMaps feature, only the map menus of the active control are
                // filled and no map is chosen.
                if (!QvxApp.ActualVersion.HasFeature(LicenseFeature.ChooseMaps))
                {
                    MoreLayer.PopulateMapMenus(null, activemap._mapControlQvm3);
                    return;
                }

                // The first loaded map mark stands for the shown map; it is null when no map is
                // loaded, which ShowAtPointAsync treats as scale 0.
                IMarkEx mapex = activemap._mapControlQvm3.GetLoadedMarks(EnumsConsts.eDatatypes.Map).FirstOrDefault();
                Coordinate containspoint = activemap._mapControlQvm3.Center;

                if (whatmap == WhatMap.All)
                {
                    await new Zentevia().ShowOnMapAsync(mapex, containspoint);
                    return;
                }

                // vorbereiten, um den MapControl-Progress anzuzeigen
                string message = StringResources.aJl2(222774) + whatmap.ToString() + StringResources.aJl2(588) + QvxApp.Settings.Search.ZenteViaWhere;
                // The progress text joins resource strings, the WhatMap name and the saved search
                // location.
                activemap._mapControlQvm3.ReportProgress(message, eReportStatus.Start, 0);

                await ShowAtPointAsync(mapex, containspoint, whatmap);

                // Progress Zentevia wieder löschen
                activemap._mapControlQvm3.ReportProgress("", eReportStatus.Ready, 0);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens, of the maps of the map database whose area holds the point, the map of the next
        /// larger or smaller scale than the shown map, or of the largest or smallest scale (a larger
        /// scale has a smaller number); nothing happens when there is none.
        /// </summary>
        private static async Task ShowAtPointAsync(IMarkEx mapex, Coordinate containspoint, WhatMap whatmap)
        {
            ViewModel db = QvxApp.DatabaseFactory.StandardDb(DefaultDbs.DbType.MyMaps);
            // Scale 0 means there is no shown map or its mark is not a MapItem; maps with a scale
            // of 0 or less are dropped next, so 0 never matches a listed map.
            int current = (mapex?.Mark as MapItem)?.Scale ?? 0;
            List<MapItem> maps = db.GetMaps().Where(m => m.Scale > 0 && m.Area(0).IsPointIn(containspoint)).ToList();

            MapItem found = null;
            // With current 50000 and covering maps 10000, 25000 and 100000, LargerScale keeps
            // those under 50000 and takes the highest, 25000, and SmallerScale keeps those above
            // and takes the lowest, 100000. LargestScale gives 10000 and SmallestScale gives
            // 100000. With current 0, LargerScale gives 100000 and SmallerScale gives 10000.
            if (whatmap == WhatMap.LargerScale)
                found = maps.Where(m => current == 0 || m.Scale < current).OrderByDescending(m => m.Scale).FirstOrDefault();
            else if (whatmap == WhatMap.SmallerScale)
                found = maps.Where(m => m.Scale > current).OrderBy(m => m.Scale).FirstOrDefault();
            else if (whatmap == WhatMap.LargestScale)
                found = maps.OrderBy(m => m.Scale).FirstOrDefault();
            else if (whatmap == WhatMap.SmallestScale)
                found = maps.OrderByDescending(m => m.Scale).FirstOrDefault();

            // When no covering map qualifies, the shown map stays as it is.
            if (found != null)
                await BelviVo.UI.Xplorer.Dialogs.ShowInMap.ShowInMapAsync(new Selection(new MapEx(found, db)));
        }

        private async Task ShowOnMapAsync(
            IMarkEx mapex,
            Coordinate containspoint)
        {
            SearchParameter options = SearchParameter.ZenteVia;
            options.Where = QvxApp.Settings.Search.ZenteViaWhere;
            options.Filter = QvxApp.Settings.Search.ZenteViaFilter;
            // Marks the shown map in the results when there is one.
            options.SelectInResults = mapex;

            this.btnItemclick = new Button { Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(928), 0, 2) };
            this.btnItemclick.Size = EtoHelper.ButtomImageSize;
            this.btnItemclick.Style = StringResources.aJl2(23790);
            // Stays disabled until ProcessSelectionChanged sees a non-empty selection.
            this.btnItemclick.Enabled = false;

            this.btnItemclick.Click += this.BtnItemclick_Click;

            // Searches the database of the shown map, or the standard MyMaps database when no map
            // mark is given.
            ViewModel viewmodel = mapex?.Viewmodel ?? QvxApp.DatabaseFactory.StandardDb(DefaultDbs.DbType.MyMaps);

            // Passing this makes the class the handler for selection, context menu and
            // double-click events, and FormatMapCell is called to format each grid cell.
            MultiSearchControl searchPanel = new MultiSearchControl(options, false, viewmodel,this,this.btnItemclick,
                (s, e) => FormatMapCell(e));

            Panel panel = new Panel { Padding = 6 };
            panel.Content = searchPanel;

            // Kept in the field so ShowInMapAndClose can close the dialog later.
            this.dialog = new DialogEx(StringResources.aJl2(222688),
                options.Hint,
                panel,
                StringResources.aJl2(222706),
                null,
                true,
                true,
                true);
            this.dialog.Size = new Size(500, 550);
            this.dialog.HideKeepOpen();

            // The settings below are written only after the dialog closes, so the location and
            // filter the user last set are used by the next search.
            await dialog.ShowModalAsync();

            // Optionen speichern
            QvxApp.Settings.Search.ZenteViaWhere = searchPanel._options.Parameter.Where;

            QvxApp.Settings.Search.ZenteViaFilter = searchPanel._options.Parameter.Filter;
        }

        private static void FormatMapCell(GridCellFormatEventArgs grid)
        {
            try
            {
                // Only this one column is checked: a map whose map source cannot be resolved gets
                // a red background. If the item is not a SearchTreeGridItem, the cast throws and
                // the catch leaves the cell unchanged.
                if ((string)grid.Column.ID == StringResources.aJl2(24858))
                {
                    var map = ((SearchTreeGridItem)grid.Item).Mark as MapItem;
                    string text;
                    if (!MapSourceExtensions.TryGetMapSource(map, out text))
                        grid.BackgroundColor = Colors.Red;
                }
            }
            catch (Exception)
            {
            }
        }

        async Task<bool> IPresenterExtra.ProcessSelectionChanged(Selection selection)
        {
            this.btnItemclick.Enabled = !selection.IsEmpty;

            // When the button is enabled, its tooltip also names the selection.
            this.btnItemclick.ToolTip = this.btnItemclick.Enabled ?
                AppResources.AppBarOptionsText + StringResources.aJl2(588) + selection.ToString() :
                AppResources.AppBarOptionsText;

            return false;
        }

        void IPresenterExtra.ContextmenuOpening(MenuItemCollection ctxMenu,
        ListPresenterItem AsListPresenterItem)
        {
            // Existing items are cleared, so the menu holds just the items from CreateMenuItems.
            ctxMenu.Clear();
            ctxMenu.AddRange(CreateMenuItems());
        }
        
        private void BtnItemclick_Click(object sender,EventArgs e)
        {
            // The button shows the same items as the context menu by filling a new menu through
            // the interface method.
            ContextMenuEx menu = new ContextMenuEx();
            ((IPresenterExtra)this).ContextmenuOpening(menu.Items, null);
            menu.ShowMenuWithoutAnchor();
        }
        
        #endregion




        void IPresenterExtra.GotFocus()
        {
            // muss nix
        }

        /// <summary>
        /// Set by ShowOnMapAsync and null before it runs, so ShowInMapAndClose needs the dialog to
        /// have been built first.
        /// </summary>
        private DialogEx dialog;

        // Doppelclick
        bool IPresenterExtra.ProcessDoubleClick()
        {
            // A double click runs the first menu item, which shows the selection in the map and
            // closes the dialog, so the item order in CreateMenuItems decides this.
            CreateMenuItems().First().Command.Execute(null);
            return true;
        }

        private List<MenuItem> CreateMenuItems()
        {
            List<MenuItem> lst = new List<MenuItem>();

            // Must stay first in the list, since ProcessDoubleClick runs the first item.
            var showAndClose = new PopupMenuCommandEx(ShowInMapAndClose)
            { Text = AppResources.TextShowInMap + StringResources.aJl2(35506) + AppResources.CloseButton };
            lst.Add(showAndClose);

            lst.Add(QvxApp.CommandManager.ShowInMapCommand.CreateMenuItem());
            lst.Add(QvxApp.CommandManager.ShowInXplorerCommand.CreateMenuItem());

            return lst;
        }

        private void ShowInMapAndClose(object x, EventArgs y)
        {
            // The map is shown first, and the dialog is closed afterwards.
            QvxApp.CommandManager.ShowInMapCommand.Execute();
            this.dialog.Close();
        }

        public Zentevia()
        {
        }
    }
}
