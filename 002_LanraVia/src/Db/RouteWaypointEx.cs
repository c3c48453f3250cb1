using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Maps;

namespace LanraVia.Db
{
    /// <summary>
    /// A point of a route, with the route it belongs to.
    /// </summary>
    public class RouteWaypointEx : IMarkPointEx, IComparable
    {
        public RouteWaypointEx(RouteWaypoint mark, ViewModel viewmodel)
        {
            Mark = mark;
            Viewmodel = viewmodel;
            ID = DbExtensions.NewRandomID;
        }

        public RouteWaypointEx(RouteWaypoint mark, RouteEx parent) : this(mark, parent?.Viewmodel)
        {
            Parent = parent;
        }

        public RouteEx Parent { get; set; }
        IMarkEx IMarkPointEx.Parent => Parent;

        public EnumsConsts.eDatatypes Datatype => EnumsConsts.eDatatypes.RouteWP;
        public IMark Mark { get; set; }
        public ViewModel Viewmodel { get; set; }
        public bool IsReadOnly => Viewmodel?.IsReadOnly ?? false;
        public Segments Track { get => _track ?? (_track = new Segments()); set => _track = value; }
        Segments _track;
        public LocationArea BoundingBox => new LocationArea((Mark as RouteWaypoint)?.Coordinate);
        public bool Hidden { get; set; }
        public string Name2 { get; set; }
        public bool NeedRecalc { get; set; }
        public long ID { get; set; }
        public LocationVector Vector { get; set; }
        public IMarkEx Clone => new RouteWaypointEx(Mark?.Clone as RouteWaypoint, Viewmodel);
        public Coordinate Startpoint => (Mark as RouteWaypoint)?.Coordinate;
        public MouseHit MouseHit { get; set; }

        public void SetVectorStart(Coordinate coo)
        {
            Vector = new LocationVector(Startpoint, coo);
        }

        public async Task Save(bool full_save)
        {
            Viewmodel?.SavePoint(Mark as IMarkPoint);
        }

        public override string ToString() => Mark?.Name;

        public int CompareTo(object obj) => string.Compare(Mark?.Name, (obj as IMarkEx)?.Mark?.Name, StringComparison.CurrentCulture);
    }
}
