using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Maps;

namespace LanraVia.Db
{
    /// <summary>
    /// A track with its database and its points (Track), read from the database when first asked for.
    /// </summary>
    public class TrackEx : IMarkWithPointsEx, IComparable
    {
        public TrackEx(Track mark, ViewModel viewmodel)
        {
            Mark = mark;
            Viewmodel = viewmodel;
            ID = DbExtensions.NewRandomID;
        }

        public EnumsConsts.eDatatypes Datatype => EnumsConsts.eDatatypes.Track;
        public IMark Mark { get; set; }
        public ViewModel Viewmodel { get; set; }
        public bool IsReadOnly => Viewmodel?.IsReadOnly ?? false;
        public Segments Track { get => _track ?? (_track = Mark == null || Mark.Id == 0 || Viewmodel == null ? new Segments() : Viewmodel.GetSegments(Mark)); set => _track = value; }
        Segments _track;
        public LocationArea BoundingBox => BoundingBoxOfPoints();
        public bool Hidden { get; set; }
        public string Name2 { get; set; }
        public bool NeedRecalc { get; set; }
        public long ID { get; set; }
        public LocationVector Vector { get; set; }
        /// <summary>The copy holds copies of the points, so undo (UndoEdit) can bring them back.</summary>
        public IMarkEx Clone => new TrackEx(Mark?.Clone as Track, Viewmodel) { Track = CopyOfTrack() };
        public Coordinate Startpoint => Track.FirstOrDefault()?.FirstOrDefault()?.Coordinate;
        public MouseHit MouseHit { get; set; }

        public void SetVectorStart(Coordinate coo)
        {
            Vector = new LocationVector(Startpoint, coo);
        }

        /// <summary>Recomputes the statistics of the track from its points.</summary>
        public void UpdaeStatistik()
        {
            Statistic.StatsManager.UpdateTrackStatistic(Mark, Track);
        }

        public async Task Save(bool full_save)
        {
            Viewmodel?.SaveMark(Mark);
            if (full_save && Viewmodel != null && !Viewmodel.IsReadOnly)
            {
                Viewmodel.DeleteTrackpoints(Mark.Id, DeleteMode.Delete);
                int pos = 0;
                foreach (var p in Track.SelectMany(s => s))
                {
                    p.IdParent = Mark.Id;
                    p.Pos = ++pos;
                    p.Id = 0;
                }
                Viewmodel.SavePointsAdd(Track.SelectMany(s => s).ToList());
            }
        }

        public MoreData MoreData { get; set; }
        public ITourPlanner TourPlanner { get; set; }
        public UndoEdit Undo => _undo ?? (_undo = new UndoEdit(this));
        UndoEdit _undo;

        /// <summary>
        /// Puts a point into the track at insert_at (over all segments), or at the end of the last
        /// segment; a null point starts a new segment for the next one. Always false: a track is
        /// never closed by a point.
        /// </summary>
        public bool AddPoint(IMarkPoint point, int insert_at = int.MaxValue)
        {
            if (point == null)
            {
                _newSegmentOnNextPoint = true;
                return false;
            }
            var tp = point as Trackpoint ?? new Trackpoint { Coordinate = point.Coordinate, Datetime = point.Datetime };
            if (_newSegmentOnNextPoint || Track.Count == 0)
            {
                // the first point (Fp) of a segment is where the stored track starts it again
                tp.Fp = true;
                Track.Add(new Segment());
                _newSegmentOnNextPoint = false;
            }
            int offset = 0;
            foreach (var segment in Track)
            {
                if (insert_at < offset + segment.Count)
                {
                    segment.Insert(Math.Max(0, insert_at - offset), tp);
                    return false;
                }
                offset += segment.Count;
            }
            Track[Track.Count - 1].Add(tp);
            return false;
        }
        bool _newSegmentOnNextPoint;

        /// <summary>
        /// Logs a position: a first point starts a new segment, any other is taken only when it
        /// lies at least resolution meters from the last point. With save the point is written to
        /// the database at once. Returns the point taken, or null.
        /// </summary>
        public Trackpoint AppendPoint(Coordinate location, bool firstpoint, int resolution, bool save, Action<Trackpoint> added)
        {
            var last = Track.LastOrDefault()?.LastOrDefault();
            if (!firstpoint && last != null && Calculations.CalcDistanceMeter(last.Coordinate, location) < resolution)
                return null;
            var tp = new Trackpoint { Coordinate = location, Fp = firstpoint || last == null, Pos = CountPoints() + 1 };
            Track.AddPoint(tp);
            if (save && Viewmodel != null && Mark.Id != 0 && !Viewmodel.IsReadOnly)
            {
                tp.IdParent = Mark.Id;
                Viewmodel.SavePointsAdd(new List<Trackpoint> { tp });
            }
            added?.Invoke(tp);
            return tp;
        }

        public void ClearPoints() => Track.Clear();

        public int CountPoints() => Track.Sum(s => s.Count);

        Segments CopyOfTrack()
        {
            var copy = new Segments();
            foreach (var s in Track) copy.Add(new Segment(s.Select(p => (IMarkPoint)p.Clone)) { RouteWP = s.RouteWP });
            return copy;
        }

        LocationArea BoundingBoxOfPoints()
        {
            var area = new LocationArea();
            foreach (var s in Track) area.Join(s.BoundingBox);
            return area;
        }

        public override string ToString() => Mark?.Name;

        public int CompareTo(object obj) => string.Compare(Mark?.Name, (obj as IMarkEx)?.Mark?.Name, StringComparison.CurrentCulture);
    }
}
