/*
 * Reads and writes files on a portable device reached through a device object and a root folder,
 * resolving device folders from paths split on slashes or backslashes. CopyFile uploads a local
 * file into a resolved device folder, or into the root when no folder is given. GetFiles downloads
 * matching files from one device folder into the system temp directory and returns their
 * properties. Both connect the device first, try one lookup of the whole path under the root, then
 * fall back to FindFolder's walk one segment at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LanraVia.Files;
using QvWpd;
using LanraVia;
using MetadataExtractor;



namespace ZensaLix.Usb
{
    class MtpFileOperations : IFileOperations, IDisposable
    {
        QvWpd.PortableDevice _device;
        /// <summary>
        /// Every path passed to CopyFile, GetFiles and FindFolder is resolved starting from this
        /// folder.
        /// </summary>
        PortableDeviceFolder _rootFolder;

        /// <summary>
        /// GetFiles appends the temp path each time the folder it resolves holds files, so the same
        /// path can be listed many times.
        /// </summary>
        List<String> _tempDirs = new List<string>();
        
        #region IFileOperations

        public MtpFileOperations(QvWpd.PortableDevice device, PortableDeviceFolder rootfolder)
        {
            _device = device;
            _rootFolder = rootfolder;
        }

        /// <summary>
        /// The body is empty, so disposing releases nothing and leaves the device connection as it
        /// is.
        /// </summary>
        public void Dispose()
        {
            
        }

        /// <summary>
        /// Returns the transfer outcome as bool.ToString(), "True" or "False". If destpathfile is a
        /// bare name such as "a.jpg", GetDirectoryName yields an empty string and the file goes to
        /// the root folder.
        /// </summary>
        public string CopyFile(string sourcepathfile, string destpathfile, bool movefile, bool overwrite_if_exists)
        {
            bool result = false;
            _device.Connect();

            string destfolder= Path.GetDirectoryName(destpathfile);

            if (!string.IsNullOrEmpty(destfolder))
            {
                PortableDeviceObject devFolder = (PortableDeviceObject)_device.FindObjects(_rootFolder, destfolder);

                if (devFolder == null)
                {
                    devFolder = FindFolder(destfolder);
                }
                
                // If both lookups fail, result stays false and nothing is transferred.
                if (devFolder != null)
                {
                    result = _device.TransferContentToDevice(sourcepathfile, devFolder.Id);
                }

            }
            else
            {
                // no folder given, copy into the root folder
                result = _device.TransferContentToDevice(sourcepathfile, _rootFolder.Id);
            }

            return result.ToString();
        }


        /// <summary>
        /// For "DCIM\Camera" it looks up "DCIM" under the root, then "Camera" under that result. A
        /// missing segment leaves mtpfolder null and stops the loop, so the caller gets null, not a
        /// partial match. Empty segments from doubled or leading separators are looked up as names
        /// too.
        /// </summary>
        private PortableDeviceFolder FindFolder(string path)
        {
            PortableDeviceFolder mtpfolder = _rootFolder;    
        
            var words = path.Split(new[] { '\\', '/' });
            for (int i = 0; i < words.Length; i++)
            {
                var word = words[i];

                mtpfolder = (PortableDeviceFolder)_device.FindObjects(mtpfolder, word);
                if (mtpfolder != null)
                {
                    continue;       
                }
                else
                {
                    break;  // not found
                }
            }

            return mtpfolder;
        }


        /// <summary>
        /// Only the files directly in the resolved folder are examined. The returned paths point
        /// into the local temp directory, not onto the device.
        /// </summary>
        public List<FileProperties> GetFiles(string path, string searchPattern, bool includefileinfo, bool recursivesubdirectories)
        {
            List<FileProperties> results = new List<FileProperties>();
            _device.Connect();

            // get mtp root folder
            var rootFolder = _device.FindObjects(_rootFolder, path) as PortableDeviceFolder;

            if (rootFolder == null)
            {
                rootFolder = FindFolder(path);
            }

            if (rootFolder != null)
            {
                // This single-argument call is made on the resolved folder before its Files
                // collection is read below.
                _device.FindObjects(rootFolder);

                if (rootFolder.Files.Count > 0)
                {
                    // download into the temp folder
                    var tempfolder = System.IO.Path.GetTempPath();

                    _tempDirs.Add(tempfolder);

                    foreach (PortableDeviceObject portableDeviceObject in rootFolder.Files)
                    {
                        // Every '*' is removed and the rest must end the file name, so "*.JPG"
                        // becomes ".JPG" and matches "IMG_1.jpg" as a suffix test; "*.*" matches
                        // every file.
                        var suffix = searchPattern.Replace("*", "");
                        if (suffix == ".")
                            suffix = "";
                        if (portableDeviceObject.Filename.EndsWithCaseInvariant(suffix))
                        {
                            // download it
                            _device.DownloadFile(portableDeviceObject, tempfolder);

                            // The path is built from the device file name, so it names the
                            // downloaded copy only if DownloadFile saves it under that same name.
                            var filename = Path.Combine(tempfolder, portableDeviceObject.Filename);

                            // The timestamp and size come from the device object's metadata, not
                            // from the downloaded copy.
                            var fi = new FileProperties(filename, portableDeviceObject.DateTime, (long)portableDeviceObject.SizeBytes, false);

                            results.Add(fi);
                        }
                    }
                }
            }

            return results;
        }
        
       
        public void DeleteToTrashbin(string pathorfile)
        {
            throw new NotSupportedException();
        }

        public bool DirectoryExists(string path)
        {
            throw new NotSupportedException();
        }


        public bool FileExists(string filename)
        {
            throw new NotSupportedException();
        }

        public FileProperties GetFileProperties(string filename)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Unlike GetFiles, this has no FindFolder fallback and writes nothing to disk. Each match
        /// is read into a MemoryStream and decoded as UTF-8 inside the using block. Each entry is
        /// built from device metadata, with null as the first constructor argument.
        /// </summary>
        public List<FileProperties> GetFiles_not_used(string path, string searchPattern, bool includefileinfo, bool recursivesubdirectories)
        {
            List<FileProperties> results = new List<FileProperties>();
            _device.Connect();

            // get mtp root folder
            var rootFolder = _device.FindObjects(_rootFolder, path) as PortableDeviceFolder;

            if (rootFolder != null)
            {
                _device.FindObjects(rootFolder);

                foreach (PortableDeviceObject portableDeviceObject in rootFolder.Files)
                {
                    if (portableDeviceObject.Filename.EndsWithCaseInvariant(searchPattern.Replace("*","")))
                    {
                        // download it
                        FileProperties fi = new FileProperties(null,portableDeviceObject.Filename, portableDeviceObject.DateTime, (long)portableDeviceObject.SizeBytes, false);
                        using (MemoryStream ms = new MemoryStream())
                        {
                            _device.DownloadFile(portableDeviceObject, null, ms);
                            UTF8Encoding utf8 = new UTF8Encoding();
                            var content = utf8.GetString(ms.ToArray(), 0, (int)ms.Length);
                        }

                        results.Add(fi);
                    }


                }
            }

           

            return results;
        }

        public long GetSize(string path)
        {
            throw new NotSupportedException();
        }

        public bool IsReadonly(string file)
        {
            throw new NotSupportedException();
        }

        public Stream OpenRead(string filename)
        {
            throw new NotSupportedException();
        }

        public void SetReadonly(string file, bool read_only)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Neither direction of path translation is supported for device storage; both throw.
        /// </summary>
        public string ToRealPath(string qvmpath)
        {
            throw new NotSupportedException();
        }

        public string ToQvmPath(string realpath)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
