using System;
using SQLite;

namespace LanraVia.Qmv
{
	public class Poi : IVectorMapItem
	{
		/// <summary>Table and columns of the points of interest in a vector map database (VectorMap).</summary>
		public const string PoisTablename = "Pois";
		public const string MinMaxZ = "minz";
		public const string LatColumnName = "lat";
		public const string LonColumnName = "lon";
		public const string InfoColumnName = "info";
		public const string StyleColumnName = "style";
		public const string BitmapIdColumnName = "flags";

		[Column("_id")]
		public long Id { get; set; }		//DB id
		public string Label { get; set; }
		public string Info { get; set; }	//OTHER tags
		public float Lat { get; set; }
		public float Lon { get; set; }
		[Column(MinMaxZ)]
		public float Z { get; set; }
		public int Flags { get; set; }
		[Column(StyleColumnName)]
		public int StyleId { get; set; }	//STYLEID
		/// <summary>
		/// Ignored columns are not read from or written to the database by sqlite-net. They are
		/// filled in the app only.
		/// </summary>
		[Ignore]
		public float Alt { get; set; }
		[Ignore]
		public string Symbol { get; set; }
		[Ignore]
		public object More { get; set; }
	}
}
