/*
 * Works out the starting filename for a file dialog from the dialog's purpose, the caller's
 * default name and the last choice stored per purpose in the app settings, and stores a new choice
 * after use. ResolveDialogChoice and ResolveExportChoice use the same purpose groups: export
 * purposes fall back under QvxApp.ExportRoot and import purposes under QvxApp.ImportRoot.
 * StoreDialogChoice replaces the stored entry, so the next resolve for that purpose can reuse it.
 * FileDialogChoice holds the name and filter index, and its two computed checks decide which
 * fallback applies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using static LanraVia.Db.EnumsConsts;
using BelviVo.Settings;

namespace BelviVo.UI.Xplorer.Dialogs
{
    public class FileDialogChoices
    {
        /// <summary>
        /// A null or mistyped argument throws inside the try, and the empty catch swallows it, so
        /// the dialog's filter is left as it was.
        /// </summary>
        public static void ApplyFilterIndex(object Dialog, object Choice)
        {
            try
            {
                ((Eto.Forms.FileDialog)Dialog).CurrentFilterIndex = ((FileDialogChoice)Choice).Filterindex;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Keeps DefaultFilename when its folder exists and uses the stored choice only as a
        /// fallback. The result is a new object whose Filterindex stays 0.
        /// </summary>
        public static FileDialogChoice ResolveDialogChoice(FileDialogPurpose Purpose, object DefaultFilename)
        {
            bool valid = QvxApp.Settings.Dialogs.FileChoices.TryGetValue(Purpose, out var Choice);
            // A stored choice whose folder no longer exists counts as absent.
            if (valid && Choice.NoValidFile)
                valid = false;
            // The cast throws if DefaultFilename is not a string; null passes through.
            var res = new FileDialogChoice { Filename = (string)DefaultFilename };

            switch (Purpose)
            {
                default:
                    {
                        break;
                    }
                case FileDialogPurpose.ExportMapPng:
                case FileDialogPurpose.ExportMapJpg:
                case FileDialogPurpose.ExportMapQmv:
                case FileDialogPurpose.ExportMapQmz:
                {
                    // A bare name such as "map.png" gives an empty directory, which never exists,
                    // so NoValidFile is also true; the !JustFileNoFolder test sends it to the else
                    // branch, which yields ExportRoot/map.png. An empty default, or one whose
                    // folder is missing, becomes the stored name or a resource-named file under
                    // ExportRoot.
                    if (res.NoValidFile && !res.JustFileNoFolder)
                        res.Filename = valid ? Choice.Filename : Path.Combine(QvxApp.ExportRoot, global::Imaging.StringResources.aJl2(42912));
                    else if (res.JustFileNoFolder)
                        res.Filename = Path.Combine(QvxApp.ExportRoot, res.Filename);
                    break;
                }
                case FileDialogPurpose.ExportGpx:
                case FileDialogPurpose.ExportItn:
                case FileDialogPurpose.ExportKml:
                case FileDialogPurpose.ExportKmz:
                case FileDialogPurpose.ExportCsv:
                case FileDialogPurpose.ExportQmp:
                case FileDialogPurpose.SaveScreenshot:
                case FileDialogPurpose.SaveScreenshotWiki:
                {
                    // Same rule as the map exports, with a different resource fallback name. Here
                    // both screenshot purposes are in this group, while ResolveExportChoice puts
                    // SaveScreenshot with the map exports and leaves SaveScreenshotWiki to
                    // default.
                    if (res.NoValidFile && !res.JustFileNoFolder)
                        res.Filename = valid ? Choice.Filename : Path.Combine(QvxApp.ExportRoot, global::Imaging.StringResources.aJl2(42934));
                    else if (res.JustFileNoFolder)
                        res.Filename = Path.Combine(QvxApp.ExportRoot, res.Filename);
                    break;
                }
                case FileDialogPurpose.ImportMap:
                case FileDialogPurpose.ImportPhotos:
                case FileDialogPurpose.ImportPbf:
                case FileDialogPurpose.ImportTrRtWp:
                case FileDialogPurpose.ImportDbs:
                case FileDialogPurpose.ImportGpsData:
                case FileDialogPurpose.ImportIcons:
                case FileDialogPurpose.ImportWebTilesLocal:
                case FileDialogPurpose.InstallPackage:
                {
                    // There is no JustFileNoFolder branch here, so a bare name like "a.gpx" is
                    // treated as invalid and replaced. Trim applies to the whole combined path.
                    if (res.NoValidFile)
                        res.Filename = valid ? Choice.Filename : Path.Combine(QvxApp.ImportRoot, global::Imaging.StringResources.aJl2(588)).Trim();
                    break;
                }
            }

            return res;
        }

        /// <summary>
        /// Prefers the stored choice, including its filter index, over the default, which is used
        /// only when nothing is stored for the purpose.
        /// </summary>
        public static FileDialogChoice ResolveExportChoice(FileDialogPurpose Purpose, object DefaultFilename)
        {
            bool valid = QvxApp.Settings.Dialogs.FileChoices.TryGetValue(Purpose, out var Choice);
            var res = new FileDialogChoice { Filename = (string)DefaultFilename };

            switch (Purpose)
            {
                default:
                    {
                        break;
                    }
                case FileDialogPurpose.ExportMapPng:
                case FileDialogPurpose.ExportMapJpg:
                case FileDialogPurpose.ExportMapQmv:
                case FileDialogPurpose.ExportMapQmz:
                case FileDialogPurpose.SaveScreenshot:
                {
                    // res becomes the object held in the settings dictionary, so the Filename
                    // writes below change the stored entry too. A stored choice whose folder is
                    // gone is still taken, and its name is then replaced by the fallback rather
                    // than by the default.
                    if (valid)
                        res = Choice;
                    if (res.NoValidFile && !res.JustFileNoFolder)
                        res.Filename = Path.Combine(QvxApp.ExportRoot, global::Imaging.StringResources.aJl2(42912));
                    else if (res.JustFileNoFolder)
                        res.Filename = Path.Combine(QvxApp.ExportRoot, res.Filename);
                    break;
                }
                case FileDialogPurpose.ExportGpx:
                case FileDialogPurpose.ExportItn:
                case FileDialogPurpose.ExportKml:
                case FileDialogPurpose.ExportKmz:
                case FileDialogPurpose.ExportCsv:
                case FileDialogPurpose.ExportQmp:
                {
                    if (valid)
                        res = Choice;
                    if (res.NoValidFile && !res.JustFileNoFolder)
                        res.Filename = Path.Combine(QvxApp.ExportRoot, global::Imaging.StringResources.aJl2(42934));
                    else if (res.JustFileNoFolder)
                        res.Filename = Path.Combine(QvxApp.ExportRoot, res.Filename);
                    break;
                }
                case FileDialogPurpose.ImportMap:
                case FileDialogPurpose.ImportPhotos:
                case FileDialogPurpose.ImportPbf:
                case FileDialogPurpose.ImportTrRtWp:
                case FileDialogPurpose.ImportDbs:
                case FileDialogPurpose.ImportGpsData:
                case FileDialogPurpose.ImportIcons:
                case FileDialogPurpose.ImportWebTilesLocal:
                case FileDialogPurpose.InstallPackage:
                {
                    if (valid)
                        res = Choice;
                    if (res.NoValidFile)
                        res.Filename = Path.Combine(QvxApp.ImportRoot, global::Imaging.StringResources.aJl2(588)).Trim();
                    break;
                }
            }

            return res;
        }

        /// <summary>
        /// Removing first lets Add succeed when an entry already exists; Add alone would throw on
        /// the duplicate key.
        /// </summary>
        public static void StoreDialogChoice(FileDialogPurpose Purpose, object Filename, int Filterindex)
        {
            QvxApp.Settings.Dialogs.FileChoices.Remove(Purpose);
            QvxApp.Settings.Dialogs.FileChoices.Add(Purpose, new FileDialogChoice { Filename = (string)Filename, Filterindex = Filterindex});
        }

        /// <summary>
        /// Types not listed, including any unknown value, map to ExportMapPng.
        /// </summary>
        public static FileDialogPurpose GetPurposeForDatatype(eDatatypes DatatypeToImport)
        {
            switch (DatatypeToImport)
            {
                case eDatatypes.Map:
                    return FileDialogPurpose.ImportMap;
                case eDatatypes.Trails:
                case eDatatypes.Routes:
                case eDatatypes.Wtp:
                    return FileDialogPurpose.ImportTrRtWp;
                case eDatatypes.DBS:
                    return FileDialogPurpose.ImportDbs;
                case eDatatypes.QPix:
                    return FileDialogPurpose.ImportPhotos;
                default:
                    return FileDialogPurpose.ExportMapPng;
            }
        }
    }

    /// <summary>
    /// Only Filename and Filterindex are serialized, because the computed checks carry JsonIgnore.
    /// </summary>
    public class FileDialogChoice
    {
        string _Filename;
        public string Filename
        {
            get
            {
                return _Filename;
            }
            set
            {
                _Filename = value;
            }
        }

        int _Filterindex;
        public int Filterindex
        {
            get
            {
                return _Filterindex;
            }
            set
            {
                _Filterindex = value;
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public bool NoValidFile
        {
            get
            {
                try
                {
                    // True for a null or empty name, for a path whose folder does not exist, and
                    // for a bare file name, since its directory is "". Any exception from path
                    // parsing also counts as invalid.
                    return string.IsNullOrEmpty(Filename) ||  !Directory.Exists(Path.GetDirectoryName(Filename));
                }
                catch
                {
                    return true;
                }
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public bool JustFileNoFolder
        {
            get
            {
                // "map.png" gives true, while a full path with a folder gives false. A null or
                // empty name gives false, which leaves it to NoValidFile.
                return !string.IsNullOrEmpty(Filename) && string.IsNullOrEmpty(Path.GetDirectoryName(Filename));
            }
        }
    }
}
