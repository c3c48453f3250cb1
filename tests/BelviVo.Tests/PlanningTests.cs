using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using BelviVo.Renderthemes;
using Xunit;

namespace BelviVo.Tests
{
    /// <summary>
    /// Render themes as the map window gets them: a theme package (zip) is recognised, unpacked
    /// into the theme folder and its theme file built for drawing vector maps.
    /// </summary>
    public class PlanningTests
    {
        // the theme file extension is a hidden string, whose lookup gives its number as text
        const string ThemeExtension = "24978";

        static void Add(ZipArchive zip, string name, string text)
        {
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open())) writer.Write(text);
        }

        [Fact]
        public async Task ThemePackageIsImportedAndItsThemeBuilt()
        {
            var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var themes = Path.Combine(root, "themes");
            Directory.CreateDirectory(themes);
            RenderThemeFactory.Configure("none", themes);

            var package = Path.Combine(root, "Outdoor.zip");
            using (var zip = ZipFile.Open(package, ZipArchiveMode.Create))
            {
                Add(zip, "Outdoor/outdoor." + ThemeExtension,
                    "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" +
                    "<rendertheme xmlns=\"http://mapsforge.org/renderTheme\" version=\"4\" map-background=\"#f8f8f8\">\n" +
                    "<rule e=\"way\" k=\"highway\" v=\"track\"><line stroke=\"#ff0000\" stroke-width=\"1\"/></rule>\n" +
                    "</rendertheme>\n");
                // an entry pointing above the package folder is not written
                Add(zip, "../escape.txt", "x");
            }
            var other = Path.Combine(root, "Other.zip");
            using (var zip = ZipFile.Open(other, ZipArchiveMode.Create))
                Add(zip, "readme.txt", "no theme here");

            Assert.True(await RenderThemeFactory.ValidateZipFileAsync(package));
            Assert.False(await RenderThemeFactory.ValidateZipFileAsync(other));

            Assert.True(await RenderThemeFactory.ImportZipPackageAsync(package, null));
            var file = Path.Combine(themes, "Outdoor", "Outdoor", "outdoor." + ThemeExtension);
            Assert.True(File.Exists(file));
            Assert.False(File.Exists(Path.Combine(themes, "escape.txt")));

            var theme = RenderThemeFactory.GetRenderTheme(file);
            Assert.True(theme.IsValid);
            Assert.Equal(unchecked((int)0xfff8f8f8), theme.BackColor);
            Assert.Equal(unchecked((int)0xffff0000), theme.MapsforgeGetStyle("highway=track", "way").Styles[0].Color);
            Directory.Delete(root, true);
        }
    }
}
