/*
 * Loads each stream as a grid overlay, keeps the overlays that load, and answers elevation queries
 * from the last grid that held a point, trying the others when it reports out of bounds.
 */
using System.Collections.Generic;
using System.IO;

namespace SylaNor.Maps.Dems.Gmg
{
	public class MultiGmgs : System.IDisposable
	{
		List<FileStream> _streams;
		List<GlobalMapperGridOverlay> _gmgs;
		GlobalMapperGridOverlay _current;

		public MultiGmgs(List<FileStream> a)
		{
			_streams = a;

			_gmgs = new List<GlobalMapperGridOverlay>();
			foreach (var fs in _streams)
			{
				var gm = new GlobalMapperGridOverlay(fs);
				if (gm.Load())
				{
					gm.Finish();
					_gmgs.Add(gm);
				}
			}

			// If no stream loads, the list is empty and this index throws.
			_current = _gmgs[0];
		}

		public ElevationResult GetGmgElevation(double lat, double lon, ref float elevation)
		{
			var er = _current.GetElevation(lat, lon, ref elevation);
			if (er != ElevationResult.OutOfBounds)
				return er;

			foreach (var gmg in _gmgs)
			{
				if (gmg == _current)
					continue;

				er = gmg.GetElevation(lat, lon, ref elevation);
				if (er == ElevationResult.OutOfBounds)
					continue;

				// Remembering the grid that answered lets nearby later points skip the search.
				_current = gmg;
				return er;
			}

			// Reached only when every grid reported out of bounds, so that is the result.
			return er;
		}

		public void Dispose()
		{
			foreach (var gmg in _gmgs)
				gmg.Dispose();
		}
	}
}
