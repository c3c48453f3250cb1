using LanraVia.Db;
using LanraVia.Geo;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SylaNor.Maps.Scene
{
	/// <summary>
	/// A class that will transform a raw map format into prepared tiles
	/// </summary>
	public interface ITilePreparer : IDisposable
	{
		/// <summary>
		/// Marks the current tile set as fully saved.
		/// </summary>
		void SetTileFullSaved();

		void Reset();

		/// <summary>
		/// These counters report background preparation progress, for example for status display.
		/// </summary>
		int TilesAutoPrepared { get; }

		int TilesRawWaching { get; }

		int AutoDepreparedCount { get; }

		/// <summary>
		/// Prepared tiles are looked up by a string key.
		/// </summary>
		PreparedTileInfo GetPreparedTile(string key);

		void SetAreas(Dictionary<string, LocationArea> areas);

		/// <summary>
		/// Handles one queued TileData job asynchronously.
		/// </summary>
		Task DoJob(TileData job);

		/// <summary>
		/// Exposed as a collection, so callers can inspect the count and contents of the pending
		/// jobs.
		/// </summary>
		ICollection<TileData> TilesQueue { get; }

		/// <summary>
		/// Settable so that callers can start or stop the watching of raw tiles.
		/// </summary>
		bool KeepWatching { get; set; }
	}
}
