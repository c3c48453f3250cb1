/*
 * Shows a panel for fetching shared locations from a chosen live-location server by key and
 * storing them as marks. The user picks a server and types a key; the key box may rewrite the key,
 * and it enables the query button. Clicking the button runs ImportSharedLocationsAsync, which
 * reports each fetched waypoint through the progress control and saves it to the shared-locations
 * database. Double-clicking a grid row opens its details dialog, which reloads the grid when it
 * closes.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Live;
using LanraVia.Localization;
using LanraVia.Portal;
using BelviVo.Search;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelviVo.Live
{
    public class SharedControl : TableLayout
    {
        GridView _list;

        /// <summary>
        /// Builds a new panel each time and shows it in a modal dialog of fixed size, so no key or
        /// server choice carries over between openings.
        /// </summary>
        public static void OpenSettings()
        {
            var control = new SharedControl();

            string hint = AppResources.SharedHint2;
            var dlg = new DialogEx(AppResources.TextShared, hint, control, "Test");
            dlg.Size = new Size(400, 450);
            dlg.HideKeepOpen();
            dlg.SetCloseText();
            dlg.ShowModal();
        }

        public SharedControl()
        {
            int width = 80;
            // The controls sit in one anonymous object so every handler below can reach the same
            // instances; owner lets the button handler call the private import method.
            var gb = new
            {
                owner = this,
                txtId = new LabelTextbox(Imaging.StringResources.aJl2(24124), "", width),
                opickServer = new OptionPicker<eLiveLocationServer>(Imaging.StringResources.aJl2(23758), width),
                progress = new ReportProgressControl(false, false, false),
                btnQuery = new Imaging.SyncButton { Text = Imaging.StringResources.aJl2(24140), Enabled = false},
            };

            // Only these four servers can be chosen, and FindRelaxing is selected before any
            // handler is attached.
            gb.opickServer.Values = new List<eLiveLocationServer>() { eLiveLocationServer.FindRelaxing, eLiveLocationServer.FindRelaxing2, eLiveLocationServer.Park4Night, eLiveLocationServer.Camping_aires_fr };
            gb.opickServer.SelectItem(eLiveLocationServer.FindRelaxing);
            // A server change empties the key, because a key for one server is not assumed to fit
            // another, and shows that server's key hint.
            gb.opickServer.OnNewValue += newvalue =>
            {
                gb.txtId.Text = string.Empty;
                gb.txtId.Placeholder = LiveLocation.GetKeyHelp(newvalue);
            };

            gb.txtId.OnNewValue += s =>
            {
                // When the text starts with either marker, everything after its first character
                // goes to GetTestId for the current server; a non-empty result replaces the text
                // without raising this handler again.
                string value=default;

                if (gb.txtId.Text.StartsWith(Imaging.StringResources.aJl2(43744)))
                    value = LanraVia.Live.LiveLocation.GetTestId(gb.opickServer.SelectedItem, gb.txtId.Text.Substring(1));
                else if (gb.txtId.Text.StartsWith(Imaging.StringResources.aJl2(217682)))
                    value = LanraVia.Live.LiveLocation.GetTestId(gb.opickServer.SelectedItem, gb.txtId.Text.Substring(1));

                if (!string.IsNullOrEmpty(value))
                    gb.txtId.SetTextWithoutEvents(value);

                // The button needs at least four characters: "abcd" enables it, "abc" does not.
                gb.btnQuery.Enabled = gb.txtId.Text.Length > 3;
            };

            gb.btnQuery.Click += async (a, b) =>
            {
                await gb.owner.ImportSharedLocationsAsync(gb.txtId.Text, gb.opickServer.SelectedItem, gb.progress.ReportProgress);
            };

            Rows.Add(gb.opickServer);
            Rows.Add(gb.txtId);
            Rows.Add(StandardLayouts.CreateHorizontalStack(new object[] { gb.btnQuery, 0 }));
            Rows.Add(gb.progress);
            Rows.Add(_list = new GridView());
            _list.CellDoubleClick += (object sender, GridCellMouseEventArgs e) =>
            {
                if (e.Item is SearchTreeGridItem item)
                {
                    // Only rows holding a grid item with an IMarkEx mark open details; the
                    // callback reloads every row from index 0 to the last.
                    if (item.MarkEx is IMarkEx mex)
                    {
                        Action<Selection> showRefresh = sel =>
                        {
                            _list.ReloadData(new Range<int>(0, _list.DataStore.Count() - 1));
                        };
                        QvxApp.XplorerManager.InfoDialogs.ShowDetailsFor(mex, showRefresh, null, null, null, null);
                    }
                }
            };

            _list.Columns.Add(PresenterExtensions.ImageTextIconNameStatusColumn);
            _list.Columns.Add(PresenterExtensions.ShortDatetimeColumn);
            _list.Columns.Add(PresenterExtensions.CommentColumn);
            _list.Columns.Add(PresenterExtensions.SourceColumn);
            Padding = 6;
            Spacing = new Size(3, 3);
        }

        async Task ImportSharedLocationsAsync(string key, eLiveLocationServer servertype, ReportProgressDelegate reportprogress)
        {
            // Each waypoint is reported first, and a false return from the progress callback stops
            // the loop, leaving later waypoints unsaved.
            var lst = await LiveLocation.GetWaypoints(servertype, key, reportprogress);

            foreach (var wp in lst)
            {
                bool ok = reportprogress($"[{wp.Name}] {wp.Info}" + wp.Datetime.ToShortTimeString(), eReportStatus.ok);

                if (!ok)
                    break;

                // Without a database factory each waypoint only gets an error report and the loop
                // goes on.
                if (QvxApp.DatabaseFactory != null)
                {
                    // The stop is stored with the shared locations, in the style of a shared
                    // position, and announced as a new mark.
                    LanraVia.Db.Style.DefaultStyles.ApplyDefaultStyle(DefaultStyles.StyleTypes.SharedIconStyle, wp);
                    var mex = new WaypointEx(wp, null);
                    // The shared-locations database and table are checked before Save, so the mark
                    // has a place to be written.
                    await QvxApp.DatabaseFactory.CheckStandardDbAndTable(mex, DefaultDbs.DbType.SharedLocations, DefaultDbs.GetTable(DefaultDbs.TableType.SharedLocations));
                    await mex.Save(true);
                    await QvxApp.CommandManager.UpdateAfterNew(new Selection(mex), false);
                }
                else
                {
                    reportprogress("No database", eReportStatus.error);
                }
            }
        }
    }
}
