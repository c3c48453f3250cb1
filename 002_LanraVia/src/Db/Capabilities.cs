using System;

namespace LanraVia.Db
{
    /// <summary>
    /// What a device, cloud or server can do with the program's data. Gps, GpsDataProvider,
    /// GeneratesPosition, Position and TrackPoint are one flag under the names its callers use: the
    /// provider reports positions.
    /// </summary>
    [Flags]
    public enum Capabilities : long
    {
        None = 0,
        UploadWP = 1L << 0,
        UploadRoutes = 1L << 1,
        UploadTracks = 1L << 2,
        UploadMaps = 1L << 3,
        UploadDatabases = 1L << 4,
        DownloadWP = 1L << 5,
        DownloadRoutes = 1L << 6,
        DownloadTracks = 1L << 7,
        DownloadTcx = 1L << 8,
        DownloadFit = 1L << 9,
        DownloadPhotos = 1L << 10,
        DownloadDatabases = 1L << 11,
        Gps = 1L << 12,
        GpsDataProvider = Gps,
        GeneratesPosition = Gps,
        Position = Gps,
        ImportGps = 1L << 16,
        Pull = 1L << 17,
        Receive = 1L << 18,
        ReceiveRemote = 1L << 19,
        ReceiveRoutes = 1L << 20,
        ReceiveTracks = 1L << 21,
        ReceiveWaypoints = 1L << 22,
        SendRoutes = 1L << 23,
        SendTracks = 1L << 24,
        SendWaypoints = 1L << 25,
        PVTProtocol = 1L << 26,
        RteDataType = 1L << 27,
        RteProtocol = 1L << 28,
        TrackPoint = Gps,
        TrkProtocol = 1L << 30,
        WptDataType = 1L << 31,
        WptProtocol = 1L << 32,
        Vma = 1L << 33,
        Additional = 1L << 34,
    }
}
