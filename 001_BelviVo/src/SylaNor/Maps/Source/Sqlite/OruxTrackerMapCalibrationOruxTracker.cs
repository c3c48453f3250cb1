/*
 * Represents one repeated OruxTracker element inside the outer MapCalibration, holding its own
 * nested MapCalibration child, which carries the chunk, dimension, bound and calibration point
 * data, and its own versionCode attribute.
 */
using System.Xml.Serialization;
namespace SylaNor.Maps.Source.Sqlite;
[XmlType(AnonymousType = true, Namespace = "http://oruxtracker.com/app/res/calibration")]
public class OruxTrackerMapCalibrationOruxTracker
{
    private OruxTrackerMapCalibrationOruxTrackerMapCalibration mapCalibrationField;
    private decimal versionCodeField;
    public OruxTrackerMapCalibrationOruxTrackerMapCalibration MapCalibration
    {
            get
            {
                return mapCalibrationField;
            }
            set
            {
                mapCalibrationField = value;
            }
    }
    /// <summary>
    /// Parsed like the root's versionCode; absent means 0.
    /// </summary>
    [XmlAttribute]
    public decimal versionCode
    {
            get
            {
                return versionCodeField;
            }
            set
            {
                versionCodeField = value;
            }
    }
}
