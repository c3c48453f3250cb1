/*
 * Turns map entities, segment lists and lat/lon lines into GPU vertex arrays, stores each with
 * color, width, draw order and an optional dash pattern, and draws them every frame with either a
 * plain or a dashed line shader. All ways live in a concurrent bag; any add or restyle sets a sort
 * flag so that PrepareRender rebuilds a list ordered by draw order before Render walks it.
 * AddChild stores the viewport rect and recomputes each way's off-view flag, and later adds use
 * that stored rect. OnSourceChanged sets or clears the id whose way is drawn 1.5 times wider.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Imaging;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Qmv;
using SylaNor.Maps.OTK;
using EnableCap = OpenTK.Graphics.OpenGL.EnableCap;

namespace SylaNor.Maps.World {
	// Line-Renderer
	public class WaysRenderer : IRenderObject {
		// Draw Lines
		ShaderProgram _shader;
		// Dashed / Striped Lines
		ShaderProgram _shaderDashed;

		IMapControlQvx1 _mapControl;
		IntRect _viewportRect;

		/// <summary>
		/// Id of the way to widen; 0 means none, and while it is 0 a mouse-over widens every way
		/// instead.
		/// </summary>
		long _isHighlight;

		/// <summary>
		/// Multiplies every way's pixel width in Render; starts at 1.
		/// </summary>
		public float LayerFactor { private get; set; }

		// every line has a width
		private class Way : IRenderEntity // this is the container for each individual line
		{
			public IVertexArray va;
			public Vector4 col;
			public float width;
			/// <summary>
			/// Set after the vertex array has been bound to its shader, so binding happens once per
			/// way.
			/// </summary>
			public bool ready; // fertig mit Shader
			public int draworder;
			public long id; // Hash or Id
			public int pointscount; // Vertexcount
			/// <summary>
			/// Computed from the vertex array's bounding box against the stored viewport; Render
			/// and Statistics skip such ways.
			/// </summary>
			public bool outsideview;
			public int[] dashes; // for Dashed Lines

			/// <summary>
			/// Two entries are required because Render reads dashes[0] and dashes[1].
			/// </summary>
			public bool HasDashes => dashes != null && dashes.Length >= 2;

			public override string ToString() {
				return string.Format(StringResources.GetString(226306), draworder, id);
			}
		}

		// <Id, dummybyte>
		ConcurrentDictionary<long, byte> _index;

		// die einzelnen Lines mit allen ihren infos
		ConcurrentBag<Way> _ways;

		// mit Sortierung nach draworder
		List<Way> _sortedWays;

		// draworder ImMemory hat sich geändert
		bool _needsort = false;

		public WaysRenderer(IMapControlQvx1 mapControl) {
			_mapControl = mapControl;
			_index = new ConcurrentDictionary<long, byte>();
			_ways = new ConcurrentBag<Way>();
			LayerFactor = 1f;
		}

		/// <summary>
		/// Only ids added through AddStyledLine, and so AddLine, enter the index; AddEntity and
		/// AddSegments never register theirs.
		/// </summary>
		public bool ContainsWay(long id) {
			return _index.ContainsKey(id);
		}

		/// <summary>
		/// Counts visible ways and sums their point counts, e.g. visible ways of 10 and 5 points
		/// report 2 and 15.
		/// </summary>
		public string Statistics {
			get {
				var total = 0;
				var visible = 0;
				var e = _ways.GetEnumerator();
				while (e.MoveNext()) {
					var w = e.Current;
					if (w.outsideview) continue;
					visible++;
					total += w.pointscount;
				}
				return string.Format(StringResources.GetString(48960), visible, total);
			}
		}

		/// <summary>
		/// Restyles only the first way found with the entity's id; a line stored under several
		/// styles keeps its other entries. Unknown ids return without change.
		/// </summary>
		public void UpdateWayStyle(DrawingEntity entity, float widthFactor = 1f, int draworder = 0) {
			var entityId = entity.Id;
			var i = _ways.FirstOrDefault(w => w.id == entityId);
			if (i == null) return;
			var mst = entity as IMarkStyle;
			i.col = HelperOGL.ToVector4(HelperOGL.ColorFromArgb(mst.Color1));
			i.width = mst.Size1.StyleSizeToLinePixel() * widthFactor;
			i.draworder = draworder;
			_needsort = true;
			return;
		}

		public void AddEntity(DrawingEntity entity, float widthFactor = 1f, int draworder = 0) {
			// pointscount below is taken from entity.Segment, not from the full geometry used
			// here.
			var va = OTK.VboGeometries.Polylines.BuildReducedStrip(new LanraVia.Geo.Segments { entity.SegmentFullGeometrie() }, _mapControl.WorldShape);
			var w = new Way {
				col = HelperOGL.ToVector4(HelperOGL.ColorFromArgb((entity as IMarkStyle).Color1)),
				width = (entity as IMarkStyle).Size1.StyleSizeToLinePixel() * widthFactor,
				va = va,
				draworder = draworder,
				id = entity.Id,
				pointscount = entity.Segment.Count,
				outsideview = !va.BoundingBox.IntersectsView(_mapControl, _viewportRect)
			};
			_ways.Add(w);
			_needsort = true;
			return;
		}

		public void AddSegments(Segments segments, SingleStyle style, float widthFactor = 1f, long id = 0L) {
			// An id of 0 means none was given, so the hash of the segments object is used instead.
			if (id == 0) {
				id = segments.GetHashCode();
			}

			var va = OTK.VboGeometries.Polylines.BuildReducedStrip(segments, _mapControl.WorldShape);
			var w = new Way {
				col = HelperOGL.ToVector4(HelperOGL.ColorFromArgb(style.Color)),
				width = style.Size * widthFactor,
				va = va,
				draworder = style.Draworder,
				id = id,
				pointscount = segments.Count,
				outsideview = !va.BoundingBox.IntersectsView(_mapControl, _viewportRect)
			};
			_ways.Add(w);
			_needsort = true;
			return;
		}

		// Draw a single Segment
		public void AddSegment(Segment segment, SingleStyle style, float widthFactor = 1f, long id = 0L) {
			var s = new Segments();
			s.Add(segment);
			AddSegments(s, style, widthFactor, id);
			return;
		}

		// single Style, Array der Punkte
		public void AddLine(ListLatLon latLons, SingleStyle style, float widthFactor = 1f) {
			var singlestylelist = new List<SingleStyle> { style };
			var line = new Line();
			line.LatLons = latLons;
			// Each call gets a fresh random id, so the same points added twice become separate
			// lines.
			line.Id = DbExtensions.NewRandomID;
			AddStyledLine(line, singlestylelist, widthFactor);
			return;
		}

		public void AddStyledLine(Line line, List<SingleStyle> styles, float widthFactor) {
			// Built lazily and shared across styles: dashed styles reuse one point array, all
			// others one reduced array, e.g. a casing and a fill style share a single reduced
			// array.
			VertexArray<UniVertex> va = null;
			VertexArray<UniVertex> vb = null;
			foreach (var sstyle in styles) {
				// Draworder
				var w = new Way {
					// Color + Size
					col = HelperOGL.ToVector4(HelperOGL.ColorFromArgb(sstyle.Color)),
					width = sstyle.Size * widthFactor,
					draworder = sstyle.Draworder,

					// route id
					id = line.Id,

					// Anzahl Punkte
					pointscount = line.LatLons.Count
				};

				if (sstyle.Dashes != null && sstyle.Dashes.Length > 0) {
					if (vb == null) {
						vb = OTK.VboGeometries.Polylines.BuildPointArray(line, _mapControl.WorldShape);
					}

					w.va = vb;
					w.dashes = sstyle.Dashes;
				} else {
					if (va == null) {
						va = OTK.VboGeometries.Polylines.BuildReducedArray(line, _mapControl.WorldShape);
					}

					w.va = va;
				}

				// BoundingBox
				w.outsideview = !w.va.BoundingBox.IntersectsView(_mapControl, _viewportRect);
				_ways.Add(w);
			}

			_needsort = true;
			// TryAdd leaves an id that is already present unchanged.
			_index.TryAdd(line.Id, 0);
		}


		/// <summary>
		/// Old vertex arrays are handed to the map control for disposal, then fresh collections
		/// replace the old ones; the sort flag forces PrepareRender to drop the list that still
		/// holds the old ways.
		/// </summary>
		public void ResetCollections() {
			foreach (var w in _ways) {
				_mapControl.RegisterDisposable(w.va);
			}
			Hidden = false;
			_ways = new ConcurrentBag<Way>(); // all lines
			_index = new ConcurrentDictionary<long, byte>();
			_needsort = true;
		}

		public void ClearOutsideViewFlags() {
			var e = _ways.GetEnumerator();
			while (e.MoveNext()) {
				e.Current.outsideview = false;
			}
		}

		/// <summary>
		/// The child and force arguments are not used; only the viewport rect matters here.
		/// </summary>
		public void AddChild(IRenderObject child, IntRect viewportRect, bool force) {
			_viewportRect = viewportRect;
			var e = _ways.GetEnumerator();
			while (e.MoveNext()) {
				var w = e.Current;
				w.outsideview = !w.va.BoundingBox.IntersectsView(_mapControl, viewportRect);
			}
		}

		// sortieren, shader betanken
		private void PrepareRender() {
			// Shaders come from a cache keyed by the map control's id and are fetched only once.
			if (_shader == null) _shader = ShaderCache.GetOrCreateProgram(_mapControl.UniqueId, typeof(ShaderPointsLinesPlain)) as ShaderProgram;
			if (_shaderDashed == null)
				_shaderDashed =
					ShaderCache.GetOrCreateProgram(_mapControl.UniqueId, typeof(ShaderDashedLinePlain)) as ShaderProgram;

			// Snapshot of the bag sorted by draw order; List.Sort is not stable, so equal draw
			// orders may come out in any order.
			if (_needsort || _sortedWays == null) {
				_sortedWays = _ways.ToList();
				_sortedWays.Sort((a, b) => a.draworder.CompareTo(b.draworder));
				_needsort = false;
			}
		}

		public void Render(List<Tuple<string, object>> shader_params) {
			if (Hidden) {
				return;
			}
			PrepareRender();
			// A mouse-over with no single highlighted way widens all ways by 1.5.
			var zHighlightwidthFaktorGlobal = IsMouseOver && _isHighlight == 0 ? 1.5f : 1f;
			var pass_offset = new Tuple<string, object>(StringResources.GetString(48990), _mapControl.WorldShape.Offset);
			var edge_line_pos = new Tuple<string, object>(StringResources.GetString(49016), 0.5f);
			GL.Disable(EnableCap.DepthTest);
			GL.Enable(EnableCap.Multisample);
			foreach (var way in _sortedWays) {
				// A disposed array ends the whole pass, not just this way.
				if (way.va.IsDisposed) break;
				// Width 0 sollte gar nicht erst angenommen werden
				if (way.width == 0) continue;
				// außerhalb des Bildausschnittes
				if (way.outsideview) continue;
				if (way.ready == false) {
					way.va.Bind(way.HasDashes ? _shaderDashed : _shader);
					way.ready = true;
				}

				// highlight
				var zHighlightwidthFaktor = _isHighlight == way.id ? 1.5f : 1f;
				// E.g. width 2, LayerFactor 1.5, highlighted way, no mouse-over: 2 × 1.5 × 1 × 1.5
				// = 4.5 pixels.
				var widthPixel = way.width * LayerFactor * zHighlightwidthFaktorGlobal * zHighlightwidthFaktor;
				// The dashed path sets width through GL.LineWidth and needs the viewport size and
				// dash lengths; the plain path passes width as a shader uniform.
				if (way.HasDashes) {
					_shaderDashed.SetUniforms(shader_params, new[] { pass_offset });
					_shaderDashed.SetUniform(StringResources.GetString(49040), _mapControl.ViewportSize);
					_shaderDashed.SetUniform(StringResources.GetString(49070), way.dashes[0]);
					_shaderDashed.SetUniform(StringResources.GetString(49090), way.dashes[1]);
					_shaderDashed.SetUniform(StringResources.GetString(26974), way.col);
					GL.LineWidth(widthPixel);
				} else {
					_shader.SetUniforms(shader_params, new[] { pass_offset, edge_line_pos });
					_shader.SetUniform(StringResources.GetString(26974), way.col);
					_shader.SetUniform(StringResources.GetString(49116), widthPixel);
				}

				way.va.Render();
			}
			// Restores depth test and multisample to the opposite of what the pass set before
			// drawing.
			GL.Enable(EnableCap.DepthTest);
			GL.Disable(EnableCap.Multisample);
		}

		public void Dispose() {
		}

		public bool HitTest(Vector3 position, Coordinate coordinate, ref List<object> hits) {
			return false;
		}

		/// <summary>
		/// A Highlight change clears the widened id. A Flags change sets it to the entity's WaysId
		/// only when HelperX.IsFlagNotSet reports flag value 2 as not set, and any other change is
		/// ignored.
		/// </summary>
		public void OnSourceChanged(object source, WhatsChanging change) {
			if (change == WhatsChanging.Highlight) {
				_isHighlight = 0;
				return;
			}

			if (change != WhatsChanging.Flags) {
				return;
			}

			if (!HelperX.IsFlagNotSet((source as IMark).Flags, 2)) {
				return;
			}

			_isHighlight = (source as DrawingEntity).WaysId;
		}

		public Vector3 Size { get; set; }

		public bool Hidden { get; set; } // Sichtbarkeit

		public bool RenderLast { get; set; }
		public bool IsMouseOver { get; set; }
		public string Name { get; set; }
	}
}
