/*
 * Adapts a dashboard panel to the IMarkEx mark contract. The constructor keeps the panel and gives
 * the point a new Waypoint named after the panel's element. Most other members only store and
 * return values that callers set. Compare orders points by their mark names. Reading Clone or
 * Startpoint throws.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

using SylaNor.Maps.Dashboard;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Qmv;

namespace CALRIRO
{
    public class Point : IMarkEx
    {
        /// <summary>
        /// a and its Element must be non-null, because Element.ToString() is called to build the
        /// waypoint name.
        /// </summary>
        public Point(IDashPanel a)
        {
            DashPanel         = a;
            Mark              = new Waypoint { Name = a.Element.ToString() };
        }

        private readonly EnumsConsts.eDatatypes m_datatype;
        public EnumsConsts.eDatatypes Datatype => m_datatype;

	    private IDashPanel                         m_wpElement;
        public IDashPanel DashPanel { get => m_wpElement; set => m_wpElement = value; }

// IMark
        private IMark m_mark;
        public IMark Mark
        {
            get => m_mark;
            set
            {
                // Replacing the mark drops the waypoint made in the constructor, and no other
                // field is updated to match.
                m_mark = value;
            }
        }


        private ViewModel m_view;
        public ViewModel Viewmodel { get => m_view; set { m_view = value; } }
        /// <summary>
        /// Always false, so consumers treat every point as editable.
        /// </summary>
        public bool      IsReadOnly => false;

        private Segments m_track;
        public Segments Track           { get => m_track; set { m_track = value; } }

        private readonly LocationArea m_boundingBox;
        public LocationArea BoundingBox => m_boundingBox;

        public VectorMap VectorMap      { get; set; }
        public bool      Hidden         { get; set; }
        public string    Name2          { get; set; }
        public bool      NeedRecalc     { get; set; }
        public long      ID             { get; set; }

        public LocationVector Vector    { get; set; }
        /// <summary>
        /// Both getters throw NotSupportedException on every read, so IMarkEx callers must not read
        /// Clone or Startpoint on a Point.
        /// </summary>
        public IMarkEx        Clone     => throw new NotSupportedException();
        public Coordinate     Startpoint => throw new NotSupportedException();

        MouseHit          m_hitPosition;
        public MouseHit   MouseHit { get { return m_hitPosition; } set { m_hitPosition = value; } }

        public void SetVectorStart(Coordinate a)
        {
        }

        public int Compare(object a)
        {
            // Orders marks by name with culture-sensitive string comparison. a must be another
            // Point or a MapEx whose Mark has a name, or the call throws.
            return (Mark.Name.CompareTo(a is Point other ? other.Mark.Name : (a as MapEx).Mark.Name));
        }

        public void Save(bool full_save)
        {
        }
    }
}
