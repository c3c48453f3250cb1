/*
 * Defines XmlSerializer types for a tag-mapping document in one fixed XML namespace. The root
 * tagmapping holds two wrapped arrays of osm-tag elements: pois, read into tagmappingOsmtag, and
 * ways, read into tagmappingOsmtag1. Each of these may carry one zoom-override child with a key
 * and value. Optional value-type attributes are paired with XmlIgnore'd Specified flags, which let
 * XmlSerializer tell a missing attribute from one set to zero or false. The poi and way types
 * differ only in their attributes: pois add min-population, and ways add enabled,
 * force-polygon-line and equivalent-values.
 */
namespace LanraVia.Qmv.Xml.MapsForge
{
    /// <summary>
    /// The root must be a tag-mapping element in exactly this namespace. XmlSerializer rejects a
    /// document whose root has another name or namespace.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://mapsforge.org/tag-mapping")]
    [System.Xml.Serialization.XmlRootAttribute("tag-mapping", Namespace="http://mapsforge.org/tag-mapping", IsNullable=false)]
    public class tagmapping
    {

        private tagmappingOsmtag[] poisField;

        private tagmappingOsmtag1[] waysField;

        /// <summary>
        /// A byte, so default-zoom-appear must parse as 0 to 255.
        /// </summary>
        private byte defaultzoomappearField;

        private string profilenameField;

        /// <summary>
        /// Read from a pois wrapper element holding osm-tag items. If the wrapper element is
        /// absent, the property stays null rather than becoming an empty array.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("osm-tag", IsNullable=false)]
        public tagmappingOsmtag[] pois
        {
            get
            {
                return this.poisField;
            }
            set
            {
                this.poisField = value;
            }
        }

        /// <summary>
        /// Same wrapper layout as pois, but each item uses tagmappingOsmtag1, which has the
        /// way-only attributes.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("osm-tag", IsNullable=false)]
        public tagmappingOsmtag1[] ways
        {
            get
            {
                return this.waysField;
            }
            set
            {
                this.waysField = value;
            }
        }

        /// <summary>
        /// Has no Specified partner, so an absent attribute reads as 0, and the attribute is
        /// written on every serialise.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("default-zoom-appear")]
        public byte defaultzoomappear
        {
            get
            {
                return this.defaultzoomappearField;
            }
            set
            {
                this.defaultzoomappearField = value;
            }
        }

        /// <summary>
        /// A string, so absence is shown by null, and a null value is left out on write.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("profile-name")]
        public string profilename
        {
            get
            {
                return this.profilenameField;
            }
            set
            {
                this.profilenameField = value;
            }
        }
    }

    /// <summary>
    /// Describes one poi osm-tag element.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://mapsforge.org/tag-mapping")]
    public class tagmappingOsmtag
    {

        /// <summary>
        /// A single element, not an array, so the type models at most one zoom-override per tag.
        /// </summary>
        private tagmappingOsmtagZoomoverride zoomoverrideField;

        private string keyField;

        private string valueField;

        private byte zoomappearField;

        private bool zoomappearFieldSpecified;

        private byte zoomdisappearField;

        private bool zoomdisappearFieldSpecified;

        private bool renderableField;

        private bool renderableFieldSpecified;

        /// <summary>
        /// Backs the min-population attribute; the C# property is named population.
        /// </summary>
        private int populationField;

        private bool populationFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute("zoom-override")]
        public tagmappingOsmtagZoomoverride zoomoverride
        {
            get
            {
                return this.zoomoverrideField;
            }
            set
            {
                this.zoomoverrideField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string key
        {
            get
            {
                return this.keyField;
            }
            set
            {
                this.keyField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        /// <summary>
        /// When reading, XmlSerializer sets zoomappearSpecified to true only if the attribute is
        /// present. When writing, the attribute is emitted only while that flag is true. Assigning
        /// zoomappear without setting the flag drops the value on save.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("zoom-appear")]
        public byte zoomappear
        {
            get
            {
                return this.zoomappearField;
            }
            set
            {
                this.zoomappearField = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps the flag out of the XML itself. XmlSerializer links it to zoomappear
        /// through the Specified name suffix.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool zoomappearSpecified
        {
            get
            {
                return this.zoomappearFieldSpecified;
            }
            set
            {
                this.zoomappearFieldSpecified = value;
            }
        }

        /// <summary>
        /// Follows the same Specified pairing as zoom-appear, with zoomdisappearSpecified gating
        /// it.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("zoom-disappear")]
        public byte zoomdisappear
        {
            get
            {
                return this.zoomdisappearField;
            }
            set
            {
                this.zoomdisappearField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool zoomdisappearSpecified
        {
            get
            {
                return this.zoomdisappearFieldSpecified;
            }
            set
            {
                this.zoomdisappearFieldSpecified = value;
            }
        }

        /// <summary>
        /// Maps the XML name min-population onto population. A missing attribute leaves it 0, with
        /// populationSpecified false.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("min-population")]
        public int population
        {
            get
            {
                return this.populationField;
            }
            set
            {
                this.populationField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool populationSpecified
        {
            get
            {
                return this.populationFieldSpecified;
            }
            set
            {
                this.populationFieldSpecified = value;
            }
        }

        /// <summary>
        /// Parsed with XML boolean syntax, so true, false, 1 and 0 are the accepted forms.
        /// renderableSpecified records whether the attribute was present.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool renderable
        {
            get
            {
                return this.renderableField;
            }
            set
            {
                this.renderableField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool renderableSpecified
        {
            get
            {
                return this.renderableFieldSpecified;
            }
            set
            {
                this.renderableFieldSpecified = value;
            }
        }
    }

    /// <summary>
    /// Holds the key and value of a poi tag's zoom-override element. Both are strings and stay null
    /// if absent.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://mapsforge.org/tag-mapping")]
    public class tagmappingOsmtagZoomoverride
    {

        private string keyField;

        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string key
        {
            get
            {
                return this.keyField;
            }
            set
            {
                this.keyField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <summary>
    /// Describes one way osm-tag element. It shares key, value, zoom and renderable with the poi
    /// type and adds enabled, force-polygon-line and equivalent-values.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://mapsforge.org/tag-mapping")]
    public class tagmappingOsmtag1
    {

        /// <summary>
        /// Uses its own override class, so a poi override object cannot be assigned here, even
        /// though both have the same shape.
        /// </summary>
        private tagmappingOsmtagZoomoverride1 zoomoverrideField;

        private string keyField;

        private string valueField;

        private byte zoomappearField;

        private bool zoomappearFieldSpecified;

        private byte zoomdisappearField;

        private bool zoomdisappearFieldSpecified;

        private bool enabledField;

        private bool enabledFieldSpecified;

        private bool forcepolygonlineField;

        private bool forcepolygonlineFieldSpecified;

        private bool renderableField;

        private bool renderableFieldSpecified;

        private string equivalentvaluesField;

        [System.Xml.Serialization.XmlElementAttribute("zoom-override")]
        public tagmappingOsmtagZoomoverride1 zoomoverride
        {
            get
            {
                return this.zoomoverrideField;
            }
            set
            {
                this.zoomoverrideField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string key
        {
            get
            {
                return this.keyField;
            }
            set
            {
                this.keyField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("zoom-appear")]
        public byte zoomappear
        {
            get
            {
                return this.zoomappearField;
            }
            set
            {
                this.zoomappearField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool zoomappearSpecified
        {
            get
            {
                return this.zoomappearFieldSpecified;
            }
            set
            {
                this.zoomappearFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("zoom-disappear")]
        public byte zoomdisappear
        {
            get
            {
                return this.zoomdisappearField;
            }
            set
            {
                this.zoomdisappearField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool zoomdisappearSpecified
        {
            get
            {
                return this.zoomdisappearFieldSpecified;
            }
            set
            {
                this.zoomdisappearFieldSpecified = value;
            }
        }

        /// <summary>
        /// enabledSpecified separates an absent attribute from an explicit false.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool enabled
        {
            get
            {
                return this.enabledField;
            }
            set
            {
                this.enabledField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enabledSpecified
        {
            get
            {
                return this.enabledFieldSpecified;
            }
            set
            {
                this.enabledFieldSpecified = value;
            }
        }

        /// <summary>
        /// Backs the force-polygon-line attribute, with forcepolygonlineSpecified recording whether
        /// it was present.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("force-polygon-line")]
        public bool forcepolygonline
        {
            get
            {
                return this.forcepolygonlineField;
            }
            set
            {
                this.forcepolygonlineField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool forcepolygonlineSpecified
        {
            get
            {
                return this.forcepolygonlineFieldSpecified;
            }
            set
            {
                this.forcepolygonlineFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool renderable
        {
            get
            {
                return this.renderableField;
            }
            set
            {
                this.renderableField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool renderableSpecified
        {
            get
            {
                return this.renderableFieldSpecified;
            }
            set
            {
                this.renderableFieldSpecified = value;
            }
        }

        /// <summary>
        /// Kept as one raw string with no Specified flag, since null already means absent. No
        /// splitting into separate values happens in this type.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("equivalent-values")]
        public string equivalentvalues
        {
            get
            {
                return this.equivalentvaluesField;
            }
            set
            {
                this.equivalentvaluesField = value;
            }
        }
    }

    /// <summary>
    /// Matches tagmappingOsmtagZoomoverride member for member but is a separate type, so code that
    /// handles both needs two overloads or a shared mapping.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://mapsforge.org/tag-mapping")]
    public class tagmappingOsmtagZoomoverride1
    {

        private string keyField;

        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string key
        {
            get
            {
                return this.keyField;
            }
            set
            {
                this.keyField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

}
