using System;
using System.Collections.Generic;
using LanraVia.Geo;
using Xunit;
using static LanraVia.Geo.Units;

namespace LanraVia.Tests
{
    public class AppSettingsTests
    {
        /// <summary>
        /// The store a platform hands in: here a dictionary that outlives the settings object, as
        /// the platform's settings file does.
        /// </summary>
        internal class StoredSettings : AppSettings
        {
            readonly Dictionary<string, object> _store;
            public StoredSettings(Dictionary<string, object> store) { _store = store; }

            T Get<T>(string key, T d) => _store.TryGetValue(key, out var v) ? (T)v : d;
            public override void AddOrUpdateValue(string key, string value) => _store[key] = value;
            public override void AddOrUpdateValue(string key, int value) => _store[key] = value;
            public override void AddOrUpdateValue(string key, bool value) => _store[key] = value;
            public override void AddOrUpdateValue(string key, float value) => _store[key] = value;
            public override void AddOrUpdateValue(string key, double value) => _store[key] = value;
            public override void AddOrUpdateValue(string key, DateTime value) => _store[key] = value;
            public override void AddOrUpdateValue(string key, Coordinate value) => _store[key] = value;
            public override string GetValueOrDefault(string key, string defaultValue) => Get(key, defaultValue);
            public override int GetValueOrDefault(string key, int defaultValue) => Get(key, defaultValue);
            public override bool GetValueOrDefault(string key, bool defaultValue) => Get(key, defaultValue);
            public override float GetValueOrDefault(string key, float defaultValue) => Get(key, defaultValue);
            public override double GetValueOrDefault(string key, double defaultValue) => Get(key, defaultValue);
            public override DateTime GetValueOrDefault(string key, DateTime defaultValue) => Get(key, defaultValue);
            public override Coordinate GetValueOrDefault(string key, Coordinate defaultValue) => Get(key, defaultValue);
        }

        [Fact]
        public void SettingsAreSavedAndLoadedAgain()
        {
            var store = new Dictionary<string, object>();
            var settings = new StoredSettings(store);
            Assert.True(settings.TracklogActive);
            Assert.Equal(50, settings.MapCenter.Latitude);

            settings.TracklogActive = false;
            settings.MapCenter = new Coordinate(47.5, 11.25);
            settings.Units = eUnits.Nautical;
            settings.PersonalData = "{\"name\":\"Anna\",\"home\":\"Innsbruck\"}";

            var loaded = new StoredSettings(store);
            Assert.False(loaded.TracklogActive);
            Assert.Equal(11.25, loaded.MapCenter.Longitude);
            Assert.Equal(eUnits.Nautical, loaded.Units);
            Assert.Equal("{\"name\":\"Anna\",\"home\":\"Innsbruck\"}", loaded.PersonalData);
            // the personal data are not kept as plain text
            Assert.DoesNotContain("Anna", (string)store[nameof(AppSettings.PersonalData)]);
        }

        [Fact]
        public void DamagedPersonalDataReadAsEmpty()
        {
            var store = new Dictionary<string, object> { [nameof(AppSettings.PersonalData)] = "not packed data" };
            Assert.Equal("", new StoredSettings(store).PersonalData);
        }
    }
}
