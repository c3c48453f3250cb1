using System;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Live;
using Xunit;

namespace LanraVia.Tests
{
    /// <summary>
    /// The live location services read what a server on 127.0.0.1 answers (HelperWeb.Server).
    /// </summary>
    [Collection("web")]
    public class LiveTests
    {
        const string InReachFeed = @"<?xml version=""1.0"" encoding=""utf-8""?>
<kml xmlns=""http://www.opengis.net/kml/2.2""><Document><Folder>
<Placemark><ExtendedData>
<Data name=""Event Time UTC""><value>01/20/2019 10:54:47 PM UTC</value></Data>
<Data name=""Text Message""><value>Camp</value></Data><Data name=""Freetext Message""><value></value></Data>
<Data name=""GPS Latitude""><value>47.5</value></Data><Data name=""GPS Longitude""><value>11.25</value></Data>
<Data name=""GPS Altitude""><value>600</value></Data><Data name=""GPS Velocity""><value>0</value></Data>
<Data name=""GPS Course""><value>0</value></Data><Data name=""Address""><value>Hut</value></Data><Data name=""Event Type""><value>Tracking</value></Data>
</ExtendedData></Placemark></Folder></Document></kml>";

        [Fact]
        public async Task Flightradar24Flight()
        {
            const string json = @"{""data"":[{""fr24_id"":""1"",""flight"":""LH123"",""lat"":50.1,""lon"":8.6,""track"":90,""alt"":35000,""gspeed"":450,
 ""timestamp"":""2024-05-01T10:00:00Z"",""orig_iata"":""FRA"",""dest_iata"":""JFK"",""eta"":""2024-05-01T18:00:00Z""}]}";
            using (var web = new LoopbackWeb(json))
            {
                var wps = await LiveLocation.GetWaypoints(eLiveLocationServer.Flightradar24, "LH123", null);

                var wp = wps.Single();
                Assert.Equal("LH123", wp.Name);
                Assert.Equal(10668, wp.Alt, 0);
                Assert.Equal("Flightradar24;LH123", wp.Source);
                Assert.StartsWith("FRA>JFK", wp.Info);
                Assert.Same(LiveLocation.GetServer(wp.Source), LiveLocation.GetServer("Flightradar24;XY1"));
            }
        }

        [Fact]
        public async Task InReachLastReport()
        {
            using (var web = new LoopbackWeb(InReachFeed))
            {
                var wps = await LiveLocation.GetWaypoints(eLiveLocationServer.InReach, "secret,mapshare", null);

                var wp = wps.Single();
                Assert.Equal("/Feed/Share/mapshare", web.Requests.Single());
                Assert.Equal("Camp", wp.Name);
                Assert.Equal(new DateTime(2019, 1, 20, 22, 54, 47), wp.Datetime);
                Assert.Equal(47.5, wp.Lat, 5);
                Assert.Equal("InReach,secret,mapshare", wp.Source);
                Assert.Equal("Hut, Tracking", wp.Info);

                // A downloaded track point takes the report's event time.
                var track = new TrackEx(new Track(), null);
                await LiveLocation.GetServer(wp.Source).DownloadTrack(new WaypointEx(wp, null), track, new DateTime(2019, 1, 20), null);
                Assert.Equal(new DateTime(2019, 1, 20, 22, 54, 47), track.Track.Single().Single().Datetime);
            }
        }

        [Fact]
        public async Task InReachSosReportIsMarked()
        {
            using (var web = new LoopbackWeb(InReachFeed.Replace("<value>Tracking</value>", "<value>SOS</value>")))
            {
                var wp = (await LiveLocation.GetWaypoints(eLiveLocationServer.InReach, "secret,sos", null)).Single();

                Assert.Equal("SOS - Hut, SOS", wp.Info);
                Assert.EndsWith("\r\nSOS", LiveLocation.GetServer(wp.Source).GetLabel(wp));
            }
        }

        [Fact]
        public async Task TrackingGatewayPositions()
        {
            var oa = new DateTime(2024, 5, 1, 10, 0, 0).ToOADate().ToString(System.Globalization.CultureInfo.InvariantCulture);
            var feed = $"1;{oa};Alice;https://maps.google.com/?ll=47.5,11.25 (S+12 47.5,11.25)\nbroken line\n";
            using (var web = new LoopbackWeb(feed))
            {
                var wps = await LiveLocation.GetWaypoints(eLiveLocationServer.QV_TrackingGateway, "alice,secret", null);

                var wp = wps.Single();
                Assert.StartsWith("/api/track/sharp?user=alice&password=" + LanraVia.Crypt.MD5.MD5.GetHashString("secret").ToLower(), web.Requests.Single());
                Assert.Equal("Alice", wp.Name);
                Assert.Equal(47.5, wp.Lat, 5);
                Assert.Equal(11.25, wp.Lon, 5);
                Assert.Equal(new DateTime(2024, 5, 1, 10, 0, 0), wp.Datetime);
                Assert.Equal("QV_TrackingGateway,alice,secret", wp.Source);

                // the same user with a changed password asks with the new one
                await LiveLocation.GetWaypoints(eLiveLocationServer.QV_TrackingGateway, "alice,changed", null);
                Assert.Contains("&password=" + LanraVia.Crypt.MD5.MD5.GetHashString("changed").ToLower() + "&", web.Requests.Last());
            }
        }

        [Fact]
        public async Task InReachAsksTheFeedAtMostEveryTwoMinutes()
        {
            using (var web = new LoopbackWeb(InReachFeed))
            {
                var wp = new Waypoint { Name = "x", Source = "InReach,pw,throttled" };
                var server = LiveLocation.GetServer(wp.Source);

                Assert.True(await server.UpdateWaypoint(new WaypointEx(wp, null), null));
                Assert.False(await server.UpdateWaypoint(new WaypointEx(wp, null), null));

                Assert.Single(web.Requests);
                Assert.Equal("Basic pw", web.Authorizations.Single());
                Assert.Equal("Camp", wp.Name);
            }
        }

        [Fact]
        public async Task ServicesOnlyForTheirOwnKeys()
        {
            string reported = null;
            var wps = await LiveLocation.GetWaypoints(eLiveLocationServer.Park4Night, "abcd", (t, s, p) => { reported = t; return true; });

            Assert.Empty(wps);
            Assert.NotNull(reported);
            Assert.Null(LiveLocation.GetServer("Unknown,a,b"));
            Assert.Null(LiveLocation.GetServer(null));
            Assert.Same(LiveLocation.GetServer("InReach,a,b"), LiveLocation.GetServer("InReach;c"));
        }
    }
}
