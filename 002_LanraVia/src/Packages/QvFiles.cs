using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LanraVia.Packages
{
    /// <summary>
    /// The lists of downloadable files (map packages, themes) that a server offers.
    /// </summary>
    public class QvFiles
    {
        public class Server
        {
            public enum Types
            {
                Normal,
                MyQvShopMaps,
                QvxmShopMaps
            }

            public string Name { get; set; }
            public Types Type { get; set; }
            public string Url { get; set; }
            public string UrlBase1 { get; set; }
            public string UrlBase2 { get; set; }
            public delegate FileList DeserialiseDelegate(string text, out Exception ex);

            /// <summary>
            /// Turns the text a server sends into a file list; without it the text is read as a FileList XML.
            /// </summary>
            public DeserialiseDelegate DeserialiseFunc { get; set; }
            /// <summary>
            /// The first list fetched from this server; later lists are matched against it.
            /// </summary>
            public FileList FileList { get; set; }
            public delegate FileList GetFilesLocalDelegate(string source);

            /// <summary>
            /// Makes the file list on this machine (from the account's modules, say) instead of
            /// downloading it from Url.
            /// </summary>
            public GetFilesLocalDelegate GetFilesLocal { get; set; }

            public override string ToString() => Name;
        }

        public class FileList
        {
            public string Name { get; set; }
            public string Info { get; set; }
            public string OriginalUrl { get; set; }
            public List<File> Files { get; set; }
        }

        public class File
        {
            public string Name { get; set; }
            public string Info { get; set; }
            public string Url { get; set; }
            public string Thumbnail { get; set; }
            public double SizeMB { get; set; }
            public DateTime Date { get; set; }
            public List<string> Categories { get; set; }
            public string ModuleID { get; set; }
            public string Status { get; set; }
            [System.Xml.Serialization.XmlIgnore]
            public PackageManager.eNewPackageStatus VersionInfo { get; set; }

            /// <summary>The date, the categories and the size of the file as one line.</summary>
            public string DateCatSize => string.Join("  ", Date.ToShortDateString(), string.Join(", ", Categories ?? new List<string>()), SizeMB.ToString("0.#") + " MB");

            /// <summary>The thumbnail picture once the list has fetched it.</summary>
            [System.Xml.Serialization.XmlIgnore]
            public object ThumbnailImage { get; set; }
        }

        /// <summary>
        /// Downloads the list of the server and keeps it as the server's FileList; null when the
        /// server cannot be read.
        /// </summary>
        /// <summary>The last download of GetFiles, with its text or error.</summary>
        public HelperWeb.DownloadResult RawData { get; private set; }

        public async Task<FileList> GetFiles(Server server, ReportProgressDelegate progress)
        {
            if (server.GetFilesLocal != null)
                return server.FileList = server.GetFilesLocal(server.Url);
            var result = await HelperWeb.DownloadAsyncResult(server.Url, HelperWeb.eWhat.text);
            RawData = result;
            string text = result?.ResultAsString;
            if (string.IsNullOrEmpty(text))
            {
                progress?.Invoke(server.Url, eReportStatus.Error, 0);
                return null;
            }
            FileList list;
            Exception error = null;
            if (server.DeserialiseFunc != null)
                list = server.DeserialiseFunc(text, out error);
            else
                list = HelperX.DeserialiseXmlString<FileList>(text, out error);
            if (list == null)
            {
                progress?.Invoke(error?.Message ?? server.Url, eReportStatus.Error, 0);
                return null;
            }
            if (server.FileList != null)
                server.ModifyFileList(list);
            else
                server.FileList = list;
            return list;
        }
    }
}
