/*
 * Holds the MapBounds element of the inner calibration as four decimal attributes: minLat, maxLat,
 * minLon and maxLon. Decimal keeps the written digits exactly, so "-33.8688" reads back as
 * -33.8688m with no binary floating-point rounding.
 */
using System.Xml.Serialization;
namespace SylaNor.Maps.Source.Sqlite;
[XmlType(AnonymousType = true, Namespace = "http://oruxtracker.com/app/res/calibration")]
public class OruxTrackerMapCalibrationOruxTrackerMapCalibrationMapBounds
{
    private decimal minLatField;
    private decimal maxLatField;
    private decimal minLonField;
    private decimal maxLonField;
    /// <summary>
    /// Each attribute uses invariant XML decimal syntax with a period separator; an absent
    /// attribute leaves 0, which cannot be told apart from a real bound of zero.
    /// </summary>
    [XmlAttribute]
    public decimal minLat
    {
            get
            {
                return minLatField;
            }
            set
            {
                minLatField = value;
            }
    }
    [XmlAttribute]
    public decimal maxLat
    {
            get
            {
                return maxLatField;
            }
            set
            {
                maxLatField = value;
            }
    }
    [XmlAttribute]
    public decimal minLon
    {
            get
            {
                return minLonField;
            }
            set
            {
                minLonField = value;
            }
    }
    [XmlAttribute]
    public decimal maxLon
    {
            get
            {
                return maxLonField;
            }
            set
            {
                maxLonField = value;
            }
    }
}
