/*
 * A single shared panel plans a roundtrip route, built on first access. SetActive(true) creates a
 * new route using the profile flags saved in settings, shows its details and switches the centre
 * area to the map. SetActive(false) writes the flags back, finalizes and detaches the route, then
 * restores the layout. Both then switch planner drawing in the active map on or off. AddPoint
 * relies on an active session, because MarkEx is set only while active.
 */
using System;
using System.Threading.Tasks;

using Eto.Forms;
using Eto.Drawing;

using LanraVia;
using LanraVia.Localization;
using LanraVia.Db;

using QvxApp = BelviVo.QvxApp;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using LanraVia.Navi.Profiles;
using BelviVo.UI.Maps;
using LanraVia.Maps;
using static LanraVia.Maps.MapHelpers;
using SylaNor.Maps;
using SylaNor.Maps.World.Draw;

namespace BelviVo.Planning
{
    public class RouteRoundtripControl : TableLayout, IControl, ITourPlanner
    {
        private static RouteRoundtripControl _instance;
        public static RouteRoundtripControl Instance
        {
            get
            {
                // Created on the first read and then reused.
                if (_instance == null)
                    _instance = new RouteRoundtripControl();
                return _instance;
            }
        }

        private DetailsControl _details;

        public IMarkEx MarkEx { get; private set; }
        public int UniqueId { get; private set; }
        public string Typename => nameof(RouteRoundtripControl);
        public string Title { get; set; }
        public int Order { get; set; }
        public string AddCommandText => AppResources.RoundtripSetStart;
        public string AddCommandIcon => "BelviVo.Resources.icons.planner.tripstart.png";
        public UID Content => _uid;
        private readonly UID _uid;

        public RouteRoundtripControl()
        {
            UniqueId = DbExtensions.NewNextID;

            // The details panel starts with a hint text and takes all spare height.
            _details = (DetailsControl)QvxApp.XplorerManager.InfoDialogs.CreateDetails(AppResources.RoundtripHint1);
            Rows.Add(new TableRow(_details) { ScaleHeight = true });
        }
        public async Task AddPoint(IMarkPoint point, Action<Selection> afterundoaction, ReportProgressDelegate progress)
        {
            var route = MarkEx;

            // Undo puts back the route from the selection's first item; if that item is not a
            // RouteEx, MarkEx becomes null.
            Action<Selection> UndoAction = (s) => { MarkEx = s.MarkExFirstItem as RouteEx; afterundoaction?.Invoke(s); };
            // Recorded before the points are cleared so that the undo snapshot still holds the
            // previous points; the route is then cut to one start point.
            QvxApp.UndoManager.RecordChange(route, WhatsChanging.Plan, UndoAction); //undo must come first normally

            ((route as IMarkWithPointsEx)).ClearPoints();
            (route as IMarkWithPointsEx).AddPoint(point);

            await QvxApp.CommandManager.showRoute(MarkEx, progress, false);
        }

        public async Task SetActive(bool active)
        {
            if (active)
            {
                // Using the saved flags means a new roundtrip starts with the last profile used.
                MarkEx = new RouteEx(new Route { Name = AppResources.TextNewRoundtrip, Profile = new Profile(QvxApp.Settings.Navi.RoundtripProfileFlags) }, null) { TourPlanner = this };

                var selection = await TourPlanning.LoadSelectionAsync(MarkEx);
                await _details.ShowDetails(selection, typeof(RouteControl));

                QvxApp.MainWindow.ShowCenterLayout(MainWindowLayoutCenterMapOrDb.Map);
            }
            else
            {
                await _details.InitializeAsync();

                // These casts expect the Route that activation created.
                var profile = (Profile)((Route)MarkEx.Mark).Profile;
                QvxApp.Settings.Navi.RoundtripProfileFlags = (int)profile.Flags;

                await TourPlanning.PrepareMarkAsync(MarkEx);
                (MarkEx as RouteEx).TourPlanner = null;
                MarkEx = null;

                QvxApp.MainWindow.RestoreCenterLayout();
            }

            var mapControl = QvxApp.MapsManager.ActiveInstance;
            // With no active map, the drawing mode is left as it is.
            if (mapControl == null)
                return;
            // If any cast in this chain fails, the result is null and the drawing call is skipped.
            var drawManager = ((mapControl._mapControlQvm3 as IMapControlQvm3)?.PerformCommand(
                Commands.GetIMapControlLanravia1) as IMapControlQvx1)?.DrawInMap as DrawManager;
            drawManager?.ApplyMagnetAndPlanner(active, this);
        }

        public void Close()
        {
        }

        public void ActiveChanged(bool a)
        {
        }

        /// <summary>
        /// Does nothing with the argument, because SetActive builds the content instead.
        /// </summary>
        public Task Init(UID what)
        {
            return Task.CompletedTask;
        }

        public void SetFocus()
        {
        }
    }
}
