/*
 * Presents an Android device reached over WPD as a data provider that lists, downloads and deletes
 * .qvm databases kept in a Databases folder under Qlm4a_Android. CheckCapabilities connects, looks
 * up that folder, and on success sets Capabilities and Name. Receive, Remove and Download rely on
 * the folder stored by that probe, so it must have succeeded first. Each operation connects on
 * entry and disconnects in its finally block.
 */
using System;
using QvWpd;
using LanraVia;
using LanraVia.Db;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Linq;
using LanraVia.Files;
using System.Collections.Generic;
using System.IO;
using LanraVia.Gps;
using BelviVo;

namespace ZensaLix.Usb
{
    public class QvmAndroidWpd : IGpsDataProvider, IExternalDataProvider, IDisposable
	{
		private IDevice _device;
		private IFileOperations _fileOperations;
		/// <summary>
		/// Databases folder found by CheckQvmA; every later lookup and listing searches inside it.
		/// </summary>
		private PortableDeviceFolder _rootFolderDbs;
		private QvWpd.PortableDevice _pdDevice;

		public QvmAndroidWpd(IDevice device,IFileOperations fileoperations)
		{
			_device = device;
			_fileOperations = fileoperations;
		}
        public void Dispose()
        {

        }



        /// <summary>
        /// Only Portable devices are probed, and any error during the probe is swallowed, so
        /// Capabilities keeps its previous value.
        /// </summary>
        public async Task<Capabilities> CheckCapabilities()
		{
			if (this._device.Devicetype == DeviceType.Portable)
			{
				_pdDevice = _device.Source as QvWpd.PortableDevice;
				try
				{
					_pdDevice.Connect();

					CheckQvmA();

				}
				catch (Exception)
				{
				}
				finally
				{
					// Runs whether or not the probe threw, so the device never stays connected
					// between calls.
					_pdDevice.Disconnect();
				}
				;
			}

			return this.Capabilities;
		}


		private void CheckQvmA()
		{
			// Try to locate Qlm4a_Android dir in Android
			var folderqlm4 = _pdDevice.FindObjects(null, "Qlm4a_Android", 1) as PortableDeviceFolder;
			
			if (folderqlm4 != null)
			{
				_rootFolderDbs = _pdDevice.FindObjects(folderqlm4, "Databases", 0) as PortableDeviceFolder;
				if (_rootFolderDbs != null)
				{
					_ = _rootFolderDbs.Files.Count; // Cache

					// Pull and Receive are advertised but not Send, which has no implementation.
					this.Capabilities = Capabilities.Pull | Capabilities.Receive;
					this.Name = "Connected GarvovexMobility for Android [" + _pdDevice.FriendlyName  + "]";
				}
			}
		}

		public event GpsStatusChangedDelegate OnGpsStatusChanged;
        public event GpsLocationChangedDelegate OnGpsLocationChanged;
        public event GpsRawDataDelegate OnRawData;

        public Capabilities Capabilities { get; private set; }
        public string Name { get; set; }
        public GpsDeviceLimits Limits { get; set; }
        public string Info { get; set; }
        public string Source { get { return _device.Name; } set { } }
        public ViewModel DataAsTempViewmodel { get; set; }

        public bool GpsOnlineActive { get; set; }
        public string StatusText { get; }

        public async Task<List<IMarkEx>> Receive()
		{
			try
			{
				_pdDevice.Connect();

				// The file list is cleared before the search so the result is rebuilt from the
				// device's current contents rather than the list filled during the probe.
				_rootFolderDbs.Files?.Clear();
				_pdDevice.FindObjects(_rootFolderDbs, null, 0);

				// Keeps only .qvm files; for example, a.qvm and notes.txt yield a single entry for
				// a.qvm.
				return _rootFolderDbs.Files
					.Where(f => f.Filename.EndsWithCaseInvariant((".qvm"))) // Only .qvm databases
					.Select(f => new FileProperties(null, f.Filename, f.DateTime, (long)f.SizeBytes,false))
					.Select(f => AugmentWithOrigin(f)) // Add origin info
					.ToList();

			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				if (_pdDevice != null)
					_pdDevice.Disconnect();
			}
			;
		}

		public async Task Send(List<IMarkEx> marks)
		{
			Helper.Todo(this.GetType().ToString() + "." + "Send()");

		}

		public async Task Remove(IMarkEx markex)
		{
			try
			{
				_pdDevice.Connect();

				// The lookup uses the name from the FileItem built by AugmentWithOrigin, and a
				// file no longer on the device is skipped without error.
				var file = _pdDevice.FindObjects(_rootFolderDbs, (markex.Mark as FileItem).Properties.Name, 0) as PortableDeviceFile;

				if (file != null)
					_pdDevice.DeleteFile(file);

			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				if (_pdDevice != null)
					_pdDevice.Disconnect();
			}

		}

		public async Task<bool> Download(FileProperties file, string localpath)
		{
			try
			{
				// Expected local path, recorded by SetDownloaded once DownloadFile has written
				// into the localpath folder.
				var localfile = Path.Combine(localpath, file.Name);

				_pdDevice.Connect();

				var f = _pdDevice.FindObjects(_rootFolderDbs, file.Name, 0);

				_pdDevice.DownloadFile(f, localpath, null);

				file.SetDownloaded(localfile);

				return true;
			}
			catch (Exception e)
			{
				throw;
			}
			finally
			{
				if (_pdDevice != null)
					_pdDevice.Disconnect();
			}

		}

        public object SendParameterControl(Selection selection,ReportProgressDelegate progress)
        {
            return null;
        }


        /// <summary>
        /// Wraps the file in a FileItem that references this provider and carries its Name as
        /// Source.
        /// </summary>
        IMarkEx AugmentWithOrigin(FileProperties f)
		{
			var facc=new FileItem(f, this);
			facc.Source=this.Name;
			return new FileEx(facc,null,null);
			
		}

	}
}
