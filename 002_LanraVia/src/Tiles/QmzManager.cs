/*
 * Reads tiles from, or writes tiles into, a zip archive holding a serialized MapItem XML and one
 * image entry per tile under root/z/x/y. The reading constructor opens the zip, takes the map
 * description and a path template from the first matching entries, and checks the key. GetTile
 * then fills that template and descrambles the entry. The writing constructor wraps the stream in
 * a ZipOutputStream and writes the MapItem XML first; AddTile then appends scrambled tiles.
 * Dispose closes whichever side was opened.
 */
using Newtonsoft.Json.Linq;
using LanraVia.Db;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using LanraVia.Geo;
using System.Runtime.CompilerServices;
using ICSharpCode.SharpZipLib.Core;

namespace LanraVia.Tiles
{
	public class QmzManager : ITileLoader, IDisposable
	{
		ZipFile _zip;
		bool _isOpen;
		TileSimpleCrypter _deCrypter;
		string _tilePath;

		public MapItem MapInfo { get { return _map; } }
		MapItem _map;

		public ReportProgressDelegate ReportProgress { get { return _reportProgress; } }
		ReportProgressDelegate _reportProgress;

		public string LastError { get; private set; }
		public string LastTileInfo { get; private set; }

		/// <summary>
		/// Static, so tile reads of all QmzManager instances run one at a time.
		/// </summary>
		static object _locker = new object();

		/// <summary>
		/// Any failure, including a key mismatch, disposes the zip before the exception is
		/// rethrown.
		/// </summary>
		public QmzManager(Stream qmzstream, MapItem map, string serial, ReportProgressDelegate reportprogress)
		{
			try
			{
				_reportProgress = reportprogress;
				_zip = new ZipFile(qmzstream);
				_isOpen = (_zip != null);
				_map = map;
				ReadQmzInfos();
				CheckCrypt(serial);
			}
			catch (Exception e)
			{
				Dispose();
				throw e;
			}
		}

		public void Dispose()
		{
			_writeZip?.Dispose();
			_writeZip = null;

			_zip?.Close();
			_zip = null;
			_isOpen = false;
		}

		/// <summary>
		/// Runs only for maps with Crypted_1. A ModuleId of 8 or more characters replaces the given
		/// serial as the key. The key's checksum must equal map.Params, or QmzKeyNoMatchException
		/// is thrown.
		/// </summary>
		void CheckCrypt(string serial)
		{
			if (_map.Crypted_1)
			{
				if (String.IsNullOrEmpty(serial)) serial = "";
				if (_map.ModuleId?.Length >= 8)
				{
					serial = _map.GetModuleId();
				}
				_deCrypter = new TileSimpleCrypter(serial, 1);
				var cs = TileSimpleCrypter.CheckSum(serial);
				var ps = _map.Params;
				if (cs != ps)
				{
					throw new QmzKeyNoMatchException();
				}
			}
		}

		/// <summary>
		/// Scans entries in order and stops once both items are found. The first .xml is
		/// deserialized into _map only when no map was passed in, and the first .jpg or .png fixes
		/// the template. For example, "root/12/2170/1440.jpg" gives "root/{0}/{1}/{2}.jpg", which
		/// GetTile fills with zoom, x and y.
		/// </summary>
		void ReadQmzInfos()
		{
			try
			{
				if (_isOpen)
				{
					var idx = 0;
					bool searchpath = _tilePath == null;
					bool searchmap = _map == null;
					foreach (ZipEntry entry in _zip)
					{
						idx++;
						if (entry.IsFile)
						{
							var name = entry.Name.ToLower();
							if (searchmap && name.EndsWith(".xml"))
							{
								using (Stream stream = _zip.GetInputStream(entry))
								{
									var serializer = new XmlSerializer(typeof(MapItem));
									_map = (MapItem)serializer.Deserialize(stream);
								}
								if (_map.AreaEast != 0) _map.AreaEast = Math.Round(_map.AreaEast, 5);
								if (_map.AreaWest != 0) _map.AreaWest = Math.Round(_map.AreaWest, 5);
								if (_map.AreaNorth != 0) _map.AreaNorth = Math.Round(_map.AreaNorth, 5);
								if (_map.AreaSouth != 0) _map.AreaSouth = Math.Round(_map.AreaSouth, 5);
								searchmap = false;
							}
							else if (searchpath)
							{
								String ext = null;
								if (name.EndsWith(".jpg"))
								{
									ext = ".jpg";
								}
								else if (name.EndsWith(".png"))
								{
									ext = ".png";
								}
								if (ext != null)
								{
									// Assumes a "root\z\x\y.ext" layout; the zip library writes the
									// separators as '/', so the one the entry holds is used.
									var sep = entry.Name.Contains("\\") ? "\\" : "/";
									var posend = entry.Name.IndexOf(sep);
									var pref = entry.Name.Substring(0, posend);
									_tilePath = pref + sep + "{0}" + sep + "{1}" + sep + "{2}" + ext;
									searchpath = false;
								}
							}
							if (!searchpath && !searchmap)
							{
								break;
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				// A zip error reporting no end-of-central-directory record becomes
				// QmzKeyNoMatchException after disposing; other errors are rethrown.
				if (e.Message.Contains("End of Central Directory record could not be found"))
				{
					Dispose();
					throw new QmzKeyNoMatchException();
				}
				throw e;
			}
		}

		/// <summary>
		/// Returns null when the archive is closed, the zoom is out of range, or the entry is
		/// missing or empty. Otherwise the entry is read into a buffer of entry.Size bytes and
		/// descrambled in place.
		/// </summary>
		public async Task<byte[]> GetTile(int x, int y, int zoom, CancellationToken cancellationtoken, bool fillcachemode = false)
		{
			try
			{
				if (!_isOpen || !IsInside(x, y, zoom)) return null;

				byte[] bytes = null;
				lock (_locker)
				{
					var spath = string.Format(_tilePath, zoom, x, y);
					LastTileInfo = $"qmz x:{x}, y:{y}, z:{zoom}";
					var entry = _zip.GetEntry(spath);
					if (entry != null && entry.Size > 0)
					{
						using (var stream = _zip.GetInputStream(entry))
						{
							bytes = new byte[entry.Size];
							stream.Read(bytes, 0, (int)entry.Size);

						}
						if (_deCrypter != null)
						{
							_deCrypter.RestoreImage(bytes);
						}
					}
				}
				return bytes;
			}
			catch (Exception e)
			{
				if (e.Message.Contains("End of Central Directory record could not be found"))
				{
					Dispose();
					throw new QmzKeyNoMatchException();
				}
				throw e;
			}
		}

		/// <summary>
		/// Checks only the zoom range; x and y are not compared with the bounds.
		/// </summary>
		bool IsInside(int x, int y, int zoom)
		{
			if (zoom < _map.MinZoomLevel || zoom > _map.MaxZoomLevel)
			{
				return false;
			}
			return true;
		}


		/// <summary>
		/// In write mode the key, if given, builds the scrambler, and _tilesRoot keeps the map name
		/// as the root folder for every entry.
		/// </summary>
		public QmzManager(Stream qmzstream, String qmzkey, MapItem mapitem, ReportProgressDelegate reportprogress)
		{
			try
			{
				_crypter = !string.IsNullOrEmpty(qmzkey) ? new TileSimpleCrypter(qmzkey, 1) : null;
				_reportProgress = reportprogress;
				_writeZip = new ZipOutputStream(qmzstream);
				_writeZip.SetLevel(6);
				_tilesRoot = mapitem.Name;
				var xmlsrt = HelperX.SerialiseXmlString<MapItem>(mapitem, out Exception error);
				var content = Extensions.ToByteArray(xmlsrt);
				var name = $"{_tilesRoot}\\{mapitem.Name}.xml";
				AddEntry(content, name);
			}
			catch (Exception e)
			{
				Dispose();
				throw e;
			}
		}

		ZipOutputStream _writeZip;
		string _tilesRoot;
		TileSimpleCrypter _crypter;

		/// <summary>
		/// Scrambles imagebytes in place, so the caller's array is changed. Entries are always
		/// named .jpg.
		/// </summary>
		public void AddTile(byte[] imagebytes, WebTile tile)
		{
			if (tile == null) return;
			var name = $"{_tilesRoot}\\{tile.Z}\\{tile.X}\\{tile.Y}.jpg";
			_crypter?.ScrambleImage(imagebytes);
			AddEntry(imagebytes, name);
		}

		/// <summary>
		/// Each entry is opened, copied in 4096-byte chunks and closed before the next one starts.
		/// </summary>
		void AddEntry(byte[] bytes, string name)
		{
			ZipEntry entry = new ZipEntry(name);
			entry.Size = bytes.Length;
			entry.DateTime = DateTime.Now;
			_writeZip.PutNextEntry(entry);
			using (var fin = new MemoryStream(bytes))
			{
				StreamUtils.Copy(fin, _writeZip, new byte[4096]);
			}
			_writeZip.CloseEntry();
		}


		/// <summary>
		/// Always throws; use the async GetTile.
		/// </summary>
		public byte[] GetTileBlocking(int x, int y, int zoom, CancellationToken cancellationtoken, bool fillcachemode = false)
		{
			throw new NotSupportedException();
		}
	}
}
