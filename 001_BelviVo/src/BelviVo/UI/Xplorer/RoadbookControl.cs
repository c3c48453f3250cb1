/*
 * Shows a roadbook for the single selected route in a lazily built tab. CreateStationsContent
 * builds a tree list. Refresh fills that list from the route's computed directions when routing
 * succeeded, and otherwise from its raw waypoints. Waypoints that are not marked relevant are
 * nested under the preceding relevant one. ShowRoutingDetails and FormatWaypoint build a
 * tab-separated text listing of the same waypoints for a message dialog.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Geo;
using LanraVia.Db;
using LanraVia;

namespace BelviVo.UI.Xplorer
{
    public class RoadbookControl : LazyTabPage, IDetails
    {
        ListPresenter _stations;
        DetailsControl _details;
        ReportProgressControl _status;
        /// <summary>
        /// Total distance of the last offroad waypoint formatted, kept between calls so the next
        /// line can print the leg distance from it.
        /// </summary>
        double _lasttd;


        public RoadbookControl(DetailsControl dc)
        {
            this.Text = "roadbook";
            this._details = dc;
            this._isScrollable = false;
            // _stations is assigned only inside CreateStationsContent, so Refresh can use it only
            // after lazy loading has run this function.
            CreateContentFunc = CreateStationsContent;
        }
        /// <summary>
        /// Returns a new empty list on each access, so this tab adds no toolbar commands.
        /// </summary>
        System.Collections.Generic.List<Eto.Forms.Command> IDetails.ToolbarCommands { get => new List<Command>(); }

        internal override void LazyLoad()
        {
            base.LazyLoad();
            Refresh();
        }

        internal override void TabSelected()
        {
            base.TabSelected();
            if (NeedRefresh)
                Refresh();
        }

        public void Refresh()
        {
            // Before lazy loading the list control does not exist yet, so there is nothing to
            // fill.
            if (NeedLazyLoad)
                return;
            Eto.Forms.TreeGridItemCollection tc = new TreeGridItemCollection();
            // With no selection or several selected items, the list is cleared and disabled
            // instead of showing one route.
            if (!_details._selection.IsSingle)
            {
                _stations.Enabled = false;
                _stations.DataStore = tc;
                return;
            }
            _stations.Enabled = true;
            var navi = (RouteEx)_details._selection.MarkExFirstItem;

            RwpTreeGridItem last = null;
            List<RouteWaypoint> vl = (navi.Navi.Status.ResultOk) ? navi.Navi.ResultDirectons : navi.RWPs;
            foreach (RouteWaypoint rw in vl)                
            {                
                var item = new RwpTreeGridItem(new RouteWaypointEx(rw, navi));
                // For waypoints A (relevant), b, c, D (relevant), the rows are A and D, with b and
                // c as expanded children of A. The first waypoint always starts a row even if it
                // is not relevant, so later items always have a parent.
                if (rw.IsRelevant || last == null)
                {
                    last = item;
                    tc.Add(last);
                }
                else
                {
                    last.Children.Add(item);
                    last.Expanded = true;
                }
            }

            _stations.DataStore = tc;
        }

        public void SaveChanges(ref WhatsChanging what)
        {
            // readonly
        }

        private void ShowRoutingDetails(object sender, EventArgs e)
        {
            var rec = (RouteEx)_details._selection.MarkExFirstItem;
            string msg = null;
            var vl = (rec.Navi.Status.ResultOk) ? rec.Navi.ResultDirectons : rec.RWPs;
            msg = rec.Mark.Name;
            HelperX.AddLine(ref msg, rec.Profile.ToString());
            HelperX.AddLine(ref msg, rec.Mark.Summary);
            foreach (LanraVia.Db.RouteWaypoint rw in vl)
            {
                HelperX.AddLine(ref msg, FormatWaypoint(rw, rec.Profile.IsOffroad));
            }
            MessageInfoDialog.ShowMessageInfo(msg, "Routing details " + rec.Mark.Name);
        }

        string FormatWaypoint(RouteWaypoint rw, bool offroad)
        {
            string msg = null;
            string sep = "\t";

            if (offroad)
            {
                // Columns are position, name, total distance, leg distance, course and info. With
                // the previous waypoint at 1200 m and this one at 3500 m, the line shows a total
                // of 3500 and a leg of 2300.
                msg =
                                                 $"{rw.Pos}" +
                                $"{sep}" + $"{rw.Name}" +
                                $"{sep}" + $"{rw.TotalMeters.ToStringDist(false, false, false, false)}" +
                                $"{sep}" + $"{(rw.TotalMeters - _lasttd).ToStringDist(false, false, false, false)}" +
                                $"{sep}" + $"{rw.Course.ToStringCourse()}" +
                                $"{sep}" + $"{rw.Info}";
                _lasttd = rw.TotalMeters;
            }
            else
            {
                // Non-offroad lines show position, total distance, total duration and info, and
                // leave _lasttd unchanged.
                msg =
                                                $"{rw.Pos}" +
                            $"{sep}" + $"{rw.TotalMeters.ToStringDist(false, false, false, false)}" +
                            $"{sep}" + $"{rw.TotalSeconds.ToStringDuration(true)}" +
                            $"{sep}" + $"{rw.Info}";
            }
            return msg;
        }
        Control CreateStationsContent() // show stations
        {
            _status = new ReportProgressControl(false, false, false);
            _stations = new ListPresenter(SelectionCreator.Roadbook)
            { ShowHeader = true, SetCursorOnDoubleClick = true, AllowMultipleSelection = true };
            _stations.Columns.Add(PresenterExtensions.ImageTextIconNameColumn);
            _stations.Columns.Add(PresenterExtensions.TotalDistColumn);
            _stations.Columns.Add(PresenterExtensions.TotalTimeColumn);
            _stations.Columns.Add(PresenterExtensions.CommentColumn);
            TableLayout tl = new TableLayout();
            tl.Padding = 6;
            tl.Spacing = new Eto.Drawing.Size(3, 3);
            tl.Rows.Add(_stations);
            return tl;
        }
    }

    public class RwpTreeGridItem : ListPresenterItem
    {
        public RwpTreeGridItem(LanraVia.Db.IMarkEx rec) : base(rec)
        {
        }
        protected override Eto.Drawing.Image Icon
        {
            // The icon is taken from the wrapped item's mark, so each row reflects its own
            // waypoint.
            get => GridImages.GetItemImage(MarkEx.Mark);
        }
    }
}
