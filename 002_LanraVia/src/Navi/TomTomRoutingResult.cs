using System.Collections.Generic;

namespace LanraVia.Navi
{
    /// <summary>
    /// The JSON answer of the TomTom routing service (calculateRoute), as far as NaviTomTom reads it.
    /// </summary>
    public class TomTomRoutingResult
    {
        public class Root
        {
            public List<Route> routes { get; set; }
        }

        public class Route
        {
            public Summary summary { get; set; }
            public List<Leg> legs { get; set; }
            public List<Section> sections { get; set; }
            public Guidance guidance { get; set; }
        }

        public class Summary
        {
            public int lengthInMeters { get; set; }
            public int travelTimeInSeconds { get; set; }
        }

        public class Leg
        {
            public List<Point> points { get; set; }
        }

        public class Point
        {
            public double latitude { get; set; }
            public double longitude { get; set; }
        }

        public class Section
        {
            public int startPointIndex { get; set; }
            public int endPointIndex { get; set; }
            public string sectionType { get; set; }
            public string simpleCategory { get; set; }
            public int delayInSeconds { get; set; }
        }

        public class Guidance
        {
            public List<Instruction> instructions { get; set; }
        }

        public class Instruction
        {
            public int routeOffsetInMeters { get; set; }
            public int travelTimeInSeconds { get; set; }
            public Point point { get; set; }
            public string instructionType { get; set; }
            public string maneuver { get; set; }
            public string message { get; set; }
            public string drivingSide { get; set; }
            public int? roundaboutExitNumber { get; set; }
            public int? turnAngleInDecimalDegrees { get; set; }

            public bool RightSideDriving => drivingSide != "LEFT";
        }
    }
}
