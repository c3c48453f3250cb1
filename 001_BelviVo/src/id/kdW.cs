/*
 * Base edition that denies a fixed set of cdg features and a list of names. It also holds the
 * license attached through xY4a. WY4z answers true for anything that is not on those lists.
 */
using System;
using System.Collections.Generic;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo;
using QvxUserShared;

namespace id
{
	public class kdW : zdC
	{
		private readonly string _articleNo;
		private sG _license;
		/// <summary>
		/// Starts empty and nothing shown adds to it, so WY4z(string) returns true for every name.
		/// </summary>
		private readonly List<string> _deniedNames;
		private readonly List<cdg> _deniedFeatures;

		public kdW()
		{
			Wcb.uYc92z();
			_deniedNames = new List<string>();
			// Features this edition denies. WY4z(cdg) is false only for these, so cdg.None and any
			// feature left off this list stay allowed.
			_deniedFeatures = new List<cdg>
			{
				cdg.ExportOther, cdg.OnlinePoiLayer, cdg.WriteableDbs, cdg.EditInMap, cdg.PM, cdg.Search, cdg.Print, cdg.PlanningRts, cdg.Routing, cdg.GpsSendReceive, cdg.ImportGpx, cdg.ImportOther, cdg.MapExport, cdg.PlanningTrsWps, cdg.DownloadTours, cdg.DownloadMaps, cdg.GpsOnline, cdg.Navi, cdg.Live, cdg.Connections, cdg.Projects, cdg.MultiMapwindows, cdg.NetDrop, cdg.CalibrateMaps, cdg.QmrCompiler, cdg.Multitracking, cdg.Roadbookeditor, cdg.ShapeFormat, cdg.Drawings, cdg.RouteOptimization
			};
		}

		public string Name
		{
			get
			{
				return Kc9.XpSl(22384);
			}
		}

		public string QvArticleNo
		{
			get
			{
				return _articleNo;
			}
		}

		public string NY4U()
		{
			return Kc9.XpSl(24256);
		}

		public sG RY4J()
		{
			return _license;
		}

		/// <summary>
		/// Replaces any earlier license. RY4J returns whatever was set last, or null before the
		/// first call.
		/// </summary>
		public void xY4a(sG license)
		{
			_license = license;
		}

		public virtual bool WY4z(string name)
		{
			return !_deniedNames.Contains(name);
		}

		public virtual bool WY4z(cdg feature)
		{
			return !_deniedFeatures.Contains(feature);
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
