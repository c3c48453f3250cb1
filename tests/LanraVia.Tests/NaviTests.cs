using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using Xunit;

namespace LanraVia.Tests
{
    public class NaviTests
    {
        static RouteEx Route(OptionFlags flags)
        {
            var route = new RouteEx(new Route { Name = "Walk", Flags = (int)flags }, null);
            route.RWPs = new List<RouteWaypoint>
            {
                new RouteWaypoint { Name = "A", Lat = 48.00, Lon = 11.00 },
                new RouteWaypoint { Name = "B", Lat = 48.01, Lon = 11.00 },
                new RouteWaypoint { Name = "C", Lat = 48.02, Lon = 11.00 },
            };
            return route;
        }

        [Fact]
        public async Task OffroadRouteGuidesFromStationToStation()
        {
            var route = Route(OptionFlags.EngineOffroad | OptionFlags.VehicleShortest);
            var navi = route.Navi;
            Assert.IsType<NaviOffroad>(navi);

            var status = await navi.CalcRouteAsync(route.RWPs, route.Profile, null);
            Assert.True(status.ResultOk);
            Assert.InRange(status.TotalDistMeter, 2200, 2250);
            Assert.Equal(new[] { eManeuver.Start, eManeuver.IntermidiateDest, eManeuver.Destination },
                navi.ResultDirectons.ConvertAll(d => d.ManeuverType));

            // at A, heading north: A is reached, B lies ahead
            status = navi.ProcessNewLocation(new Coordinate(48.0, 11.0, 0, 0, 0));
            Assert.Equal(eManeuver.CompassGreen, status.Symbol);
            Assert.InRange(status.NextDistMeter, 1100, 1125);
            // further on: the rest of the way is left
            status = navi.ProcessNewLocation(new Coordinate(48.002, 11.0, 0, 0, 0));
            Assert.InRange(status.DestDistMeter, 1980, 2020);
            // turned around: B lies behind
            status = navi.ProcessNewLocation(new Coordinate(48.002, 11.0, 0, 180, 0));
            Assert.Equal(eManeuver.CompassRed, status.Symbol);
            Assert.Equal(ManeuverSymbols.MessCompassRed, ManeuverSymbols.GetSymbol(status.Symbol));
            Assert.False(status.Arrived);
        }

        [Fact]
        public void RouteWithoutEngineIsNotNavigated()
        {
            var route = Route(OptionFlags.EngineNone);
            Assert.IsType<NaviNone>(route.Navi);
            Assert.False(route.Navi.Status.ResultOk);
            // only the stations count, not the directions of a calculated route
            route.RWPs.Add(new RouteWaypoint { Lat = 48.03, Lon = 11.0, Flags = (int)MarkpointFlags.eInternatFlags.IsBingNaviDirection });
            Assert.Equal(3, route.JustStations().Count);
        }

        [Fact]
        public void SimulatorWalksAlongTheRouteInTime()
        {
            var route = Route(OptionFlags.EngineOffroad | OptionFlags.VehicleWalking);
            route.Track = new Segments { new Segment(route.RWPs.ConvertAll(p => p.Coordinate)) };
            var seen = new List<Coordinate>();
            using (var simulator = new Simulator(route, null) { SpeedFactor = 400 })
            {
                simulator.OnSimulatedLocation += c => seen.Add(c);
                Assert.Equal(SimulatorMode.FollowRoute, simulator.Mode);
                simulator.Start();
                simulator.OneShot();   // 400 s at 5 km/h: about 556 m, halfway to B
                simulator.OneShot();
            }
            Assert.Equal(48.0, seen[0].Latitude, 6);
            Assert.InRange(seen[1].Latitude, 48.0049, 48.0051);
            Assert.InRange(seen[2].Latitude, 48.0099, 48.0101);
            Assert.Null(seen[3]);   // the end of the simulation
        }
    }
}
