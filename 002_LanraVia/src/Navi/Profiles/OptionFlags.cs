using System;

namespace LanraVia.Navi.Profiles
{
    /// <summary>
    /// Routing engine and vehicle with its fastest/shortest choice of a profile. The values the
    /// program stores or lists are fixed by it: the engines of the routing provider picker (2, 4,
    /// 16, 32, 16384, 2097152, 4194304, 67108864, Telogis being 4), the default navi flags
    /// (engine 4194304, car, fastest) and the roundtrip flags (engine 2, fastest, curvy motorcycle).
    /// </summary>
    [Flags]
    public enum OptionFlags
    {
        EngineNone = 0x1,
        EngineTomTom = 0x2,
        EngineOnroadTelogis = 0x4,
        EngineRoadbook = 0x8,
        EngineOffroad = 0x10,
        EngineGraphhopper = 0x20,
        EngineOnroadGoogle = 0x4000,
        EngineOnroadQMR = 0x200000,
        EngineOnroadBing = 0x400000,
        EngineOnroadMicrosoft = 0x4000000,
        EngineMask = EngineNone | EngineTomTom | EngineOnroadTelogis | EngineRoadbook | EngineOffroad | EngineGraphhopper
            | EngineOnroadGoogle | EngineOnroadQMR | EngineOnroadBing | EngineOnroadMicrosoft,
        VehicleShortest = 0x40,
        VehicleFastest = 0x80,
        VehicleCar = 0x100,
        VehicleWalking = 0x200,
        VehicleBicycle = 0x400,
        Vehicle4x4 = 0x800,
        VehicleMotorcycle = 0x1000,
        VehicleSmallTruck = 0x2000,
        VehicleTruck = 0x8000,
        VehicleMoutainbike = 0x10000,
        VehicleRacebike = 0x20000,
        VehicleScooter = 0x40000,
        VehicleHiking = 0x80000,
        VehiclePublic = 0x100000,
        VehicleMotorcycleCurvy = 0x8000000,
        VehicleMask = VehicleShortest | VehicleFastest | VehicleCar | VehicleWalking | VehicleBicycle | Vehicle4x4 | VehicleMotorcycle
            | VehicleSmallTruck | VehicleTruck | VehicleMoutainbike | VehicleRacebike | VehicleScooter | VehicleHiking | VehiclePublic
            | VehicleMotorcycleCurvy,
        /// <summary>Kept outside EngineMask: an OSRM route is asked for in addition to the engine's.</summary>
        EngineOSRM = 0x40000000,
    }
}
