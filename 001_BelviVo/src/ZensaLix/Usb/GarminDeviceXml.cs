using System.IO;
using System.Linq;
using System.Xml.Linq;
using LanraVia.Db;

namespace ZensaLix.Usb
{
    /// <summary>
    /// The description a Garmin unit keeps of itself (GarminDevice.xml): its name and model, and
    /// the folders it reads GPX files from (upload) and writes GPX, TCX and FIT files to
    /// (download). The folders are taken below the drive given.
    /// </summary>
    public class GarminDeviceXml
    {
        public string Name { get; set; }
        public GpsDeviceLimits Limits { get; set; }
        public Capabilities Capabilities { get; set; }

        public string mModel;
        public string mUploadPath;
        public string mDownloadPath;
        public string mDownloadPathTcx;
        public string mDownloadPathFit;

        /// <summary>
        /// A unit with no description yet: no name, no folders, no capabilities.
        /// </summary>
        public GarminDeviceXml()
        {
        }

        public GarminDeviceXml(string xml, string drive)
        {
            var root = XDocument.Parse(xml).Root;
            mModel = Child(Child(root, "Model"), "Description")?.Value ?? "";
            Name = Child(root, "DisplayName")?.Value ?? mModel;
            Limits = GarminHelper.CreateFromModel(mModel);

            // Each file type names its folder and whether the unit reads it (InputToUnit), writes
            // it (OutputFromUnit) or both (InputOutput); the first folder of each kind is used.
            foreach (var file in root.Descendants().Where(e => e.Name.LocalName == "File"))
            {
                var location = Child(file, "Location");
                string extension = Child(location, "FileExtension")?.Value;
                string folder = Child(location, "Path")?.Value;
                string direction = Child(file, "TransferDirection")?.Value ?? "";
                if (extension == null || folder == null)
                    continue;
                folder = Path.Combine(drive, folder);
                bool input = direction == "InputToUnit" || direction == "InputOutput";
                bool output = direction == "OutputFromUnit" || direction == "InputOutput";

                switch (extension.ToUpperInvariant())
                {
                    case "GPX":
                        if (input && mUploadPath == null)
                        {
                            mUploadPath = folder;
                            Capabilities |= Capabilities.SendWaypoints | Capabilities.SendTracks | Capabilities.SendRoutes;
                        }
                        if (output && mDownloadPath == null)
                        {
                            mDownloadPath = folder;
                            Capabilities |= Capabilities.ReceiveWaypoints | Capabilities.ReceiveTracks | Capabilities.ReceiveRoutes;
                        }
                        break;
                    case "TCX":
                        if (output && mDownloadPathTcx == null)
                            mDownloadPathTcx = folder;
                        break;
                    case "FIT":
                        if (output && mDownloadPathFit == null)
                            mDownloadPathFit = folder;
                        break;
                }
            }
        }

        static XElement Child(XElement parent, string name)
        {
            return parent?.Elements().FirstOrDefault(e => e.Name.LocalName == name);
        }
    }
}
