using LanraVia.Maps.Projection;

namespace BelviVo.UI.Calibration
{
    /// <summary>
    /// Tells that the calibration panel now holds the given calibration.
    /// </summary>
    public delegate void CalibrationChangedDelegate(CalibrationInfo cali);
}
