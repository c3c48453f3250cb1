using System;
using System.Xml;
using System.Xml.Serialization;
using LanraVia.Xml.Tcx.v2;

namespace LanraVia.Xml.Tcx {
    /// <summary>
    /// Represents a Garmin TCX document that may be read from or written to.
    /// This class can read and write TCX files (XML format) from any source
    /// implementing the IXmlSource interface.
    /// Note that there is no support for CRS files!
    /// </summary>
    public class TcxDocument {
        #region Public methods and properties

        /// <summary>
        /// Initializes and prepares the TcxDocument object. The parameter
        /// for this constructor is the source where the XML data will be read
        /// from and written to.
        /// The actual XML data is read from/written to whenever one accesses
        /// the document's Tcx property or uses its Save() method.
        /// </summary>
        /// <param name="source">the source where the XML data will be read
        /// from and written to.</param>
        public TcxDocument(IXmlSource source) {
            _source = source;
            // The version stays Unknown until the document is read or an object is assigned.
            _version = TcxVersion.Unknown;
        }

        /// <summary>
        /// Checks whether one is allowed to modify this document by saving it.
        /// This just returns the embedded source's IsReadOnly property.
        /// </summary>
        public bool IsReadOnly => _source.IsReadOnly;

        /// <summary>
        /// Returns the version of the file read/written by this document.
        /// </summary>
        public TcxVersion Version => _version;

        /// <summary>
        /// Returns the deserialized TCX data model as an opaque object.
        /// The type of that object depends on the detected TCX version.
        /// </summary>
        public object Tcx {
            get {
                this.DoReadTcx();
                return _tcx_object;
            }
            set {
                _tcx_object = value;
                // The version follows the runtime type of the assigned object. Any type other than
                // TrainingCenterDatabase_t, or null, gives Unknown, and a later Save then throws.
                this.FindVersionFromObject();
            }
        }
        #endregion
        #region Support methods and members

        private object _tcx_object;
        private IXmlSource _source;
        private TcxVersion _version;

        /// <summary>
        /// Saves the document to the source. This will overwrite that source.
        /// </summary>
        public void Save() {
            this.DoWriteTcx();
        }

        /// <summary>
        /// Detects the TCX version from the type of the deserialized object.
        /// </summary>
        private void FindVersionFromObject() {
            _version = TcxVersion.Unknown;
            if (_tcx_object is TrainingCenterDatabase_t) _version = TcxVersion.Tcxv2;
        }

        private void FindVersionFromSource() {
            // This reader is consumed by detection. Deserialization asks the source for a second
            // reader, so each GetReader call must start at the beginning of the data.
            var xr = _source.GetReader();
            while (!xr.EOF) {
                // Only the root element may appear before detection ends. Any other element seen
                // first throws, so a file whose root is not TrainingCenterDatabase fails fast.
                if (xr.NodeType == XmlNodeType.Element && xr.Name == "TrainingCenterDatabase") {
                    // The version is set only when the root's literal xmlns attribute equals the
                    // v2 namespace. Otherwise it stays Unknown, the loop reads on, and the next
                    // child element throws.
                    if (xr.GetAttribute("xmlns") == "http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2") {
                        _version = TcxVersion.Tcxv2;
                    }
                } else if (xr.NodeType == XmlNodeType.Element) {
                    throw new XmlException("TCX files must have a root element named TrainingCenterDatabase in the http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2");
                }

                // Stop as soon as the root is recognised, so the rest of the file is not scanned.
                if (_version != TcxVersion.Unknown) {
                    return; // success
                }

                xr.Read();
            }
        }

        /// <summary>
        /// Reads a TCX from the source into an object for further use.
        /// The object is deserialized from TCX/XML to a C# object.
        /// </summary>
        private void DoReadTcx() {
            // The file is parsed only once. Later reads return the cached object until the setter
            // replaces it.
            if (_tcx_object == null) {
                var type = (Type)null;
                this.FindVersionFromSource();

                switch (_version) {
                    case TcxVersion.Tcxv2:
                        type = typeof(LanraVia.Xml.Tcx.v2.TrainingCenterDatabase_t);
                        break;
                    // Detection can leave the version Unknown only if the source has no elements
                    // at all. This turns that case into an error instead of passing a null type to
                    // XmlSerializer.
                    case TcxVersion.Unknown:
                        throw new XmlException("Unknown TCX version (root element namespace)");
                }

                var serializer = new XmlSerializer(type);

                XmlReader xr = _source.GetReader();
                _tcx_object = serializer.Deserialize(xr);
            }
        }

        /// <summary>
        /// Writes (serializes) the TCX object to the output source.
        /// </summary>
        private void DoWriteTcx() {
            // With nothing loaded or assigned, Save writes nothing and leaves the source
            // untouched.
            if(_tcx_object != null) {
                var type = (Type)null;
                switch (_version) {
                    case TcxVersion.Tcxv2:
                        type = typeof(LanraVia.Xml.Tcx.v2.TrainingCenterDatabase_t);
                        break;
                    case TcxVersion.Unknown:
                        throw new XmlException("Unknown TCX version (root element namespace)");
                }

                var serializer = new XmlSerializer(type);

                XmlWriter xw = _source.GetWriter();
                serializer.Serialize(xw, _tcx_object);
                // Flush so buffered output reaches the source, because the writer is not closed
                // here.
                xw.Flush();
                xw = null;
            }
        }

        /// <summary>
        /// Closes, if necessary anything, that needs closing.
        /// This implementation does nothing.
        /// </summary>
        public void Close() {
        }

        #endregion
    }
}
