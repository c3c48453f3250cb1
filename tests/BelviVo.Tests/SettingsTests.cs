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

        [Fact]
        public void SearchOptionsKeepTheirCountThroughTwoLoads()
        {
            var fresh = new LanraVia.Search.SearchParameter();

            // Every start loads the settings the last quit saved.
            var parameter = new BelviVo.Settings.Settings().Clone().Clone().Search.Parameter;

            Assert.Equal(fresh.ResultColumns, parameter.ResultColumns);
            Assert.Equal(fresh.WhatPickerOptions, parameter.WhatPickerOptions);
            Assert.Equal(fresh.WherePickerOptions, parameter.WherePickerOptions);
            Assert.Equal(fresh.FilterPickerOptions, parameter.FilterPickerOptions);
        }

        [Fact]
        public void UserSettingsWithAStoredConnectionSaveAndLoad()
        {
            var settings = BelviVo.Settings.SettingsUser.Default;
            settings.Connections.Add(new LanraVia.Db.Connection { Name = "Server", Source = "ftp://localhost/", Connectiontype = LanraVia.Db.ConnectionType.FTP });

            // Quitting saves the user settings file, the next start loads it.
            var loaded = BelviVo.Settings.SettingsUser.Load(settings.Save(true));

            var connection = Assert.Single(loaded.Connections);
            Assert.Equal("Server", connection.Name);
            Assert.Equal("ftp://localhost/", connection.Source);
            Assert.Equal(LanraVia.Db.ConnectionType.FTP, connection.Connectiontype);
        }
    }
}
