/*
 * Maps the inner MapCalibration element, where the per-map detail lives: MapName, MapChunks,
 * MapDimensions and MapBounds as child elements, a CalibrationPoints list, and the layers and
 * layerLevel attributes. It shares element names with the outer MapCalibration but is a separate
 * class, and the type of the parent property decides which class XmlSerializer uses to read each
 * element.
 */
using System.Xml.Serialization;
namespace SylaNor.Maps.Source.Sqlite;
[XmlType(AnonymousType = true, Namespace = "http://oruxtracker.com/app/res/calibration")]
public class OruxTrackerMapCalibrationOruxTrackerMapCalibration
{
    private string mapNameField;
    private OruxTrackerMapCalibrationOruxTrackerMapCalibrationMapChunks mapChunksField;
    private OruxTrackerMapCalibrationOruxTrackerMapCalibrationMapDimensions mapDimensionsField;
    private OruxTrackerMapCalibrationOruxTrackerMapCalibrationMapBounds mapBoundsField;
    private OruxTrackerMapCalibrationOruxTrackerMapCalibrationCalibrationPoint[] calibrationPointsField;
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
    /// Child elements left out of the XML leave their properties null, so readers of MapChunks,
    /// MapDimensions and MapBounds must handle null.
    /// </summary>
    public OruxTrackerMapCalibrationOruxTrackerMapCalibrationMapChunks MapChunks
    {
            get
            {
                return mapChunksField;
            }
            set
            {
                mapChunksField = value;
            }
    }
    public OruxTrackerMapCalibrationOruxTrackerMapCalibrationMapDimensions MapDimensions
    {
            get
            {
                return mapDimensionsField;
            }
            set
            {
                mapDimensionsField = value;
            }
    }
    public OruxTrackerMapCalibrationOruxTrackerMapCalibrationMapBounds MapBounds
    {
            get
            {
                return mapBoundsField;
            }
            set
            {
                mapBoundsField = value;
            }
    }
    /// <summary>
    /// Serialized as a CalibrationPoints wrapper element containing one CalibrationPoint element
    /// per entry; with IsNullable false, null entries are skipped instead of being written as nil
    /// elements.
    /// </summary>
    [XmlArrayItem("CalibrationPoint", IsNullable = false)]
    public OruxTrackerMapCalibrationOruxTrackerMapCalibrationCalibrationPoint[] CalibrationPoints
    {
            get
            {
                return calibrationPointsField;
            }
            set
            {
                calibrationPointsField = value;
            }
    }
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
    /// <summary>
    /// Parsed as an XML integer; a value such as "2.0" or one outside the int range makes
    /// deserialization throw.
    /// </summary>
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
