/*
 * Exchanges waypoints, routes and tracks with a Garmin unit that is reached through an IDevice and
 * an IFileOperations. A GarminDeviceXml held in _gdx supplies the unit's name, limits,
 * capabilities and folder paths. For USB devices, CheckCapabilities can replace that description
 * with one read from the drive or with a fallback built around a known folder. Receive gathers
 * files from the described folders, imports them through ImportManager and adjusts waypoint
 * styles. Send converts marks within the unit's limits, writes one GPX file to the temp directory
 * and copies it into the upload folder. Name, Limits and Capabilities read from _gdx, so they
 * reflect whichever description was assigned last.
 */
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Export;
using LanraVia.Files;
using LanraVia.Gps;
using LanraVia.Xml;
using BelviVo;
using BelviVo.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using BelviVo.Import;
using LanraVia.Localization;
using static LanraVia.Db.EnumsConsts;
using static BelviVo.QvxApp;

namespace ZensaLix.Usb
{
    public class GarminGpx : IGpsDataProvider, IExternalDataProvider, IDisposable
    {
        private IDevice _device;
        private IFileOperations _fileOperations;
        private GarminDeviceXml _gdx;
        /// <summary>
        /// Starts from the saved export setting and is changed by the checkbox in
        /// SendParameterControl; Send passes it to GarminHelper.ConvertRoute for every route.
        /// </summary>
        private bool _fillupRoutepoints;

        public GarminGpx(IDevice device, IFileOperations fileoperations)
        {
            _device = device;
            _fileOperations = fileoperations;
            // Gives the properties that read _gdx an object to work with before CheckCapabilities
            // or the other constructor assigns a real description.
            _gdx = new GarminDeviceXml();
            _fillupRoutepoints = Settings.MarksExportParameter.GarminRouteFillUp;
        }
        /// <summary>
        /// A unit whose description was read already (from a portable device); its files are
        /// reached through fileoperations.
        /// </summary>
        public GarminGpx(IDevice device, GarminDeviceXml gdx, IFileOperations fileoperations) : this(device, fileoperations)
        {
            // Runs after the chained constructor, so the given description replaces the default
            // one built there, while the device, file operations and fill-up flag are kept.
            _gdx = gdx;
        }

        public void Dispose()
        {

        }

        /// <summary>
        /// Only USB devices are probed, with Source taken as the drive path; other device types
        /// keep the current description. The result is read from _gdx after any replacement, and
        /// nothing is awaited, so the task completes synchronously.
        /// </summary>
        public async Task<Capabilities> CheckCapabilities()
        {
            if (_device.Devicetype == DeviceType.USB)
            {
                string path = _device.Source as string;
                CheckGarminGPX(path);
            }
            return Capabilities;
        }
        #region IGpsDataProvider Member

        public event GpsStatusChangedDelegate OnGpsStatusChanged;

        public event GpsLocationChangedDelegate OnGpsLocationChanged;

        public event GpsRawDataDelegate OnRawData;

        /// <summary>
        /// Name, Limits and Capabilities expose the current description and can't be set; assigning
        /// any of them throws NotSupportedException.
        /// </summary>
        public string Name
        {
            get => _gdx.Name;
            set => throw new NotSupportedException();
        }

        public GpsDeviceLimits Limits
        {
            get => _gdx.Limits;
            set => throw new NotSupportedException();
        }

        public Capabilities Capabilities
        {
            get => _gdx.Capabilities;
            set => throw new NotSupportedException();
        }

        string info;
        public string Info
        {
            get => info;
            set
            {
                info = value;

            }
        }

        public string Source
        {
            // Returns the device name, not the drive path that CheckCapabilities uses; assignments
            // are ignored.
            get => _device.Name as string;
            set
            {
            }
        }

        ViewModel viewmodel;
        public ViewModel DataAsTempViewmodel
        {
            get => viewmodel;
            set
            {
                viewmodel = value;

            }
        }

        /// <summary>
        /// Live position tracking isn't provided, so GpsOnlineActive and StatusText both throw.
        /// </summary>
        public bool GpsOnlineActive
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public string StatusText => throw new NotSupportedException();

        /// <summary>
        /// Scanning and importing run on a thread-pool task, and the caller gets the collected
        /// marks once that task ends.
        /// </summary>
        public async Task<List<IMarkEx>> Receive()
        {
            List<IMarkEx> _marks = new List<IMarkEx>();

            await Task.Run(async () =>
            {
                // Each entry pairs a file list with the text passed as the fourth argument of
                // ImportFileAsync. Upload-folder GPX files get an empty string, and the Garmin
                // subfolder gets "Garmin".
                List<Tuple<List<FileProperties>, string>> list = new List<Tuple<List<FileProperties>, string>>();

                List<FileProperties> files = _fileOperations.GetFiles(_gdx.mDownloadPath, "*.gpx", false, false);
                if (files.Count > 0)
                {
                    list.Add(new Tuple<List<FileProperties>, string>(files, StringResources.aJl2(231138)));
                }
                // Avoids importing the same files twice when both paths are equal. The fallback
                // description from CheckGarminGPX, for example, sets both paths to one folder, so
                // only one scan happens.
                if (_gdx.mUploadPath != _gdx.mDownloadPath)
                {
                    files = _fileOperations.GetFiles(_gdx.mUploadPath, "*.gpx", false, false);
                    if (files.Count > 0)
                    {
                        list.Add(new Tuple<List<FileProperties>, string>(files, ""));
                    }
                }
                // TCX and FIT folders are optional and are scanned only when the description gives
                // a path; the fallback description gives neither.
                if (!string.IsNullOrEmpty(_gdx.mDownloadPathTcx))
                {
                    files = _fileOperations.GetFiles(_gdx.mDownloadPathTcx, "*.tcx", false, false);
                    if (files.Count > 0)
                    {
                        list.Add(new Tuple<List<FileProperties>, string>(files, StringResources.aJl2(219454)));
                    }
                }
                if (!string.IsNullOrEmpty(_gdx.mDownloadPathFit))
                {
                    files = _fileOperations.GetFiles(_gdx.mDownloadPathFit, "*.fit", false, false);
                    if (files.Count > 0)
                    {
                        list.Add(new Tuple<List<FileProperties>, string>(files, StringResources.aJl2(219430)));
                    }
                }
                files = _fileOperations.GetFiles(Path.Combine(_gdx.mUploadPath, "Garmin"), "*.gpx", false, false);
                if (files.Count > 0)
                {
                    list.Add(new Tuple<List<FileProperties>, string>(files, "Garmin"));
                }

                // One ImportManager serves all files. ImportedMarks is read right after each
                // import that returns true, and a file whose import returns false adds nothing.
                ImportManager im = new ImportManager(ReportProgress);
                foreach (Tuple<List<FileProperties>, string> item in list)
                {
                    foreach (FileProperties file in item.Item1)
                    {
                        if (await im.ImportFileAsync(file.LocalPathFile, eDatatypes.all, null, item.Item2, false))
                        {
                            _marks.AddRange(im.ImportedMarks);
                        }
                    }
                }

                // Only marks of type wp or rwp are restyled; tracks and routes pass unchanged.
                // Each gets Flagstyle 1, and an empty symbol gets a fixed resource symbol, while
                // any other symbol is mapped from its Garmin name to a mark style.
                foreach (IMarkEx current in _marks)
                {
                    if (current.Datatype != eDatatypes.wp && current.Datatype != eDatatypes.rwp)
                    {
                        continue;
                    }
                    IMarkStyle markStyle = current.Mark as IMarkStyle;
                    markStyle.Flagstyle = 1;
                    if (string.IsNullOrEmpty(markStyle.Symbol))
                    {
                        markStyle.Symbol = StringResources.aJl2(231174);
                    }
                    else
                    {
                        markStyle.Symbol = QvxApp.StyleFactory.GarminSymbolSet.NameToMarkstyle(markStyle.Symbol);
                    }
                }
            });

            return _marks;
        }

        /// <summary>
        /// Conversion happens before the task starts. A mark is kept only when its type's send
        /// capability is set, so unsupported marks are dropped without notice.
        /// </summary>
        public async Task Send(List<IMarkEx> marks)
        {
            List<IMarkEx> uploadedablemarks = new List<IMarkEx>();

            foreach (IMarkEx markex in marks)
            {
                if (markex is RouteEx && Capabilities.HasFlag(Capabilities.SendRoutes))
                {
                    uploadedablemarks.Add(GarminHelper.ConvertRoute(markex as RouteEx, _fillupRoutepoints, Limits));
                }
                else if (markex is TrackEx && Capabilities.HasFlag(Capabilities.SendTracks))
                {
                    uploadedablemarks.Add(GarminHelper.ConvertTrack(markex as TrackEx, Limits));
                }
                else if (markex is WaypointEx && Capabilities.HasFlag(Capabilities.SendWaypoints))
                {
                    uploadedablemarks.Add(GarminHelper.ConvertWP(markex as WaypointEx, Limits));
                }
            }

            await Task.Run(() =>
            {
                // Reverses the mapping used in Receive, turning mark-style symbols back into
                // Garmin names while the GPX is written.
                Func<string, string> fnUploadName = markstylesym => QvxApp.StyleFactory.GarminSymbolSet.MarkstyleToName(markstylesym);
                // Thrown when nothing could be converted, for example when only tracks are sent to
                // a unit without SendTracks. Because it is raised inside Task.Run, it surfaces
                // where the caller awaits Send.
                if (uploadedablemarks.Count == 0)
                {
                    throw new Exception(StringResources.aJl2(212566));
                }
                // The same generated name, built around the current date text, is used for the
                // temp file and for the file on the unit.
                string path = StringResources.aJl2(212628) + HelperX.DateToString(DateTime.Now, false) + StringResources.aJl2(26190);
                string path2 = Path.Combine(QvxApp.TempDir, path);
                // The using block closes the stream before CopyFile, so the export is fully
                // written when it is copied.
                using (FileStream fileStream = File.Create(path2))
                {
                    new GpxManager().Export(fileStream, uploadedablemarks, QvxApp.NameVersion, false, fnUploadName);
                }
                _fileOperations.CopyFile(path2, Path.Combine(_gdx.mUploadPath, path), true, true);
            });
        }

        /// <summary>
        /// Returns null when the selection holds no routes. Otherwise it returns a group box with
        /// the fill-up checkbox, the model name and the Limits text. The progress argument is not
        /// used.
        /// </summary>
        public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
        {
            if (!selection.IsRoutes)
            {
                return null;
            }

            CheckBox chkFillupPoints = new CheckBox();
            chkFillupPoints.Text = AppResources.ExportFillupRwpsAsk;
            chkFillupPoints.Checked = _fillupRoutepoints;
            chkFillupPoints.CheckedChanged += delegate
            {
                // Updates both the flag read by this instance's next Send and the saved setting
                // that later instances read in their constructor.
                _fillupRoutepoints = chkFillupPoints.Checked.Value;
                Settings.MarksExportParameter.GarminRouteFillUp = _fillupRoutepoints;
            };

            StackLayout infoLayout = StandardLayouts.CreateVerticalStack(new object[3]
            {
                new Label
                {
                    Text = StringResources.aJl2(12452) + _gdx.mModel
                },
                new Label
                {
                    Text = Limits.ToString()
                },
                null
            });

            GroupBox groupBox = new GroupBox();
            groupBox.Text = StringResources.aJl2(12478);
            groupBox.Content = StandardLayouts.CreateVerticalStack(new object[3] { chkFillupPoints, infoLayout, new Size(0, 12) });
            return groupBox;
        }

        /// <summary>
        /// Removing a mark and downloading a single file are not supported; both throw, and
        /// Download's exception surfaces through its task.
        /// </summary>
        public Task Remove(IMarkEx markex)
        {
            throw new NotSupportedException();
        }

        public async Task<bool> Download(FileProperties file, string localpath)
        {
            throw new NotSupportedException();
        }
        #endregion

        /// <summary>
        /// If the description file exists, its text is parsed into a new description rooted at the
        /// drive and the method stops. Otherwise, if a known folder exists, a fallback is built
        /// with all six send and receive flags and the device name as model and name, using that
        /// folder for both upload and download. When neither exists, _gdx stays unchanged.
        /// </summary>
        private void CheckGarminGPX(string drive)
        {
            string path = Path.Combine(drive, StringResources.aJl2(9792), StringResources.aJl2(9808));

            if (File.Exists(path))
            {
                string xmlString = File.ReadAllText(path);
                _gdx = new GarminDeviceXml(xmlString, drive);
                return;
            }
            string folder = Path.Combine(drive, StringResources.aJl2(9792), StringResources.aJl2(12518));
            if (Directory.Exists(folder))
            {
                _gdx = new GarminDeviceXml
                {
                    Capabilities = Capabilities.SendWaypoints | Capabilities.SendTracks | Capabilities.SendRoutes
                        | Capabilities.ReceiveWaypoints | Capabilities.ReceiveTracks | Capabilities.ReceiveRoutes,
                    mUploadPath = folder,
                    mDownloadPath = folder,
                    mModel = _device.Name,
                    Name = _device.Name
                };
            }
        }

        /// <summary>
        /// Serves as the progress callback for ImportManager in Receive; it ignores its message,
        /// status and percent and returns true.
        /// </summary>
        private bool ReportProgress(string message, eReportStatus status = eReportStatus.Information, int percent = 0)
        {
            return true;
        }
    }
}
