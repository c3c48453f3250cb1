namespace LanraVia.Geo
{
    /// <summary>
    /// Distance and course from a start (the search center, the own position) to a target. With
    /// no start or target, both are 0 and Info is empty.
    /// </summary>
    public class LocationVector
    {
        public LocationVector(Coordinate target, Coordinate start)
        {
            Target = target;
            Start = start;
            if (target != null && start != null)
            {
                Distance = Calculations.CalcDistanceMeter(start, target);
                Course = Calculations.CalcCourse(start, target);
            }
        }

        public Coordinate Target { get; }
        public Coordinate Start { get; }
        /// <summary>Meters.</summary>
        public double Distance { get; }
        public double Course { get; }

        public string Info => Target == null || Start == null ? "" : Units.ToStringDistCourse(Distance, Course, true);
    }
}
