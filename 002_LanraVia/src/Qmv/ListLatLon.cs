using System;
using System.Collections.Generic;

namespace LanraVia.Qmv
{
	/// <summary>
	/// The points of a vector map line. Stored as bytes: latitude, longitude and altitude of each
	/// point as three 32-bit floats.
	/// </summary>
	public class ListLatLon : List<LatLon>
	{
		BoundingBox _boundingbox;

		/// <summary>
		/// Built from the points on first read; Z spans the altitudes, which hold zoom levels where
		/// a line is an outline.
		/// </summary>
		public BoundingBox Boundingbox
		{
			get
			{
				if (_boundingbox == null && Count > 0)
				{
					_boundingbox = new BoundingBox() { X0 = float.MaxValue, X1 = float.MinValue, Y0 = float.MaxValue, Y1 = float.MinValue, Z0 = float.MaxValue, Z1 = float.MinValue };
					foreach (var p in this)
					{
						_boundingbox.X0 = Math.Min(_boundingbox.X0, p.Lon);
						_boundingbox.X1 = Math.Max(_boundingbox.X1, p.Lon);
						_boundingbox.Y0 = Math.Min(_boundingbox.Y0, p.Lat);
						_boundingbox.Y1 = Math.Max(_boundingbox.Y1, p.Lat);
						_boundingbox.Z0 = Math.Min(_boundingbox.Z0, p.Alt);
						_boundingbox.Z1 = Math.Max(_boundingbox.Z1, p.Alt);
					}
				}
				return _boundingbox;
			}
		}

		public LatLon FirstPoint => Count > 0 ? this[0] : LatLon.Empty;

		/// <summary>
		/// For a line of several rings (an area with holes): the index of each ring's first point,
		/// then the count of points; null for a single ring.
		/// </summary>
		public int[] OuterInnerIdx { get; set; }

		/// <summary>
		/// The mean position of the points.
		/// </summary>
		public LatLon Center => Count > 0 ? new LatLon() { Lat = System.Linq.Enumerable.Average(this, p => p.Lat), Lon = System.Linq.Enumerable.Average(this, p => p.Lon) } : LatLon.Empty;

		/// <summary>
		/// Where the label of the line goes: the mean position for an area, else its middle point.
		/// </summary>
		public Geo.Coordinate LabelPoint(bool isArea)
		{
			var p = isArea ? Center : (Count > 0 ? this[Count / 2] : LatLon.Empty);
			return new Geo.Coordinate(p.Lat, p.Lon);
		}

		public static ListLatLon CreateFromBytes(byte[] bytes)
		{
			var list = new ListLatLon();
			if (bytes == null) return list;
			for (int i = 0; i + 12 <= bytes.Length; i += 12)
			{
				list.Add(new LatLon() { Lat = BitConverter.ToSingle(bytes, i), Lon = BitConverter.ToSingle(bytes, i + 4), Alt = BitConverter.ToSingle(bytes, i + 8) });
			}
			return list;
		}

		public byte[] ToBytesArray()
		{
			var bytes = new byte[Count * 12];
			for (int i = 0; i < Count; i++)
			{
				BitConverter.TryWriteBytes(new Span<byte>(bytes, i * 12, 4), this[i].Lat);
				BitConverter.TryWriteBytes(new Span<byte>(bytes, i * 12 + 4, 4), this[i].Lon);
				BitConverter.TryWriteBytes(new Span<byte>(bytes, i * 12 + 8, 4), this[i].Alt);
			}
			return bytes;
		}

		/// <summary>
		/// Distance in degrees from the given position to the nearest point, whose index is handed back.
		/// </summary>
		public double GetClosestPointDistance(double lat, double lon, out int index)
		{
			index = -1;
			double best = double.MaxValue;
			for (int i = 0; i < Count; i++)
			{
				double dlat = this[i].Lat - lat, dlon = this[i].Lon - lon;
				double d = Math.Sqrt(dlat * dlat + dlon * dlon);
				if (d < best)
				{
					best = d;
					index = i;
				}
			}
			return best;
		}

		/// <summary>
		/// Drops the points that lie within the given distances of the last kept point; the first and
		/// the last point stay.
		/// </summary>
		public void Reduce(double dlat, double dlon, out int reducedcount)
		{
			reducedcount = 0;
			if (Count < 3) return;
			var kept = new List<LatLon>() { this[0] };
			for (int i = 1; i < Count - 1; i++)
			{
				var last = kept[kept.Count - 1];
				if (Math.Abs(this[i].Lat - last.Lat) < dlat && Math.Abs(this[i].Lon - last.Lon) < dlon)
					reducedcount++;
				else
					kept.Add(this[i]);
			}
			kept.Add(this[Count - 1]);
			Clear();
			AddRange(kept);
		}
	}
}
