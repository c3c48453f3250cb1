/*
 * Maps the MapChunks element of the inner calibration: seven attributes, four integers (xMax,
 * yMax, img_height, img_width) and three strings (datum, projection, file_name). Attribute names
 * match the property names exactly, including case and underscores, because XmlSerializer uses the
 * member name when XmlAttribute gives none.
 */
using System.Xml.Serialization;
namespace SylaNor.Maps.Source.Sqlite;
[XmlType(AnonymousType = true, Namespace = "http://oruxtracker.com/app/res/calibration")]
public class OruxTrackerMapCalibrationOruxTrackerMapCalibrationMapChunks
{
    private int xMaxField;
    private int yMaxField;
    private string datumField;
    private string projectionField;
    private int img_heightField;
    private int img_widthField;
    private string file_nameField;
    /// <summary>
    /// Integer attributes left out of the XML stay 0, while non-integer text such as "256.0" makes
    /// deserialization throw.
    /// </summary>
    [XmlAttribute]
    public int xMax
    {
            get
            {
                return xMaxField;
            }
            set
            {
                xMaxField = value;
            }
    }
    [XmlAttribute]
    public int yMax
    {
            get
            {
                return yMaxField;
            }
            set
            {
                yMaxField = value;
            }
    }
    /// <summary>
    /// String attributes are taken as written, without parsing; an absent one leaves the property
    /// null, not empty.
    /// </summary>
    [XmlAttribute]
    public string datum
    {
            get
            {
                return datumField;
            }
            set
            {
                datumField = value;
            }
    }
    [XmlAttribute]
    public string projection
    {
            get
            {
                return projectionField;
            }
            set
            {
                projectionField = value;
            }
    }
    /// <summary>
    /// Serializing writes every int attribute, zeros included, since this class has no Specified or
    /// ShouldSerialize member to suppress them.
    /// </summary>
    [XmlAttribute]
    public int img_height
    {
            get
            {
                return img_heightField;
            }
            set
            {
                img_heightField = value;
            }
    }
    [XmlAttribute]
    public int img_width
    {
            get
            {
                return img_widthField;
            }
            set
            {
                img_widthField = value;
            }
    }
    [XmlAttribute]
    public string file_name
    {
            get
            {
                return file_nameField;
            }
            set
            {
                file_nameField = value;
            }
    }
}
