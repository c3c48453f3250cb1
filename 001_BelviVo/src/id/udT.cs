/*
 * Keeps a static registry of idF listeners and pushes an edition to each of them through
 * SetAllowed. It also maps a data type to the cdg feature that gates it. r4p then asks
 * QvxApp.ActualVersion whether that feature is allowed.
 */
using System;
using System.Collections.Generic;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo;

namespace id
{
	public class udT
	{
		private static List<idF> _listeners;

		static udT()
		{
			Wcb.uYc92z();
			_listeners = new List<idF>();
		}

		public udT()
		{
			Wcb.uYc92z();
		}

		public static void QpJ(object listener)
		{
			// A listener already registered is not added again. An object that is not an idF makes
			// the cast throw.
			if (!_listeners.Contains((idF)listener))
			{
				_listeners.Add((idF)listener);
			}
		}

		public static void Bpz(object edition)
		{
			foreach (idF listener in _listeners)
			{
				listener.SetAllowed((zdC)edition);
			}
		}

		public static cdg B4m(EnumsConsts.eDatatypes dataType)
		{
			if (dataType == EnumsConsts.eDatatypes.Project)
			{
				return cdg.Projects;
			}
			if (dataType == EnumsConsts.eDatatypes.Drawing)
			{
				return cdg.Drawings;
			}
			// Other data types map to None, which kdW's deny list does not contain, so r4p allows
			// them under that edition.
			return cdg.None;
		}

		public static bool r4p(EnumsConsts.eDatatypes dataType)
		{
			cdg feature = B4m(dataType);
			// ActualVersion must be a zdC, or this cast throws.
			return ((zdC)QvxApp.ActualVersion).WY4z(feature);
		}
	}
}
