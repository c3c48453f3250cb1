/*
 * A route-planning panel that wraps a details view and, while active, holds a new route that is
 * built point by point. Activating it creates a route whose profile comes from the current
 * navigation settings, shows that route in the details view and switches the center layout to the
 * map. Deactivating it writes the route's profile back to the settings, prepares the route,
 * detaches it and restores the layout. Each added point is recorded for undo and then redrawn, and
 * both activation paths end by updating the map's drawing with the new state.
 */
using System;
using System.Threading.Tasks;

using Eto.Drawing;
using Eto.Forms;

using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using static LanraVia.Db.DbExtensions;
using LanraVia.Navi.Profiles;

using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;

namespace BelviVo.Planning
{
    public class RoutePlanningControl : TableLayout, UI.IControl, ITourPlanner
    {
        static RoutePlanningControl _instance;
        DetailsControl _details;

        IMarkEx _markEx;
        MainWindowLayoutCenterMapOrDb _centerMapOrDb;

        public static RoutePlanningControl Instance
        {
            get
            {
                // Created on first access, but the constructor is public, so other instances can
                // exist besides this one.
                if (_instance == null)
                    _instance = new RoutePlanningControl();
                return _instance;
            }
        }

        public IMarkEx MarkEx
        {
            get { return _markEx; }
            private set
            {
                _markEx = value;
            }
        }

        public RoutePlanningControl()
        {
            UniqueId = NewNextID;
            _details = (QvxApp.XplorerManager.InfoDialogs).CreateDetails(AppResources.PlanNewRoute);
            Rows.Add(new TableRow((TableCell)_details) { ScaleHeight = true });
        }

        #region IControl

        public string Typename { get => nameof(RoutePlanningControl); }

        /// <summary>
        /// Expects SetActive(true) to have run first, so that MarkEx holds the route being planned.
        /// </summary>
        public async Task AddPoint(IMarkPoint point, Action<Selection> afterundoaction, ReportProgressDelegate progress)
        {
            Action<Selection> action = new(OnPointSelected);

            // Undo passes back a selection, and MarkEx is reset to its first item; an item that is
            // not a RouteEx leaves MarkEx null.
            void OnPointSelected(Selection s)
            {
                this.MarkEx = s.MarkExFirstItem as RouteEx;
                afterundoaction?.Invoke(s);
            }

            // The change is recorded before the point is added, so undo can return to the route's
            // content from before this call.
            QvxApp.UndoManager.RecordChange(
                this.MarkEx, WhatsChanging.Content,
                action);

            (this.MarkEx as IMarkWithPointsEx).AddPoint(point, int.MaxValue);

            await QvxApp.CommandManager.showRoute(this.MarkEx, progress, false);
        }

        public string AddCommandText => AppResources.AddToRoute;
        public string AddCommandIcon => "";

        public async Task SetActive(bool active)
        {
            if (active)
            {
                MarkEx = new RouteEx(new Route { 
                    Name = AppResources.TextNewRoute, 
                    Profile = new Profile(
                        QvxApp.Settings.Navi.ProfileFlags,
                        QvxApp.Settings.Navi.RouterDb,
                        QvxApp.Settings.Navi.Truck
                    )
                }, null) 
                { 
                    // Links the route back to this planner; deactivation clears this link again.
                    TourPlanner = this 
                };

                var selection = await TourPlanning.LoadSelectionAsync(this.MarkEx);
                await _details.ShowDetails(selection, typeof(RouteControl));

                QvxApp.MainWindow.ShowCenterLayout(MainWindowLayoutCenterMapOrDb.Map);
            }
            else
            {
                // Order matters here: the profile is read and the route is prepared while MarkEx
                // is still set, and MarkEx is cleared last.
                await _details.InitializeAsync();

                // Whatever profile the user chose while planning becomes the current navigation
                // setting.
                QvxApp.Settings.Navi.ApplyProfile((_markEx.Mark as Route).Profile);

                await TourPlanning.PrepareMarkAsync(this.MarkEx);

                (this.MarkEx as IMarkWithPointsEx).TourPlanner = default;
                MarkEx = default;

                QvxApp.MainWindow.RestoreCenterLayout();
            }

            // Any missing map instance or drawing layer makes the null-conditional operators skip
            // the call.
            var mc = QvxApp.MapsManager.ActiveInstance?._mapControlQvm3
                .PerformCommand(LanraVia.Maps.MapHelpers.Commands.GetIMapControlLanravia1) as SylaNor.Maps.IMapControlQvx1;
            mc?.DrawInMap?.ApplyMagnetAndPlanner(active, this);
        }

        public int UniqueId
        {
            get { return _uniqueId; }
            private set { _uniqueId = value; }
        }

        int _uniqueId;

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        string _title;

        public int Order { get; set; }

        public UID Content => _mycontent;

        readonly UID _mycontent;

        public void Close()
        {
        }

        public void ActiveChanged(bool active)
        {
        }

        public async Task Init(UID content)
        {
        }

        public void SetFocus()
        {
        }

        #endregion
    }
}
