namespace LanraVia.Xml.Gpx.v1_0
{
    using System.Runtime.CompilerServices;
    using System.Xml.Linq;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;
    using System;

    [GeneratedCode("xsd", "2.0.50727.3038")]
    [XmlType(AnonymousType = true, Namespace = "http://www.topografix.com/GPX/1/0")]
    public class gpxWpt
    {
        private decimal eleField;

        private bool eleFieldSpecified;

        private DateTime timeField;

        private bool timeFieldSpecified;

        private decimal magvarField;

        private bool magvarFieldSpecified;

        private decimal geoidheightField;

        private bool geoidheightFieldSpecified;

        private string nameField;

        private string cmtField;

        private string descField;

        private string srcField;

        private string urlField;

        private string urlnameField;

        private string symField;

        private string typeField;

        private fixType fixField;

        private bool fixFieldSpecified;

        private string satField;

        private decimal hdopField;

        private bool hdopFieldSpecified;

        private decimal vdopField;

        private bool vdopFieldSpecified;

        private decimal pdopField;

        private bool pdopFieldSpecified;

        private decimal ageofdgpsdataField;

        private bool ageofdgpsdataFieldSpecified;

        private string dgpsidField;

        private XElement[] anyField;

        private decimal latField;

        private decimal lonField;
        public decimal ele
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return eleField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                eleField = value;
            }
        }

        [XmlIgnore]
        public bool eleSpecified
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return eleFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                eleFieldSpecified = value;
            }
        }

        public DateTime time
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return timeField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value.Kind != DateTimeKind.Utc) {
                    timeField = value.ToUniversalTime();
                    return;
                }
                timeField = DateTime.SpecifyKind(value, DateTimeKind.Utc);
            }
        }

        [XmlIgnore]
        public bool timeSpecified
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return timeFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                timeFieldSpecified = value;
            }
        }

        public decimal magvar
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return magvarField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                magvarField = value;
            }
        }

        [XmlIgnore]
        public bool magvarSpecified
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return magvarFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                magvarFieldSpecified = value;
            }
        }

        public decimal geoidheight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return geoidheightField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                geoidheightField = value;
            }
        }

        [XmlIgnore]
        public bool geoidheightSpecified
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return geoidheightFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                geoidheightFieldSpecified = value;
            }
        }

        public string name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return nameField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                nameField = value;
            }
        }

        public string cmt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return cmtField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                cmtField = value;
            }
        }

        public string desc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return descField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                descField = value;
            }
        }

        public string src
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return srcField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                srcField = value;
            }
        }

        [XmlElement(DataType = "anyURI")]
        public string url
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return urlField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                urlField = value;
            }
        }

        public string urlname
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return urlnameField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                urlnameField = value;
            }
        }

        public string sym
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return symField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                symField = value;
            }
        }

        public string type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return typeField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                typeField = value;
            }
        }

        public fixType fix
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return fixField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                fixField = value;
            }
        }

        [XmlIgnore]
        public bool fixSpecified
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return fixFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                fixFieldSpecified = value;
            }
        }

        [XmlElement(DataType = "nonNegativeInteger")]
        public string sat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return satField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                satField = value;
            }
        }

        public decimal hdop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return hdopField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                hdopField = value;
            }
        }

        [XmlIgnore]
        public bool hdopSpecified
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return hdopFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                hdopFieldSpecified = value;
            }
        }

        public decimal vdop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return vdopField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                vdopField = value;
            }
        }

        [XmlIgnore]
        public bool vdopSpecified
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return vdopFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                vdopFieldSpecified = value;
            }
        }

        public decimal pdop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return pdopField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                pdopField = value;
            }
        }

        [XmlIgnore]
        public bool pdopSpecified
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return pdopFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                pdopFieldSpecified = value;
            }
        }

        public decimal ageofdgpsdata
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ageofdgpsdataField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ageofdgpsdataField = value;
            }
        }

        [XmlIgnore]
        public bool ageofdgpsdataSpecified
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ageofdgpsdataFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ageofdgpsdataFieldSpecified = value;
            }
        }

        [XmlElement(DataType = "integer")]
        public string dgpsid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return dgpsidField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                dgpsidField = value;
            }
        }

        [XmlAnyElement]
        public XElement[] Any
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return anyField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                anyField = value;
            }
        }

        [XmlAttribute]
        public decimal lat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return latField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                latField = value;
            }
        }

        [XmlAttribute]
        public decimal lon
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return lonField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                lonField = value;
            }
        }
    }
}
