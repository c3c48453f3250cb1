/*
 * Routes a selected item to one of two map dialogs by its data type. Point-like types (Point, GPX
 * waypoint, GPX, POI) go to a dialog that shows the selection in the active map, and map sources
 * go to a dialog that can also open a new map window. Both dialogs read the shared show-in-map
 * parameters from the app settings and show option controls built from them. On confirm, both call
 * ShowSelectionInMap on the active map with those parameters. Other data types do nothing.
 */
using System;
using System.Threading.Tasks;
using Eto.Forms;
using Eto.Drawing;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Localization;
using QvLoc.Resources;
using BelviVo.Settings;
using BelviVo.UI.Maps;
using SylaNor.Maps.Source;
using Imaging;


namespace BelviVo.UI.Xplorer.Dialogs
{
    public class ShowInMap
    {

        /// <summary>
        /// A null or empty selection returns before any dialog opens. Any exception thrown by
        /// either dialog is caught and discarded, so the caller never sees a failure.
        /// </summary>
        public async static Task ShowInMapAsync(object dataContext)
        {
            Selection selection = (Selection)dataContext;

            if (Selection.IsNullOrEmpty(selection))
                return;

            try
            {
                switch (selection.Datatype)
                {
                    case EnumsConsts.eDatatypes.Point:
                    case EnumsConsts.eDatatypes.GPXWPT:
                    case EnumsConsts.eDatatypes.GPX:
                    case EnumsConsts.eDatatypes.POI:
                        {
                            await ShowInMap.ShowExistingMapDialogAsync(selection);
                        }
                        break;

                    case EnumsConsts.eDatatypes.MapSource:
                        {
                            await ShowInMap.ShowMapDialogAsync(selection);
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        private async static Task ShowMapDialogAsync(object dataContext)
        {
            Selection selection = (Selection)dataContext;
            string error;

            // If no map URL can be found for the source, the warning text is shown and the method
            // stops before building a dialog or touching any map.
            if (!MapSourceFactory.TryGetFirstMapUrl(selection, out error))
            {
                Helper.ShowMessage(error, MessageBoxType.Warning);
                return;
            }

            MapsManager mman = QvxApp.MapsManager;
            MapSettings.ShowInMapParameters parameters = (MapSettings.ShowInMapParameters)QvxApp.Settings.Maps.ShowInMap;
            // The parameters object lives in the settings and is reused across calls, so a detail
            // left by an earlier call is cleared here; it is set again only when a new window is
            // created.
            parameters.MapDetalForNewMap = null;

            Label label = new Label();
            label.Text = StringResources.GetString(225752) + selection.ToString();

            // Whether the active map is in globe mode is passed on so the new-window options can
            // be built to match.
            bool worldmode = mman.Active._mapControlQvm3.Worldmode == Worldmodes.Globe;
            StackLayout optionsSL = StandardLayouts.CreateHorizontalStack(new object[] { parameters.BuildInitialZoomOptions(), parameters.BuildNewMapWindowOptions(worldmode), VerticalAlignment.Stretch });
            TableLayout layout = StandardLayouts.CreateTableFromRows(new object[] { label, optionsSL });

            // The visible area is captured when the dialog is built, so a new window created later
            // starts from the view of the map that was active then, not from its own.
            LocationArea currentmapdetail = mman.Active._mapControlQvm3.CurrentVisibleMapDetail;

            Action showAction = () =>
            {
                // A new window is created only when maps already exist and the setting asks for a
                // new one; with no maps, the active map is used directly.
                if (!mman.IsEmpty && parameters.WhichWin == MapSettings.ShowInMapParameters.WhichWinEnum.New)
                {
                    parameters.MapDetalForNewMap = currentmapdetail;
                    mman.CreateNew(null);
                }

                mman.Active.ShowSelectionInMap(selection, parameters);
            };

            // When the setting does not ask for parameters, the action runs at once with the
            // stored settings and no dialog appears.
            if (!((MapSettings.ShowInMapParameters)QvxApp.Settings.Maps.ShowInMap).AlwaysAskParameter)
            {
                showAction();
                return;
            }

            DialogEx dlg = new DialogEx(Resources7.r3400, Resources7.r3402, layout, StringResources.GetString(225768), showAction, true, true, false);
            dlg.Size = new Size(400, 300);
            dlg.AttachShownHandler();
            dlg.HideKeepOpen();
            await dlg.ShowModalAsync();
        }

        public async static Task ShowExistingMapDialogAsync(object dataContext)
        {
            Selection selection = (Selection)dataContext;

            if (Selection.IsNullOrEmpty(selection))
                return;

            try
            {
                MapSettings.ShowInMapParameters parameters = QvxApp.Settings.Maps.ShowInMap;
                MapsManager mman = QvxApp.MapsManager;

                string text = selection.ToString();
                Label label = StandardLayouts.CreateTextLabel("");

                StackLayout whereSL = new StackLayout();
                whereSL.Padding = 6;
                whereSL.Spacing = 12;
                whereSL.Orientation = Orientation.Vertical;
                whereSL.Items.Add(text);
                whereSL.Items.Add((Control)parameters.BuildInitialZoomOptionsWithStartpoint());
                whereSL.Items.Add(label);

                // Unlike the map-source path, this action never creates a new window; it always
                // targets the current active map.
                Action showAction = () =>
                {
                    mman.Active.ShowSelectionInMap(selection, parameters);
                };

                string title = StringResources.GetString(225514) + AppResources.TextShowInMap;
                DialogEx dlg = new DialogEx(title, Resources7.r2202, whereSL, StringResources.GetString(225768), showAction, true, true, false);
                dlg.HideKeepOpen();
                dlg.AttachShownHandler();
                await dlg.ShowModalAsync();
            }
            catch (Exception)
            {
            }
        }
    }
}
