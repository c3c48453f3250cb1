using System;
using System.Xml;
using System.Xml.Serialization;

namespace LanraVia.Xml.Gpx {
    /// <summary>
    /// Represents a GPX document (version 1.0 or 1.1) that may be read from or written to
    /// any source implementing the IXmlSource interface.
    /// </summary>
    public class GpxDocument {
        private const string ns_v1_0 = "http://www.topografix.com/GPX/1/0";
        private const string ns_v1_1 = "http://www.topografix.com/GPX/1/1";

        private object _gpx_object;
        private IXmlSource _source;
        private GpxVersion _version;
        private bool _read;

        /// <summary>
        /// A read-only source is read here, so data that is no xml throws at once; any other
        /// source is read when the Gpx property is first read. Save() writes the data.
        /// </summary>
        public GpxDocument(IXmlSource source) {
            _source = source;
            _version = GpxVersion.Unknown;
            if (source.IsReadOnly) {
                this.DoReadGpx();
            }
        }

        /// <summary>
        /// The version of the data read or assigned.
        /// </summary>
        public GpxVersion Version => _version;

        /// <summary>
        /// The deserialized GPX data: a v1_0.gpx or a v1_1.gpxType, after the version of the data;
        /// null when the root element is no gpx of version 1.0 or 1.1.
        /// </summary>
        public object Gpx {
            get {
                this.DoReadGpx();
                return _gpx_object;
            }
            set {
                _gpx_object = value;
                _version = GpxVersion.Unknown;
                if (value is v1_0.gpx) _version = GpxVersion.Gpxv1_0;
                if (value is v1_1.gpxType) _version = GpxVersion.Gpxv1_1;
            }
        }

        /// <summary>
        /// Saves the document to the source. This overwrites that source.
        /// </summary>
        public void Save() {
            if (_gpx_object != null) {
                var serializer = new XmlSerializer(this.ModelType());
                XmlWriter xw = _source.GetWriter();
                serializer.Serialize(xw, _gpx_object);
                xw.Flush();
            }
        }

        /// <summary>
        /// Nothing to close; the source is closed by its owner.
        /// </summary>
        public void Close() {
        }

        /// <summary>
        /// The version is told by the namespace of the root element gpx.
        /// </summary>
        private void FindVersionFromSource() {
            var xr = _source.GetReader();
            xr.MoveToContent();
            if (xr.LocalName == "gpx" && xr.NamespaceURI == ns_v1_0) _version = GpxVersion.Gpxv1_0;
            if (xr.LocalName == "gpx" && xr.NamespaceURI == ns_v1_1) _version = GpxVersion.Gpxv1_1;
        }

        /// <summary>
        /// The source is read once. Of an unknown version nothing is deserialized.
        /// </summary>
        private void DoReadGpx() {
            if (!_read && _gpx_object == null) {
                _read = true;
                this.FindVersionFromSource();
                if (_version != GpxVersion.Unknown) {
                    var serializer = new XmlSerializer(this.ModelType());
                    _gpx_object = serializer.Deserialize(_source.GetReader());
                }
            }
        }

        private Type ModelType() {
            switch (_version) {
                case GpxVersion.Gpxv1_0:
                    return typeof(v1_0.gpx);
                case GpxVersion.Gpxv1_1:
                    return typeof(v1_1.gpxType);
                default:
                    throw new XmlException("Unknown GPX version (root element namespace)");
            }
        }
    }
}
