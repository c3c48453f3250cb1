using System.Collections.Generic;
using System;
using System.Collections.Generic;
using System.Threading;

namespace LanraVia.Db
{
    /// <summary>Ids and comparisons of marks.</summary>
    public static class DbExtensions
    {
        extension(IMarkEx markex)
        {
            /// <summary>The name of the table the mark stands in.</summary>
            public string MarkTable => DbHelper.GetParent(markex)?.Mark?.Name;

            /// <summary>The mark itself, as a selection names its first one.</summary>
            public IMark MarkFirstItem => markex.Mark;
        }

        /// <summary>The stored connection of a tree item: its own mark, or the connection whose root folder it is.</summary>
        public static Connection Connection(this IMarkEx markex) => markex?.Mark as Connection ?? (markex?.Mark as FolderItem)?.Connection;

        /// <summary>True when the mark is the file of one of the program's standard databases.</summary>
        public static bool IsStandardDb(IMark mark) => (mark as FileItem)?.IsStandardDb ?? false;

        static int _nextId;
        static readonly Random _random = new Random();

        /// <summary>A random positive id for a mark that is not (yet) stored.</summary>
        public static long NewRandomID
        {
            get
            {
                lock (_random) return (long)(_random.NextDouble() * long.MaxValue) + 1;
            }
        }

        /// <summary>Ids counting up from 1, for marks made while the program runs.</summary>
        public static int NewNextID => Interlocked.Increment(ref _nextId);

        /// <summary>
        /// Two wrappers stand for the same record when they hold the same mark, or the same stored
        /// record (type and Id) of the same database.
        /// </summary>
        public static bool IsSame(this IMarkEx m1, IMarkEx m2)
        {
            if (m1 == null || m2 == null) return false;
            if (ReferenceEquals(m1, m2) || ReferenceEquals(m1.Mark, m2.Mark)) return true;
            if (m1.Mark == null || m2.Mark == null) return m1.ID == m2.ID;
            if (m1.Mark.Id == 0 || m2.Mark.Id == 0) return false;
            return m1.Mark.GetType() == m2.Mark.GetType() && m1.Mark.Id == m2.Mark.Id && m1.Viewmodel?.Path == m2.Viewmodel?.Path;
        }

        /// <summary>
        /// True when both selections hold the same marks in the same order.
        /// </summary>
        public static bool IsSame(this Selection s1, Selection s2)
        {
            if (s1 == null || s2 == null) return false;
            if (ReferenceEquals(s1, s2)) return true;
            if (s1.Count != s2.Count) return false;
            for (int i = 0; i < s1.Count; i++)
                if (!s1[i].IsSame(s2[i])) return false;
            return true;
        }

        /// <summary>The text of the mark's UID.</summary>
        public static string UidString(this IMarkEx m)
        {
            return UID.Create(m).ToString();
        }

        /// <summary>
        /// The mark as a stop of a route: a copy of a waypoint, a route waypoint itself, a new one
        /// at any other point; null for a mark that is no point.
        /// </summary>
        public static RouteWaypoint ToRwp(this IMark mark)
        {
            if (mark is Waypoint waypoint)
                return waypoint.ToRwp;
            if (mark is RouteWaypoint rwp)
                return rwp;
            if (mark is IMarkPoint point)
                return new RouteWaypoint { Name = mark.Name, Coordinate = point.Coordinate };
            return null;
        }

        /// <summary>True for a map that brings POIs (its categories show under it in the project tree).</summary>
        public static bool IsPoiSource(this IMarkEx markex) => (markex as MapEx)?.PoiSource != null;

        public static bool IsNewMark(this IMark mark) => DbHelper.IsNewMark(mark);

        /// <summary>
        /// A tour as a tour portal found it: flagged 65536 and with its download link in Source
        /// until its points are read (OnlinePortal.FullDataDownloaded clears both).
        /// </summary>
        public static bool IsTourNeedFullDownload(this IMarkEx markex) => markex?.Mark != null && HelperX.IsFlagSet(markex.Mark.Flags, 65536) && !string.IsNullOrEmpty(markex.Mark.Source);

        /// <summary>A waypoint shared with others (flag EnumsConsts.eFlag.Shared).</summary>
        public static bool IsSharedLocation(IMarkEx markex)
        {
            return markex?.Mark is Waypoint && HelperX.IsFlagSet(markex.Mark.Flags, EnumsConsts.eFlag.Shared);
        }

        /// <summary>The stations among the route points (see RouteEx.JustStations).</summary>
        public static List<RouteWaypoint> JustStations(this List<RouteWaypoint> rwps) => RouteEx.JustStations(rwps);

        /// <summary>The device or cloud a mark comes from; null for marks of local files.</summary>
        public static IExternalDataProvider ExternalDataProvider(this IMarkEx markex)
        {
            return (markex?.Mark as FileItem)?.ExternalDataProvider ?? (markex?.Mark as GpsDevice)?.ExternalDataProvider;
        }

        /// <summary>A copy of the mark with all its data.</summary>
        public static IMarkEx FullClone(this IMarkEx markex) => markex.Clone;

        /// <summary>A copy of the mark with all its data and its points.</summary>
        public static IMarkEx FullCloneWithPoints(this IMarkEx markex) => markex.Clone;

        /// <summary>A copy of the mark as its database holds it (before unsaved edits); a mark not stored yet is copied as it is.</summary>
        public static IMarkEx FullCloneFromDb(this IMarkEx markex)
        {
            var copy = markex.Clone;
            var vm = markex.Viewmodel;
            var id = markex.Mark?.Id ?? 0;
            if (vm == null || id == 0)
                return copy;
            IMark stored = markex.Mark switch
            {
                RouteWaypoint _ => vm.GetRouteWaypoint(id),
                Waypoint _ => vm.GetWaypoint(id),
                Track _ => vm.GetTrack(id),
                Route _ => vm.GetRoute(id),
                MapItem _ => vm.GetMap(id),
                _ => null
            };
            if (stored != null)
                copy.Mark = stored;
            return copy;
        }

        /// <summary>The real path of a path relative to the program's root folder.</summary>
        public static string ToRealPath(this string qvmpath) => Files.Rootfolder.ToRealPath(qvmpath);

        /// <summary>True when a synced mark keeps its stored dates on saving (IMarkSync.KeepDates).</summary>
        public static bool SyncKeepCreatedDate(this IMark mark) => (mark as IMarkSync)?.KeepDates ?? false;

        /// <summary>The kind of record a mark is.</summary>
        public static EnumsConsts.eDatatypes Datatype(this IMark mark) => DbHelper.Datatype(mark);

        /// <summary>The kind of record a style belongs to.</summary>
        public static EnumsConsts.eDatatypes Datatype(this IMarkStyle style) => DbHelper.Datatype(style as IMark);

        /// <summary>The position of a mark that has one (points and photos); null for others.</summary>
        public static Geo.Coordinate Coordinate(this IMark mark)
        {
            if (mark is IMarkPoint point) return point.Coordinate;
            if (mark is Photo photo) return photo.Coordinate;
            return null;
        }

        /// <summary>The position of the mark of a wrapper (see Coordinate(IMark)).</summary>
        public static Geo.Coordinate Coordinate(this IMarkEx markex) => markex?.Mark?.Coordinate();

        /// <summary>True for a mark that lies in the deleted records of its table.</summary>
        public static bool IsFromDeletedTable(this IMarkEx markex) => markex?.Mark?.Deleted ?? false;

        /// <summary>True for a mark whose data may be changed (its data is not read-only).</summary>
        public static bool IsEditable(this IMarkEx markex) => markex != null && !markex.IsReadOnly;

        /// <summary>The track or route a point belongs to; null for a mark that is no point.</summary>
        public static IMarkEx Parent(this IMarkEx markex) => (markex as IMarkPointEx)?.Parent;

        /// <summary>The first point of a track or route as a point of it; a waypoint is its own point; null without points.</summary>
        public static IMarkEx FirstPoint(this IMarkEx markex) => PointAt(markex, true);

        /// <summary>The last point of a track or route as a point of it; a waypoint is its own point; null without points.</summary>
        public static IMarkEx LastPoint(this IMarkEx markex) => PointAt(markex, false);

        static IMarkEx PointAt(IMarkEx markex, bool first)
        {
            if (markex is TrackEx track)
            {
                var count = track.CountPoints();
                return count == 0 ? null : new TrackpointEx(track.Track.GetPoint(first ? 0 : count - 1) as Trackpoint, track);
            }
            if (markex is RouteEx route)
            {
                var count = route.RWPs.Count;
                return count == 0 ? null : new RouteWaypointEx(route.RWPs[first ? 0 : count - 1], route);
            }
            return markex is WaypointEx ? markex : null;
        }

        /// <summary>Copies colors, sizes, symbol, style flags and extra style to another style.</summary>
        public static void CopyStyleToStyle(this IMarkStyle source, IMarkStyle dest)
        {
            if (source == null || dest == null) return;
            dest.Color1 = source.Color1;
            dest.Color2 = source.Color2;
            dest.Size1 = source.Size1;
            dest.Size2 = source.Size2;
            dest.Symbol = source.Symbol;
            dest.Flagstyle = source.Flagstyle;
            dest.MarkStyleEx = source.MarkStyleEx;
        }

        /// <summary>Copies the style to a mark that has a style; other marks stay as they are.</summary>
        public static void CopyStyleToMark(this IMarkStyle source, IMark mark) => source.CopyStyleToStyle(mark as IMarkStyle);

        /// <summary>True when the style has been set up: it has style flags, a symbol or a color.</summary>
        public static bool IsProperInit(this IMarkStyle style) => style != null && (style.Flagstyle != 0 || !string.IsNullOrEmpty(style.Symbol) || style.Color1 != 0);

        /// <summary>True when a symbol is tinted with Color1 (style flag 16, "tinted").</summary>
        public static bool RenderInnerColor(this IMarkStyle style) => HelperX.IsFlagSet(style.Flagstyle, 16);

        /// <summary>True when a symbol gets the outline color Color2.</summary>
        public static bool RenderOuterColor(this IMarkStyle style) => style.Color2 != 0;

        public static bool RenderInnerColor(this IMark mark) => ((IMarkStyle)mark).RenderInnerColor();

        public static bool RenderOuterColor(this IMark mark) => ((IMarkStyle)mark).RenderOuterColor();

        /// <summary>True when the mark lies in the category or file parent (by their UIDs).</summary>
        public static bool IsChildOf(this IMarkEx markex, IMarkEx parent) => parent != null && UID.Create(markex).IsChildOf(UID.Create(parent));

#pragma warning disable CS0618
        /// <summary>The style as one text, the key of its cached bitmap.</summary>
        public static string GetStyleToString(this IMarkStyle style) => DbHelper.GetStyleToString(style);
#pragma warning restore CS0618
    }
}
