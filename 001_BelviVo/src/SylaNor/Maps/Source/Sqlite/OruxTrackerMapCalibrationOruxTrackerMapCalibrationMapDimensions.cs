/*
 * Maps the MapDimensions element of the inner calibration as two integer attributes, height and
 * width; absent attributes leave 0, and non-integer text such as "512.5" makes deserialization
 * throw.
 */
using System.Xml.Serialization;
namespace SylaNor.Maps.Source.Sqlite;
[XmlType(AnonymousType = true, Namespace = "http://oruxtracker.com/app/res/calibration")]
public class OruxTrackerMapCalibrationOruxTrackerMapCalibrationMapDimensions
{
    private int heightField;
    private int widthField;
    [XmlAttribute]
    public int height
    {
            get
            {
                return heightField;
            }
            set
            {
                heightField = value;
            }
    }
    [XmlAttribute]
    public int width
    {
            get
            {
                return widthField;
            }
            set
            {
                widthField = value;
            }
    }
}
