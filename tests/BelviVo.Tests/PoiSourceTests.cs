using System;
using System.Linq;
using BelviVo.PointsOfInterest;
using LanraVia.Db;
using LanraVia.Portal;
using Xunit;

namespace BelviVo.Tests
{
    public class PoiSourceTests
    {
        [Fact]
        public void AnOnlinePoiLayerOffersTheCategoriesOfItsSearchPortal()
        {
            var source = new OnlinePoisPoiSource(new MapItem { Name = "POIs", Source = nameof(eSearchWhere.OsmOverpass) });
            var portal = MultiSearch.CreateServer(new SearchJob(eSearchWhere.OsmOverpass));

            // the portal's categories that have an icon, the same instances each time they are asked for
            Assert.Equal(portal.Categories.Where(c => !string.IsNullOrEmpty(c.Icon)).Select(c => c.Key), source.PoiCategories.Select(c => c.Key));
            Assert.NotEmpty(source.PoiCategories);
            Assert.Same(source.PoiCategories, source.PoiCategories);

            // a layer whose source names no portal has no categories; its POIs come from no database
            var unknown = new OnlinePoisPoiSource(new MapItem { Name = "POIs", Source = "nothing" });
            Assert.Empty(unknown.PoiCategories);
            Assert.Throws<NotImplementedException>(() => unknown.GetQueryParams("", out _, out _, out _));
        }
    }
}
