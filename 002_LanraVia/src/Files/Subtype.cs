using System;

namespace LanraVia.Files
{
    /// <summary>What a file holds; a file format can hold several of these.</summary>
    [Flags]
    public enum Subtype : long
    {
        None = 0,
        MarksImport = 1L << 0,
        Rastermap = 1L << 1,
        Vectormap = 1L << 2,
        Poi = 1L << 3,
        Symbol = 1L << 4,
        QvmDb = 1L << 5,
        Qv5db = 1L << 6,
        Photo = 1L << 7,
        RAW = 1L << 8,
        Dem = 1L << 9,
        Package = 1L << 10,
        Routing = 1L << 11,
        RenderthemeZip = 1L << 12,
        OsmPbf = 1L << 13,
        Video = 1L << 14,
        Sqlite = 1L << 15,
        File = 1L << 16,
        DatabaseQvf = QvmDb,
        GEOCODER = 1L << 18,
        ICON = Symbol,
        IMAGE = Rastermap,
        KMAPDB = 1L << 21,
        MAP = 1L << 22,
        MEDIA = Photo,
        MobileDb = QvmDb,
        OSMDROID = 1L << 25,
        Onlinemaps = QvmDb,
        Osf2 = 1L << 27,
        PACKAGE = Package,
        PBF = OsmPbf,
        PLUGIN = 1L << 30,
        POI = MarksImport,
        RENDERTHEME = RenderthemeZip,
        VECTOR = Vectormap,
        sqlite = QvmDb,
    }
}
