using LanraVia.Db;
using LanraVia.Osm;
using LanraVia.Pois;
using LanraVia.Qmv;
using Xunit;

namespace LanraVia.Tests
{
    public class PoiTests
    {
        [Fact]
        public void PoiGroupsForTheUserAndTheirKeys()
        {
            var groups = Qmv.Pois.GetForSelection(false);
            Assert.DoesNotContain(PoiGroup.None, groups);
            Assert.DoesNotContain(PoiGroup.All, groups);
            Assert.Contains(PoiGroup.All, Qmv.Pois.GetForSelection(true));

            Assert.Equal(PoiGroup.Petrol, Qmv.Pois.Parse("Petrol"));
            Assert.Equal(PoiGroup.None, Qmv.Pois.Parse("no such group"));

            // "all others" of a source covers every key of its groups
            var keys = new OnlinePoisPoiSource(new MapItem()).PoiGroupKeys;
            Assert.Null(keys[PoiGroup.All]);
            var others = keys[PoiGroup.AllOthers].Split(',');
            Assert.Contains(keys[PoiGroup.Petrol], others);
            Assert.Contains(keys[PoiGroup.Camping], others);
        }

        [Fact]
        public void RoadSurfacesAreFoundByTheirNames()
        {
            Assert.Equal(22, TagsSurface.GetIndex("grass"));
            Assert.Equal(25, TagsSurface.GetIndex("sand"));
        }
    }
}
