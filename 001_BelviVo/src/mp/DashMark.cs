/*
 * Adapts a dashboard panel to the map-mark interface so it can sit alongside other marks. The
 * constructor keeps the panel and builds a Waypoint named after the panel's element text. That
 * Waypoint becomes Mark, and compareTo orders marks by its name.
 */
namespace mp
{
    using LanraVia.Db;
    using LanraVia.Geo;
    using LanraVia.Maps;
    using SylaNor.Maps.Dashboard;
    using System;

    public class DashMark : IMarkEx
    {
        public IDashPanel DashPanel { get; set; }

        public DashMark(IDashPanel panel)
        {
            DashPanel = panel;
            Waypoint waypoint = new Waypoint();
            // Panel.Element must not be null here, or ToString throws before Mark is assigned.
            waypoint.Name = panel.Element.ToString();
            Mark = waypoint;
        }

        public EnumsConsts.eDatatypes Datatype { get; }
        public IMark Mark { get; set; }
        public ViewModel Viewmodel { get; set; }
        public bool IsReadOnly { get; }
        public Segments Track { get; set; }
        public LocationArea BoundingBox { get; }
        public LanraVia.Qmv.VectorMap tilesource { get; set; }
        public bool Hidden { get; set; } = false;
        public string Name2 { get; set; }
        public bool NeedRecalc { get; set; }

        public long ID { get; set; }

        /// <summary>
        /// A polygon or line
        /// </summary>
        public LocationVector Vector { get; set; }
        public IMarkEx Clone => throw new NotImplementedException();
        public Coordinate Startpoint => throw new NotImplementedException();
        public MouseHit MouseHit { get; set; }
        public void SetVectorStart(Coordinate p)
        {
        }

        /// <summary>
        /// Uses culture-aware string.CompareTo on the names, so "Alt" against "Speed" gives a
        /// negative result; a null Mark.Name on this side throws.
        /// </summary>
        public int compareTo(object v)
        {
            // v is another DashMark or a MapEx; any other argument makes the cast yield null and
            // the call throws.
            return Mark.Name.CompareTo(v is DashMark other ? other.Mark.Name : ((v as MapEx).Mark as IMark).Name);
        }

        public void Save(bool full_save)
        {
        }
    }
}
