using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace LanraVia.Xml.Garmin.Extensions.TrackPointExtension {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrackPointExtension/v1")]
    [System.Xml.Serialization.XmlRootAttribute("TrackPointExtension", Namespace="http://www.garmin.com/xmlschemas/TrackPointExtension/v1", IsNullable=false)]
    public class TrackPointExtension_t {
        
        private double atempField;
        
        private double wtempField;
        
        private double depthField;
        
        private byte hrField;
        
        private byte cadField;
        
        private Extensions_t extensionsField;
        
        private bool atempFieldSpecified;
        
        private bool wtempFieldSpecified;
        
        private bool depthFieldSpecified;
        
        private bool hrFieldSpecified;
        
        private bool cadFieldSpecified;
        
        /// <remarks/>
        public double atemp {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.atempField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.atempField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool atempSpecified {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.atempFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.atempFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double wtemp {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.wtempField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.wtempField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool wtempSpecified {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.wtempFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.wtempFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double depth {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.depthField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.depthField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool depthSpecified {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.depthFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.depthFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public byte hr {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.hrField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.hrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool hrSpecified {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.hrFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.hrFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public byte cad {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.cadField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.cadField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cadSpecified {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.cadFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.cadFieldSpecified = value;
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrackPointExtension/v1")]
    public class Extensions_t {
        
        private System.Xml.Linq.XElement[] anyField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.Linq.XElement[] Any {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.anyField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.anyField = value;
            }
        }
    }
}
