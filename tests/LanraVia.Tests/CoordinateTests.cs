using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using LanraVia.Geo;
using Xunit;

namespace LanraVia.Tests
{
    public class CoordinateTests
    {
        [Fact]
        public void ParsesAndFormatsCoordinates()
        {
            Coordinatesystems.Init(Units.eCoordinatesystem.DDDDD);
            var coo = Coordinate.Empty;
            Assert.True(Coordinatesystems.TryParse("47.5 11.25", ref coo));
            Assert.Equal(47.5, coo.Latitude, 6);
            Assert.Equal(11.25, coo.Longitude, 6);

            // what the program writes, it reads back
            var text = Coordinatesystems.ToStringCoo(new Coordinate(-33.8523, 151.2108));
            var back = Coordinate.Empty;
            Assert.True(Coordinatesystems.TryParse(text, ref back));
            Assert.Equal(-33.8523, back.Latitude, 3);
            Assert.Equal(151.2108, back.Longitude, 3);

            // degrees, minutes and seconds are read whatever the current system
            var dms = Coordinate.Empty;
            Assert.True(Coordinatesystems.TryParse("47 30 0 11 15 0", ref dms));
            Assert.Equal(47.5, dms.Latitude, 6);
            Assert.Equal(11.25, dms.Longitude, 6);

            // the Swiss grid: Bern near swisstopo's 600667 E 199657 N, and read back
            Coordinatesystems.Init(Units.eCoordinatesystem.CH1903);
            var bern = Coordinatesystems.ToStringCoo(new Coordinate(46.9480, 7.4474));
            var ch = Coordinatesystems.ParseNumbers(bern.Replace("CH:", ""));
            Assert.InRange(ch[0], 600662, 600672);
            Assert.InRange(ch[1], 199652, 199662);
            var chback = Coordinate.Empty;
            Assert.True(Coordinatesystems.TryParse(bern, ref chback));
            Assert.Equal(46.9480, chback.Latitude, 0.00002);
            Assert.Equal(7.4474, chback.Longitude, 0.00002);
            Coordinatesystems.Init(Units.eCoordinatesystem.DDDDD);
        }

        [Fact]
        public void AWrongCoordinateTextIsRefused()
        {
            Coordinatesystems.Init(Units.eCoordinatesystem.DDDDD);
            var coo = new Coordinate(1, 2);
            Assert.False(Coordinatesystems.TryParse("north of the lake", ref coo));
            Assert.False(Coordinate.IsCoordinateOk(coo));
            Assert.False(Coordinatesystems.TryParse("", ref coo));
        }

        [Fact]
        public void FillsGapsOfAPointListUpToTheDistance()
        {
            // about 250 m between the two points: two points are put in between
            var a = new Coordinate(47.0, 11.0);
            var b = new Coordinate(47.0 + Calculations.MeterToDegree(250), 11.0);
            var filled = CoordinateList.CreateListMaxdist(new List<Coordinate> { a, b }, 100);
            Assert.Equal(4, filled.Count);
            Assert.Same(a, filled[0]);
            Assert.Same(b, filled[3]);
            Assert.True(Calculations.CalcDistanceMeter(filled[1], filled[2]) <= 100);
        }

        [Fact]
        public void FormatsDistancesAndAreasInTheChosenUnits()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Units.Init(Units.eUnits.Metric);
                Assert.Equal("850 m", Units.ToStringDist(850));
                Assert.Equal("1.5 km", Units.ToStringDist(1500));
                Units.Init(Units.eUnits.Imperial);
                Assert.Equal("1 mi", Units.ToStringDist(1609.344));
                Units.Init(Units.eUnits.Hectare);
                Assert.Equal("2.5 ha", Units.ToStringArea(25000));
            }
            finally
            {
                Units.Init(Units.eUnits.Metric);
                Units.Init(Units.eUnits.SquareKilometer);
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void NormalizeTurnsALongitudeBackByWholeTurns()
        {
            var c = new Coordinate(10, 560);
            c.Normalize();
            Assert.Equal(-160, c.Longitude, 9);
        }

        [Fact]
        public void SunRisesAndSetsOnTimeBefore2000()
        {
            // Berlin on midsummer day 1990 (UTC+2): sunrise 4:42, sunset 21:33
            var full = SunMonnRiseSet.CalcAstro(SunMonnRiseSet.SolarObject.Sun, 52.52, 13.405, new System.DateTime(1990, 6, 21), 2).Full;
            Assert.StartsWith("<i><b>" + new System.DateTime(1990, 6, 21, 4, 42, 0).ToString(Units.DEFAULT_SHORT_TIME) + ":", full);
            Assert.Contains("<b>" + new System.DateTime(1990, 6, 21, 21, 33, 0).ToString(Units.DEFAULT_SHORT_TIME) + ":", full);
        }

        [Fact]
        public void MoonAgeFollowsTheLunarMonth()
        {
            // new moon on 11 January 2024, full moon on 25 January 2024
            var atnew = SunMonnRiseSet.moon_age(2024, 1, 11);
            Assert.True(atnew < 1.5 || atnew > 28.5, atnew.ToString());
            Assert.InRange(SunMonnRiseSet.moon_age(2024, 1, 25), 13.5, 16);
        }
    }
}
