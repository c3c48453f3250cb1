/*
 * Holds one release's version, date, installer name and three flags, and builds its download
 * address and display text from the OEM configuration.
 */
using Eto.Forms;
using LanraVia.Localization;
using BelviVo;
using System;

namespace Imaging
{
    public class ReleaseInfo
    {
		Version version;
		bool isPrimary;
		bool isSecondary;
		bool isActive;
		DateTime date;
		string download;

		public ReleaseInfo()
		{
			Bootstrapper.Initialize();
		}

		public Version Version
		{
			get => version;
			set
			{
				version = value;
			}
		}

		public bool GetIsPrimary()
		{
			return isPrimary;
		}

		public void SetIsPrimary(bool value)
		{
			isPrimary = value;
		}

		public bool GetIsSecondary()
		{
			return isSecondary;
		}

		public void SetIsSecondary(bool value)
		{
			isSecondary = value;
		}

		public bool GetIsActive()
		{
			return isActive;
		}

		public void SetIsActive(bool value)
		{
			isActive = value;
		}

		public DateTime Date
		{
			get => date;
			set
			{
				date = value;
			}
		}
		public string Download
		{
			get => download;
			set
			{
				download = value;
			}
		}

		/// <summary>
		/// Formats Download into the OEM installer-name template and puts the OEM download path in
		/// front; Check both shows and opens this address.
		/// </summary>
		public string BuildDownloadPath()
		{
			string installer = string.Format(QvxApp.OemConfig.InstallerWin, Download);
			return $"{QvxApp.OemConfig.InstallDownloadPath}{installer}";
		}

		public override string ToString()
		{
			// Joins the version, StringTable entry 588 and the date.
			return Version.ToString() + StringTable.Lookup(588) + Date;
		}
	}
}
