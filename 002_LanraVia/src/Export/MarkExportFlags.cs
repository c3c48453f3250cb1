using System;

namespace LanraVia.Export
{
    /// <summary>
    /// The fields written for a mark (MarkFlags) and for each of its points (MarkpointFlags).
    /// </summary>
    [Flags]
    public enum MarkExportFlags
    {
        Name = 1 << 0,
        Profile = 1 << 1,
        Summary = 1 << 2,
        Pos = 1 << 3,
        PointName = 1 << 4,
        TotalDist = 1 << 5,
        Info = 1 << 6,
        Time = 1 << 7,
        Coordinate = 1 << 8,
        Distance = 1 << 9,
        DistanceDelta = 1 << 10,
        RowNumber = 1 << 11,
        Type = 1 << 12,
        CultureDependentFormat = 1 << 13,
    }
}
