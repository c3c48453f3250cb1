using System.IO;
using System.Text;
using System.Xml;

namespace LanraVia.Xml.Sources
{
    /// <summary>
    /// Reads and writes xml on a seekable stream. The stream stays open: its owner disposes it.
    /// </summary>
    public class XmlStreamSource : IXmlSource
    {
        private Stream _stream;
        private XmlReader _reader;
        private XmlWriter _writer;

        public XmlStreamSource(Stream stream)
        {
            _stream = stream;
        }

        public bool IsReadOnly => !_stream.CanWrite;

        public XmlReader GetReader()
        {
            _reader?.Dispose();
            _stream.Position = 0;
            _reader = XmlReader.Create(_stream, new XmlReaderSettings { CloseInput = false, DtdProcessing = DtdProcessing.Ignore });
            return _reader;
        }

        public XmlWriter GetWriter()
        {
            _writer?.Dispose();
            _stream.Position = 0;
            _stream.SetLength(0);
            _writer = XmlWriter.Create(_stream, new XmlWriterSettings { CloseOutput = false, Indent = true, Encoding = new UTF8Encoding(false) });
            return _writer;
        }

        public void Close()
        {
            _reader?.Dispose();
            _writer?.Dispose();
            _reader = null;
            _writer = null;
        }
    }
}
