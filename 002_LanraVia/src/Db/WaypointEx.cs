using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Maps;

namespace LanraVia.Db
{
    /// <summary>
    /// A waypoint with its database, as the explorer and the map show it.
    /// </summary>
    public class WaypointEx : IMarkEx, IComparable, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>A waypoint of a portal's result keeps the id the portal gives (id not 0).</summary>
        public WaypointEx(IMark mark, ViewModel viewmodel = null, long id = 0)
        {
            Mark = mark;
            Viewmodel = viewmodel;
            ID = id != 0 ? id : DbExtensions.NewRandomID;
        }

        public EnumsConsts.eDatatypes Datatype => EnumsConsts.eDatatypes.Waypoint;
        public IMark Mark { get; set; }
        public ViewModel Viewmodel { get; set; }
        public bool IsReadOnly => Viewmodel?.IsReadOnly ?? false;
        public Segments Track { get => _track ?? (_track = new Segments()); set => _track = value; }
        Segments _track;
        public LocationArea BoundingBox => new LocationArea((Mark as Waypoint)?.Coordinate);
        /// <summary>The map's marks follow a change of Hidden through PropertyChanged.</summary>
        public bool Hidden { get => _hidden; set { _hidden = value; PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Hidden))); } }
        bool _hidden;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public string Name2 { get; set; }
        public bool NeedRecalc { get; set; }
        public long ID { get; set; }
        public LocationVector Vector { get; set; }
        public IMarkEx Clone => new WaypointEx(Mark?.Clone as Waypoint, Viewmodel);
        public Coordinate Startpoint => (Mark as Waypoint)?.Coordinate;
        public MouseHit MouseHit { get; set; }
        /// <summary>The planner that plans this waypoint, while it is planned.</summary>
        public ITourPlanner TourPlanner { get; set; }
        /// <summary>The legend file shown with the waypoint, when it has one.</summary>
        public string LegendFile { get; set; }
        /// <summary>Data shown with the waypoint in its details (a chart).</summary>
        public MoreData MoreData { get; set; }

        public void SetVectorStart(Coordinate coo)
        {
            Vector = new LocationVector(Startpoint, coo);
        }

        public async Task Save(bool full_save)
        {
            Viewmodel?.SaveMark(Mark);
        }

        /// <summary>The track of a shared location's positions, when one is kept with it.</summary>
        public TrackEx SharedLocationTrackEx { get; set; }

        /// <summary>The label of a shared location as last made by GetSharedLabel.</summary>
        public string SharedLabel { get; private set; }

        /// <summary>
        /// The label of a shared location from its live service (the one of its Source when
        /// server is null), or its name; it is kept as SharedLabel.
        /// </summary>
        public string GetSharedLabel(Live.ILiveLocation server)
        {
            var wp = Mark as Waypoint;
            server = server ?? Live.LiveLocation.GetServer(wp?.Source);
            SharedLabel = (server != null && wp != null ? server.GetLabel(wp) : null) ?? Mark?.Name;
            return SharedLabel;
        }

        public override string ToString() => Mark?.Name;

        public int CompareTo(object obj) => string.Compare(Mark?.Name, (obj as IMarkEx)?.Mark?.Name, StringComparison.CurrentCulture);
    }
}
