// Stand-in for SharpKml.Engine (SharpKml is not served): a KML file with its index of shared
// styles, and a KMZ archive (zip) holding the KML and its icon files.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using SharpKml.Base;
using SharpKml.Dom;

namespace SharpKml.Engine
{
    public class KmlFile
    {
        private readonly List<StyleSelector> _styles = new List<StyleSelector>();

        private KmlFile(Element root)
        {
            Root = root;
        }

        public Element Root { get; }

        /// <summary>The styles of the file that have an id, so that a styleUrl "#id" can find them.</summary>
        public IEnumerable<StyleSelector> Styles => _styles;

        /// <param name="duplicates">Whether two styles may share one id; when false a repeated id throws.</param>
        public static KmlFile Create(Element root, bool duplicates)
        {
            var file = new KmlFile(root ?? throw new ArgumentNullException(nameof(root)));
            var ids = new HashSet<string>();
            foreach (var style in AllStyles(root).Where(s => !string.IsNullOrEmpty(s.Id)))
            {
                if (!ids.Add(style.Id) && !duplicates)
                    throw new InvalidOperationException("Duplicate KML id: " + style.Id);
                file._styles.Add(style);
            }
            return file;
        }

        static IEnumerable<StyleSelector> AllStyles(Element e)
        {
            var feature = e is Kml k ? k.Feature : e as Feature;
            if (feature == null) yield break;
            foreach (var s in feature.Styles) yield return s;
            if (feature is Container c)
                foreach (var child in c.Features)
                    foreach (var s in AllStyles(child))
                        yield return s;
        }

        public void Save(Stream stream)
        {
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, true))
                KmlXml.Write(Root).Save(writer);
        }
    }

    public class KmzFile
    {
        const string DefaultKml = "doc.kml";

        // Entry names in archive order, with their content.
        private readonly List<KeyValuePair<string, byte[]>> _entries = new List<KeyValuePair<string, byte[]>>();

        private KmzFile()
        {
        }

        public static KmzFile Create(KmlFile kml)
        {
            var kmz = new KmzFile();
            using (var ms = new MemoryStream())
            {
                kml.Save(ms);
                kmz._entries.Add(new KeyValuePair<string, byte[]>(DefaultKml, ms.ToArray()));
            }
            return kmz;
        }

        public static KmzFile Open(Stream stream)
        {
            var kmz = new KmzFile();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Read, true))
            {
                foreach (var entry in zip.Entries.Where(e => !string.IsNullOrEmpty(e.Name)))
                {
                    using (var s = entry.Open())
                    using (var ms = new MemoryStream())
                    {
                        s.CopyTo(ms);
                        kmz._entries.Add(new KeyValuePair<string, byte[]>(entry.FullName, ms.ToArray()));
                    }
                }
            }
            return kmz;
        }

        /// <summary>The names of all entries of the archive.</summary>
        public IEnumerable<string> Files => _entries.Select(e => e.Key);

        public void AddFile(string path, byte[] data)
        {
            _entries.Add(new KeyValuePair<string, byte[]>(path, data));
        }

        public byte[] ReadFile(string path)
        {
            return _entries.FirstOrDefault(e => e.Key == path).Value;
        }

        /// <summary>The text of the main KML entry (doc.kml, else the first .kml entry), or null.</summary>
        public string ReadKml()
        {
            var entry = _entries.FirstOrDefault(e => e.Key.Equals(DefaultKml, StringComparison.OrdinalIgnoreCase));
            if (entry.Key == null)
                entry = _entries.FirstOrDefault(e => e.Key.EndsWith(".kml", StringComparison.OrdinalIgnoreCase));
            if (entry.Key == null)
                return null;
            using (var reader = new StreamReader(new MemoryStream(entry.Value), Encoding.UTF8, true))
                return reader.ReadToEnd();
        }

        public KmlFile GetDefaultKmlFile()
        {
            var text = ReadKml();
            if (text == null)
                return null;
            var parser = new Parser();
            parser.ParseString(text, false);
            return KmlFile.Create(parser.Root, true);
        }

        public void Save(Stream stream)
        {
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                foreach (var e in _entries)
                {
                    using (var s = zip.CreateEntry(e.Key).Open())
                        s.Write(e.Value, 0, e.Value.Length);
                }
            }
        }
    }
}
