/*
 * Builds Selection objects from fixed sample data: two waypoints, one track of three points and
 * one route of three waypoints. Each method creates the plain records, wraps them in the matching
 * extended object and hands that object to a Selection constructor.
 */
using LanraVia.Geo;
using System.Collections.Generic;
using System.Linq;

namespace LanraVia.Db
{
    public class TestMarks
    {
        public static Selection SelectionWps()
        {
            var wps = new List<Waypoint>()
            {
                new Waypoint()
                {
                    Name="Test_Wp_1",
                    IdCat=1,
                    Info="Test_Wp_1_info",
                    Lat=-22, Lon=18,
                },
                new Waypoint()
                {
                    Name="Test_Wp_2",
                    IdCat=1,
                    Info="Test_Wp_2_info",
                    Lat=-22.1, Lon=18.2,
                },
            };

            // Each waypoint is turned into a mark through DbHelper.NewMarkEx before the Selection
            // is built from the sequence.
            return new Selection(wps.Select(m => DbHelper.NewMarkEx(m)));
        }

        public static Selection SelectionTracks()
        {
            var wps = new List<Trackpoint>()
            {
                new Trackpoint()
                {
                    // IdParent 1 equals the Id given to the track below. The points step by 0.1 in
                    // Lat at a fixed Lon.
                    IdParent=1,
                    Lat=-22.1, Lon=18,
                },
                new Trackpoint()
                {
                    IdParent=1,
                    Lat=-22.2, Lon=18,
                },
                new Trackpoint()
                {
                    IdParent=1,
                    Lat=-22.3, Lon=18,
                },
            };

            var s = new Segments(wps);
            var tr = new Track()
            {
                Name = "Test_track",
                Id = 1,
            };
            // The TrackEx gets null as its second argument, and its Track property is then set to
            // the Segments built from the three points.
            var t = new TrackEx(tr, null);
            t.Track = s;

            return new Selection(t);
        }

        public static Selection SelectionRoutes()
        {
            var wps = new List<RouteWaypoint>()
            {
                new RouteWaypoint()
                {
                    IdParent=1,
                    Name="RouteWp_1",
                    Lat=-22.1, Lon=18,
                },
                new RouteWaypoint()
                {
                    IdParent=1,
                    Name="RouteWp_2",
                    Lat=-22.2, Lon=18,
                },
                new RouteWaypoint()
                {
                    IdParent=1,
                    Name="RouteWp_3",
                    Lat=-22.3, Lon=18,
                },
            };

            // Id 1 matches the IdParent of the three route waypoints, and the route uses the
            // offroad profile.
            var r = new Route()
            {
                Name = "Test_route",
                Id = 1,
                Profile = Navi.Profiles.Profile.CreateOffroadProfile,
            };
            var ro = new RouteEx(r, null);
            ro.RWPs = wps;
            return new Selection(ro);
        }
    }
}
