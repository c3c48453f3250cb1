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

        [Fact]
        public void APoiLayerWithoutCacheAndServerLoadsNothing()
        {
            var map = new MapItem { Name = "POIs", Url = "pois", Source = nameof(eSearchWhere.OsmOverpass), Flags = Mapitemflags.Poi_online | Mapitemflags.Server_false,
                Vecmapsettings = new LanraVia.Qmv.VecmapSettings { VisiblePoiCategories = OsmPoisOverpass.DefaultCategories } };
            var mapEx = new MapEx(map);
            var layer = new SylaNor.Maps.Source.OnlinePoisLayer();
            layer.Init(mapEx, System.Reflection.DispatchProxy.Create<SylaNor.Maps.IMapControlQvx1, SylaNorWorldTests.NoLayer>(), null);
            mapEx.PoiSource = new OnlinePoisPoiSource(map);
            var tile = new LanraVia.Geo.LocationArea(48, 11, 47, 12) { Level = 12 };

            // neither the cache nor the server is asked, and the pass ends without marks
            layer.RenderSceneTileAsync(tile, System.Threading.CancellationToken.None, new SylaNor.Maps.Scene.GraphicsRendererImg32OpenCv(64, 64), null).Wait();
        }
    }
}
