using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using LanraVia.Xml.Garmin.Extensions.TrackPointExtension;

namespace LanraVia.Xml.Garmin.Extensions.Trip {
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TripExtensions/v1")]
    [System.Xml.Serialization.XmlRootAttribute("ViaPoint", Namespace="http://www.garmin.com/xmlschemas/TripExtensions/v1", IsNullable=false)]
    public class ViaPointExtension_t {
        
        private System.DateTime departureTimeField;
        
        private string stopDurationField;
        
        private System.DateTime arrivalTimeField;
        
        private string calculationModeField;
        
        private string elevationModeField;
        
        private NamedRoad_t namedRoadField;
        
        private Extensions_t extensionsField;
        
        private bool departureTimeFieldSpecified;
        
        private bool arrivalTimeFieldSpecified;
        
        /// <remarks/>
        public System.DateTime DepartureTime {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.departureTimeField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.departureTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DepartureTimeSpecified {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.departureTimeFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.departureTimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="duration")]
        public string StopDuration {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.stopDurationField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.stopDurationField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime ArrivalTime {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.arrivalTimeField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.arrivalTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ArrivalTimeSpecified {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.arrivalTimeFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.arrivalTimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string CalculationMode {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.calculationModeField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.calculationModeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string ElevationMode {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.elevationModeField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.elevationModeField = value;
            }
        }
        
        /// <remarks/>
        public NamedRoad_t NamedRoad {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.namedRoadField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.namedRoadField = value;
            }
        }
        
        /// <remarks/>
        public Extensions_t Extensions {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.extensionsField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.extensionsField = value;
            }
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TripExtensions/v1")]
    [System.Xml.Serialization.XmlRootAttribute("ShapingPoint", Namespace="http://www.garmin.com/xmlschemas/TripExtensions/v1", IsNullable=false)]
    public class ShapingPointExtension_t {
        
        private Extensions_t extensionsField;
        
        /// <remarks/>
        public Extensions_t Extensions {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.extensionsField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.extensionsField = value;
            }
        }
    }
}
