/*
 * XML serialization classes for a geoname record. XmlSerializer binds each public property to a
 * child element of the same case-sensitive name, unless an attribute marks the property as an XML
 * attribute or as element text. The geoname class holds the scalar fields and refers to four
 * nested classes for the admin code, alternate names, timezone and bounding box. Typed members
 * such as decimal and uint are parsed with XmlConvert, so non-numeric text in them makes
 * deserialization fail. Fields kept as string are taken as they are.
 */
namespace LanraVia.Portal.Geonames {
    using System.Xml.Serialization;

    /// <summary>
    /// AnonymousType=true keeps the class from being exposed as a named schema type. Renaming any
    /// property changes the element name it reads.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class geoname {
        
        private string toponymNameField;
        
        private string nameField;
        
        /// <summary>
        /// A missing lat, lng or score element leaves the decimal at 0, which cannot be told apart
        /// from a real zero.
        /// </summary>
        private decimal latField;
        
        private decimal lngField;
        
        /// <summary>
        /// Typed uint, so a negative or out-of-range id fails the whole deserialization.
        /// </summary>
        private uint geonameIdField;
        
        private string countryCodeField;
        
        private string countryNameField;
        
        private string fclField;
        
        private string fcodeField;
        
        private string fclNameField;
        
        private string fcodeNameField;
        
        /// <summary>
        /// Population and elevation are strings, so empty or non-numeric text is accepted and
        /// callers must parse it themselves.
        /// </summary>
        private string populationField;
        
        private string asciiNameField;
        
        private string alternateNamesField;
        
        private string elevationField;
        
        private string continentCodeField;
        
        /// <summary>
        /// Null when the adminCode1 element is absent; the nested class holds both its attribute
        /// and its text.
        /// </summary>
        private geonamesGeonameAdminCode1 adminCode1Field;
        
        private string adminName1Field;
        
        /// <summary>
        /// Typed object, so the serializer does not bind these to a fixed type, and callers must
        /// check the runtime type before use.
        /// </summary>
        private object adminCode2Field;
        
        private object adminName2Field;
        
        private geonamesGeonameAlternateName[] alternateNameField;
        
        /// <summary>
        /// Null when the timezone element is absent, so callers reading its offsets must check it
        /// first.
        /// </summary>
        private geonamesGeonameTimezone timezoneField;
        
        /// <summary>
        /// Null when the bbox element is absent.
        /// </summary>
        private geonamesGeonameBbox bboxField;
        
        private decimal scoreField;

        public string toponymName {
            get {
                return this.toponymNameField;
            }
            set {
                this.toponymNameField = value;
            }
        }
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public decimal lat {
            get {
                return this.latField;
            }
            set {
                this.latField = value;
            }
        }
        
        public decimal lng {
            get {
                return this.lngField;
            }
            set {
                this.lngField = value;
            }
        }
        
        public uint geonameId {
            get {
                return this.geonameIdField;
            }
            set {
                this.geonameIdField = value;
            }
        }
        
        public string countryCode {
            get {
                return this.countryCodeField;
            }
            set {
                this.countryCodeField = value;
            }
        }
        
        public string countryName {
            get {
                return this.countryNameField;
            }
            set {
                this.countryNameField = value;
            }
        }
        
        public string fcl {
            get {
                return this.fclField;
            }
            set {
                this.fclField = value;
            }
        }
        
        public string fcode {
            get {
                return this.fcodeField;
            }
            set {
                this.fcodeField = value;
            }
        }
        
        public string fclName {
            get {
                return this.fclNameField;
            }
            set {
                this.fclNameField = value;
            }
        }
        
        public string fcodeName {
            get {
                return this.fcodeNameField;
            }
            set {
                this.fcodeNameField = value;
            }
        }
        
        public string population {
            get {
                return this.populationField;
            }
            set {
                this.populationField = value;
            }
        }
        
        public string asciiName {
            get {
                return this.asciiNameField;
            }
            set {
                this.asciiNameField = value;
            }
        }
        
        public string alternateNames {
            get {
                return this.alternateNamesField;
            }
            set {
                this.alternateNamesField = value;
            }
        }
        
        public string elevation {
            get {
                return this.elevationField;
            }
            set {
                this.elevationField = value;
            }
        }
        
        public string continentCode {
            get {
                return this.continentCodeField;
            }
            set {
                this.continentCodeField = value;
            }
        }
        
        public geonamesGeonameAdminCode1 adminCode1 {
            get {
                return this.adminCode1Field;
            }
            set {
                this.adminCode1Field = value;
            }
        }
        
        public string adminName1 {
            get {
                return this.adminName1Field;
            }
            set {
                this.adminName1Field = value;
            }
        }
        
        public object adminCode2 {
            get {
                return this.adminCode2Field;
            }
            set {
                this.adminCode2Field = value;
            }
        }
        
        public object adminName2 {
            get {
                return this.adminName2Field;
            }
            set {
                this.adminName2Field = value;
            }
        }
        
        /// <summary>
        /// With this XmlElement name, repeated alternateName elements sit directly under geoname
        /// with no wrapper and are collected in document order into the array. When none are
        /// present, the array stays null. This is separate from the alternateNames string element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("alternateName")]
        public geonamesGeonameAlternateName[] alternateName {
            get {
                return this.alternateNameField;
            }
            set {
                this.alternateNameField = value;
            }
        }
        
        public geonamesGeonameTimezone timezone {
            get {
                return this.timezoneField;
            }
            set {
                this.timezoneField = value;
            }
        }
        
        public geonamesGeonameBbox bbox {
            get {
                return this.bboxField;
            }
            set {
                this.bboxField = value;
            }
        }
        
        public decimal score {
            get {
                return this.scoreField;
            }
            set {
                this.scoreField = value;
            }
        }
    }
    
    /// <summary>
    /// Maps an element whose text is a code and whose ISO3166-2 attribute carries a second code.
    /// For example, &lt;adminCode1 ISO3166-2="AB"&gt;07&lt;/adminCode1&gt; gives ISO31662 "AB" and
    /// Value "07".
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class geonamesGeonameAdminCode1 {
        
        private string iSO31662Field;
        
        private string valueField;
        
        /// <summary>
        /// The attribute name contains a hyphen, which no C# identifier can hold, so the name is
        /// given explicitly.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ISO3166-2")]
        public string ISO31662 {
            get {
                return this.iSO31662Field;
            }
            set {
                this.iSO31662Field = value;
                }
        }
        
        /// <summary>
        /// XmlText binds the element's text content here, so this property is not read from a child
        /// element.
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
                }
        }
    }
    
    /// <summary>
    /// One alternate name. lang comes from an attribute and is null when that attribute is absent;
    /// Value holds the element's text.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class geonamesGeonameAlternateName {
        
        private string langField;
        
        private string valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lang {
            get {
                return this.langField;
            }
            set {
                this.langField = value;
                }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
                }
        }
    }
    
    /// <summary>
    /// A timezone element whose offsets are attributes and whose text is kept in Value. For
    /// example, dstOffset="2.0" gmtOffset="1.0" yields 2.0 and 1.0. An absent offset attribute
    /// leaves 0.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class geonamesGeonameTimezone {
        
        private decimal dstOffsetField;
        
        private decimal gmtOffsetField;
        
        private string valueField;
        
        /// <summary>
        /// Parsed as decimal through XmlConvert, so a fractional offset such as 5.5 is kept
        /// exactly.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal dstOffset {
            get {
                return this.dstOffsetField;
            }
            set {
                this.dstOffsetField = value;
                }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal gmtOffset {
            get {
                return this.gmtOffsetField;
            }
            set {
                this.gmtOffsetField = value;
                }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
                }
        }
    }
    
    /// <summary>
    /// A bounding box given as four decimal child elements. Any missing edge stays 0, and the class
    /// does not check that west lies below east or that south lies below north.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class geonamesGeonameBbox {
        
        private decimal westField;
        
        private decimal northField;
        
        private decimal eastField;
        
        private decimal southField;
        
        public decimal west {
            get {
                return this.westField;
            }
            set {
                this.westField = value;
            }
        }
        
        public decimal north {
            get {
                return this.northField;
            }
            set {
                this.northField = value;
            }
        }
        
        public decimal east {
            get {
                return this.eastField;
            }
            set {
                this.eastField = value;
            }
        }
        
        public decimal south {
            get {
                return this.southField;
            }
            set {
                this.southField = value;
            }
        }
    }
}
