/*
 * Keeps an ordered column layout for each kind of list record and turns it into Eto.Forms grid
 * columns. Each layout entry is a column type plus a visible flag. Initialize stores the caller's
 * per-datatype dictionary as UserColumns, rebuilds the built-in defaults, and drops any stored set
 * whose length no longer matches its default. GetGridColumns reads the user set for a datatype, or
 * the default when there is none, and maps each visible entry through GetGridColumn to a column
 * from PresenterExtensions. AddColumnMenuItems builds check items that flip Visible in place and
 * then call the caller's callback, plus reset and, for tracks and track points, switch items.
 * Initialize must run before the other two methods, since only it assigns the defaults they read.
 */
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using static BelviVo.UI.Xplorer.PresenterExtensions;
using static LanraVia.Localization.AppResources;
using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// All state is static, so one layout per datatype is shared by every list in the process.
    /// </summary>
    public class ListColumns
    {
        /// <summary>
        /// Holds the same dictionary instance passed to Initialize, or one created by
        /// AddColumnMenuItems when that was null. Entries are added, replaced and removed in place,
        /// so anyone holding that instance sees every change. It stays null until one of those two
        /// methods assigns it, and GetGridColumns treats null like an empty dictionary.
        /// </summary>
        public static Dictionary<LanraVia.Db.EnumsConsts.eDatatypes, List<Column>> UserColumns { get; private set; }

        /// <summary>
        /// Built-in layout per datatype, rebuilt on each Initialize call and not edited afterwards,
        /// because the menu code clones each Column before storing it. A datatype missing here gets
        /// no column menu. GetGridColumns throws for such a datatype unless a user set exists for
        /// it.
        /// </summary>
        private static Dictionary<LanraVia.Db.EnumsConsts.eDatatypes, List<Column>> _defaults;

        /// <summary>
        /// Null is accepted: only the defaults are built and the stale-set checks at the end are
        /// skipped. In every list below, the order is the order of columns in both the grid and the
        /// menu, and the bool is the starting visibility.
        /// </summary>
        public static void Initialize(Dictionary<LanraVia.Db.EnumsConsts.eDatatypes, List<Column>> _list)
        {
            UserColumns = _list;
            _defaults = new Dictionary<LanraVia.Db.EnumsConsts.eDatatypes, List<Column>>();
            // The list lengths matter to the checks at the end of this method. A stored set of
            // another length for a checked datatype is discarded, so adding or removing an entry
            // here resets saved layouts of that datatype on the next Initialize call. Image has 8
            // entries but is only ever dropped together with an invalid Waypoint set.
            _defaults.Add(LanraVia.Db.EnumsConsts.eDatatypes.Image, new List<Column>
            {
                new Column(Type.IconNameColumn, true),
                new Column(Type.MapScale, true),
                new Column(Type.CalibrationColumn, true),
                new Column(Type.UrlColumn, true),
                new Column(Type.Rating, false),
                new Column(Type.RecordCreated, false),
                new Column(Type.LinksCount, false),
                new Column(Type.CommentColumn, false),
            });
            // Nine entries. A saved Waypoint set of any other length also clears the Image, Route,
            // Track and TrackPoint sets, as the checks below show.
            _defaults.Add(LanraVia.Db.EnumsConsts.eDatatypes.Waypoint, new List<Column>
            {
                new Column(Type.StyleColumn, true),
                new Column(Type.LabelColumn, true),
                new Column(Type.AltitudeColumn, true),
                new Column(Type.CoordinateColumn, true),
                new Column(Type.DatetimeColumn, false),
                new Column(Type.Rating, false),
                new Column(Type.RecordCreated, false),
                new Column(Type.LinksCount, false),
                new Column(Type.CommentColumn, false),
            });
            // Seventeen entries, of which Thumb, Rating, Label, Datetime, Country and City start
            // visible. This count is what a saved FileContent set is compared against.
            _defaults.Add(LanraVia.Db.EnumsConsts.eDatatypes.FileContent, new List<Column>
            {
                new Column(Type.ThumbColumn, true),
                new Column(Type.Rating, true),
                new Column(Type.Tags, false),
                new Column(Type.LabelColumn, true),
                new Column(Type.CoordinateColumn, false),
                new Column(Type.DatetimeColumn, true),
                new Column(Type.ContinentColumn, false),
                new Column(Type.CountryColumn, true),
                new Column(Type.CountryCodeColumn, false),
                new Column(Type.CityColumn, true),
                new Column(Type.DriveColumn, false),
                new Column(Type.PathColumn, false),
                new Column(Type.FilenameColumn, false),
                new Column(Type.FileSize, false),
                new Column(Type.RecordCreated, false),
                new Column(Type.LinksCount, false),
                new Column(Type.CommentColumn, false),
            });
            // Five entries. Poi sets are not length-checked below, so a saved Poi set of any size
            // is used as stored.
            _defaults.Add(LanraVia.Db.EnumsConsts.eDatatypes.Poi, new List<Column>
            {
                new Column(Type.LabelColumn, true),
                new Column(Type.Rating, false),
                new Column(Type.StyleColumn, false),
                new Column(Type.PoiCatColumn, true),
                new Column(Type.CommentColumn, true),
            });
            // Three entries, all visible. Bookmark sets are not length-checked below either.
            _defaults.Add(LanraVia.Db.EnumsConsts.eDatatypes.Bookmark, new List<Column>
            {
                new Column(Type.MarkValueColumnNumber, true),
                new Column(Type.CommentColumn, true),
                new Column(Type.SourceColumn, true),
            });
            // Fifteen entries: the four altitude statistics are here, but none of the speed, heart
            // rate or step statistics that Track has.
            _defaults.Add(LanraVia.Db.EnumsConsts.eDatatypes.Route, new List<Column>
            {
                new Column(Type.StyleColumn, true),
                new Column(Type.LabelColumn, true),
                new Column(Type.Count, true),
                new Column(Type.Length, true),
                new Column(Type.Starttime, true),
                new Column(Type.Duration, true),
                new Column(Type.Stat_AltSumUp, false),
                new Column(Type.Stat_AltSumDown, false),
                new Column(Type.Stat_AltMin, false),
                new Column(Type.Stat_AltMax, false),

                new Column(Type.Rating, false),
                new Column(Type.RecordCreated, false),
                new Column(Type.SummaryColumn, false),
                new Column(Type.LinksCount, false),
                new Column(Type.CommentColumn, false),
            });
            // Thirty-two entries. Only the first six, from Style to Duration, start visible, and a
            // saved Track set must also hold 32 entries to survive the check below.
            _defaults.Add(LanraVia.Db.EnumsConsts.eDatatypes.Track, new List<Column>
            {
                new Column(Type.StyleColumn, true),
                new Column(Type.LabelColumn, true),
                new Column(Type.Count, true),
                new Column(Type.Length, true),
                new Column(Type.Starttime, true),
                new Column(Type.Duration, true),
                new Column(Type.Stat_Sport, false),
                new Column(Type.Stat_SpeedMin, false),
                new Column(Type.Stat_SpeedMax, false),
                new Column(Type.Stat_SpeedAvg, false),
                new Column(Type.Stat_SpeedAvgMoving, false),
                new Column(Type.Stat_TimeMoving, false),
                new Column(Type.Stat_TimePaused, false),
                new Column(Type.Stat_AltSumUp, false),
                new Column(Type.Stat_AltSumDown, false),
                new Column(Type.Stat_AltMin, false),
                new Column(Type.Stat_AltMax, false),
                new Column(Type.Stat_HeartbeatsMin, false),
                new Column(Type.Stat_HeartbeatsMax, false),
                new Column(Type.Stat_HeartbeatsAvg, false),
                new Column(Type.Stat_StepsMin, false),
                new Column(Type.Stat_StepsMax, false),
                new Column(Type.Stat_StepsAvg, false),
                new Column(Type.GrmTrExt_Calories, false),
                new Column(Type.GrmTrExt_AltAscent, false),
                new Column(Type.GrmTrExt_AltDescent, false),
                new Column(Type.Stat_Area, false),
                new Column(Type.Rating, false),
                new Column(Type.RecordCreated, false),
                new Column(Type.SummaryColumn, false),
                new Column(Type.LinksCount, false),
                new Column(Type.CommentColumn, false),
            });
            // Also the source set the switch item copies into Track. It holds the same 32 column
            // types as Track, with Stat_Sport moved to third place. Compared with Track, it shows
            // Sport, HeartbeatsAvg, StepsAvg and Calories and hides Count, so a switched Track set
            // passes the Track count check.
            _defaults.Add(LanraVia.Db.EnumsConsts.eDatatypes.ProjItem, new List<Column>
            {
                new Column(Type.StyleColumn, true),
                new Column(Type.LabelColumn, true),
                new Column(Type.Stat_Sport, true),
                new Column(Type.Count, false),
                new Column(Type.Length, true),
                new Column(Type.Starttime, true),
                new Column(Type.Duration, true),
                new Column(Type.Stat_SpeedMin, false),
                new Column(Type.Stat_SpeedMax, false),
                new Column(Type.Stat_SpeedAvg, false),
                new Column(Type.Stat_SpeedAvgMoving, false),
                new Column(Type.Stat_TimeMoving, false),
                new Column(Type.Stat_TimePaused, false),
                new Column(Type.Stat_AltSumUp, false),
                new Column(Type.Stat_AltSumDown, false),
                new Column(Type.Stat_AltMin, false),
                new Column(Type.Stat_AltMax, false),
                new Column(Type.Stat_HeartbeatsMin, false),
                new Column(Type.Stat_HeartbeatsMax, false),
                new Column(Type.Stat_HeartbeatsAvg, true),
                new Column(Type.Stat_StepsMin, false),
                new Column(Type.Stat_StepsMax, false),
                new Column(Type.Stat_StepsAvg, true),
                new Column(Type.GrmTrExt_Calories, true),
                new Column(Type.GrmTrExt_AltAscent, false),
                new Column(Type.GrmTrExt_AltDescent, false),
                new Column(Type.Stat_Area, false),
                new Column(Type.Rating, false),
                new Column(Type.RecordCreated, false),
                new Column(Type.SummaryColumn, false),
                new Column(Type.LinksCount, false),
                new Column(Type.CommentColumn, false),
            });
            // Ten entries, ending with LinksCount and a visible CommentColumn. A saved Points set
            // of another length is dropped below.
            _defaults.Add(LanraVia.Db.EnumsConsts.eDatatypes.Points, new List<Column>
            {
                new Column(Type.StyleColumn, true),
                new Column(Type.LabelColumn, true),
                new Column(Type.AltitudeColumn, false),
                new Column(Type.CoordinateColumn, false),
                new Column(Type.MarkValueColumnPos, true),
                new Column(Type.TotalDistColumn, true),
                new Column(Type.TotalTimeColumn, true),
                new Column(Type.GarminShp, true),

                new Column(Type.LinksCount, false),
                new Column(Type.CommentColumn, true),
            });
            // Twenty entries. Marker, Fp, coordinate, time of day, altitude, speed and course
            // start visible.
            _defaults.Add(LanraVia.Db.EnumsConsts.eDatatypes.TrackPoint, new List<Column>
            {
                new Column(Type.MarkValueColumnPos, true),
                new Column(Type.FpColumn, true),
                new Column(Type.CoordinateColumn, true),
                new Column(Type.DatetimeColumn, false),
                new Column(Type.TimeofdayColumn, true),
                new Column(Type.AltitudeColumn, true),
                new Column(Type.SpeedColumn, true),
                new Column(Type.CourseColumn, true),
                new Column(Type.TotalDistColumn, false),
                new Column(Type.TotalTimeColumn, false),
                new Column(Type.PaceColumn, false),
                new Column(Type.HeartbeatColumn, false),
                new Column(Type.StepsperminuteColumn, false),
                new Column(Type.TemperaturColumn, false),
                new Column(Type.PressureColumn, false),
                new Column(Type.DepthColumn, false),
                new Column(Type.OsmSurface, false),
                
                new Column(Type.Rating, false),
                new Column(Type.LinksCount, false),
                new Column(Type.CommentColumn, false),
            });
            // This is the source set that the switch item copies into TrackPoint. It holds the same
            // 20 column types as TrackPoint, so the count check below keeps a switched set.
            _defaults.Add(LanraVia.Db.EnumsConsts.eDatatypes.Trkpt, new List<Column>
            {
                new Column(Type.MarkValueColumnPos, true),
                new Column(Type.FpColumn, false),
                new Column(Type.CoordinateColumn, false),
                new Column(Type.DatetimeColumn, false),
                new Column(Type.TimeofdayColumn, true),
                new Column(Type.AltitudeColumn, true),
                new Column(Type.SpeedColumn, true),
                new Column(Type.CourseColumn, false),
                new Column(Type.TotalDistColumn, false),
                new Column(Type.TotalTimeColumn, false),
                new Column(Type.PaceColumn, true),
                new Column(Type.HeartbeatColumn, true),
                new Column(Type.StepsperminuteColumn, true),
                new Column(Type.TemperaturColumn, false),
                new Column(Type.PressureColumn, false),
                new Column(Type.DepthColumn, false),
                new Column(Type.OsmSurface, false),
                
                new Column(Type.Rating, false),
                new Column(Type.LinksCount, false),
                new Column(Type.CommentColumn, false),
            });
            // Five entries, checked by length below like Points.
            _defaults.Add(LanraVia.Db.EnumsConsts.eDatatypes.Summary, new List<Column>
            {
                new Column(Type.IconNameColumn, true),
                new Column(Type.ProjItemMapPos, true),
                new Column(Type.CommentColumn, true),
                new Column(Type.SummaryColumn, false),
                new Column(Type.RecordCreated, false),
            });
            // Five entries. CrowdPoint and XploreModel sets are not length-checked, so saved sets
            // of any size are kept.
            _defaults.Add(LanraVia.Db.EnumsConsts.eDatatypes.CrowdPoint, new List<Column>
            {
                new Column(Type.IconNameColumn, true),
                new Column(Type.SummaryColumn, false),
                new Column(Type.RecordCreated, false),
                new Column(Type.LinksCount, false),
                new Column(Type.CommentColumn, true),
            });
            _defaults.Add(LanraVia.Db.EnumsConsts.eDatatypes.XploreModel, new List<Column>
            {
                new Column(Type.StyleColumn, true),
                new Column(Type.LabelColumn, true),
                new Column(Type.SummaryColumn, false),
                new Column(Type.RecordCreated, false),
                new Column(Type.LinksCount, false),
                new Column(Type.CommentColumn, true),
            });

            // Stored sets are matched only by length, not by column types or order. For example, a
            // saved Points set of 10 entries is kept even if its types differ, while one of 9 is
            // dropped and the 10-entry default is used instead. Image, Poi, Bookmark, ProjItem,
            // Trkpt, CrowdPoint and XploreModel are never checked by their own length.
            if (UserColumns != null)
            {
                if (UserColumns.ContainsKey(LanraVia.Db.EnumsConsts.eDatatypes.Points) && UserColumns[LanraVia.Db.EnumsConsts.eDatatypes.Points].Count != _defaults[LanraVia.Db.EnumsConsts.eDatatypes.Points].Count)
                {
                    UserColumns.Remove(LanraVia.Db.EnumsConsts.eDatatypes.Points);
                }
                if (UserColumns.ContainsKey(LanraVia.Db.EnumsConsts.eDatatypes.Summary) && UserColumns[LanraVia.Db.EnumsConsts.eDatatypes.Summary].Count != _defaults[LanraVia.Db.EnumsConsts.eDatatypes.Summary].Count)
                {
                    UserColumns.Remove(LanraVia.Db.EnumsConsts.eDatatypes.Summary);
                }
                // TrackPoint is compared against its 20-entry default. A set built by the switch
                // item from Trkpt also has 20 entries and therefore stays.
                if (UserColumns.ContainsKey(LanraVia.Db.EnumsConsts.eDatatypes.TrackPoint) && UserColumns[LanraVia.Db.EnumsConsts.eDatatypes.TrackPoint].Count != _defaults[LanraVia.Db.EnumsConsts.eDatatypes.TrackPoint].Count)
                {
                    UserColumns.Remove(LanraVia.Db.EnumsConsts.eDatatypes.TrackPoint);
                }
                // A Waypoint set of the wrong length also discards the saved Image, Route, Track
                // and TrackPoint sets, whatever their lengths. Dictionary.Remove simply returns
                // false for absent keys. The Route and Track checks that follow then find nothing
                // to compare.
                if (UserColumns.ContainsKey(LanraVia.Db.EnumsConsts.eDatatypes.Waypoint) && UserColumns[LanraVia.Db.EnumsConsts.eDatatypes.Waypoint].Count != _defaults[LanraVia.Db.EnumsConsts.eDatatypes.Waypoint].Count)
                {
                    UserColumns.Remove(LanraVia.Db.EnumsConsts.eDatatypes.Waypoint);
                    UserColumns.Remove(LanraVia.Db.EnumsConsts.eDatatypes.Image);
                    UserColumns.Remove(LanraVia.Db.EnumsConsts.eDatatypes.Route);
                    UserColumns.Remove(LanraVia.Db.EnumsConsts.eDatatypes.Track);
                    UserColumns.Remove(LanraVia.Db.EnumsConsts.eDatatypes.TrackPoint);
                }
                if (UserColumns.ContainsKey(LanraVia.Db.EnumsConsts.eDatatypes.FileContent) && UserColumns[LanraVia.Db.EnumsConsts.eDatatypes.FileContent].Count != _defaults[LanraVia.Db.EnumsConsts.eDatatypes.FileContent].Count)
                {
                    UserColumns.Remove(LanraVia.Db.EnumsConsts.eDatatypes.FileContent);
                }
                // A Track set copied from ProjItem has 32 entries, the same as the Track default,
                // so it passes this check.
                if (UserColumns.ContainsKey(LanraVia.Db.EnumsConsts.eDatatypes.Track) && UserColumns[LanraVia.Db.EnumsConsts.eDatatypes.Track].Count != _defaults[LanraVia.Db.EnumsConsts.eDatatypes.Track].Count)
                {
                    UserColumns.Remove(LanraVia.Db.EnumsConsts.eDatatypes.Track);
                }
                if (UserColumns.ContainsKey(LanraVia.Db.EnumsConsts.eDatatypes.Route) && UserColumns[LanraVia.Db.EnumsConsts.eDatatypes.Route].Count != _defaults[LanraVia.Db.EnumsConsts.eDatatypes.Route].Count)
                {
                    UserColumns.Remove(LanraVia.Db.EnumsConsts.eDatatypes.Route);
                }
                if (UserColumns.ContainsKey(LanraVia.Db.EnumsConsts.eDatatypes.FileContent) && UserColumns[LanraVia.Db.EnumsConsts.eDatatypes.FileContent].Count != _defaults[LanraVia.Db.EnumsConsts.eDatatypes.FileContent].Count)
                {
                    UserColumns.Remove(LanraVia.Db.EnumsConsts.eDatatypes.FileContent);
                }
            }
        }

        /// <summary>
        /// Returns one GridColumn per visible entry, in list order. For example, with no saved
        /// Waypoint set the default yields four columns: Style, Label, Altitude and Coordinate.
        /// </summary>
        public static List<GridColumn> GetGridColumns(LanraVia.Db.EnumsConsts.eDatatypes datatype)
        {
            // A user set, when present, wins even if it is empty, which gives an empty result. A
            // datatype found in neither dictionary makes the _defaults indexer throw
            // KeyNotFoundException.
            var columns = UserColumns != null && UserColumns.ContainsKey(datatype) ? UserColumns[datatype] : _defaults[datatype];
            List<GridColumn> result = new List<GridColumn>();


            // Hidden entries are skipped rather than removed, so toggling them back on restores
            // their original place in the order.
            foreach (var colinfo in columns)
            {
                if (colinfo.Visible)
                {
                    // GetGridColumn returns null for a type value that has no case, and that null
                    // is added to the result as is.
                    result.Add(GetGridColumn(colinfo.Type));
                }
            }
            return result;
        }

        /// <summary>
        /// items must be a MenuItemCollection and a must be an Action, or the casts throw
        /// InvalidCastException. The Action is invoked after every change the menu makes, so the
        /// caller can rebuild its grid through GetGridColumns.
        /// </summary>
        public static void AddColumnMenuItems(object items, LanraVia.Db.EnumsConsts.eDatatypes datatype, object a)
        {
            var menuItems = (MenuItemCollection)items;
            Action action = (Action)a;
            // A datatype without a built-in layout gets no items at all, and UserColumns is left
            // untouched.
            if (!_defaults.ContainsKey(datatype))
            {
                return;
            }
            // Created here when Initialize received null, so the copy below has a place to live.
            // This new dictionary is reachable only through UserColumns.
            if (UserColumns == null)
            {
                UserColumns = new Dictionary<LanraVia.Db.EnumsConsts.eDatatypes, List<Column>>();
            }

            // Read before the copy below is added, so it records whether a saved set existed when
            // this menu was built. The first menu for a datatype therefore shows no reset item.
            // Every later menu does, because the copy added now stays in UserColumns.
            bool isUserDefined = UserColumns.ContainsKey(datatype);
            if (!isUserDefined)
            {
                // Copies the defaults entry by entry, so the check items below edit the copy and
                // never the _defaults lists. Opening the menu alone thereby creates a saved set
                // equal to the default.
                UserColumns.Add(datatype, _defaults[datatype].Select(c => c.Clone).ToList());
            }

            foreach (var col in UserColumns[datatype])
            {
                // The menu label is the header of the grid column the type maps to, so menu text
                // and grid headers always match.
                var item = new CheckMenuItem()
                {
                    Text = GetGridColumn(col.Type).HeaderText,
                    Checked = col.Visible,
                };

                // The handler writes straight into the Column object held in UserColumns, so the
                // next GetGridColumns call sees the new visibility without further bookkeeping.
                item.CheckedChanged += (s, e) =>
                {
                    col.Visible = item.Checked;
                    // Runs once for each toggle.
                    action.Invoke();
                };

                menuItems.Add(item);
            }

            // Tracks and track points get reset and switch items at the top of the menu whether or
            // not a saved set existed. Other datatypes get a reset item only when isUserDefined is
            // true.
            if (datatype == LanraVia.Db.EnumsConsts.eDatatypes.Track || datatype == LanraVia.Db.EnumsConsts.eDatatypes.TrackPoint)
            {
                // The menu text comes from the aJl2 lookup, like the other labels in this class.
                var mSwitchColumns = new ButtonMenuItem() { Text = Imaging.StringResources.aJl2(36128) };
                mSwitchColumns.Click += (s, e) =>
                {
                    // The current set is removed first because Dictionary.Add throws on an
                    // existing key.
                    UserColumns.Remove(datatype);
                    // Track takes the ProjItem layout and TrackPoint takes the Trkpt layout. Each
                    // source has the same length as the target's default, so the switched set
                    // survives the count checks in Initialize.
                    var source = datatype == LanraVia.Db.EnumsConsts.eDatatypes.Track
                        ? LanraVia.Db.EnumsConsts.eDatatypes.ProjItem
                        : LanraVia.Db.EnumsConsts.eDatatypes.Trkpt;
                    // Clones again, so later toggles change the new copy and not the ProjItem or
                    // Trkpt defaults.
                    UserColumns.Add(datatype, _defaults[source].Select(c => c.Clone).ToList());
                    action.Invoke();
                };

                // The label is the looked-up text followed by the enum name, so it ends in Track
                // or TrackPoint.
                var mResetColumns = new ButtonMenuItem() { Text = Imaging.StringResources.aJl2(36162) + datatype.ToString() };
                mResetColumns.Click += (s, e) =>
                {
                    // Removing the entry is all a reset needs: GetGridColumns then falls back to
                    // _defaults, and the next menu clones them afresh.
                    UserColumns.Remove(datatype);
                    action.Invoke();
                };

                // Inserting at index 0 in reverse order leaves reset first, switch second, and a
                // separator above the column items.
                menuItems.Insert(0, new SeparatorMenuItem());
                menuItems.Insert(0, mSwitchColumns);
                menuItems.Insert(0, mResetColumns);
            }
            else if (isUserDefined)
            {
                // For other datatypes the reset item is appended after a separator, below the
                // column items.
                var mReset = new ButtonMenuItem() { Text = Imaging.StringResources.aJl2(36182) };
                mReset.Click += (s, e) =>
                {
                    // Same effect as the track reset above. The key is gone until the next menu
                    // copies the defaults back in.
                    UserColumns.Remove(datatype);
                    action.Invoke();
                };

                menuItems.Add(new SeparatorMenuItem());
                menuItems.Add(mReset);
            }
        }

        /// <summary>
        /// Maps each column type to a grid column from PresenterExtensions: either a ready
        /// property, or one made by CreateTextColumn or CreateAlignedTextColumn with a header from
        /// the aJl2 lookup. Every named member of Type has a case, so the default branch is reached
        /// only by numbers without a member, such as 23 or 34 cast to Type.
        /// </summary>
        private static GridColumn GetGridColumn(Type type)
        {
            switch (type)
            {
                case Type.IconNameColumn:
                    return PresenterExtensions.ImageTextIconNameColumn;
                case Type.CalibrationColumn:
                    return PresenterExtensions.CalibrationColumn;
                case Type.UrlColumn:
                    return PresenterExtensions.UrlColumn;
                case Type.AltitudeColumn:
                    return PresenterExtensions.AltitudeColumn;
                case Type.CoordinateColumn:
                    return PresenterExtensions.CoordinateColumn;
                case Type.MarkValueColumnNumber:
                    // Both mark-value types go through CreateAlignedTextColumn on every call, with
                    // right alignment and a null second argument. They differ only in their header
                    // lookup.
                    return PresenterExtensions.CreateAlignedTextColumn(Imaging.StringResources.aJl2(36196), null, TextAlignment.Right);
                case Type.CommentColumn:
                    return PresenterExtensions.CommentColumn;
                case Type.SourceColumn:
                    return PresenterExtensions.SourceColumn;
                case Type.Count:
                    return PresenterExtensions.StatisticCount;
                case Type.Length:
                    return PresenterExtensions.StatisticLength;
                case Type.Starttime:
                    return PresenterExtensions.StatisticStarttime;
                case Type.Duration:
                    return PresenterExtensions.StatisticDuration;
                case Type.MarkValueColumnPos:
                    return PresenterExtensions.CreateAlignedTextColumn(Imaging.StringResources.aJl2(36212), null, TextAlignment.Right);
                case Type.TotalDistColumn:
                    return PresenterExtensions.TotalDistColumn;
                case Type.TotalTimeColumn:
                    return PresenterExtensions.TotalTimeColumn;
                case Type.FpColumn:
                    return PresenterExtensions.FpColumn;
                case Type.GarminShp:
                    return PresenterExtensions.GarminShpColumn;
                case Type.DatetimeColumn:
                    return PresenterExtensions.DatetimeLocalColumn;
                case Type.TimeofdayColumn:
                    return PresenterExtensions.TimeofdayColumn;
                case Type.SpeedColumn:
                    return PresenterExtensions.SpeedColumn;
                case Type.SummaryColumn:
                    return PresenterExtensions.SummaryColumn;
                case Type.DebugColumnIdParent:
                    return PresenterExtensions.CreateTextColumn(Imaging.StringResources.aJl2(36222));
                case Type.DebugColumnId:
                    return PresenterExtensions.CreateTextColumn(Imaging.StringResources.aJl2(36242));
                case Type.HeartbeatColumn:
                    // Measured values such as heart rate, cadence, temperature, pressure and depth
                    // are right-aligned. Text values such as category, place names, drive, path
                    // and file name below are left-aligned.
                    return PresenterExtensions.CreateAlignedTextColumn(Imaging.StringResources.aJl2(36374), TextHeartbeats, TextAlignment.Right);
                case Type.StepsperminuteColumn:
                    return PresenterExtensions.CreateAlignedTextColumn(Imaging.StringResources.aJl2(36416), TextCadence, TextAlignment.Right);
                case Type.TemperaturColumn:
                    return PresenterExtensions.CreateAlignedTextColumn(Imaging.StringResources.aJl2(36448), TextTemperature, TextAlignment.Right);
                case Type.PressureColumn:
                    return PresenterExtensions.CreateAlignedTextColumn(Imaging.StringResources.aJl2(36474), TextPressure, TextAlignment.Right);
                case Type.DepthColumn:
                    return PresenterExtensions.CreateAlignedTextColumn(Imaging.StringResources.aJl2(36494), TextDepth, TextAlignment.Right);
                case Type.LabelColumn:
                    return PresenterExtensions.NameColumn;
                case Type.DebugColumnTags:
                    return PresenterExtensions.CreateTextColumn(Imaging.StringResources.aJl2(35550));
                case Type.PoiCatColumn:
                    return PresenterExtensions.CreateAlignedTextColumn(Imaging.StringResources.aJl2(24858), TextCategorie, TextAlignment.Left);
                case Type.OsmSurface:
                    // OsmSurface and Tags pass the same looked-up string as both the first and the
                    // second argument.
                    return PresenterExtensions.CreateAlignedTextColumn(Imaging.StringResources.aJl2(36508), Imaging.StringResources.aJl2(36508), TextAlignment.Left);
                case Type.MapScale:
                    return PresenterExtensions.ScaleColumn;
                case Type.RecordCreated:
                    return PresenterExtensions.RecordCreatedColumn;
                case Type.ProjItemMapPos:
                    return PresenterExtensions.ProjItemMapPosColumn;
                case Type.CourseColumn:
                    return PresenterExtensions.CourseColumn;
                case Type.StyleColumn:
                    return PresenterExtensions.StyleColumn;
                case Type.ThumbColumn:
                    return PresenterExtensions.ThumbColumn;
                case Type.ContinentColumn:
                    return PresenterExtensions.CreateAlignedTextColumn(Imaging.StringResources.aJl2(36250), TextContinent, TextAlignment.Left);
                case Type.CountryColumn:
                    return PresenterExtensions.CreateAlignedTextColumn(Imaging.StringResources.aJl2(36272), TextCountry, TextAlignment.Left);
                case Type.CountryCodeColumn:
                    return PresenterExtensions.CreateAlignedTextColumn(Imaging.StringResources.aJl2(36290), TextCountryCode, TextAlignment.Left);
                case Type.CityColumn:
                    return PresenterExtensions.CreateAlignedTextColumn(Imaging.StringResources.aJl2(36316), TextCity, TextAlignment.Left);
                case Type.DriveColumn:
                    return PresenterExtensions.CreateAlignedTextColumn(Imaging.StringResources.aJl2(36328), TextDrive, TextAlignment.Left);
                case Type.PathColumn:
                    return PresenterExtensions.CreateAlignedTextColumn(Imaging.StringResources.aJl2(36342), TextDbFolder, TextAlignment.Left);
                case Type.FilenameColumn:
                    return PresenterExtensions.CreateAlignedTextColumn(Imaging.StringResources.aJl2(36354), MenuFile, TextAlignment.Left);
                case Type.FileSize:
                    return PresenterExtensions.SizeBytesColumn;
                case Type.LinksCount:
                    return PresenterExtensions.LinksCountColumn;
                case Type.PaceColumn:
                    return PresenterExtensions.PaceColumn;
                case Type.Rating:
                    return PresenterExtensions.RatingColumn;
                case Type.Tags:
                    return PresenterExtensions.CreateAlignedTextColumn(Imaging.StringResources.aJl2(35550), Imaging.StringResources.aJl2(35550), TextAlignment.Left);
                case Type.Stat_SpeedMin:
                    return PresenterExtensions.SpeedMinColumn;
                case Type.Stat_SpeedMax:
                    return PresenterExtensions.SpeedMaxColumn;
                case Type.Stat_SpeedAvg:
                    return PresenterExtensions.SpeedAvgColumn;
                case Type.Stat_SpeedAvgMoving:
                    return PresenterExtensions.SpeedAvgMovingColumn;
                case Type.Stat_TimeMoving:
                    return PresenterExtensions.TimeMovingColumn;
                case Type.Stat_TimePaused:
                    return PresenterExtensions.TimePausedColumn;
                case Type.Stat_AltSumUp:
                    return PresenterExtensions.AltSumUpColumn;
                case Type.Stat_AltSumDown:
                    return PresenterExtensions.AltSumDownColumn;
                case Type.Stat_AltMin:
                    return PresenterExtensions.AltMinColumn;
                case Type.Stat_AltMax:
                    return PresenterExtensions.AltMaxColumn;
                case Type.Stat_HeartbeatsMin:
                    return PresenterExtensions.HeartbeatsMinColumn;
                case Type.Stat_HeartbeatsMax:
                    return PresenterExtensions.HeartbeatsMaxColumn;
                case Type.Stat_HeartbeatsAvg:
                    return PresenterExtensions.HeartbeatsAvgColumn;
                case Type.Stat_StepsMin:
                    return PresenterExtensions.StepsMinColumn;
                case Type.Stat_StepsMax:
                    return PresenterExtensions.StepsMaxColumn;
                case Type.Stat_StepsAvg:
                    return PresenterExtensions.StepsAvgColumn;
                case Type.Stat_Sport:
                    return PresenterExtensions.SportColumn;
                case Type.Stat_Area:
                    return PresenterExtensions.AreaColumn;
                case Type.GrmTrExt_Calories:
                    return PresenterExtensions.GarminTrackExtCaloriesColumn;
                case Type.GrmTrExt_AvgCadence:
                    return PresenterExtensions.GarminTrackExtAvgCadenceColumn;
                case Type.GrmTrExt_AltAscent:
                    return PresenterExtensions.GarminTrackExtAscentMetersColumn;
                case Type.GrmTrExt_AltDescent:
                    return PresenterExtensions.GarminTrackExtDescentMetersColumn;
                default:
                    return null;
            }
        }

        /// <summary>
        /// One layout entry: which column it is and whether it is shown. It holds only an enum and
        /// a bool, so the memberwise copy made by Clone is fully independent of its source. The
        /// parameterless constructor lets Json.NET create instances when reading saved sets.
        /// </summary>
        public class Column
        {
            public Type Type { get; set; }

            public bool Visible { get; set; }

            public Column()
            {
            }

            public Column(Type type, bool visible)
            {
                Type = type;
                Visible = visible;
            }

            /// <summary>
            /// Kept out of JSON because it is a computed property that returns a new object on
            /// every read, not stored data.
            /// </summary>
            [JsonIgnore]
            public Column Clone
            {
                get { return MemberwiseClone() as Column; }
            }
        }

        /// <summary>
        /// Explicit numbers fix each member's value regardless of declaration order. Gaps such as
        /// 23, 34 and 42 have no member, and the statistic and extension groups start at 100 and
        /// 200. Changing a number changes which column any number-based stored value maps to.
        /// </summary>
        public enum Type
        {
            IconNameColumn = 1,
            CalibrationColumn = 2,
            UrlColumn = 3,
            AltitudeColumn = 4,
            CoordinateColumn = 5,
            MarkValueColumnNumber = 6,
            CommentColumn = 7,
            SourceColumn = 8,
            Count = 9,
            Length = 10,
            Starttime = 11,
            Duration = 12,
            MarkValueColumnPos = 13,
            TotalDistColumn = 14,
            TotalTimeColumn = 15,
            FpColumn = 16,
            GarminShp = 17,
            DatetimeColumn = 18,
            TimeofdayColumn = 19,
            SpeedColumn = 20,
            SummaryColumn = 21,
            DebugColumnIdParent = 22,
            DebugColumnId = 24,
            HeartbeatColumn = 25,
            StepsperminuteColumn = 26,
            TemperaturColumn = 27,
            PressureColumn = 28,
            DepthColumn = 29,
            LabelColumn = 30,
            DebugColumnTags = 31,
            PoiCatColumn = 32,
            OsmSurface = 33,
            MapScale = 35,
            RecordCreated = 36,
            ProjItemMapPos = 37,
            CourseColumn = 38,
            StyleColumn = 39,
            ThumbColumn = 40,
            ContinentColumn = 41,
            CountryColumn = 43,
            CountryCodeColumn = 44,
            CityColumn = 45,
            DriveColumn = 46,
            PathColumn = 47,
            FilenameColumn = 48,
            FileSize = 49,
            LinksCount = 50,
            PaceColumn = 51,
            Rating = 52,
            Tags = 53,
            Stat_SpeedMin = 100,
            Stat_SpeedMax = 101,
            Stat_SpeedAvg = 102,
            Stat_SpeedAvgMoving = 103,
            Stat_TimeMoving = 104,
            Stat_TimePaused = 105,
            Stat_AltSumUp = 106,
            Stat_AltSumDown = 107,
            Stat_AltMin = 108,
            Stat_AltMax = 109,
            Stat_HeartbeatsMin = 110,
            Stat_HeartbeatsMax = 111,
            Stat_HeartbeatsAvg = 112,
            Stat_StepsMin = 113,
            Stat_StepsMax = 114,
            Stat_StepsAvg = 115,
            Stat_Sport = 116,
            Stat_Area = 130,
            GrmTrExt_Calories = 200,
            GrmTrExt_AvgCadence = 201,
            GrmTrExt_AltAscent = 202,
            GrmTrExt_AltDescent = 203,
        }
    }
}
