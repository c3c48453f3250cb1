namespace LanraVia.Geo
{
    /// <summary>
    /// Cuts tracks down to an area, so that drawing a tile takes only the points near it.
    /// </summary>
    public static class Clipping
    {
        /// <summary>
        /// The runs of points of each segment that lie in the area, each with the point before and
        /// after it, so that the lines still reach the area's edge.
        /// </summary>
        public static Segments ClipSegmentsAtTile(Segments segments, LocationArea area)
        {
            var result = new Segments();
            foreach (var segment in segments)
            {
                Segment run = null;
                for (int i = 0; i < segment.Count; i++)
                {
                    // A point counts when it or the next one lies in the area, so a run starts with
                    // the point before the area.
                    bool inside = area.IsPointIn(segment[i].Coordinate)
                        || (i + 1 < segment.Count && area.IsPointIn(segment[i + 1].Coordinate));
                    if (inside)
                    {
                        if (run == null)
                        {
                            run = new Segment();
                            result.Add(run);
                        }
                        run.Add(segment[i]);
                    }
                    else if (run != null)
                    {
                        run.Add(segment[i]);
                        run = null;
                    }
                }
            }
            return result;
        }
    }
}
