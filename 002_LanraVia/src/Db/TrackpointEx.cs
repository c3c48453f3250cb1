using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Maps;

namespace LanraVia.Db
{
    /// <summary>
    /// A point of a track, with the track it belongs to.
    /// </summary>
    public class TrackpointEx : IMarkPointEx, IComparable
    {
        public TrackpointEx(Trackpoint mark, ViewModel viewmodel)
        {
            Mark = mark;
            Viewmodel = viewmodel;
            ID = DbExtensions.NewRandomID;
        }

        public TrackpointEx(Trackpoint mark, TrackEx parent) : this(mark, parent?.Viewmodel)
        {
            Parent = parent;
        }

        public TrackEx Parent { get; set; }
        IMarkEx IMarkPointEx.Parent => Parent;

        public EnumsConsts.eDatatypes Datatype => EnumsConsts.eDatatypes.TrackPoint;
        public IMark Mark { get; set; }
        public ViewModel Viewmodel { get; set; }
        public bool IsReadOnly => Viewmodel?.IsReadOnly ?? false;
        public Segments Track { get => _track ?? (_track = new Segments()); set => _track = value; }
        Segments _track;
        public LocationArea BoundingBox => new LocationArea((Mark as Trackpoint)?.Coordinate);
        public bool Hidden { get; set; }
        public string Name2 { get; set; }
        public bool NeedRecalc { get; set; }
        public long ID { get; set; }
        public LocationVector Vector { get; set; }
        public IMarkEx Clone => new TrackpointEx(Mark?.Clone as Trackpoint, Viewmodel);
        public Coordinate Startpoint => (Mark as Trackpoint)?.Coordinate;
        public MouseHit MouseHit { get; set; }

        public void SetVectorStart(Coordinate coo)
        {
            Vector = new LocationVector(Startpoint, coo);
        }

        public async Task Save(bool full_save)
        {
            Viewmodel?.SavePoint(Mark as IMarkPoint);
        }

        /// <summary>The distance from the point of the given mark to this point, as text; empty when either has none.</summary>
        public string PointDistInfo(IMarkEx from) => from?.Startpoint == null || Startpoint == null ? string.Empty : Calculations.CalcDistanceMeter(from.Startpoint, Startpoint).ToStringDist();

        public override string ToString() => Mark?.Name;

        public int CompareTo(object obj) => string.Compare(Mark?.Name, (obj as IMarkEx)?.Mark?.Name, StringComparison.CurrentCulture);
    }
}
