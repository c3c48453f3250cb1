/*
 * Maps the MapCalibration element under the root: a MapName child element, any number of
 * OruxTracker child elements, and the layers and layerLevel attributes. Each OruxTracker child
 * becomes an OruxTrackerMapCalibrationOruxTracker, which holds the detailed inner calibration.
 */
using System.Xml.Serialization;
namespace SylaNor.Maps.Source.Sqlite;
[XmlType(AnonymousType = true, Namespace = "http://oruxtracker.com/app/res/calibration")]
public class OruxTrackerMapCalibration
{
    private string mapNameField;
    private OruxTrackerMapCalibrationOruxTracker[] oruxTrackerField;
    private bool layersField;
    private int layerLevelField;
    public string MapName
    {
            get
            {
                return mapNameField;
            }
            set
            {
                mapNameField = value;
            }
    }
    /// <summary>
    /// With no wrapper element, each OruxTracker child sits directly inside MapCalibration and
    /// fills the array in document order.
    /// </summary>
    [XmlElement("OruxTracker")]
    public OruxTrackerMapCalibrationOruxTracker[] OruxTracker
    {
            get
            {
                return oruxTrackerField;
            }
            set
            {
                oruxTrackerField = value;
            }
    }
    /// <summary>
    /// Parsed as an XML boolean, so "true" or "1" gives true; a missing attribute leaves false.
    /// </summary>
    [XmlAttribute]
    public bool layers
    {
            get
            {
                return layersField;
            }
            set
            {
                layersField = value;
            }
    }
    [XmlAttribute]
    public int layerLevel
    {
            get
            {
                return layerLevelField;
            }
            set
            {
                layerLevelField = value;
            }
    }
}
