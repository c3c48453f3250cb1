using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Live;
using LanraVia.Portal;
using LanraVia.Portal.Geonames;
using LanraVia.Portal.Weather;
using Xunit;

namespace LanraVia.Tests
{
    /// <summary>
    /// The portals and live services read what a server on 127.0.0.1 answers (HelperWeb.Server).
    /// </summary>
    [Collection("web")]
    public class PortalTests
    {
        [Fact]
        public async Task YrForecastForToday()
        {
            const string json = @"{""type"":""Feature"",""properties"":{""timeseries"":[
 {""time"":""2024-05-01T10:00:00Z"",""data"":{""instant"":{""details"":{""air_temperature"":12.5,""wind_from_direction"":270,""wind_speed"":5,""wind_speed_of_gust"":8}},
  ""next_1_hours"":{""summary"":{""symbol_code"":""rain""},""details"":{""precipitation_amount"":1.2}}}},
 {""time"":""2024-05-01T11:00:00Z"",""data"":{""instant"":{""details"":{""air_temperature"":13.5,""wind_from_direction"":90,""wind_speed"":2}},
  ""next_1_hours"":{""summary"":{""symbol_code"":""cloudy""},""details"":{""precipitation_amount"":0}}}},
 {""time"":""2024-05-02T12:00:00Z"",""data"":{""instant"":{""details"":{""air_temperature"":20}}}}]}}";
            using (var web = new LoopbackWeb(json))
            {
                var weather = await ((IWeather)YrWeather.Instance()).GetWeather(new Coordinate(47.5, 11.25), eMode.Today_at_mapcursor, true);

                Assert.Null(weather.error);
                Assert.Equal("/weatherapi/locationforecast/2.0/compact?lat=47.50&lon=11.25", web.Requests.Single());
                // The entry 26 hours after the first one is not today.
                Assert.Equal(new[] { "rain.png", "cloudy.png" }, weather.forecasts.Select(f => f.iconname));
                Assert.Contains("12.5°C", weather.forecasts[0].Full);
                Assert.Contains("5.0-8.0m/s", weather.forecasts[0].Full);
                Assert.DoesNotContain("☔", weather.forecasts[1].Full);
            }
        }

        [Fact]
        public async Task TidesHighAndLow()
        {
            const string json = @"{""status"":200,""origin"":{""station"":{""name"":""Cuxhaven""}},
 ""extremes"":[{""timestamp"":1714557600,""height"":1.26,""state"":""TIDE_HIGH"",""datetime"":""2024-05-01T10:00:00Z""},
               {""timestamp"":1714580000,""height"":-1.3,""state"":""TIDE_LOW"",""datetime"":""2024-05-01T16:13:20Z""}],
 ""heights"":[{""timestamp"":1714560000,""height"":1.0,""state"":""TIDE_FALLING"",""datetime"":""2024-05-01T10:40:00Z""}]}";
            using (var web = new LoopbackWeb(json))
            {
                var tides = await TidesMareaApi.Instance().GetWeather(new Coordinate(53.87, 8.7), eMode.None, false);

                Assert.Null(tides.error);
                Assert.Equal("Cuxhaven", tides.place);
                Assert.StartsWith("/v2/current?latitude=53.87&longitude=8.70", web.Requests.Single());
                Assert.Equal(new[] { "ocean_high.png", "ocean_low.png" }, tides.forecasts.Select(f => f.iconname));
                Assert.Contains("1.3 m", tides.forecasts[0].Full);
            }
        }

        [Fact]
        public async Task GeonamesPlaceByName()
        {
            const string xml = @"<geonames style=""MEDIUM""><totalResultsCount>1</totalResultsCount>
<geoname><toponymName>München</toponymName><name>Munich</name><lat>48.13743</lat><lng>11.57549</lng>
<countryCode>DE</countryCode><countryName>Germany</countryName><fcl>P</fcl><fclName>city</fclName><fcode>PPLA</fcode><fcodeName>capital</fcodeName><population>1260391</population></geoname></geonames>";
            using (var web = new LoopbackWeb(xml))
            {
                IOnlinePortal portal = new GeoNamesOrg();
                var result = await portal.Search(new SearchJob { Phrase = "Munich", Key = "0", Key2 = "DE", UserId = "demo" });

                Assert.Null(result.ErrorMessage);
                Assert.Contains("&name=Munich&country=DE", web.Requests.Single());
                var wp = (Waypoint)result.Marks.Single().Mark;
                Assert.Equal("Munich", wp.Name);
                Assert.Equal(48.13743, wp.Lat, 5);
                Assert.Contains("DE = Germany", wp.Info);
                Assert.Contains("München", wp.Info);
            }
        }

        [Fact]
        public async Task NominatimPlaceByNameAndAddressOfAPlace()
        {
            const string xml = @"<searchresults more_url=""""><place place_id=""1"" osm_id=""11"" lat=""51.5"" lon=""-0.1"" display_name=""Fish &amp; Chips, London"" class=""amenity"" type=""fast_food""/>
<place place_id=""2"" osm_id=""12"" lat=""53.4"" lon=""-2.9"" display_name=""Fish &amp; Chips, Liverpool"" class=""amenity"" type=""fast_food""/></searchresults>";
            using (var web = new LoopbackWeb(xml))
            {
                var wp = await Nominatim.FindPlaceFromNameAsync("Fish & Chips");

                Assert.StartsWith("/search.php?q=Fish%20%26%20Chips&format=xml", web.Requests.Single());
                // The service's best match comes first.
                Assert.Equal(51.5, wp.Lat, 5);
            }

            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (var web = new LoopbackWeb(@"<reversegeocode><result lat=""48.1371"" lon=""11.5754"" osm_id=""5"">Marienplatz, München</result></reversegeocode>"))
                {
                    var result = await MultiSearch.AsyncSearchJob(new SearchJob(eSearchWhere.NominatimReverse) { Center = new Coordinate(48.1371, 11.5754) });

                    Assert.Equal("Marienplatz, München", result.Address.Default);
                    Assert.Equal(48.1371, result.Address.Lat, 4);
                    Assert.Equal(11.5754, result.Address.Lon, 4);
                }
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public async Task GooglePlacesOfACategory()
        {
            const string json = @"{""status"":""OK"",""results"":[{""name"":""City Hospital"",""vicinity"":""Main Street"",""rating"":4.5,""geometry"":{""location"":{""lat"":47.5,""lng"":11.25}}}]}";
            using (var web = new LoopbackWeb(json))
            {
                var result = await MultiSearch.AsyncSearchJob(new SearchJob(eSearchWhere.GooglePlaces) { Key = "type", Phrase = "hospital", Center = new Coordinate(47.5, 11.25), Radius_meter = 1000 });

                Assert.StartsWith("/maps/api/place/nearbysearch/json?type=hospital&location=47.50000,11.25000&", web.Requests.Single());
                // A rating of 4.5 out of 5
                Assert.Equal("Google 90%", result.Marks.Single().Mark.Source);
            }
        }

        [Fact]
        public async Task WikidataPlacesAroundACenter()
        {
            const string json = @"{""head"":{""vars"":[""place""]},""results"":{""bindings"":[
 {""place"":{""type"":""uri"",""value"":""http://www.wikidata.org/entity/Q1""},""location"":{""type"":""literal"",""value"":""Point(11.25 47.5)""},""placeLabel"":{""value"":""Tower""},""placeDescription"":{""value"":""a tower""}},
 {""place"":{""type"":""uri"",""value"":""http://www.wikidata.org/entity/Q1""},""location"":{""type"":""literal"",""value"":""Point(11.25 47.5)""},""placeLabel"":{""value"":""Tower""}},
 {""place"":{""type"":""uri"",""value"":""http://www.wikidata.org/entity/Q2""},""location"":{""type"":""literal"",""value"":""Point(11.3 47.6)""},""placeLabel"":{""value"":""Bridge""}}]}}";
            using (var web = new LoopbackWeb(json))
            {
                IOnlinePortal portal = new Wikidata();
                var result = await portal.Search(new SearchJob { Center = new Coordinate(47.5, 11.25), Radius_meter = 1000 });

                Assert.Null(result.ErrorMessage);
                Assert.StartsWith("/bigdata/namespace/wdq/sparql?format=json&query=", web.Requests.Single());
                // The second row of the same place is dropped.
                Assert.Equal(new[] { "Tower", "Bridge" }, result.Marks.Select(m => m.Mark.Name));
                Assert.Equal(47.6, result.Marks[1].Mark.Coordinate().Latitude, 5);

                // The POI search around the same center sends one well-formed script, its limit in the one print statement.
                await ((IOnlinePortal)new OsmPoisOverpass()).Search(new SearchJob { Key = "Petrol", Center = new Coordinate(47.5, 11.25), Radius_meter = 1000, MaxResults = 20 });
                var script = web.Requests.Last();
                Assert.Equal("20", (string)XElement.Parse(Uri.UnescapeDataString(script.Substring(script.IndexOf("data=") + 5))).Element("print").Attribute("limit"));
            }
        }

        [Fact]
        public async Task OverpassPrintsTheWaysNodesAndRelationsOfAnArea()
        {
            using (var web = new LoopbackWeb("<osm/>"))
            {
                await ((IOnlinePortal)new OsmPoisOverpass()).Search(new SearchJob { Key = "Petrol", PointsInArea = new LocationArea(47.6, 11.2, 47.5, 11.3) });
                var request = web.Requests.Single();
                var script = XElement.Parse(Uri.UnescapeDataString(request.Substring(request.IndexOf("data=") + 5)));

                // the three blocks are joined before the one print, which gives ways and relations their center
                Assert.Equal(new[] { "way", "node", "relation" }, script.Element("union").Elements("query").Select(q => (string)q.Attribute("type")));
                Assert.Equal("center", (string)script.Element("print").Attribute("geometry"));
            }
        }

        [Fact]
        public async Task OverpassSearchesTheAreaWhenARadiusHasNoCenter()
        {
            using (var web = new LoopbackWeb("<osm/>"))
            {
                await ((IOnlinePortal)new OsmPoisOverpass()).Search(new SearchJob { Key = "Petrol", Radius_meter = 1000, PointsInArea = new LocationArea(47.6, 11.2, 47.5, 11.3) });
                Assert.Contains("bbox-query", Uri.UnescapeDataString(web.Requests.Single()));
            }
        }

        [Fact]
        public async Task OverpassCategoriesAskForTheirTags()
        {
            using (var web = new LoopbackWeb("<osm/>"))
            {
                IOnlinePortal portal = new OsmPoisOverpass();
                var filters = new System.Collections.Generic.Dictionary<string, XElement>();
                foreach (var category in portal.Categories)
                {
                    await portal.Search(new SearchJob { Key = category.Key, Center = new Coordinate(47.5, 11.25), Radius_meter = 1000 });
                    var request = web.Requests.Last();
                    filters[category.Key] = XElement.Parse(Uri.UnescapeDataString(request.Substring(request.IndexOf("data=") + 5))).Descendants("has-kv").FirstOrDefault();
                }
                // no category asks for every element around the center
                Assert.Empty(filters.Where(f => f.Value == null).Select(f => f.Key));
                Assert.DoesNotMatch((string)filters["Supermarket"].Attribute("regv"), "bakery");
                Assert.DoesNotMatch((string)filters["Health"].Attribute("regv"), "school");
            }
        }

        [Fact]
        public async Task What3WordsAddressToPlace()
        {
            const string json = @"{""country"":""GB"",""nearestPlace"":""Bayswater, London"",""coordinates"":{""lng"":-0.195543,""lat"":51.520833},""words"":""filled.count.soap"",""language"":""en""}";
            using (var web = new LoopbackWeb(json))
            {
                Assert.True(What3Words.IsWhat3Word("meet at ///filled.count.soap"));
                Assert.False(What3Words.IsWhat3Word("Main Street 5"));

                var result = await MultiSearch.AsyncSearchJob(new SearchJob(eSearchWhere.What3WordsForward) { Phrase = "///filled.count.soap" });

                Assert.StartsWith("/v3/convert-to-coordinates?words=filled.count.soap&key=", web.Requests.Single());
                var wp = (Waypoint)result.Marks.Single().Mark;
                Assert.Equal("///filled.count.soap", wp.Name);
                Assert.Equal(-0.195543, wp.Lon, 6);
                Assert.Equal("Bayswater, London, GB", wp.Info);
            }
        }

        [Fact]
        public async Task ServerErrorComesBackAsMessage()
        {
            using (var web = new LoopbackWeb("busy", 503))
            {
                var geonames = await MultiSearch.AsyncSearchJob(new SearchJob(eSearchWhere.GeoNamesOrg) { Phrase = "Munich", Key = "0" });
                var tides = await TidesMareaApi.Instance().GetWeather(new Coordinate(54.1, 7.9), eMode.None, false);

                Assert.StartsWith("503", geonames.ErrorMessage);
                Assert.Empty(geonames.Marks);
                Assert.Equal("No response", tides.error);
            }
        }
    }
}
