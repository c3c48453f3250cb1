using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Xml;
using Xunit;

namespace LanraVia.Tests
{
    public class GpxRoutePointTests
    {
        [Fact]
        public async Task GarminViaPointsOfARouteAreReadAsIntermediatePoints()
        {
            const string gpx = @"<?xml version=""1.0""?>
<gpx version=""1.1"" creator=""test"" xmlns=""http://www.topografix.com/GPX/1/1"" xmlns:trp=""http://www.garmin.com/xmlschemas/TripExtensions/v1"">
  <rte><name>Trip</name>
    <rtept lat=""47.0"" lon=""8.0""><name>A</name><extensions><trp:ViaPoint /></extensions></rtept>
    <rtept lat=""47.1"" lon=""8.1""><name>s</name><extensions><trp:ShapingPoint /></extensions></rtept>
    <rtept lat=""47.2"" lon=""8.2""><name>B</name></rtept>
  </rte>
</gpx>";
            var reader = new GpxManager();
            await reader.Read(gpx);

            var points = Assert.IsType<RouteEx>(reader.Marks.Single()).RWPs;
            Assert.Equal(new[] { true, false, false }, points.Select(p => p.IsIntermediatePoint));
        }
    }
}
