// Stand-in for Telogis GeoBase (the map, routing and navigation engine; not served): a plain
// stand-in. Positions, areas, map repositories and message bundles hold what they are given; a
// repository file opens but holds no map data, so a map renders empty and a route finds no way.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Telogis.GeoBase.Repositories;

namespace Telogis.GeoBase
{
    public struct LatLon
    {
        public LatLon(double lat, double lon)
        {
            Lat = lat;
            Lon = lon;
        }

        public double Lat { get; set; }

        public double Lon { get; set; }
    }

    /// <summary>An area between two corners: P1 south-west, P2 north-east.</summary>
    public class BoundingBox
    {
        public BoundingBox(LatLon corner1, LatLon corner2)
        {
            P1 = new LatLon(Math.Min(corner1.Lat, corner2.Lat), Math.Min(corner1.Lon, corner2.Lon));
            P2 = new LatLon(Math.Max(corner1.Lat, corner2.Lat), Math.Max(corner1.Lon, corner2.Lon));
        }

        public static BoundingBox WorldBounds => new BoundingBox(new LatLon(-90, -180), new LatLon(90, 180));

        public LatLon P1 { get; private set; }

        public LatLon P2 { get; private set; }

        /// <summary>The width in degrees of longitude.</summary>
        public double Width => P2.Lon - P1.Lon;

        /// <summary>Widens this area so that it also covers the other.</summary>
        public void Add(BoundingBox other)
        {
            P1 = new LatLon(Math.Min(P1.Lat, other.P1.Lat), Math.Min(P1.Lon, other.P1.Lon));
            P2 = new LatLon(Math.Max(P2.Lat, other.P2.Lat), Math.Max(P2.Lon, other.P2.Lon));
        }
    }

    /// <summary>A country of the map data.</summary>
    public class Country
    {
        public Country(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name;
    }

    public enum DistanceUnit
    {
        Meter,
        Kilometer,
        Mile,
        METERS = Meter,
        DISTUNIT_METERS = Meter,
    }

    /// <summary>A stop of a route.</summary>
    public class RouteStop
    {
        public RouteStop(double lat, double lon)
        {
            Location = new LatLon(lat, lon);
        }

        public LatLon Location { get; }
    }

    /// <summary>Texts of the engine by key; with no texts, the key itself.</summary>
    public static class Localizer
    {
        public static string Get(string key) => key;
    }

    /// <summary>Starts the engine; the stand-in has nothing to start.</summary>
    public static class Bootstrapper
    {
        public static void Initialize()
        {
        }
    }
}

namespace Telogis.GeoBase.Repositories
{
    /// <summary>Where the engine reads its map data from.</summary>
    public abstract class Repository
    {
        [ThreadStatic]
        static Repository _current;

        /// <summary>The repository the engine reads on this thread.</summary>
        public static Repository CurrentThreadRepository
        {
            get => _current;
            set => _current = value;
        }

        public virtual BoundingBox[] BoundingBoxes => new BoundingBox[0];

        public virtual Country[] Countries => new Country[0];

        public virtual string CopyrightString => "";
    }

    public abstract class LocalRepository : Repository
    {
    }

    /// <summary>One map data file; it opens, but the stand-in reads no map data from it.</summary>
    public class SimpleRepository : LocalRepository
    {
        public SimpleRepository(string fileName)
        {
            if (!File.Exists(fileName))
                throw new FileNotFoundException("Map data file not found", fileName);
            FileName = fileName;
            Name = Path.GetFileNameWithoutExtension(fileName);
        }

        public string FileName { get; }

        public string Name { get; }

        /// <summary>The version the data vendor gives; none, as no map data is read.</summary>
        public string VendorVersion => "";
    }

    /// <summary>Several repositories read as one.</summary>
    public class MultiRepository : Repository, IEnumerable<Repository>
    {
        readonly List<Repository> _repositories = new List<Repository>();

        public void AddRepository(Repository repository)
        {
            _repositories.Add(repository ?? throw new ArgumentNullException(nameof(repository)));
        }

        public override BoundingBox[] BoundingBoxes
        {
            get
            {
                var all = new List<BoundingBox>();
                foreach (var r in _repositories) all.AddRange(r.BoundingBoxes);
                return all.ToArray();
            }
        }

        public override Country[] Countries
        {
            get
            {
                var all = new List<Country>();
                foreach (var r in _repositories) all.AddRange(r.Countries);
                return all.ToArray();
            }
        }

        public IEnumerator<Repository> GetEnumerator() => _repositories.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
