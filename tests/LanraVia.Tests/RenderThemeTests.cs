using System.Collections.Generic;
using System.Linq;
using LanraVia.Qmv;
using Xunit;

namespace LanraVia.Tests
{
    public class RenderThemeTests
    {
        const string Theme =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
            "<rendertheme xmlns=\"http://mapsforge.org/renderTheme\" version=\"4\" map-background=\"#f8f8f8\" qvrendermode=\"OverlayRenderAreas\">" +
            "<rule e=\"way\" k=\"waterway\" v=\"river|stream\" zoom-min=\"10\">" +
            "<line stroke=\"#ff0000\" stroke-width=\"1.5\" stroke-dasharray=\"4,2\"/>" +
            "<rule e=\"way\" k=\"tunnel\" v=\"yes\"><line stroke=\"#80000000\" stroke-width=\"0.5\"/></rule>" +
            "</rule>" +
            "<rule e=\"node\" k=\"place\" v=\"town\"><caption k=\"name\" font-size=\"12\" fill=\"#000000\"/></rule>" +
            "</rendertheme>";

        [Fact]
        public void ThemeRulesGiveTheStylesOfTaggedItems()
        {
            var theme = new RenderThemeEx(new List<StyleTags> { new StyleTags { Id = 7, Tags = "waterway=river" } });
            theme.SetRenderTheme(new RenderTheme { Name = "test", Xml = Theme });
            Assert.True(theme.IsValid);
            Assert.Equal(unchecked((int)0xfff8f8f8), theme.BackColor);
            Assert.True(theme.OverlayRenderAreas);

            var road = theme.MapsforgeGetStyle("waterway=river", "way").Styles.Single();
            Assert.Equal(unchecked((int)0xffff0000), road.Color);
            Assert.Equal(1.5f * 2.8f, road.Size, 3);
            Assert.Equal(new[] { 4, 2 }, road.Dashes);
            Assert.Equal(10, road.MinZoom);

            // the child rule adds its line to the parent's; its colour keeps its own alpha
            var tunnel = theme.MapsforgeGetStyle("waterway=stream,tunnel=yes", "way").Styles;
            Assert.Equal(2, tunnel.Count);
            Assert.Contains(tunnel, s => s.Color == unchecked((int)0x80000000));

            Assert.Null(theme.MapsforgeGetStyle("waterway=canal", "way").Styles);
            var town = theme.MapsforgeGetStyle("place=town,name=Lenggries", "node").Styles.Single();
            Assert.Equal(30000 - 12, town.Draworder);
            Assert.Contains("place", theme.MapsforgeAllKeys);

            // a line of the map gets the style of its tags, once
            var river = new Line { StyleId = 7 };
            Assert.Same(theme.GetStyleRender(river), theme.GetStyleRender(river));
            Assert.Equal(unchecked((int)0xffff0000), theme.GetStyleRender(river).Styles.Single().Color);
        }
    }
}
