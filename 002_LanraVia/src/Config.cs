using LanraVia.Navi.Profiles;

namespace LanraVia
{
    /// <summary>
    /// Preset profiles of the routing files (QMR): the engine with the vehicle and its choice of
    /// fastest or shortest.
    /// </summary>
    public static class Config
    {
        public const OptionFlags PresetOsmCar = OptionFlags.EngineOnroadQMR | OptionFlags.VehicleCar;
        public const OptionFlags PresetOsmCarFastest = OptionFlags.EngineOnroadQMR | OptionFlags.VehicleCar | OptionFlags.VehicleFastest;
        public const OptionFlags PresetOsm4x4 = OptionFlags.EngineOnroadQMR | OptionFlags.Vehicle4x4;
        public const OptionFlags PresetOsm4x4Fastest = OptionFlags.EngineOnroadQMR | OptionFlags.Vehicle4x4 | OptionFlags.VehicleFastest;
        public const OptionFlags PresetOsmBike = OptionFlags.EngineOnroadQMR | OptionFlags.VehicleBicycle;
        public const OptionFlags PresetOsmPedestrian = OptionFlags.EngineOnroadQMR | OptionFlags.VehicleWalking;
        public const OptionFlags PresetOsmNavlogCar = OptionFlags.EngineOnroadQMR | OptionFlags.VehicleCar;
        public const OptionFlags PresetOsmNavlogCarFastest = OptionFlags.EngineOnroadQMR | OptionFlags.VehicleCar | OptionFlags.VehicleFastest;
        public const OptionFlags PresetOsmNavlogCarShortest = OptionFlags.EngineOnroadQMR | OptionFlags.VehicleCar | OptionFlags.VehicleShortest;
    }
}
