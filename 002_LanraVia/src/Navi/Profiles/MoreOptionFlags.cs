using System;

namespace LanraVia.Navi.Profiles
{
    /// <summary>
    /// What a route should avoid or prefer, and how it is asked for.
    /// </summary>
    [Flags]
    public enum MoreOptionFlags
    {
        OptionAvoidHighway = 0x1,
        OptionAvoidToll = 0x2,
        OptionAvoidFerries = 0x4,
        OptionAvoidTunnels = 0x8,
        OptionAvoidUnpaved = 0x10,
        OptionPrefereUnpaved = 0x20,
        OptionAvoidBorderCrossing = 0x40,
        OptionAvoidLowEmmisionZones = 0x80,
        OptionAvoidSameRoadTwice = 0x100,
        OptionAvoidTraffic = 0x200,
        OptionOptimize = 0x400,
        AlternativeRoutes = 0x800,
        AllowAreaRouting = 0x1000,
        /// <summary>The route is made offline only, whatever the engine (the licence check then asks only the base modules).</summary>
        OfflineOnly = 0x2000,
        /// <summary>The route keeps to the map alone (the licence check then asks only the base modules).</summary>
        MapOnly = 0x4000,
    }
}
