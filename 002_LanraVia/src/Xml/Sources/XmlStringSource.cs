using System;
using System.IO;
using System.Xml;

namespace LanraVia.Xml.Sources
{
    /// <summary>
    /// Reads xml from a string. It cannot be written to.
    /// </summary>
    public class XmlStringSource : IXmlSource
    {
        private string _xml;
        private XmlReader _reader;

        public XmlStringSource(string xml)
        {
            _xml = xml;
        }

        public bool IsReadOnly => true;

        public XmlReader GetReader()
        {
            _reader?.Dispose();
            _reader = XmlReader.Create(new StringReader(_xml), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore });
            return _reader;
        }

        public XmlWriter GetWriter()
        {
            throw new InvalidOperationException("An xml string source is read-only");
        }

        public void Close()
        {
            _reader?.Dispose();
            _reader = null;
        }
    }
}
