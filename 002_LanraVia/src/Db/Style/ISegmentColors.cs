using System.Collections.Generic;
using LanraVia.Geo;
using LanraVia.Qmv;

namespace LanraVia.Db.Style
{
    /// <summary>
    /// A line cut into pieces of one colour each (by speed, altitude...): the pieces with their
    /// styles, and the colour of each point.
    /// </summary>
    public interface ISegmentColors
    {
        List<Segment> Segments { get; }
        List<SingleStyle> Styles { get; }
        /// <summary>
        /// The ARGB colour of the point with this index, counted over all points of the line.
        /// </summary>
        int GetColor1(int pointIndex);
    }
}
