using System;

namespace LanraVia.Portal
{
    /// <summary>
    /// The kinds of database objects (and sources) a search covers.
    /// </summary>
    [Flags]
    public enum eSearchInWhichDbs
    {
        Wps = 1,
        Routes = 2,
        Tracks = 4,
        Drawings = 8,
        Photos = 16,
        Projects = 32,
        Maps = 64,
        Categories = 128,
        Dbs = 256,
        Favourites = 512,
        Destinations = 1024,
        Root = 2048,
        Qmvs = 4096,
        Online = 8192,
        Mapdetail = 16384,
        Routefiles = 32768,
        Geonames = 65536,
        Waypoints = Wps,
        Tables = Categories,
        AllButStandard = Wps | Routes | Tracks | Drawings | Photos | Projects | Maps | Categories | Dbs
    }
}
