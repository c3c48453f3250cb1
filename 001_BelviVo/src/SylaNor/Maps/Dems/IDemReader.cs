/*
 * A map reader over an elevation grid that reports its columns, rows and cell size, and samples
 * elevations singly, in batches or over an area.
 */
using LanraVia.Db;
using LanraVia.Geo;
using SylaNor.Maps.Scene;
using System;
using System.Windows.Forms.VisualStyles;

namespace SylaNor.Maps.Dems
{
	public interface IDemReader : IMapReader, IDisposable
	{
		MapItem MapInfo { get; }
		int Columns { get; }
		int Rows { get; }
		double ColumnWidth { get; }
		double RowHeight { get; }

		/// <summary>
		/// Coordinates are in radians; through ref the method may replace the output array.
		/// </summary>
		void GetElevationsFast(float[] longitudesRad, float[] latitudesRad, ref float[] elevs);
		float GetElevationFast(double longitudeRad, double latitudeRad);
		float[] GetElevationGrid(LocationArea regionOfInterest, int Horizpoints);
	}
}
