/*
 * A lazily built details tab that edits and recalculates the routes selected in the shared
 * DetailsControl: their waypoints, routing profile and automatic-recalculation setting.
 * ContentCreator builds the controls on first display, and LazyLoad then calls Refresh. Refresh
 * reads the first selected route, may start a recalculation through the button, and syncs the
 * checkbox, profile and status from the selection. Calculate runs each route's asynchronous
 * calculation and, on success, flags a geometry change and offers alternative routes. SaveChanges
 * writes the checkbox back to the routes and reports Geometry when points or results changed.
 * Selection items are cast to RouteEx throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Localization;
using Eto.Drawing;
using LanraVia;
using LanraVia.Db;
using LanraVia.Navi.Profiles;
using System.Runtime.CompilerServices;
using LanraVia.Navi;
using BelviVo.UI.Routing;
using BelviVo.Settings;
using BelviVo.Planning;
using Imaging;

namespace BelviVo.UI.Xplorer
{
    public class RouteControl : LazyTabPage, IDetails
    {
        ReportProgressControl _status;
        RoutingParameterControl _parameter;
        RouteWpsControl _rwpsControl;
        

        RouteEx _routex;
        internal DetailsControl _details;
        Button _recalcButton;
        LabelCheckbox _chkAutorecalc;
        Panel _alternativeRoutesSelectorPanel;

        /// <summary>
        /// Set by a successful calculation, by picking an alternative route, or by edited points;
        /// SaveChanges reads it to report a Geometry change.
        /// </summary>
        bool _geometryChanged;

        

        #region Lazy fetching of Content

        /// <summary>
        /// Nothing is built here: CreateContentFunc defers control creation until the page first
        /// needs its content.
        /// </summary>
        public RouteControl(DetailsControl details)
        {
            Text = AppResources.TextDbRoute;
            _isScrollable = true;
            _details = details;
            CreateContentFunc = ContentCreator;
        }

        /// <summary>
        /// Applies the checkbox value to every selected route and recalculates only those flagged
        /// NeedRecalc, one at a time. The manual button is then enabled only when automatic mode is
        /// off.
        /// </summary>
        async void _chkAutorecalc_OnNewValue(Control sender)
        {
            foreach (var item in _details._selection)
            {
                var route = (RouteEx)item;
                route.AutoCalcRoute = _chkAutorecalc.Value.Value;
                if (route.NeedRecalc)
                    await Calculate(route);
            }
            _details.UpdateFromSelection(true, true);
            _recalcButton.Enabled = !_chkAutorecalc.Value.Value;
        }

        async void _recalcButton_Click(object sender, EventArgs e)
        {
            bool anySuccess = false;
            foreach (var item in _details._selection)
            {
                var route = (RouteEx)item;
                // Turning on automatic calculation for the call lifts the restriction that manual
                // mode applies, so the button can compute a full route. Each route's own setting is
                // restored after the call.
                var ownAuto = route.AutoCalcRoute;
                route.AutoCalcRoute = true;
                if (await Calculate(route))
                    anySuccess = true;
                route.AutoCalcRoute = ownAuto;
            }
            if (anySuccess)
                _details.UpdateFromSelection(true, true);
        }

        /// <summary>
        /// Forces a recalculation of every selected route. A route in manual mode gets only a
        /// restricted calculation, so the status then asks for a manual recalc.
        /// </summary>
        internal async Task ReloadAsync(bool noStatusReset = false)
        {
            bool anySuccess = false;
            foreach (var item in _details._selection)
            {
                var route = (RouteEx)item;
                route.NeedRecalc = true;
                if (await Calculate(route))
                    anySuccess = true;
                if (!route.AutoCalcRoute)
                    _status.ReportProgress(AppResources.NaviMessRouteNeedRecalc);
            }
            if (anySuccess)
            {
                _details.UpdateFromSelection(true, true);
                // With several routes selected, Refresh also rebuilds the combined status and
                // shared profile display.
                if (_details._selection.Count > 1)
                    Refresh();
            }
        }

        /// <summary>
        /// Returns false for a null route or a failed calculation. On success it also refreshes the
        /// page and the alternative-route list.
        /// </summary>
        private async Task<bool> Calculate(RouteEx routex)
        {
            if (routex == null)
                return false;
            var modules = ModuleLicenseChecker.GetProfileModules(routex.Profile);
            bool notLicensed = !((LicenseManager)QvxApp.AccountManager).ValidateModules(modules);
            // Clears the old alternatives before calculating, so choices from a previous result
            // are not left on screen.
            _alternativeRoutesSelectorPanel.Content = null;
            routex.NeedRecalc = true;
            // The calculation is restricted when the profile's modules fail license validation or
            // when automatic calculation is off.
            var restricted = notLicensed || !routex.AutoCalcRoute;
            var status = await routex.CalculateAsync(_status.ReportProgress, restricted);
            if (status.ResultOk)
            {
                _geometryChanged = true;
                if (routex.PointsCount > 0)
                {
                    // A roundtrip start point is handled once. The flag is cleared and the
                    // waypoints are rebuilt from the stations in the calculated directions, so
                    // later calculations skip this step.
                    if (routex.RWPs[0].IsStartpointRoundtrip)
                    {
                        routex.RWPs[0].IsStartpointRoundtrip = false;
                        routex.RWPs = RouteEx.JustStations(routex.Navi.ResultDirectons);
                    }
                }
                _details._lazyTabControl.RefreshPageOfType(typeof(RouteControl));
                ShowAlternativeRoutes(routex);
            }
            var success= status.ResultOk;
            return success;
        }

        /// <summary>
        /// Shows nothing after a failed result. With no summaries or one summary, it shows only the
        /// route's summary. For example, with three summaries it builds three radio items, each
        /// tagged with the route, and picking the second calls SetAlternativeRoute(1).
        /// </summary>
        private void ShowAlternativeRoutes(RouteEx route)
        {
            _alternativeRoutesSelectorPanel.Content = null;
            var s = route.Navi.Status;
            if (!s.ResultOk)
                return;
            if (s.ResultSummaries == null || s.ResultSummaries.Count == 1)
            {
                _status.ReportProgress(route.Mark.Summary);
                return;
            }
            _status.ReportProgress(string.Format(AppResources.NaviRouteFound, s.ResultSummaries.Count));
            var rbs = new RadioButtonList { Orientation = Orientation.Vertical };
            rbs.DataStore = s.ResultSummaries.Select(summary =>
                 new ListItem { Text = summary, Tag = route });
            rbs.SelectedIndexChanged += (sender, e) =>
                                                {
                                                    ((rbs.SelectedValue as ListItem).Tag
                                                        as RouteEx
                                                    ).SetAlternativeRoute(rbs.SelectedIndex);
                                                    _geometryChanged = true;
                                                    _details.UpdateFromSelection(true, true);
                                                };
            rbs.SelectedIndex = 0;
            _alternativeRoutesSelectorPanel.Content = rbs;
        }

        #endregion

        #region Selection handling

        /// <summary>
        /// Uses the null-conditional call so it returns false before the content has been built.
        /// </summary>
        internal override bool CheckSelectionAfterMouseDown()
        {
            return _rwpsControl?.CopySelectedStations() == true;
        }

        #endregion

        internal override void LazyLoad()
        {
            base.LazyLoad();
            Refresh();
        }

        /// <summary>
        /// Does nothing until the content exists, because every control used below is created in
        /// ContentCreator.
        /// </summary>
        public void Refresh()
        {
            if (NeedLazyLoad)
                return;

            _routex = (RouteEx)_details._selection.MarkExFirstItem;
            // PerformClick goes through _recalcButton_Click, which calculates all selected routes,
            // not only the first.
            if (_routex.NeedRecalc && _routex.AutoCalcRoute)
                _recalcButton.PerformClick();
            OnAutoCalcRouteParamChanged();
            _rwpsControl.SetSelection(_details._selection);
            // Profiles are compared by their string form. For example, two routes with different
            // profiles give a count of 2 and show NoProfile; an empty selection leaves the
            // parameter unchanged.
            var ss = _details._selection.Select(s => (s as RouteEx).Profile.ToString()).Distinct().ToList();
            if (ss.Count > 1)
                _parameter.Profile = Profile.NoProfile;
            else if (ss.Count == 1)
                _parameter.Profile = _routex.Profile;

            if (_details._selection.Count > 1)
                _status.ReportProgress(_details._selection.JoinedSummary());
            else
                ShowAlternativeRoutes(_routex);
        }

        /// <summary>
        /// The checkbox reflects the distinct AutoCalcRoute values. Any offroad profile disables
        /// it. The button is enabled only when the checkbox has a definite false value and is
        /// itself enabled.
        /// </summary>
        private void OnAutoCalcRouteParamChanged()
        {
            var v = _details._selection.Select(s => (s as RouteEx).AutoCalcRoute).Distinct().ToList();
            _chkAutorecalc.SetFromBools(v);
            var anyOffroad = _details._selection.Any(s => (s as RouteEx).Profile.IsOffroad);
            _chkAutorecalc.Enabled = !anyOffroad;
            _recalcButton.Enabled = _chkAutorecalc.HasValue && !_chkAutorecalc.Value.Value && _chkAutorecalc.Enabled;
        }

        #region Save


        /// <summary>
        /// Skipped before lazy load, since the controls do not exist yet. The checkbox value is
        /// written back only when it holds a single value, not a mixed state.
        /// </summary>
        public void SaveChanges(ref WhatsChanging change)
        {
            if (NeedLazyLoad)
                return;
            if (_chkAutorecalc.HasValue)
                foreach (var t in _details._selection)
                    (t as RouteEx).AutoCalcRoute = _chkAutorecalc.Value.Value;
            // For a new mark, the route's profile is applied to the app's navigation settings.
            if (_details._selection.IsBasicDatabaseMarkNew)
            {
                QvxApp.Settings.Navi.ApplyProfile(_routex.Profile);
            }
            // ConsumePointsChanged is called on every save, so the points-changed state it reports
            // feeds _geometryChanged here.
            if (_rwpsControl.ConsumePointsChanged()) _geometryChanged = true;
            if (_geometryChanged) change = WhatsChanging.Geometry;
        }

        #endregion



        /// <summary>
        /// Returns a new empty list each time, so this tab adds no toolbar commands.
        /// </summary>
        List<Command> IDetails.ToolbarCommands => new List<Command>();

        private Control ContentCreator()
        {
            _status = new ReportProgressControl(false, false, false) { Width = 350 };
            _recalcButton = new Button() { Text = AppResources.RouteRecalc };
            _recalcButton.Click += _recalcButton_Click;
            _chkAutorecalc = new LabelCheckbox(AppResources.TextAutomatic);
            _chkAutorecalc.OnNewValue += _chkAutorecalc_OnNewValue;
            // Tour-planner mode is decided once, from the first selected route at build time.
            bool tourPlanner = (_details._selection.MarkExFirstItem as RouteEx).TourPlanner is RouteRoundtripControl;
            _parameter = new RoutingParameterControl(tourPlanner);
            // Applies the chosen profile to every selected route, updates the checkbox state, and
            // reloads. Exceptions are caught and discarded inside this async handler.
            _parameter.OnParameterChanged += async p =>
            {
                try
                {
                    foreach (var item in _details._selection)
                    {
                        var route = item as RouteEx;
                        if (route != null)
                            route.Profile = p;
                    }
                    OnAutoCalcRouteParamChanged();
                    await ReloadAsync();
                }
                catch (Exception)
                {
                }
            };
            _rwpsControl = new RouteWpsControl(this);
            _alternativeRoutesSelectorPanel = new Panel();

            var tl = new TableLayout {Padding = 0};
            tl.Spacing = new Size(3, 6);
            tl.Rows.Add(new TableRow(_status));
            tl.Rows.Add(new TableRow(_alternativeRoutesSelectorPanel));
            tl.Rows.Add(new TableRow(StandardLayouts.CreateHorizontalStack(_recalcButton, _chkAutorecalc)));
            // The waypoint control adds its own rows to the table, with the parameter layout
            // placed among them.
            _rwpsControl.BuildLayout(tl, _parameter.BuildLayout(true));
            
            // A null row in an Eto TableLayout works as a scaling spacer that takes up the
            // remaining height.
            tl.Rows.Add(null);
            return tl;
        }
    }
}
