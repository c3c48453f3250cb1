using System.Xml;

namespace LanraVia.Xml
{
    /// <summary>
    /// A place that xml documents (GpxDocument, TcxDocument) are read from and written to.
    /// </summary>
    public interface IXmlSource
    {
        /// <summary>
        /// True when the source cannot be written to.
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// A new reader that starts at the beginning of the data, each time it is called.
        /// </summary>
        XmlReader GetReader();

        /// <summary>
        /// A writer that replaces the data of the source.
        /// </summary>
        XmlWriter GetWriter();

        /// <summary>
        /// Releases the readers and writers handed out.
        /// </summary>
        void Close();
    }
}
