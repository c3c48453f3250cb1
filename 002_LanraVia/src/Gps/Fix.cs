namespace LanraVia.Gps
{
    /// <summary>The kind of position fix a GPS receiver reports.</summary>
    public enum Fix
    {
        None,
        NoFix,
        Fix2d,
        Fix3d,
        Autonomous,
        Fix2,
        Fix2dDiff,
        Fix3dDiff,
        FixNone,
        ThreeDimensional,
        TwoDimensional,
        Unusable,
    }
}
