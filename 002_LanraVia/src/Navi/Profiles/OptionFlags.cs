using System;

namespace LanraVia.Navi.Profiles
{
    /// <summary>
    /// Routing engine (low bits) and vehicle with its fastest/shortest choice (middle bits) of a profile.
    /// </summary>
    [Flags]
    public enum OptionFlags
    {
        EngineNone = 0x1,
        EngineOffroad = 0x2,
        EngineRoadbook = 0x4,
        EngineOnroadBing = 0x8,
        EngineOnroadGoogle = 0x10,
        EngineOnroadTelogis = 0x20,
        EngineOnroadMicrosoft = 0x40,
        EngineOnroadQMR = 0x80,
        EngineGraphhopper = 0x100,
        EngineTomTom = 0x200,
        EngineMask = 0xFFF,
        VehicleFastest = 0x1000,
        VehicleShortest = 0x2000,
        VehicleWalking = 0x4000,
        VehicleBicycle = 0x8000,
        VehicleCar = 0x10000,
        Vehicle4x4 = 0x20000,
        VehicleMotorcycle = 0x40000,
        VehicleMotorcycleCurvy = 0x80000,
        VehicleSmallTruck = 0x100000,
        VehicleTruck = 0x200000,
        VehicleMoutainbike = 0x400000,
        VehicleRacebike = 0x800000,
        VehicleScooter = 0x1000000,
        VehicleHiking = 0x2000000,
        VehiclePublic = 0x4000000,
        VehicleMask = 0xFFFF000,
        /// <summary>Kept outside EngineMask: an OSRM route is asked for in addition to the engine's.</summary>
        EngineOSRM = 0x40000000,
    }
}
