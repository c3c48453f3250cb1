/*
 * Builds a lazily created tab page that shows a summary of the tracks in the owning details
 * control's selection and offers tools that rewrite their geometry. The content, including the
 * status line and buttons, exists only after the first lazy load, so Refresh and SaveChanges
 * return early until then. Most tools record an undo step, await a TrackProzessor operation, and
 * then call MarkGeometryChanged when the operation reports a change. That method refreshes the
 * route and track pages, asks the owner to reload from the selection, and sets a flag that
 * SaveChanges later reports to the caller.
 */
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using BelviVo.Settings;
using BelviVo.UI.Icons;
using SylaNor.Maps.Dems;
using LanraVia.Db;
using LanraVia.Db.Statistic;
using LanraVia.Geo;
using LanraVia.Localization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// Hosted by a DetailsControl; through IDetails the host can ask for toolbar commands, call
    /// Refresh and collect pending changes.
    /// </summary>
    public class TrackDetailsControl : LazyTabPage, IDetails
    {

        /// <summary>
        /// Serves both as the progress line during operations and as the summary display; it stays
        /// null until the content function has run.
        /// </summary>
        ReportProgressControl _status;
        ReportProgressControl elevationonlineStatus;
        /// <summary>
        /// Owner whose _selection, _lazyTabControl and UpdateFromSelection are used by every
        /// handler.
        /// </summary>
        DetailsControl _details;
        Button _recalcButton, _joinButton, _toRouteButton;

        /// <summary>
        /// Set once an operation reports changed geometry; nothing in this class clears it.
        /// </summary>
        bool _geometryChanged;

        public TrackDetailsControl(DetailsControl details)
        {
            this._details = details;
            this.Text = AppResources.TextDbTrack;
            this._isScrollable = true;
            // Deferred so the controls are built on first display rather than when the page is
            // constructed.
            this.CreateContentFunc = () =>
            {
                _status = new ReportProgressControl { Width = 350 };
                this._recalcButton = new Button()
                {
                    ToolTip = AppResources.TextRefresh,
                    Image = IconFactory.GetToolbarBitmap("XplorerRefreshSmall.png", 0, 2),
                    Size = EtoHelper.ButtomImageSize,
                    Style = "flat"
                };
                this._recalcButton.Click += this.OnRecalcClicked;
                var closeFpsButton = new SyncButton { Text = AppResources.CloseFPs };
                closeFpsButton.Click += this.OnCloseFpsClicked;
                var elevationonlineButton = new GetElevationButton();
                elevationonlineButton.OnGetElevationsClicked += async (s, e) =>
                {
                    // The undo step is recorded before the elevation fetch so the prior geometry
                    // can be restored; the page refreshes only when the fetch returns true.
                    QvxApp.UndoManager.RecordSelectionChange(this._details._selection, WhatsChanging.GeometryChanged, null);
                    if (await elevationonlineButton.GetElevationsAsync(details._selection))
                    {
                        this.MarkGeometryChanged();
                        this.Refresh();
                    }
                };
                this._joinButton = new SyncButton { Text = AppResources.TextJoin };
                this._joinButton.Click += this.OnJoinClicked;
                this._toRouteButton = new SyncButton { Text = AppResources.CopyToNewRoute };
                this._toRouteButton.Click += this.OnToRouteClicked;
                var revertButton = new SyncButton { Text = AppResources.TrackRevert };
                revertButton.Click += this.OnRevertClicked;
                var calcSpeedButton = new SyncButton { Text = AppResources.CalcSpeedCourse };
                calcSpeedButton.Click += this.OnCalcSpeedClicked;
                var all = new ExpanderEx(AppResources.TextTools, false, true)
                {
                    Header = AppResources.TextTools + AppResources.Analyze,
                    Content = StandardLayouts.CreateVerticalStack(new object[] { this.CreateReducePanel(), elevationonlineButton, this._joinButton, closeFpsButton, this._toRouteButton, revertButton, calcSpeedButton })
                };
                var detailsTablePanel = new TableLayout() { Padding = (Padding)0, Spacing = new Size(3, 6) };
                detailsTablePanel.Rows.Add(new TableRow(new TableCell(_status)));
                detailsTablePanel.Rows.Add(new TableRow(new TableCell(StandardLayouts.CreateHorizontalStack(new object[] { this._recalcButton, null }))));
                detailsTablePanel.Rows.Add(new TableRow(new TableCell(all)));
                // The trailing null row takes up spare height, so the rows above keep their
                // natural size.
                detailsTablePanel.Rows.Add(null);
                return detailsTablePanel;

            };
        }

        private Control CreateReducePanel()
        {
            // Both steppers start from the persisted dialog settings and are written back after a
            // successful reduce.
            var pointsStepper = new LabelNumericStepper("", ((DialogSettings)QvxApp.Settings.Dialogs).TrackReducePoints);
            var usermeterStepper = new LabelNumericStepper("", ((DialogSettings)QvxApp.Settings.Dialogs).TrackReduceUserMeters);
            // Labels and values match by position, so the third label, TracklogResolutionMed,
            // selects ReduceMode.M20.
            var reducemodePicker = new OptionPicker<LanraVia.Geo.TrackProzessor.ReduceMode>(AppResources.TrprocResolution)
            {
                ValueLabels = new List<String> { "Modets" + AppResources.TextPoints, AppResources.TracklogResolutionLow, AppResources.TracklogResolutionMed, AppResources.TracklogResolutionFine, "Modest" },
                Values = new List<LanraVia.Geo.TrackProzessor.ReduceMode>() { LanraVia.Geo.TrackProzessor.ReduceMode.ScanStream, LanraVia.Geo.TrackProzessor.ReduceMode.M10, LanraVia.Geo.TrackProzessor.ReduceMode.M20, LanraVia.Geo.TrackProzessor.ReduceMode.Fine, LanraVia.Geo.TrackProzessor.ReduceMode.Modest }
            };
            // At most one stepper is visible: ScanStream shows the point count, Modest shows the
            // meter value, and the other modes hide both.
            reducemodePicker.OnNewValue += v =>
            {
                pointsStepper.Visible = v == LanraVia.Geo.TrackProzessor.ReduceMode.ScanStream;
                usermeterStepper.Visible = v == LanraVia.Geo.TrackProzessor.ReduceMode.Modest;
            };
            // The handler is attached before this assignment, so if setting the item raises
            // OnNewValue, the stepper visibility matches the stored mode from the start.
            reducemodePicker.SelectedItem = ((DialogSettings)QvxApp.Settings.Dialogs).TrackreduceMode;

            var reduceButton = new SyncButton { Text = AppResources.TrprocReduce };
            reduceButton.Click += async (s, e) =>
            {
                // Shows which operation runs on which selection while the reduce is pending.
                this._status.ReportProgress(AppResources.TrprocReduce + AppResources.MultiSelet + AppResources.TrprocResolution + this._details._selection, LanraVia.eReportStatus.Started);
                QvxApp.UndoManager.RecordSelectionChange(this._details._selection, WhatsChanging.GeometryChanged, null);
                // Both stepper values are passed whatever the mode; the int casts drop any
                // fractional part.
                await TrackProzessor.ReduceAsync(this._details._selection, reducemodePicker.SelectedItem, (int)pointsStepper.Value, (int)usermeterStepper.Value);
                ((DialogSettings)QvxApp.Settings.Dialogs).TrackreduceMode = reducemodePicker.SelectedItem;
                ((DialogSettings)QvxApp.Settings.Dialogs).TrackReducePoints = (int)pointsStepper.Value;
                ((DialogSettings)QvxApp.Settings.Dialogs).TrackReduceUserMeters = (int)usermeterStepper.Value;
                this.MarkGeometryChanged();
                this._status.ReportProgress("", LanraVia.eReportStatus.Ready);
                this.Refresh();
            };

            // The leading 6 adds spacing and the trailing null pushes the controls to the left.
            return StandardLayouts.CreateHorizontalStack(new object[] { 6, reduceButton, reducemodePicker, pointsStepper, usermeterStepper, null });
        }

        /// <summary>
        /// Undo is recorded before the change; geometry is flagged only when at least one point was
        /// closed, but the summary is refreshed either way.
        /// </summary>
        private async void OnCloseFpsClicked(object sender, EventArgs e)
        {
            this._status.ReportProgress(((((Button)sender).Text) + AppResources.MultiSelet + this._details._selection), LanraVia.eReportStatus.Started);
            QvxApp.UndoManager.RecordSelectionChange(this._details._selection, WhatsChanging.GeometryChanged, null);
            var count = await TrackProzessor.CloseFpsAsync(this._details._selection);
            if (count > 0)
            {
                this.MarkGeometryChanged();
            }
            this._status.ReportProgress("", LanraVia.eReportStatus.Ready);
            this.Refresh();
        }

        /// <summary>
        /// Records no undo step and does not refresh this page; the returned mark is opened in its
        /// own details view.
        /// </summary>
        private async void OnJoinClicked(object a, EventArgs b)
        {
            this._status.ReportProgress(((((Button)a).Text) + AppResources.MultiSelet + this._details._selection), LanraVia.eReportStatus.Started);
            var mark = await TrackProzessor.JoinTracksAsync(this._details._selection);
            QvxApp.XplorerManager.InfoDialogs.ShowDetailsFor(mark, null, null, null, null, null);
            this._status.ReportProgress("", LanraVia.eReportStatus.Ready);
        }

        /// <summary>
        /// Records no undo step before reverting; the flag is set only when RevertTrack reports
        /// success.
        /// </summary>
        private async void OnRevertClicked(object sender, EventArgs b)
        {
            this._status.ReportProgress(((((Button)sender).Text) + AppResources.MultiSelet + this._details._selection), LanraVia.eReportStatus.Started);
            var result = await TrackProzessor.RevertTrack(this._details._selection);
            if (result)
            {
                this.MarkGeometryChanged();
            }
            this._status.ReportProgress("", LanraVia.eReportStatus.Ready);
            this.Refresh();
        }

        /// <summary>
        /// Recomputes per-point speed and course; undo is recorded first, and the flag is set only
        /// on a true result.
        /// </summary>
        private async void OnCalcSpeedClicked(object a, EventArgs b)
        {
            this._status.ReportProgress(((((Button)a).Text) + AppResources.MultiSelet + this._details._selection), LanraVia.eReportStatus.Started);
            QvxApp.UndoManager.RecordSelectionChange(this._details._selection, WhatsChanging.GeometryChanged, null);
            if (await TrackProzessor.CalcSpeedCourse(this._details._selection))
            {
                this.MarkGeometryChanged();
            }
            this._status.ReportProgress("", LanraVia.eReportStatus.Ready);
            this.Refresh();
        }

        /// <summary>
        /// Creates a new route selection from the tracks, gives it the default view model and
        /// category, and then opens it in a details dialog.
        /// </summary>
        private async void OnToRouteClicked(object sender, EventArgs e)
        {
            this._status.ReportProgress(((((Button)sender).Text) + AppResources.MultiSelet + this._details._selection), LanraVia.eReportStatus.Started);
            var sel = await TrackProzessor.ToRoute(this._details._selection);
            DefaultTables.AssignDefaultViewmodelAndCat(sel);
            QvxApp.XplorerManager.InfoDialogs.ShowDetailsDialog(sel, null, null, null, null, null, null);
            this._status.ReportProgress("", LanraVia.eReportStatus.Ready);
        }

        /// <summary>
        /// Unlike the elevation button in the tools panel, this path treats a non-empty returned
        /// string as an error message and skips the geometry update.
        /// </summary>
        private async void OnElevationOnlineClicked(object sender, EventArgs e)
        {
            this._status.ReportProgress(((((Button)sender).Text) + AppResources.MultiSelet + this._details._selection), LanraVia.eReportStatus.Started);
            QvxApp.UndoManager.RecordSelectionChange(this._details._selection, WhatsChanging.GeometryChanged, null);
            var sel = await TrackProzessor.ElevationOnlineAsync(this._details._selection);
            if (!string.IsNullOrEmpty(sel))
            {
                this._status.ReportProgress(sel, LanraVia.eReportStatus.Error);
            }
            else
            {
                this._status.ReportProgress("", LanraVia.eReportStatus.Ready);
                this.MarkGeometryChanged();
                this.Refresh();
            }
        }

        /// <summary>
        /// Both the route and track pages are refreshed because a geometry edit can change what
        /// either displays; the flag is then set before the owner reloads from the selection.
        /// </summary>
        private void MarkGeometryChanged()
        {
            this._details._lazyTabControl.RefreshPageOfType(typeof(RouteControl));
            this._details._lazyTabControl.RefreshPageOfType(typeof(TrackDetailsControl));
            this._geometryChanged = true;
            this._details.UpdateFromSelection(true, true);
        }

        /// <summary>
        /// Statistics are recomputed on a thread-pool task, and the owner and dependent pages
        /// update after the task completes.
        /// </summary>
        private async void OnRecalcClicked(object sender, EventArgs e)
        {
            this._status.ReportProgress(this._details._selection.ToString(), LanraVia.eReportStatus.Started);
            // UpdateStatisticsAsync may set _geometryChanged, so this button can also cause
            // SaveChanges to report a geometry change.
            await Task.Run(() => this.UpdateStatisticsAsync());
            this._details.UpdateFromSelection(true, true);
            this._status.ReportProgress("", LanraVia.eReportStatus.Ready);
            this._details._lazyTabControl.RefreshPageOfType(typeof(RouteControl));
            this._details._lazyTabControl.RefreshPageOfType(typeof(TrackDetailsControl));
            this.Refresh();
        }

        /// <summary>
        /// No toolbar commands; a new empty list is returned on each access.
        /// </summary>
        List<Command> IDetails.ToolbarCommands => new List<Command>();

        /// <summary>
        /// The base call builds the content first, so Refresh then finds the controls in place.
        /// </summary>
        internal override void LazyLoad() { base.LazyLoad(); this.Refresh(); }

        /// <summary>
        /// Join needs at least two tracks; with three selected, the button is enabled and the
        /// joined summary is shown, while with one the first mark's summary is shown.
        /// </summary>
        public void Refresh()
        {
            if (this.NeedLazyLoad == true) { return; }
            this._joinButton.Enabled = this._details._selection.Count > 1;

            if (this._details._selection.Count > 1)
            {
                this._status.ReportProgress(this._details._selection.JoinedSummary(), LanraVia.eReportStatus.Info);
            }
            else
            {
                this._status.ReportProgress(this._details._selection.MarkFirstItem.Summary, LanraVia.eReportStatus.Info);
            }
        }

        /// <summary>
        /// Only ever raises tofetch to GeometryChanged; otherwise the caller's value is left
        /// untouched.
        /// </summary>
        public void SaveChanges(ref WhatsChanging tofetch)
        {
            if (this.NeedLazyLoad == true) { return; }
            if (this._geometryChanged == true)
            {
                tofetch = WhatsChanging.GeometryChanged;
            }
        }

        /// <summary>
        /// Updates the stored statistics of each selected track and sets the flag if any update
        /// reports true.
        /// </summary>
        private async Task UpdateStatisticsAsync()
        {
            foreach (var mark in this._details._selection)
            {
                if (StatsManager.UpdateTrackStatistic(mark.Mark, (mark as TrackEx).Track))
                {
                    this._geometryChanged = true;
                }
            }
        }

    }
}
