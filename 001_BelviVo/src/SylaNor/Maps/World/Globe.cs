using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Imaging;
using OpenTK;
using LanraVia.Db;
using LanraVia.Geo;
using BelviVo;
using SylaNor.Maps.OTK;

namespace SylaNor.Maps.World
{
	public class Globe : IRenderObject
	{
		private ConcurrentDictionary<string, GlobeTile> _globeTiles;

		private ShaderProgram _shader;

		private IMapControlQvx1 _mapControlQvx1;

		/// <summary>
		/// We need to know if we have to wait with loading new tiles, or if all tiles are fully reloaded
		/// </summary>
		public int TileJobsBusy { get; set; }

		public int TilesCount
		{
			get { return _globeTiles.Count; }
		}

		public Globe(IMapControlQvx1 mapControlQvx1)
		{
			_mapControlQvx1 = mapControlQvx1;
			_globeTiles = new ConcurrentDictionary<string, GlobeTile>();
		}

		public void StopTileLoading()
		{
			// Pending mesh updates are cancelled, but the tiles stay in the dictionary.
			foreach (var kvp in _globeTiles)
				kvp.Value.CancelMeshUpdate();
		}

		/// <summary>
		/// All tiles should be reloaded
		/// </summary>
		public void RequestTextureUpdates()
		{
			// Only flags the tiles; the textures are reloaded later by the tiles themselves.
			foreach (var kvp in _globeTiles)
				kvp.Value.NeedTextureUpdate = true;
		}

		/// <summary>
		///     Called if we should inform this map that there are new tile-coordinates
		/// </summary>
		/// <param name="tiles"></param>
		/// <param name="newTiles"></param>
		public void SyncTiles(Dictionary<string, LocationArea> tiles, out int newTiles)
		{
			int dead_count = 0;
			int old_count = 0;
			newTiles = 0;

			// Dropped tiles are only flagged here, not removed, so a key that comes back reuses
			// its existing tile and clears the flag.
			foreach (var globe_tiles in _globeTiles)
			{
				if (!tiles.ContainsKey(globe_tiles.Key))
				{
					// This locationarea we dont need anymore
					// Trigger device dispose

					globe_tiles.Value.DontNeedAnymore = true;

					globe_tiles.Value.CancelMeshUpdate();

					dead_count++;
				}
				else
				{
					globe_tiles.Value.DontNeedAnymore = false;
					old_count += 1;
				}
			}

			// newTiles counts only keys that were not yet in the dictionary; keys already present,
			// including flagged ones, are not counted.
			foreach (var tile in tiles)
			{
				if (!_globeTiles.ContainsKey(tile.Key))
				{
					var g = new GlobeTile(tile.Value, QvxApp.Settings.Maps.TileSegmentCount, _mapControlQvx1);
					_globeTiles.GetOrAdd(tile.Key, g);
					newTiles += 1;
				}
			}
		}

		public void Render(Matrix4 projection_matrix, Matrix4 view_matrix)
		{
		}

		public void Render(List<Tuple<string, object>> shader_params)
		{
			if (_shader == null)
			{
				_shader = new ShaderProgram(new ShaderTextureLight());
			}

			_shader.SetUniforms(shader_params);

			// The statistic stays empty while jobs are queued, and becomes null when no layer has
			// a non-empty one.
			RenderStatistic = "";

			// Only visible layers count; queued jobs on hidden layers never hold back removal of
			// dead tiles.
			TileJobsBusy = _mapControlQvx1.Layer.Where(l => l.Visible).Sum(l => l.TilePreparer.GetQueuedCount());

			int dead_count = 0;
			// Tiles are sorted by RenderOrder every frame, lowest first; tiles with equal order
			// keep their dictionary order.
			var tiles =  _globeTiles.Values.OrderBy(t => t.RenderOrder);
			foreach (var globe_tile in tiles)
			{
				globe_tile.Render(_shader);
				if (globe_tile.DontNeedAnymore)
					dead_count += 1;
			}

			// Tiles flagged DontNeedAnymore keep rendering above and are removed only once no
			// visible layer has queued tile jobs, so the old tiles stay on screen while
			// replacements are still loading.
			if (TileJobsBusy == 0)
			{
				if (dead_count > 0)
				{
					// Values is a snapshot of the ConcurrentDictionary, so removing entries inside
					// this loop does not break the enumeration.
					foreach (var tile in _globeTiles.Values)
					{
						if (tile.DontNeedAnymore)
						{
							_globeTiles.TryRemove(tile.Key, out var removed);
							removed.Dispose();
						}
					}
				}

				RenderStatistic = _mapControlQvx1.Layer.FirstOrDefault(l => !string.IsNullOrEmpty(l.RenderStatistic))?.RenderStatistic;
			}
		}

		private string _renderStatistic;

		public string RenderStatistic
		{
			get { return _renderStatistic; }
			private set { _renderStatistic = value; }
		}

		public void Dispose()
		{
			// Each tile is disposed before the dictionary is cleared, so none is dropped
			// undisposed.
			foreach (var bv in _globeTiles.Values)
			{
				bv.Dispose();
			}

			_globeTiles.Clear();
		}

		/// <summary>
		///     look if any tiles intersects with our line
		/// </summary>
		/// <param name="pos_near"></param>
		/// <param name="pos_far"></param>
		/// <returns></returns>
		public OpenTK.Vector3 PickLocation(OpenTK.Vector3 pos_near, OpenTK.Vector3 pos_far)
		{
			// If we don't know which tile is beneath our mouse
			// we need to find which tile intersects with our mousecoordinates
			var intersection_tiles = new List<object>();
			// The first tile that reports a hit wins, and its first intersection is returned.
			foreach (var tile in _globeTiles.Values)
			{
				if (tile.HitTest(pos_near, pos_far, null, ref intersection_tiles))
					return (Vector3)intersection_tiles[0];
			}

			// Vector3.Zero signals that no tile was hit.
			return Vector3.Zero;
		}

		public bool HitTest(OpenTK.Vector3 pos_near, Coordinate coord, ref List<object> intersection_tiles)
		{
			// now we know where we cant normally find our coordinates on the map
			// This is not where the coordinates are located inside the tiles,
			// because our tiles do not have the same bounding box

			float x, y;
			var basemap = _mapControlQvx1.Layer.Basemap;
			basemap.ToPixel(coord, out x, out y);

			var s = basemap.BitmapSizePixel;
			// Pixel y is flipped against the bitmap height, e.g. height 1024 and y 100 give 924.
			var coord_in_pixels = new Coordinate(s.Height - y, x);

			// So we need to find the xyz-vector that represents
			// the location of our virtual coordinates
			var pos_near_where_it_should_be = _mapControlQvx1.WorldShape.ToSurfaceCoordinate(pos_near);
			var pos_far_where_it_should_be = _mapControlQvx1.WorldShape.ProjectToSurface(pos_near);

			// And let all rays find the nearest intersection, and 
			// pass on the originally coordinate, so we don't loose precision
			foreach (var tile in _globeTiles.Values)
			{
				// The same coordinate object is reused for each tile, with its Unit overwritten by
				// that tile's unit.
				coord_in_pixels.Unit = tile._area.Unit;
				if (tile.HitTest(pos_near_where_it_should_be, pos_far_where_it_should_be, coord_in_pixels, ref intersection_tiles))
					return true;
			}

			return false;
		}

		#region IRenderObject

		private bool _selected;

		public bool Selected
		{
			get { return _selected; }
			set { _selected = value; }
		}

		private bool _hidden;

		public bool Hidden
		{
			get { return _hidden; }
			set { _hidden = value; }
		}

		bool _renderLast;

		/// <summary>
		/// If renderLast the object will be rendered underneath the MouseMarker, MouseLine Arrows etc.
		/// </summary>
		public bool RenderLast
		{
			get => _renderLast;
			set { _renderLast = value; }
		}

		private bool _ischanging;

		public bool IsChanging
		{
			get { return _ischanging; }
			set { _ischanging = value; }
		}

		private bool _ismouseover;

		public bool IsMouseOver
		{
			get { return _ismouseover; }
			set { _ismouseover = value; }
		}

		private OpenTK.Vector3 _location;

		public OpenTK.Vector3 Location
		{
			get { return _location; }
			set { _location = value; }
		}

		private OpenTK.Vector3 _size;

		/// <summary>
		///     If this item, for instance text should be able to "grow" if more data added
		///     this is the default size. Say textsize and usually not more
		/// </summary>
		public OpenTK.Vector3 Size
		{
			get { return _size; }
			set { _size = value; }
		}

		private OpenTK.Vector4 _rotation;

		/// <summary>
		///     xyz = axis
		///     w = angle in radians [0..2pi]
		/// </summary>
		public OpenTK.Vector4 Rotation
		{
			get { return _rotation; }
			set { _rotation = value; }
		}

		private string _key;

		/// <summary>
		///     This is the key or name that identifies this chart,
		///     say "5ea64c3a66684151a75a23ef8cd93b6c"
		/// </summary>
		/// <returns></returns>
		public string Key
		{
			get { return _key; }
			set { _key = value; }
		}

		private string _name;

		/// <summary>
		///     This is the key or name that identifies this chart,
		///     say "5ea64c3a66684151a75a23ef8cd93b6c"
		/// </summary>
		/// <returns></returns>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public void AddChild(IRenderObject obj, IntRect arrow_buttons, bool down)
		{
		}

		public void ApplyRenderFlags(eRenderLoopFlags obj)
		{
		}

		public void OnSourceChanged(object o, WhatsChanging whats_changing)
		{
		}

		#endregion
	}
}
