using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Geo;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using OsmSharp;
using OsmSharp.Streams;
using OsmSharp.Tags;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace QvxItinero.Tests
{
    /// <summary>
    /// Routing files compiled from a small road network, and routes planned over them.
    /// Main Street runs east from (50.0, 7.0) to (50.0, 7.02); North Road leaves it at 7.01 to
    /// the north up to (50.01, 7.01), where Top Lane runs east to (50.01, 7.02). Island is a road
    /// at (50.1, 7.5) that joins none of them.
    /// </summary>
    public class RoutingTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "qvxitinero-" + Guid.NewGuid().ToString("N"));

        public RoutingTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private string WriteRoads()
        {
            var file = Path.Combine(_dir, "roads.osm.pbf");
            long id = 0;
            using (var stream = File.Create(file))
            {
                var target = new PBFOsmStreamTarget(stream);
                target.Initialize();
                Node node(double lat, double lon) => new Node { Id = ++id, Latitude = lat, Longitude = lon, Version = 1, ChangeSetId = 1, TimeStamp = DateTime.UtcNow, UserId = 1, UserName = "test", Visible = true };
                var nodes = new[] { node(50.0, 7.0), node(50.0, 7.01), node(50.0, 7.02), node(50.005, 7.01), node(50.01, 7.01), node(50.01, 7.02), node(50.1, 7.5), node(50.1, 7.51) };
                foreach (var n in nodes)
                    target.AddNode(n);
                void way(string name, params int[] n) => target.AddWay(new Way
                {
                    Id = ++id, Nodes = n.Select(i => nodes[i].Id.Value).ToArray(), Version = 1, ChangeSetId = 1, TimeStamp = DateTime.UtcNow, UserId = 1, UserName = "test", Visible = true,
                    Tags = new TagsCollection(new Tag("highway", "residential"), new Tag("name", name)),
                });
                way("Main Street", 0, 1, 2);
                way("North Road", 1, 3, 4);
                way("Top Lane", 4, 5);
                way("Island", 6, 7);
                target.Flush();
                target.Close();
            }
            return file;
        }

        private async Task<string> CompileAsync()
        {
            return await QmrTools.CompileQmrMulti(new List<string> { WriteRoads() }, _dir, true, false, true, false, true, false, (text, status, percent) => true);
        }

        private static RouteWaypoint Station(string name, double lat, double lon) => new RouteWaypoint { Name = name, Lat = lat, Lon = lon };

        /// <summary>
        /// Plans a car route over the routing file as the program does: QvxApp hands
        /// CreateItineroNavi to LanraVia, and the route's engine is made from its profile.
        /// </summary>
        private static async Task<(RouteEx routex, NaviStatus status)> PlanAsync(string qmr, params RouteWaypoint[] stations)
        {
            PlatformDependant.CreateQmrNavi = HelperItinero.CreateItineroNavi;
            var routex = new RouteEx(new Route { Profile = new Profile(Config.PresetOsmCar, qmr) }, null) { RWPs = stations.ToList() };
            var status = await routex.Navi.CalcRouteAsync(routex.RWPs, routex.Profile, (text, s, percent) => true);
            return (routex, status);
        }

        [Fact]
        public async Task CompileQmrMulti_WritesRoutingFileWithItsProfiles()
        {
            var qmr = await CompileAsync();

            Assert.Equal(Path.Combine(_dir, "roads" + Filetypes.QRTR_EXT), qmr);
            var routerdb = QmrCache.GetRouterDb(qmr, true);
            Assert.Equal(new[] { Config.PresetOsmCar, Config.PresetOsmCarFastest, Config.PresetOsmPedestrian }, routerdb.QvxProfiles.Select(p => p.Flags));
            Assert.All(routerdb.QvxProfiles, p => Assert.True(p.QmrContracted));
        }

        [Fact]
        public async Task CalcRouteAsync_GivesGeometryLengthAndManeuvers()
        {
            var qmr = await CompileAsync();

            var (routex, status) = await PlanAsync(qmr, Station("West", 50.0001, 7.001), Station("Top", 50.0101, 7.019));

            Assert.True(status.ResultOk, status.ResultSummary);
            Assert.InRange(status.LengthMeters, 2350, 2450); // 644 m east, 1112 m north, 644 m east
            var track = routex.Navi.ResultTrack;
            Assert.Equal(50.0, track.First().Lat, 3);
            Assert.Equal(7.001, track.First().Lon, 3);
            Assert.Equal(50.01, track.Last().Lat, 3);
            Assert.Equal(7.019, track.Last().Lon, 3);
            Assert.Equal(new[] { eManeuver.Start, eManeuver.Left, eManeuver.Right, eManeuver.Destination }, routex.Navi.ResultDirectons.Select(r => r.ManeuverType));
            Assert.Equal("West", routex.Navi.ResultDirectons.First().Name);
            Assert.Equal("Top", routex.Navi.ResultDirectons.Last().Name);
        }

        [Fact]
        public async Task ANavigationRouteToAWaypoint_IsPlannedFromThePositionAndHasAWayBack()
        {
            var qmr = await CompileAsync();
            PlatformDependant.CreateQmrNavi = HelperItinero.CreateItineroNavi;

            // as the navigation makes it: the waypoint becomes the destination, the position the start
            var routex = new RouteEx(new Waypoint { Name = "Top", Lat = 50.0101, Lon = 7.019 }, null, (int)Config.PresetOsmCar, 0, qmr, null);
            Assert.Equal("Top", routex.Destination);
            routex.RWPs.Insert(0, Station("Here", 50.0001, 7.001));
            routex.SetStartInstruction();
            var status = await routex.CalculateAsync((text, s, percent) => true, false);

            Assert.True(status.ResultOk, status.ResultSummary);
            Assert.Equal(new[] { eManeuver.Start, eManeuver.Left, eManeuver.Right, eManeuver.Destination }, routex.RWPs.Select(r => r.ManeuverType));
            Assert.Equal(routex.Navi.ResultTrack.Count, new Segment(((Route)routex.Mark).Navitrack).Count);
            Assert.False(routex.NeedRecalc);

            // the way back runs over the stations in reverse, planned offroad along them
            var back = (RouteEx)routex.GetBackRoute(true);
            Assert.Equal(new[] { "Top", "Here" }, back.JustStations().Select(r => r.Name));
            Assert.Equal(OptionFlags.EngineOffroad, back.Profile.Engine);
            Assert.Equal(2, back.Track.Single().Count);
        }

        [Fact]
        public async Task CalcRouteAsync_PointsNoRoadReaches_EndInTheirErrors()
        {
            var qmr = await CompileAsync();

            // no road within 5 km: the point cannot be put onto the network
            var (_, far) = await PlanAsync(qmr, Station("West", 50.0001, 7.001), Station("Field", 50.3, 7.3));
            Assert.False(far.ResultOk);
            Assert.NotNull(far.Error);
            Assert.EndsWith(" - Field", far.ResultSummary);

            // on a road that joins none of the others: no route
            var (_, island) = await PlanAsync(qmr, Station("West", 50.0001, 7.001), Station("Island", 50.1, 7.505));
            Assert.False(island.ResultOk);
            Assert.IsType<Itinero.Exceptions.RouteNotFoundException>(island.Error);
            Assert.StartsWith("No route found for these points and vehicle:\ncar\n", island.ResultSummary);

            // the same with a heading at the start
            var heading = Station("West", 50.0001, 7.001);
            heading.Course = 90;
            var (_, headed) = await PlanAsync(qmr, heading, Station("Island", 50.1, 7.505));
            Assert.False(headed.ResultOk);
            Assert.IsType<Itinero.Exceptions.RouteNotFoundException>(headed.Error);
        }
    }
}
