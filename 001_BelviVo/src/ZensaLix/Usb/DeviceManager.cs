/*
 * Keeps the list of GPS data providers that match the attached devices. The constructor creates a
 * device watcher and subscribes to power mode changes. Refresh marks every provider for probing
 * again and asks the watcher to update its device list. Find(devices) reuses cached providers
 * whose Source matches a device name and probes the other devices against a license-gated chain of
 * provider types. It then disposes cached providers that are no longer present and raises
 * OnDeviceListChanged on the UI thread. The list in _cache is replaced at the end of each pass and
 * is what the lookup methods read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using Microsoft.Win32;
using LanraVia.Db;
using LanraVia.Diagnose;
using BelviVo;
using LanraVia.Files;
using LanraVia.Gps;

namespace ZensaLix.Usb
{

	/// <summary>
	/// Receives the providers kept after the latest pass and the providers disposed during it.
	/// </summary>
	public delegate void DeviceListChangedDelegate(List<IGpsDataProvider> providers, List<IGpsDataProvider> closed);

	public delegate void DeviceListChangingDelegate(bool busy, string name = null);

	[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Local")]
	public class DeviceManager
	{

		private DeviceDetecting _deviceWatcher;
		/// <summary>
		/// Set whenever the provider set changes or a refresh is requested; Find raises
		/// OnDeviceListChanged only while it is true.
		/// </summary>
		private bool needevent;

		public event DeviceListChangedDelegate OnDeviceListChanged;

		public event DeviceListChangingDelegate OnDeviceListChanging;

		public List<IGpsDataProvider> Providers { get; private set; }

		/// <summary>
		/// Providers from the previous Find pass; GetProviders and GetProvidersForUpload filter
		/// this list.
		/// </summary>
		private List<IGpsDataProvider> _cache;

		/// <summary>
		/// Written by the power-mode handler and by UpdateDevices, which runs through Task.Run, and
		/// read by Find, so it is volatile.
		/// </summary>
		private volatile bool _reprobe;

		public DeviceManager()
		{
			_cache = new List<IGpsDataProvider>();
			_deviceWatcher = new DeviceDetecting(this);

			// Geräteliste immer aktuell
			if (QvxApp.Settings.Gps.InstallDeviceWatcher)
				_deviceWatcher.Listen();

			// A power mode change only flags a reprobe; the next Find does the disposing and
			// probing.
			Microsoft.Win32.SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
		}

		public void Close()
		{
			// Any exception from disposing the watcher is swallowed, so Close never throws.
			try
			{
				_deviceWatcher.Dispose();
			}
			catch (Exception)
			{
			}
		}


		public List<IExternalDataProvider> GetProvidersForUpload(Selection selection)
		{
			// The cast requires every provider that passes CanUpload to implement
			// IExternalDataProvider.
			return _cache.Where(d => DataProviderHelper.CanUpload(d, selection)).Select(d => (IExternalDataProvider)d).ToList();
		}
		public List<IGpsDataProvider> GetProviders(Capabilities capabilities)
		{
			// HasFlag needs all requested bits, so asking for Position plus another flag returns
			// only providers with both, and passing 0 returns every provider.
			return _cache.Where(c => c.Capabilities.HasFlag(capabilities)).ToList();
		}



		private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
		{
			_reprobe = true;
		}


		public async Task Refresh()
		{
			// Task.Run moves the probing off the calling thread.
			await Task.Run(async () => await UpdateDevices());
		}


		private async Task UpdateDevices()
		{
			// Marking the cache stale forces every device to be probed again, and needevent makes sure
			// listeners are notified afterwards.
			_reprobe = true;
			needevent = true;

			await _deviceWatcher.UpdateDeviceList();
		}

		internal async Task Find(List<IDevice> devices)
		{
			Providers = new List<IGpsDataProvider>();
			var closed = new List<IGpsDataProvider>();
			if (_reprobe)
			{
				_reprobe = false;
				// Providers probed again are released first so the new probes can open the same devices.
				foreach (var item in _cache.Where(d => d != LocationSimulator.Instance))
				{
					item.Dispose();
					closed.Add(item);
				}
				// The location simulator is the only provider that survives a reprobe.
				_cache = _cache.Where(d => d == LocationSimulator.Instance).ToList();
				needevent = true;
			}

			foreach (var item in devices)
			{
				// A device whose name matches a cached provider's Source reuses that provider
				// without probing and without setting needevent.
				var c = _cache.Find(d => d.Source == item.Name);
				if (c != null)
				{
					QvxApp.Diagnose.AddEvent(Imaging.StringResources.aJl2(212650), EventType.Info,
						item.Name + Imaging.StringResources.aJl2(12226) + c.Name + Imaging.StringResources.aJl2(212690), false);
					Providers.Add(c);
					continue;
				}
				var p = await Find(item);
				QvxApp.Diagnose.AddEvent(Imaging.StringResources.aJl2(212650), EventType.Info,
					item.Devicetype.ToString() + Imaging.StringResources.aJl2(588) + item.Name + Imaging.StringResources.aJl2(12226) +
					(p != null ? p.Name : Imaging.StringResources.aJl2(212712)), false);
				if (p == null)
					continue;
				if (NMEAReceiver.CheckNoDoubleCom(Providers, p))
				{
					Providers.Add(p);
					needevent = true;
				}
			}

			// If the session is no longer valid, the simulator is left out here, so the loop below
			// disposes it and reports it as closed.
			if (QvxApp.AccountManager.HasValidSession())
				Providers.Add(LocationSimulator.Instance);

			// Cached providers for devices that are gone, such as an unplugged receiver, are
			// disposed and reported as closed.
			foreach (var item in _cache)
			{
				if (Providers.Contains(item))
					continue;
				item.Dispose();
				closed.Add(item);
				needevent = true;
			}

			_cache = new List<IGpsDataProvider>(Providers);

			// During shutdown the cache is still updated, but no event is raised.
			if (QvxApp.ShutDownInProgress)
				return;

			if (needevent)
			{
				// The handler runs on the UI thread through Application.Instance.Invoke.
				Application.Instance.Invoke(() =>
				{
					var h = OnDeviceListChanged;
					if (h != null)
						h(Providers, closed);
				});
			}
		}

		/// <summary>
		/// Provider types are tried in order and the first one reporting capabilities wins. An NMEA
		/// receiver or Windows location watcher counts only when its capabilities equal exactly
		/// Position. Returns null when nothing matches.
		/// </summary>
		private async Task<IGpsDataProvider> Find(IDevice device)
		{
			IGpsDataProvider p = null;

			if (QvxApp.ActualVersion.HasFeature(Imaging.LicenseFeature.GpsOnline))
			{
				p = new GarminUsb(device);
				var capabilities = await p.CheckCapabilities();
				if (capabilities != 0)
					return p;

				p = new NMEAReceiver(device);
				capabilities = await p.CheckCapabilities();
				if (capabilities == Capabilities.Position)
					return p;
			}
			if (QvxApp.ActualVersion.HasFeature(Imaging.LicenseFeature.GpsSendReceive))
			{
				p = new GarminGpx(device, QvxApp.FileOperations);
				var capabilities = await p.CheckCapabilities();
				if (capabilities != 0)
					return p;

				p = new GarminUsb(device);
				capabilities = await p.CheckCapabilities();
				if (capabilities != 0)
					return p;

				p = new GarminMtp(device, QvxApp.FileOperations);
				capabilities = await p.CheckCapabilities();
				if (capabilities != 0)
					return p;

				p = new TomTomWpd(device, QvxApp.FileOperations);
				capabilities = await p.CheckCapabilities();
				if (capabilities != 0)
					return p;

				p = new QvmAndroidWpd(device, QvxApp.FileOperations);
				capabilities = await p.CheckCapabilities();
				if (capabilities != 0)
					return p;
			}
			if (QvxApp.ActualVersion.HasFeature(Imaging.LicenseFeature.GpsOnline) && QvxApp.Settings.Gps.IgnoreWindowsLocationService == false)
			{
				p = new WindowsLocationWatcher(device);
				var capabilities = await p.CheckCapabilities();
				if (capabilities == Capabilities.Position)
					return p;
			}
			return null;
		}

		public void NotifyBusy(bool busy, string name = null)
		{
			// Copying the handler first keeps an unsubscribe between the check and the call from
			// causing a null invocation.
			DeviceListChangingDelegate h = OnDeviceListChanging;
			if (h != null)
			{
				h(busy, name);
			}
		}

	}
}
