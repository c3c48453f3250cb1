namespace Qv7.Declares
{
    /// <summary>
    /// A calibration point of the older version's saved data: the serialization binders map its
    /// stored type name to this type.
    /// </summary>
    public class CalibrationPoint
    {
    }
}
