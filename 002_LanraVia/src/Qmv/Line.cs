/*
 * Maps rows of the lines table to objects whose packed coordinate bytes are decoded into a point
 * list on first access, and pairs any vector map item with a distance value in SortableLine.
 * HelperVecQmz walks a line sequence and counts its entries.
 */
using System;
using System.Collections.Generic;
using LanraVia.Geo;
using LanraVia.Db;
using LanraVia.Localization;

namespace LanraVia.Qmv
{
	public class SortableLine
	{
		public override string ToString()
		{
			// Reads Line.Id directly, so Line must be set before this is called.
			return string.Format("Distance: {0} to Line.Id {1}", Distance, Line.Id);
		}
		public double Distance { get; set; }
		public IVectorMapItem Line { get; set; }
	}

	public class Line : IVectorMapItem
	{
		/// <summary>Table and columns of the lines in a vector map database (VectorMap).</summary>
		public const string LinesTablename = "Lines";
		public const string _Id = "_id";
		public const string StyleColumnName = "style";

		[SQLite.Column(_Id)]
		public long Id { get; set; }
		public string Label { get; set; }
		[SQLite.Column("latlons")]
		public byte[] Coords { get; set; }
		public int Flags { get; set; }
		[SQLite.Column(StyleColumnName)]
		public int StyleId { get; set; }

		ListLatLon _latlons;
		[SQLite.Ignore]
		public ListLatLon LatLons { get {
				// Coords is decoded once and cached; assigning LatLons replaces the cache but
				// leaves Coords unchanged, so the two can differ afterwards.
				if (_latlons == null)
				{
					_latlons = ListLatLon.CreateFromBytes(Coords);
				}
				return _latlons; }
			set {
				_latlons = value; }
		}
	}

	public class HelperVecQmz
	{
		public static void DebugPrint(IEnumerable<Line> lines)
		{
			if (lines != null)
			{
				int i = 0;
				foreach (var line in lines)
				{
					i++;
				}
			}
		}
	}
}
