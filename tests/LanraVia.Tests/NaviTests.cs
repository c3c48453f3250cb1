using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using Xunit;

namespace LanraVia.Tests
{
    [Collection("web")]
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

            // the way back, as the navigation copies it to start, is still to be calculated
            Assert.True(((RouteEx)route.GetBackRoute(false).Clone).NeedRecalc);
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

        [Fact]
        public void SimulatorWithoutRouteKeepsItsClockRunning()
        {
            var seen = new List<Coordinate>();
            using (var simulator = new Simulator(null, new Coordinate(48.0, 11.0)) { Course = 90 })
            {
                simulator.OnSimulatedLocation += c => seen.Add(c);
                Assert.Equal(SimulatorMode.CourseSpeed, simulator.Mode);
                simulator.OneShot();
                simulator.OneShot();
            }
            Assert.Equal(1, (seen[1].Datetime - seen[0].Datetime).TotalSeconds, 3);
        }

        [Fact]
        public async Task OnlineRoutingSendsKeyVehicleAndViaPoints()
        {
            var bing = Route(OptionFlags.EngineOnroadBing | OptionFlags.VehicleCar);
            bing.RWPs[1].IsIntermediatePoint = true;
            var tomtom = Route(OptionFlags.EngineTomTom | OptionFlags.VehicleCar);
            NaviBing.SetApiKey("bingkey", false);
            using (var web = new LoopbackWeb("{}"))
            {
                await bing.Navi.CalcRouteAsync(bing.RWPs, bing.Profile, null);
                await tomtom.Navi.CalcRouteAsync(tomtom.RWPs, tomtom.Profile, null);

                Assert.Equal("/REST/V1/Routes/driving?key=bingkey&wp.1=48.00000,11.00000&vwp.2=48.01000,11.00000&wp.3=48.02000,11.00000&c=" + Localization.AppResources.ResourceLanguage, web.Requests[0]);
                Assert.StartsWith("/routing/1/calculateRoute/48.00000,11.00000;48.01000,11.00000;48.02000,11.00000/json?key=", web.Requests[1]);
                Assert.Contains("&routeType=fast&travelMode=car&", web.Requests[1]);
            }
        }

        [Fact]
        public void CalculatedRouteIsFollowedAlongItsTrack()
        {
            // a stored Bing result: 1.1 km north, then right for 0.75 km
            var track = new Segment(new[] { new Coordinate(48.0, 11.0), new Coordinate(48.005, 11.0), new Coordinate(48.01, 11.0), new Coordinate(48.01, 11.005), new Coordinate(48.01, 11.01) });
            var route = new RouteEx(new Route { Name = "Drive", Flags = (int)(OptionFlags.EngineOnroadBing | OptionFlags.VehicleCar), Summary = "1.9 km", Navitrack = track.ToBlob() }, null);
            route.RWPs = new List<RouteWaypoint>
            {
                new RouteWaypoint { Lat = 48.0, Lon = 11.0, Info = "Start", ManeuverType = eManeuver.Start },
                new RouteWaypoint { Lat = 48.01, Lon = 11.0, Info = "Right", ManeuverType = eManeuver.Right, TotalMeters = 1112 },
                new RouteWaypoint { Lat = 48.01, Lon = 11.01, Info = "Destination", ManeuverType = eManeuver.Destination, TotalMeters = 1856 },
            };
            var navi = route.Navi;
            Assert.IsType<NaviBing>(navi);
            Assert.True(navi.Status.ResultOk);
            navi.Status.DontTalk = true;

            var status = navi.ProcessNewLocation(new Coordinate(48.008, 11.0, 0, 0, 0));
            Assert.Equal(1, status.NextManeuverIndex);
            Assert.Equal("Right", status.NextDirectionText);
            Assert.InRange(status.NextDistMeter, 200, 245);
            Assert.InRange(status.DestDistMeter, 940, 990);

            status = navi.ProcessNewLocation(new Coordinate(48.0101, 11.003, 0, 90, 0));
            Assert.Equal(2, status.NextManeuverIndex);
            Assert.False(status.Arrived);
            status = navi.ProcessNewLocation(new Coordinate(48.01, 11.0099, 0, 90, 0));
            Assert.True(status.Arrived);
        }

        [Fact]
        public void ProfilesKeepTheEnginesThePickerAndSettingsStore()
        {
            // the routing provider picker lists these values; each is an engine of its own
            var picker = new[] { 16, 2097152, 2, 16384, 32, 67108864, 4, 4194304 };
            Assert.Equal(picker.Length, picker.Select(f => new Profile(f).Engine).Distinct().Count());
            Assert.All(picker, f => Assert.Equal((OptionFlags)f, new Profile(f).Engine));
            Assert.True(new Profile(4).IsTelogis);

            // the stored defaults of the navi settings: engine, car, fastest; the roundtrip: engine, fastest, curvy motorcycle
            var navi = new Profile(4194688);
            Assert.Equal(OptionFlags.VehicleCar | OptionFlags.VehicleFastest, navi.Vehicle);
            Assert.True(new Profile(134217858).HasFlag(OptionFlags.VehicleMotorcycleCurvy));

            // without an engine a profile is line of sight, shortest
            var vehicleonly = new Profile(OptionFlags.VehicleCar);
            Assert.True(vehicleonly.IsOffroad);
            Assert.Equal(OptionFlags.VehicleShortest, vehicleonly.Vehicle);
            Assert.True(new Profile(OptionFlags.EngineTomTom | OptionFlags.VehicleTruck).IsTruck);
            Assert.False(new Profile(OptionFlags.EngineOnroadBing | OptionFlags.VehicleTruck).IsTruck);
        }

        [Fact]
        public void ActiveRouteIsKeptInTheSettings()
        {
            var settings = new AppSettingsTests.StoredSettings(new Dictionary<string, object>());
            var active = new ActiveNavi(settings, null);
            Assert.False(active.IsNavigating);          // an empty route without an engine
            Assert.Empty(active.ActiveRoute.RWPs);

            var flags = OptionFlags.EngineOffroad | OptionFlags.VehicleShortest;
            active.ActiveRoute = Route(flags);
            Assert.True(active.IsNavigating);
            Assert.Equal((int)flags, settings.NaviOptions);
            Assert.True(settings.NaviInfoVisible);
            Assert.False(settings.CursorInfoVisible);

            active.ActiveRoute = null;
            Assert.False(active.IsNavigating);
        }
    }
}
