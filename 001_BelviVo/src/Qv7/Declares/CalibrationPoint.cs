namespace Qv7.Declares
{
    /// <summary>
    /// A calibration point of the older version's saved data: the serialization binders map its
    /// stored type name to this type. x, y are the map pixel, lon, lat the place; an unset point
    /// is empty.
    /// </summary>
    [System.Serializable]
    public class CalibrationPoint
    {
        public double x;
        public double y;
        public double lon;
        public double lat;

        public bool IsEmpty => x == 0 && y == 0 && lon == 0 && lat == 0;
    }
}
