using Xunit;

namespace BelviVo.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsKeepTheirValuesThroughSaveAndLoad()
        {
            // Clone saves the settings to their JSON text and loads a new object from it, the way
            // the program writes and reads its ini file.
            var settings = new BelviVo.Settings.Settings();
            settings.General.Culture = "de";
            settings.SettingsControlTab = 3;

            var loaded = settings.Clone();

            Assert.NotSame(settings.General, loaded.General);
            Assert.Equal("de", loaded.General.Culture);
            Assert.Equal(3, loaded.SettingsControlTab);
        }
    }
}
