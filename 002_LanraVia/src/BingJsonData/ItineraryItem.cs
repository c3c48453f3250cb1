namespace BingJsonData
{
    /// <summary>
    /// One direction of a route leg: the maneuver, where it is, and the distance (km) and
    /// duration (s) to the next one.
    /// </summary>
    public class ItineraryItem
    {
        public Instruction instruction { get; set; }
        public Point maneuverPoint { get; set; }
        public double travelDistance { get; set; }
        public int travelDuration { get; set; }
    }
}
