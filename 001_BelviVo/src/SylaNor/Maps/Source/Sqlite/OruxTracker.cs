/*
 * Describes the root element of an XML calibration document for XmlSerializer: an OruxTracker
 * element holding one MapCalibration child and a versionCode attribute, from which deserialization
 * descends into the nested calibration classes.
 */
using System.Xml.Serialization;
namespace SylaNor.Maps.Source.Sqlite;
[XmlRoot(Namespace = "http://oruxtracker.com/app/res/calibration", IsNullable = false)]
[XmlType(AnonymousType = true, Namespace = "http://oruxtracker.com/app/res/calibration")]
public class OruxTracker
{
    private OruxTrackerMapCalibration mapCalibrationField;
    private decimal versionCodeField;
    public OruxTrackerMapCalibration MapCalibration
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
    /// Read as an attribute in invariant decimal syntax, so "2.9" becomes 2.9m; if absent it stays
    /// 0.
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
