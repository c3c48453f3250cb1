/*
 * Draws a layer's map marks (waypoints, photos, tracks' labels and styled POIs) as textured
 * screen-facing quads in the OpenGL world view. The Add and Remove methods change the concurrent
 * mark list and set a dirty flag; Render calls RunUpdateLoop, which chains one background pass at
 * a time that projects marks to the screen, drops those off the viewport, builds icon and label
 * textures on demand, filters overlapping candidates in draw order through an R-tree, and
 * publishes the result as the list Render draws. GL work stays on the rendering thread: buffers
 * are made on the first Render and each texture is uploaded the first time it is drawn. Hit tests,
 * area queries and export read the same mark and texture lists.
 */
using OpenTK;
using OpenTK.Graphics.OpenGL;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Statistic;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Geo.RTree;
using LanraVia.Live;
using LanraVia.Qmv;
using Imaging;
using BelviVo;
using BelviVo.Live;
using BelviVo.Settings;
using SylaNor;
using SylaNor.Maps;
using SylaNor.Maps.Export;
using SylaNor.Maps.OTK;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using SylaNor.Maps.World.Shape;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SylaNor.Maps.World
{
	#region WorldDrawItem
	public partial class MapmarksRendererWorld : IRenderObject
	{
		/// <summary>
		/// The list Render and HitTest draw from; each worker pass replaces its contents at once
		/// with Recreate, and readers iterate snapshots.
		/// </summary>
		private ConcurrentList<Texture> _texturesForRender;
		/// <summary>
		/// Recreated at the start of every pass, so overlap results from an earlier viewport or
		/// zoom do not carry over.
		/// </summary>
		private LanraVia.Geo.RTree.RTreeOverlap _rtree;
		/// <summary>
		/// Built by the worker during a pass; AddMmTexturesForRender writes into this field
		/// directly, which is why RunRenderWork resets it first.
		/// </summary>
		private List<Texture> _newTexturesForRender;
		protected ConcurrentList<Mapmark> _mapmarks;
		/// <summary>
		/// Dirty flag: set by every change to marks or the viewport, cleared by RunUpdateLoop when
		/// it schedules a pass.
		/// </summary>
		protected internal bool _needVisibleCheck;

		/// <summary>
		/// Quad geometry and shader, created once by InitBuffers on the rendering thread.
		/// </summary>
		private VertexBuffer<TextureVertex>	_vertexBuffer;
		private VertexArray<TextureVertex>  _vertexArray;
		private ShaderProgram               _shader;
		protected IMapControlQvx1 _mapControl;
		/// <summary>
		/// Keys are the ids given to AddStyledPoi; only the presence of a key matters, and it stops
		/// the same id being added twice.
		/// </summary>
		private Dictionary<long, bool> _poiIndex;
		/// <summary>
		/// Viewport in pixels from AddChild; used for the on-screen test and to turn pixel sizes
		/// into shader units.
		/// </summary>
		private IntRect _vpRect;
		private CancellationTokenSource _updateCancelTokenSource;
		/// <summary>
		/// Tail of the chain of passes; each new pass is appended to it.
		/// </summary>
		private Task _renderWorkTask;

		/// <summary>
		/// The marks renderer of a layer; the name tells it apart from the other layers'.
		/// </summary>
		public MapmarksRendererWorld(IMapControlQvx1 mapControl, string name)
		{
			_mapControl = mapControl;
			Name = name;
			_mapmarks = new ConcurrentList<Mapmark>();
			_texturesForRender = new ConcurrentList<Texture>();
			_newTexturesForRender = new List<Texture>();
			_poiIndex = new Dictionary<long, bool>();
		}

		/// <summary>
		/// Runs on every Render but does nothing unless something changed. Cancelling the previous
		/// token makes a pass that is queued or still running return at its next check, before it
		/// publishes, so stale results never replace newer ones.
		/// </summary>
		protected virtual void RunUpdateLoop()
		{
			if (!_needVisibleCheck)
			{
				return;
			}
			// Cleared before scheduling, so a change that arrives while the pass runs sets it
			// again and causes another pass on a later frame.
			_needVisibleCheck = false;

			if (_updateCancelTokenSource != null)
			{
				_updateCancelTokenSource.Cancel();
				_updateCancelTokenSource.Dispose();
			}
			_updateCancelTokenSource = new CancellationTokenSource();

            var canceltoken = _updateCancelTokenSource.Token;

			// Passes run one after another, so a new pass starts only once the previous one has returned.
			_renderWorkTask = (_renderWorkTask ?? Task.FromResult(0)).ContinueWith(t => RunRenderWork(canceltoken), TaskScheduler.Default);
		}

		/// <summary>
		/// One background pass. Internal marks are always kept, with no hidden, screen, zoom,
		/// cancel or overlap checks. Other marks must be shown and on screen; those with
		/// IgnoreRtree keep all their textures, the rest become candidates filtered by zoom and
		/// then by overlap.
		/// </summary>
		private void RunRenderWork(CancellationToken canceltoken)
		{
			_rtree = new LanraVia.Geo.RTree.RTreeOverlap();
			_newTexturesForRender = new List<Texture>();
			var candidates = new List<Texture>();

			foreach (Mapmark mm in _mapmarks.SaveList())
			{
				// A zero world location means it has not been computed yet for the current
				// projection.
				if (StandardMaps.IsInternal(mm.Markex.Mark))
				{
					if (mm.LocationWorld == Vector3.Zero)
					{
						GenerateMmLocationWorld(mm);
					}
					AddMmTexturesForRender(mm);
					continue;
				}

				// Reached only for non-internal marks; a cancelled pass returns without touching
				// _texturesForRender.
				if (canceltoken.IsCancellationRequested)
				{
					return;
				}

				// The Visible written here is what Render and HitTest later read through
				// Texture.IsMmHidden.
				mm.Visible = !mm.Markex.Hidden;
				if (!mm.Visible)
				{
					continue;
				}

				// Also stores the mark's ScreenPixel, which CheckRtree and Texture.ScreenRect
				// depend on.
				mm.Visible = CheckVisibleOnScreen(mm);
				if (!mm.Visible)
				{
					continue;
				}

				if (mm.IgnoreRtree)
				{
					AddMmTexturesForRender(mm);
				}
				else
				{
					candidates.AddRange(CreateMmIconTexture(mm));
				}
			}

			// Lower Draworder is tested against the tree first; e.g. a POI icon of order 10 comes
			// before its label, which AddStyledPoi has raised to at least 11.
			foreach (Texture tex in candidates.OrderBy(t => t.Draworder))
			{
				if (canceltoken.IsCancellationRequested)
				{
					return;
				}
				if (CheckRtree(tex))
				{
					_newTexturesForRender.Add(tex);
				}
			}

			// Requests a frame from the map control; the new list becomes visible through
			// Recreate.
			_mapControl.Render(eRenderLoopFlags.Render);
			_texturesForRender.Recreate(_newTexturesForRender);
		}

		/// <summary>
		/// Builds the mark's textures if needed and returns those, icons and labels alike, whose
		/// zoom range includes the current map level, e.g. level 14 keeps a texture with range 12
		/// to 18.
		/// </summary>
		private List<Texture> CreateMmIconTexture(Mapmark mm)
		{
			var texButton = new List<Texture>();
			GenerateMmTextures(mm);

			foreach (var tex in mm.Textures)
			{
				if (LanraVia.HelperX.IsBetween((double)_mapControl.Level, (double)tex.MinZoom, (double)tex.MaxZoom))
				{
					// Back-reference needed by CheckRtree and ScreenRect to read the mark's screen
					// position.
					tex.mm = mm;
					texButton.Add(tex);
				}
			}

			return texButton;
		}

		/// <summary>
		/// Returns true when the texture may be drawn. Its position is the mark's screen pixel plus
		/// the texture offset; a debug setting turns the overlap test off.
		/// </summary>
		private bool CheckRtree(Texture tex)
		{
			if (QvxApp.Settings.Maps.TestDebug.NoRtreeChecks)//skip overlapping test
			{
				return true;
			}

			float xpos = tex.mm.ScreenPixel.X + tex.OffsetPixel.Width;
			float ypos = tex.mm.ScreenPixel.Y + tex.OffsetPixel.Height();

			FloatSize sp = tex.SizePixel;
			// A size still at zero width is tested as a square of SYMBOL100 pixels.
			if (sp.Width == 0)
			{
				sp = new FloatSize(StyleExtensions.SYMBOL100, StyleExtensions.SYMBOL100);
			}

			return !_rtree.IsOverlapping((double)xpos, (double)ypos, (double)sp.Width, (double)sp.Height(), "", RTreeOverlap.eCheckMode.None, true, true);
		}

		/// <summary>
		/// Adds every texture of the mark with no zoom or overlap filtering; used for internal
		/// marks and marks flagged IgnoreRtree.
		/// </summary>
		private void AddMmTexturesForRender(Mapmark mm)
		{
			GenerateMmTextures(mm);

			foreach (Texture tex in mm.Textures)
			{
				tex.mm = mm;
				_newTexturesForRender.Add(tex);
			}
		}

		/// <summary>
		/// Textures are cached on the mark and only built while the list is empty, so clearing them
		/// (Mapmark.Reset) is what forces a rebuild. The icon is built before the label because the
		/// label offset is derived from IconTexture.
		/// </summary>
		private void GenerateMmTextures(Mapmark mm)
		{
			if (mm.Textures.Count != 0)
			{
				return;
			}

			if (mm.Poistyle == null)
			{
				CreateMarkIconTexture(mm);
			}
			else
			{
				GenerateMmPoiTextures(mm);
			}

			GenerateMmLabel(mm);
		}

		/// <summary>
		/// Icon for ordinary marks. Photos get order 140000 and other marks 150000, so photos are
		/// tested before other mark icons in the overlap pass. No icon is made when the style has
		/// no symbol or a size of zero or less.
		/// </summary>
		private void CreateMarkIconTexture(Mapmark mm)
		{
			RemoveTexturesOfType(mm, TextureType.IconMarkStyle);

			IMarkStyle currentstyle = mm.Markex.Mark as IMarkStyle;
			int order = mm.Markex is PhotoEx ? 140000 : 150000;

			if (string.IsNullOrEmpty(currentstyle.Symbol))
			{
				return;
			}
			if (currentstyle.Size1 <= 0)
			{
				return;
			}

			float size = StyleExtensions.StyleSizeToSymbolPixel(currentstyle.Size1) * QvxApp.Settings.Maps.RenderScaleFactor;

			var tex = new Texture(){ Flag = TextureType.IconMarkStyle };
			tex.SizePixel = new FloatSize(size, size);
			tex.OffsetPixel = GetIconOffset(currentstyle.Symbol, size);
			// Rotating icons are turned in Render by the mark's Course minus the view direction;
			// shared locations always rotate.
			tex.Rotate = LanraVia.HelperX.IsFlagSet(mm.Markex.Mark.Flags, unchecked((int)0x84000000)) || DbExtensions.IsSharedLocation(mm.Markex);
			tex.Draworder = order;
			// Range 0 to 32, so the zoom filter keeps the icon across that whole span.
			tex.MinZoom = 0;
			tex.MaxZoom = 32;
			tex.mm = mm;
			mm.Textures.Add(tex);
		}

		/// <summary>
		/// POI icon size is (Poistyle.Size, or SYMBOL100 when zero) × VmsPoifactor ×
		/// RenderScaleFactor; e.g. size 24, POI factor 1.5 and scale 2 give a 72-pixel square. This
		/// size is only an estimate until LoadTextureId sets it from the uploaded texture.
		/// </summary>
		private void GenerateMmPoiTextures(Mapmark mm)
		{
			RemoveTexturesOfType(mm, TextureType.IconSingleStylePoi);

			float factor = mm.VmsPoifactor * QvxApp.Settings.Maps.RenderScaleFactor;
			float size = mm.Poistyle.Size == 0 ? StyleExtensions.SYMBOL100 : mm.Poistyle.Size;
			size *= factor;

			var poiTexture =  new Texture(){ Flag = TextureType.IconSingleStylePoi};
			poiTexture.SizePixel = new FloatSize(size, size);
			poiTexture.Draworder = mm.Poistyle.Draworder;
			poiTexture.MinZoom = mm.Poistyle.MinZoom;
			poiTexture.MaxZoom = mm.Poistyle.MaxZoom;
			mm.Textures.Add(poiTexture);

			// The texture is added even without an image; with one, the mark's own style is
			// rewritten so its symbol is the image encoded as base64 with size 100.
			if (mm.Poistyle.Image == null)
			{
				return;
			}

			IMarkStyle style = mm.Markex.Mark as IMarkStyle;
			style.Size1 = 100;
			style.Flagstyle = 1;
			style.Symbol = LanraVia.Extensions.ArrayToBase64String((byte[])mm.Poistyle.Image);
		}

		/// <summary>
		/// A Flagstyle with bit 2 set suppresses labels. With per-label styles each label gets its
		/// own texture whose LabelId is its index; otherwise one label is made from the
		/// shared-location text or the mark name, at order 150001, just above the 150000 used for
		/// mark icons.
		/// </summary>
		private void GenerateMmLabel(Mapmark mm)
		{
			RemoveTexturesOfType(mm, TextureType.Label);

			if (LanraVia.HelperX.IsFlagSet((mm.Markex.Mark as IMarkStyle).Flagstyle, 2))
			{
				return;
			}

			// Makes an estimated label texture: width is characters × font size / 3, e.g. 12
			// characters at size 10 give 40 × 10 pixels. The Y offset moves it clear of the icon:
			// with a 32-pixel icon, no icon offset and size 10, flipMargin is −(16 + 10) = −26.
			// RenderLabelBitmap later replaces both with the rendered bitmap's values.
			Action<SingleStyle, string, int> addLabel = delegate(SingleStyle style, string label, int labelid)
			{
				// A style with Size 0 produces no label texture.
				if (style.Size == 0)
				{
					return;
				}

				var size = style.Size * mm.VmsFontfactor * QvxApp.Settings.Maps.RenderScaleFactor;
				var realSize = label.Length * size / 3f;

				var flipMargin = 0f;
				var follower = mm.IconTexture;
				if (follower != null)
				{
					var followerSize = follower.SizePixel;
					flipMargin = -(followerSize.Height() / 2f - follower.OffsetPixel.Height() / 2f * QvxApp.Settings.Maps.RenderScaleFactor + size) * mm.VmsPoifactor;
				}

				var tex = new Texture(){ Flag = TextureType.Label };
				tex.SizePixel = new FloatSize(realSize, size);
				tex.OffsetPixel = new FloatSize(0, flipMargin );

				tex.Draworder = style.Draworder;
				tex.MinZoom = style.MinZoom;
				tex.MaxZoom = style.MaxZoom;
				tex.DebugLabel = label;
				tex.LabelId = labelid;

				mm.Textures.Add(tex);
			};

			if (mm.HasLabelsStyles)
			{
				// Labels and Labelstyles are indexed together, so Labelstyles must be at least as
				// long as Labels.
				for (int i = 0; i < mm.Labels.Count; i++)
				{
					addLabel(mm.Labelstyles[i], mm.Labels[i], i);
				}

				// An unnamed mark takes its first label as name, which export uses as label text.
				if (string.IsNullOrEmpty(mm.Markex.Mark.Name))
				{
					mm.Markex.Mark.Name = mm.Labels[0];
				}
				return;
			}

			string text;
			if (DbExtensions.IsSharedLocation(mm.Markex))
			{
				text = (mm.Markex as WaypointEx).GetSharedLabel((ILiveLocation)null);
			}
			else
			{
				text = mm.Markex.Mark.Name;
			}

			if (string.IsNullOrEmpty(text))
			{
				return;
			}

			var labelstyle = (SingleStyle)StyleExtensions.ToLabelStyleExtra(mm.Markex.Mark, 150001, 1f);
			addLabel(labelstyle, text, 0);
		}

		/// <summary>
		/// Symbols starting with the resource prefix are shifted by 20/128 and 50/128 of their
		/// size, e.g. size 64 gives (10, 25); all others get no offset.
		/// </summary>
		private FloatSize GetIconOffset(string symbol, float size)
		{
			if (!symbol.StartsWith(StringResources.aJl2(48786)))
			{
				return FloatSize.Empty;
			}

			float factor = size / 128f;
			return new FloatSize(20f * factor, 50f * factor);
		}

		/// <summary>
		/// Without a world shape nothing can be projected, so every mark counts as off screen. The
		/// pixel is truncated to integers before the viewport test.
		/// </summary>
		private bool CheckVisibleOnScreen(Mapmark mm)
		{
			if (mm.Markex.Hidden)
			{
				return false;
			}
			if (_mapControl.WorldShape == null)
			{
				return false;
			}
			if (mm.LocationWorld == Vector3.Zero)
			{
				GenerateMmLocationWorld(mm);
			}

			mm.ScreenPixel = _mapControl.WorldToScreen(mm.LocationWorld - _mapControl.WorldShape.Offset);
			return _vpRect.Contains((int)mm.ScreenPixel.X, (int)mm.ScreenPixel.Y);
		}

		/// <summary>
		/// Stores the projected position plus the shape offset; Render and CheckVisibleOnScreen
		/// subtract that offset again before use.
		/// </summary>
		private void GenerateMmLocationWorld(Mapmark mm)
		{
			mm.LocationWorld = _mapControl.WorldShape.ToWorldPosition(mm.Markex.Mark.Coordinate()) + _mapControl.WorldShape.Offset;
		}

		/// <summary>
		/// Removes only the first texture of that type; when none matches, Find gives null and the
		/// list is left unchanged.
		/// </summary>
		protected void RemoveTexturesOfType(Mapmark mm, TextureType flag)
		{
			var texture = mm.Textures.Find(t => t.Flag == flag);
			mm.Textures.Remove(texture);
		}

		/// <summary>
		/// Textures and the vertex array are passed to the map control through RegisterDisposable,
		/// not released here.
		/// </summary>
		public void Dispose()
		{
			ClearMarks();
			if (_vertexArray != null)
			{
				_mapControl.RegisterDisposable(_vertexArray);
			}
		}

		#region Marks
		/// <summary>
		/// For a LocationArea, adds the mark of each drawn, shown, non-internal texture whose
		/// screen rectangle holds the area point, each mark once; because the test is ++count &gt;
		/// 5, it stops after the sixth. For a category or file scope it adds every child mark but
		/// returns false, since count is not raised there.
		/// </summary>
		public bool CollectVisibleMarks(object scope, List<IMarkEx> res)
		{
		    if (this.Hidden || Suspended || Count == 0)
			{
				return false;
			}

			int count = 0;
			int maxcount = 5;

			if (scope is LocationArea)
			{
				LocationArea area = scope as LocationArea;
    			foreach (Texture t in _texturesForRender.SaveList())
				{
					Mapmark mm = t.mm;
					IMarkEx ex = mm.Markex;
					if (!ex.Hidden && !StandardMaps.IsInternal(ex.Mark))
					{
						if ((t.ScreenRect.Contains(area.Mx, area.My)) && !res.Contains(ex))
						{
							res.Add(ex);
							if (++count > maxcount)
								break;
						}
					}
				}
			}
			else if (scope is CatEx || scope is FileEx)
			{
				foreach (Mapmark mm in _mapmarks)
				{
					if (mm.Markex.IsChildOf(scope as IMarkEx))
						res.Add(mm.Markex);
				}
			}

			return count > 0;
		}
		#endregion

		#region WHERE
		/// <summary>
		/// Like CollectVisibleMarks but tests each mark's geographic coordinate against the area
		/// instead of drawn textures, without a duplicate check; also capped at six and true only
		/// for an area hit.
		/// </summary>
		public bool CollectMarksInArea(object scope, List<IMarkEx> res)
		{
			int count = 0;
			int maxcount = 5;

			if (scope is LocationArea)
			{
				LocationArea area = scope as LocationArea;

   			    foreach (Mapmark mm in _mapmarks.SaveList())
				{
					if (!mm.Markex.Hidden && !StandardMaps.IsInternal(mm.Markex.Mark) && area.IsPointIn(mm.Markex.Coordinate(), 0))
					{
						res.Add(mm.Markex);
						if (++count > maxcount)
							break;
					}
				}
			}
			else if (scope is CatEx || scope is FileEx)
			{
				foreach (Mapmark mm in _mapmarks)
				{
					if (mm.Markex.IsChildOf(scope as IMarkEx))
						res.Add(mm.Markex);
				}
			}

			return count > 0;
		}
		#endregion WHERE

		#region IMAPMARKEX

        internal bool ContainsMark(IMarkEx ex)
        {
			foreach (Mapmark mm in _mapmarks)
			{
				if (DbExtensions.IsSame(mm.Markex, ex))
				{
					return true;
				}
			}

			return false;
        }

        internal List<IMarkEx> GetNotInternalMarks()
		{
			var res = new List<IMarkEx>();
            
			foreach (Mapmark mm in _mapmarks)
			{
				if (!StandardMaps.IsInternal(mm.Markex.Mark))
                {
                    res.Add(mm.Markex);
                }
			}

			return res;
		}
		#endregion

		#region POI'S and MARKS
		/// <summary>
		/// Works on a snapshot and removes the first matching mark for each argument, publishing
		/// with Recreate only when something was removed.
		/// </summary>
		public void RemoveMarks(params IMarkEx[] pois)
		{
			var list = _mapmarks.SaveList();
			bool changed = false;

			foreach (IMarkEx poi in pois)
			{
				var found = list.FirstOrDefault((Mapmark m) => DbExtensions.IsSame(m.Markex, poi));
				if (found != null)
				{
					changed = true;
					list.Remove(found);
				}
			}

			if (changed)
			{
				_mapmarks.Recreate(list);
				_needVisibleCheck = true;
			}
		}

		/// <summary>
		/// The key "all" clears the layer. Otherwise every mark with that key is removed and its id
		/// dropped from _poiIndex, so AddStyledPoi accepts that id again.
		/// </summary>
		public void RemoveMarksByKey(string key)
		{
			if (key == "all")
			{
				ClearMarks();
				_needVisibleCheck = true;
				return;
			}

			var list = _mapmarks.SaveList();
			var found = list.Where(p => p.Key == key).ToList();
			bool is_found = found.Count > 0;

			foreach (Mapmark mm in found)
			{
				list.Remove(mm);
				_poiIndex.Remove(mm.Markex.ID);
			}

			if (!is_found)
			{
				return;
			}

			_mapmarks.Recreate(list);
			_needVisibleCheck = true;
		}

		/// <summary>
		/// Appends without checking for duplicates; by default the mark skips the overlap test.
		/// When hide is true and the mark notifies changes, one handler recomputes the world
		/// location on one property and another refreshes Visible from Hidden on another.
		/// </summary>
		public void AddMark(IMarkEx m, bool hide, bool ignore_rtreecheck=true)
		{
			var mm = new Mapmark(){Markex = m};
			mm.Visible = !m.Hidden;
			mm.IgnoreRtree = ignore_rtreecheck;
			_mapmarks.Add(mm);

			if (DbExtensions.IsSharedLocation(m))
			{
				QvxApp.LiveManager.UpdateWaypointList(m);
			}

			if (hide && m.Mark is INotifyPropertyChanged)
			{
				(m.Mark as INotifyPropertyChanged).PropertyChanged += delegate(object s, PropertyChangedEventArgs e)
				{
					if (e.PropertyName == StringResources.aJl2(226266))
					{
						GenerateMmLocationWorld(mm);
					}
				};
				(m as INotifyPropertyChanged).PropertyChanged += delegate(object s, PropertyChangedEventArgs e)
				{
					if (e.PropertyName == StringResources.aJl2(226290))
					{
						mm.Visible = !(s as IMarkEx).Hidden;
					}
				};
			}

			_needVisibleCheck = true;
		}

		/// <summary>
		/// Replaces marks already present (matched by IsSame) with fresh entries, so they lose
		/// cached textures and world location. Only shared locations skip the overlap test here. An
		/// empty array changes nothing but still requests a pass.
		/// </summary>
		public void AddMarks(IMarkEx[] pois)
		{
			var list = _mapmarks.SaveList();

			foreach (IMarkEx poi in pois)
			{
				var found = list.FirstOrDefault((Mapmark m) => DbExtensions.IsSame(m.Markex, poi));
				if (found != null)
				{
					list.Remove(found);
				}
			}

			var newitems = new List<Mapmark>();
			foreach (IMarkEx mex in pois)
			{
				var newitem = new Mapmark(){Markex = mex};
				newitem.Visible = !mex.Hidden;
				newitem.IgnoreRtree = DbExtensions.IsSharedLocation(mex);

				StyleExtensions.SetDefaultStyle(mex.Mark as IMarkStyle, false);

				if (DbExtensions.IsSharedLocation(mex))
				{
					QvxApp.LiveManager.UpdateWaypointList(mex);
				}

				newitems.Add(newitem);
			}

			if (newitems.Count > 0)
			{
				list.AddRange(newitems);
				_mapmarks.Recreate(list);
			}

			_needVisibleCheck = true;
		}

		/// <summary>
		/// Adds a label-only waypoint at the track's label point, with the name (unless Flagstyle
		/// bit 2 is set) and optional statistics as lines. A track with no points, or an empty
		/// text, adds nothing.
		/// </summary>
		public void AddMarkLabel(IMarkEx markEx)
		{
			if (((Segments)markEx.Track).CountPoints == 0)
			{
				return;
			}

			string label = string.Empty;
			IMarkStyle style = markEx.Mark as IMarkStyle;

			if (LanraVia.HelperX.IsFlagNotSet(style.Flagstyle, 2))
			{
				LanraVia.HelperX.AddLine(ref label, markEx.Mark.Name);
			}

			if (style.MarkStyleEx.LabelStatsShow)
			{
				string stats = (string)StatsManager.GetLabel(markEx);
				LanraVia.HelperX.AddLine(ref label, stats);
			}

			if (string.IsNullOrEmpty(label))
			{
				return;
			}

			var waypoint = new Waypoint();
			waypoint.Coordinate = ((Segments)markEx.Track).LabelPoint();
			waypoint.Name = label;

			DbExtensions.CopyStyleToMark(markEx.Mark as IMarkStyle, waypoint);
			AddMark(new WaypointEx(waypoint, (ViewModel)null), false, true);
			_needVisibleCheck = true;
		}

		/// <summary>
		/// POIs start hidden; the next pass sets Visible from their Hidden state and the screen
		/// test. Duplicates are not checked.
		/// </summary>
		public void AddPois(IEnumerable<PoiMark> data, string key = "")
		{
			foreach (PoiMark pm in data)
			{
				var mm = new Mapmark(){Markex = new WaypointEx(pm, (ViewModel)null), Visible = false, Key = key};
                StyleExtensions.SetDefaultStyle((IMarkStyle)pm, false);
				mm.Reset(); 
				_mapmarks.Add((mm));
			}
			_needVisibleCheck = true;
		}

		/// <summary>
		/// Ids above zero are added at most once; zero or negative ids are never checked. Each
		/// label drawn at or below the icon's order is moved to icon order + 1 (icon 10, label 10 →
		/// 11; label 5 stays). The flag is assigned, so passing false also clears a check requested
		/// by an earlier call.
		/// </summary>
		public void AddStyledPoi(SingleStyle poistyle, List<SingleStyle> labelstyles, List<string> labels, Coordinate wgs84, Vector3 worldPosition, float vmsPoifactor, float vmsFontfactor, string info = "", string key = "", bool forceVisibleTest = true, long vdpid=0)
		{
			if (vdpid>0)
			{
				if (_poiIndex.ContainsKey(vdpid))
					return;
				_poiIndex.Add(vdpid, true);
			}
			// The mark is named after the first label, or null when there are none.
			var mark = new Waypoint(){Name = labels.FirstOrDefault(), Coordinate = wgs84, Info = info};
			var mex = new WaypointEx(mark, (ViewModel)null){ID = vdpid};

			var mm = new Mapmark(){Markex = mex, Poistyle = poistyle, Labelstyles = labelstyles, Labels = labels, Visible = false, Key =key, VmsPoifactor = vmsPoifactor, VmsFontfactor = vmsFontfactor };

			if (poistyle != null && labelstyles != null)
			{
				foreach (SingleStyle ls in labelstyles)
				{
					if (ls.Draworder >= poistyle.Draworder)
					{
						ls.Draworder = poistyle.Draworder+1;
					}
				}
			}

			_mapmarks.Add(mm);

			_needVisibleCheck = forceVisibleTest;
		}

		public void AddSingleStylePoi(SingleStyle poistyle, SingleStyle labelstyle, string label, Coordinate wgs84, Vector3 worldPosition, float vmsPoifactor, float vmsFontfactor, string info = "", string key = "", bool forceVisibleTest = true, long vdpid=0)
		{
			List<string> labels = new List<string>() { label };
			var labelstyles = new List<SingleStyle>();
			// A missing label style is replaced by SingleStyle.LabelDontRender.
			labelstyles.Add(labelstyle == null ? SingleStyle.LabelDontRender : labelstyle);
			AddStyledPoi(poistyle, labelstyles, labels, wgs84, worldPosition, vmsPoifactor, vmsFontfactor, info, key, forceVisibleTest, vdpid);
		}
		#endregion POI'S and MARKS

		#region Render
		/// <summary>
		/// Adds visible marks to an export scene at export-layer pixel positions, with sizes scaled
		/// by PoiFactor percent (150 gives 1.5). What is exported per mark follows its cached
		/// textures, so a mark whose textures were never built exports nothing.
		/// </summary>
		public void ExportMarks(SylaNor.Maps.Scene.IRenderScene scene, LocationArea area, SylaNor.Maps.Export.MapExportParameter para)
		{
			var layer = (IMapLayer)_mapControl.Layer.Basemap;
			float[] posw = new float[1];
			float[] posh = new float[1];
			float ratio = (float)para.PoiFactor / 100f;

			scene.ExportScene(para);

			foreach (Mapmark mm in _mapmarks.SaveList())
			{
				if (!mm.Visible)
				{
					continue;
				}

				if (DbHelper.IsInternalCursor((IMark)mm.Markex.Mark))
				{
					continue;
				}

				var mark = (IMark)mm.Markex.Mark;
				layer.ToPixel((mark as IMarkPoint).Coordinate, out posw[0], out posh[0]);

				foreach (Texture mapmarkTexture in mm.Textures)
				{
					if (mapmarkTexture.Flag == TextureType.IconMarkStyle)
					{
						var image = new PixelImage((RgbaColor<byte>[,])BitmapConverter.ToBgraArray(QvxApp.StyleFactory.GetBitmap(mark as IMarkStyle, 0f, ""))).ScaleBy(ratio);
						var iconStyle = (SingleStyle)StyleExtensions.ToIconStyle(mark, 11998, image, 1f);
						scene.AddEntity(iconStyle.Draworder, posw, posh, iconStyle, null, null, false);
					}
					else if (mapmarkTexture.Flag == TextureType.IconSingleStylePoi)
					{
						scene.AddEntity(11998, posw, posh, mm.Poistyle, null, null, false);
					}
					else if (mapmarkTexture.Flag == TextureType.Label)
					{
						// here we need them in pixel not in meters
						var labelStyle = (SingleStyle)StyleExtensions.ToLabelStyleExtra(mark, 11999, 1f);
						labelStyle.Dx = (int)(mapmarkTexture.OffsetPixel.Width * ratio);
						// The Y sign is flipped between the on-screen label offset and the export
						// style's Dy.
						labelStyle.Dy = -(int)(mapmarkTexture.OffsetPixel.Height() * ratio);
						scene.AddEntity(labelStyle.Draworder, posw, posh, labelStyle, mark.Name, null, false);
					}
				}
			}
		}

		/// <summary>
		/// A projection change zeroes all world locations so they are recomputed lazily. A changed
		/// waypoint, route waypoint or photo replaces the stored mark object, refreshes Visible and
		/// drops its textures so the next pass rebuilds them.
		/// </summary>
		public void OnSourceChanged(object sender, WhatsChanging whatsChanging)
		{
			if (whatsChanging == WhatsChanging.Projection)
			{
				foreach (Mapmark mm in _mapmarks.SaveList())
				{
					mm.LocationWorld = Vector3.Zero;
				}
			}
			else if (sender is WaypointEx || sender is RouteWaypointEx || sender is PhotoEx)
			{
				IMarkEx markEx = sender as IMarkEx;
				foreach (Mapmark mm in _mapmarks.SaveList())
				{
					if (DbExtensions.IsSame(mm.Markex, markEx))
					{
						mm.Markex = markEx;
						mm.Visible = !markEx.Hidden;
						ResetMark(mm);
						break;
					}
				}
			}

			_needVisibleCheck = true;
		}

		/// <summary>
		/// Only the viewport rectangle is kept; any new viewport requests a fresh pass.
		/// </summary>
		public void AddChild(IRenderObject renderObject, IntRect viewportRect, bool force)
		{
			_vpRect = viewportRect;
			_needVisibleCheck = true;
		}

		/// <summary>
		/// Called from Render on first draw of a texture, so uploads happen where Render runs, not
		/// on the worker.
		/// </summary>
		/// <summary>
		/// Makes the shader and the quad (a unit square of TextureVertex, corners at ±0.5) that every
		/// texture of a mark is drawn on, once.
		/// </summary>
		private void InitBuffers()
		{
			// Builds once; later calls return at once.
			if (_vertexArray != null)
				return;
			_shader = new ShaderProgram(new ShaderMapmarks());
			// 20 bytes per vertex: 3 floats of position at offset 0 and 2 floats of texture
			// coordinates at offset 12, as the attributes below declare.
			_vertexBuffer = new VertexBuffer<TextureVertex>(20, 4, 2);
			_vertexBuffer.Set(new TextureVertex(new Vector3(-0.5f, 0.5f, 0f), new Vector2(0f, 1f)));
			_vertexBuffer.Set(new TextureVertex(new Vector3(0.5f, 0.5f, 0f), new Vector2(1f, 1f)));
			_vertexBuffer.Set(new TextureVertex(new Vector3(0.5f, -0.5f, 0f), new Vector2(1f, 0f)));
			_vertexBuffer.Set(new TextureVertex(new Vector3(-0.5f, -0.5f, 0f), new Vector2(0f, 0f)));
			// Order top-left, bottom-left, top-right, bottom-right makes two triangles of a strip
			// that cover the square.
			_vertexBuffer.SetIndices(new ushort[] { 0, 3, 1, 2 }, BeginMode.TriangleStrip);
			_vertexArray = new VertexArray<TextureVertex>(_vertexBuffer, new VertexAttribute[]
			{
				new VertexAttribute("vPosition", 3, VertexAttribPointerType.Float, 20, 0, false),
				new VertexAttribute("vTexCoord", 2, VertexAttribPointerType.Float, 20, 12, false)
			});
			_vertexArray.Bind(_shader);
		}

		/// <summary>
		/// Runs on the rendering thread when a texture is first drawn. Labels upload their rendered
		/// bitmap; icon-mark and non-SVG POI textures take their id from TextureCache and then set
		/// SizePixel to the returned size times sizeFactor; SVG POIs are rasterised at the current
		/// width and keep their size.
		/// </summary>
		private void LoadTextureId(Texture tex)
		{
			float sizeFactor = tex.mm.VmsPoifactor * QvxApp.Settings.Maps.RenderScaleFactor;

			if (tex.Flag == TextureType.Label)
			{
				tex.Id = tex.GetLabelBitmap().UploadTexture(true, tex.Rotate);
				return;
			}

			if (tex.Flag == TextureType.IconMarkStyle)
			{
				Eto.Drawing.SizeF size;
				tex.Id = TextureCache.GetTextureId(tex.mm.Markex.Mark as IMarkStyle, _mapControl.UniqueId, out size);
				tex.SizePixel = new FloatSize(size.Width * sizeFactor, size.Height * sizeFactor);
				return;
			}

			if (tex.Flag != TextureType.IconSingleStylePoi)
			{
				return;
			}

			Eto.Drawing.SizeF poiSize;
			if (LanraVia.Extensions.IsSvgFile(tex.mm.Poistyle.ImageSrc))
			{
				tex.Id = TextureCache.GetOrCreateTexture(tex.mm.Poistyle, _mapControl.UniqueId, (int)tex.SizePixel.Width, out poiSize);
				return;
			}

			if (tex.mm.Poistyle.Size != 0)
			{
				tex.Id = TextureCache.GetOrCreateTexture(tex.mm.Poistyle, _mapControl.UniqueId, (int)(tex.mm.Poistyle.Size * sizeFactor), out poiSize);
			}
			else
			{
				tex.Id = TextureCache.GetOrCreateTexture(tex.mm.Poistyle, _mapControl.UniqueId, 0, out poiSize);
			}
			tex.SizePixel = new FloatSize(poiSize.Width * sizeFactor, poiSize.Height * sizeFactor);
		}

		/// <summary>
		/// Render the MM's to screen. Will be called by the Parent
		/// </summary>
		public void Render(List<Tuple<string, object>> shader_params)
		{
			// While hidden, suspended or empty no pass is scheduled, so a pending dirty flag waits
			// until drawing resumes.
			if (Hidden || Suspended || Count == 0)
			{
				return;
			}

			InitBuffers();

			// Entries added to the caller's list so SetUniforms knows these names; their real
			// values are set per texture below.
			shader_params.Add(Tuple.Create<string, object>("u_offset", Vector3.Zero));
			shader_params.Add(Tuple.Create<string, object>("u_size", Vector2.Zero));
			shader_params.Add(Tuple.Create<string, object>("u_align", Vector2.Zero));
			_shader.SetUniforms(shader_params);

			// Depth testing is off so marks draw over the map in list order; it is switched back
			// on at the end.
			GL.Disable(EnableCap.DepthTest);

			_vertexArray.CreateBuffers();

			// The pass started here runs in the background; this frame still draws the previous
			// list.
			RunUpdateLoop();

			var lastTextureID = 0;
			FloatSize lastSize = FloatSize.Empty;
			FloatSize lastOffset = FloatSize.Empty;
			foreach (Texture textureForRender in _texturesForRender.SaveList())
			{
                if (textureForRender.IsMmHidden)
                    continue;

				// Id 0 means not uploaded yet.
				if (textureForRender.Id == 0)
				{
					LoadTextureId(textureForRender);
				}

				HelperOGL.BindTextureIfChanged(textureForRender.Id, ref lastTextureID);

				_shader.SetUniform("u_offset", (textureForRender.mm.LocationWorld - _mapControl.WorldShape.Offset));

				// Icons turn by the mark's Course minus the view direction, labels by 90 + Angle
				// minus it; all others use the identity matrix.
				if (textureForRender.Rotate)
				{
					double angle;
					if (textureForRender.Flag == TextureType.IconMarkStyle)
					{
						angle = ((IMarkPoint)textureForRender.mm.Markex.Mark).Course - _mapControl.ViewDirection;
					}
					else if (textureForRender.Flag == TextureType.Label)
                    {
                        angle = 90 + textureForRender.Angle - _mapControl.ViewDirection;
					}
					else
						angle = 0;

					var rotmatrix = HelperOGL.CreateRotationScaleMatrix(angle, textureForRender.SizePixel);
					_shader.SetUniform("u_rotation", rotmatrix);
				}
				else
				{
					_shader.SetUniform("u_rotation", new Matrix2(1f, 0f, 0f, 1f));
				}

				// Pixel size as a fraction of the viewport times 2 gives the span in OpenGL's
				// −1..1 device range, e.g. 64 pixels in a 1280-pixel viewport gives 0.1.
				var scale = 2f;
				// Uniforms are only sent when size or offset differ from the previous texture's.
				if (!lastSize.Equals(textureForRender.SizePixel))
				{
					_shader.SetUniform("u_size", new Vector2((textureForRender.SizePixel.Width / _vpRect.Width) * scale, (textureForRender.SizePixel.Height() / _vpRect.Height()) * scale));
					lastSize = textureForRender.SizePixel;
				}

				if (!lastOffset.Equals(textureForRender.OffsetPixel))
				{
					_shader.SetUniform("u_align", new Vector2((textureForRender.OffsetPixel.Width / _vpRect.Width) * scale, (textureForRender.OffsetPixel.Height() / _vpRect.Height()) * scale));
					lastOffset = textureForRender.OffsetPixel;
				}

				_vertexBuffer.Render();
			}

			_vertexArray.UpdateBuffers();

			GL.BindTexture(TextureTarget.Texture2D, 0);

			GL.Enable(EnableCap.DepthTest);
   		}

		/// <summary>
		/// Hands every texture to the map control for disposal, empties the marks, POI index and
		/// draw list, and unhides the layer.
		/// </summary>
		public void ClearMarks()
		{
			foreach (Mapmark mapmark in _mapmarks)
			{
				foreach (Texture texture in mapmark.Textures)
				{
					_mapControl.RegisterDisposable(texture);
				}
			}

			_mapmarks.Clear();
			_poiIndex.Clear();
			_texturesForRender.Clear();
			Hidden = false;
		}

		public void ResetMarks()
		{
			foreach (Mapmark mapmark in _mapmarks)
			{
				ResetMark(mapmark);
			}

			_needVisibleCheck = true;
		}

		/// <summary>
		/// Textures are passed to the map control for disposal before Reset clears them, so the
		/// next pass builds new ones.
		/// </summary>
		private void ResetMark(Mapmark mm)
		{
			foreach (Texture texture in mm.Textures)
			{
				_mapControl.RegisterDisposable(texture);
			}
			mm.Reset();
		}
        #endregion

		#region PROPERTIES

		/// <summary>
		/// returns a all conditions rendered count
		/// </summary>
		/// <value>The count.</value>
		public int Count
		{
			// Counts marks, not textures.
			get
			{
				return _mapmarks.Count;
			}
		}

		/// <summary>
		/// returns the count from the texes which will be rendered if the(!!!) layer is not hidden
		/// </summary>
		/// <value>The count textures for render.</value>
		public int CountTexturesForRender
		{
			get
			{
				return _texturesForRender.Count;
			}
		}

		#region IRenderObject

		public OpenTK.Vector3 Location { get; set; }

		public OpenTK.Vector4 Rotation { get; set; }

		public OpenTK.Vector3 Size { get; set; }

		/// <summary>
		/// Drawing happens in the Render overload that takes shader parameters; this one does
		/// nothing.
		/// </summary>
		public void Render(OpenTK.Matrix4 projection_matrix, OpenTK.Matrix4 view_matrix)
		{
		}

		public bool IsMouseOver {	get;set;}

		/// <summary>
		/// Adds the mark of every shown icon or label under the screen position to hits, each mark
		/// once.
		/// </summary>
		public bool HitTest(OpenTK.Vector3 position, Coordinate coordinate, ref List<object> hits)
		{
			bool hit = false;
			// Iterates a copied list, so a pass publishing meanwhile does not affect the loop.
			foreach (Texture texture in _texturesForRender.ToList())
			{
				if (texture.mm == null || texture.IsMmHidden || !texture.ScreenRect.Contains(position.X, position.Y))
					continue;
				if (!hits.Contains(texture.mm.Markex))
					hits.Add(texture.mm.Markex);
				hit = true;
			}
			return hit;
		}
		#endregion

		public bool IsChanging { get; set; }
		public bool Selected { get;set; }
		public bool Hidden { get;set;}
        public bool RenderLast { get; set; }
		public string Key { get;set;}
		public string Name { get;set;}
		private bool _suspended = false;
		/// <summary>
		/// Setting a new value requests a frame; setting the same value does nothing.
		/// </summary>
		public bool Suspended { 
			get
			{
				return _suspended;
			}
			set
			{
				if(_suspended!= value)
				{
					_suspended = value;
					_mapControl.Render(eRenderLoopFlags.Render);
				}
			}
		}
		#endregion

		#region Texture
		/// <summary>
		/// One drawable per mark and kind (icon or label). Size and offset start as estimates and
		/// are replaced once the GL texture or label bitmap exists.
		/// </summary>
		protected class Texture : IDisposable
		{
			/// <summary>
			/// 0 until LoadTextureId has run.
			/// </summary>
			internal int Id;
			internal FloatSize OffsetPixel;
			internal TextureType Flag;
			internal float Angle;
			internal bool Rotate;
			internal int Draworder;
			internal float MinZoom;
			internal float MaxZoom;
			internal Mapmark mm;
			internal string DebugLabel;
			internal int LabelId;
			private PixelImage _labelBitmap;

			internal FloatSize SizePixel { get; set; }

			/// <summary>
			/// A texture without a mark never counts as hidden.
			/// </summary>
			internal bool IsMmHidden
			{
				get
				{
					if (mm != null)
					{
						return !mm.Visible;
					}
					return false;
				}
			}

			/// <summary>
			/// Centered on the mark's screen pixel and shifted by the offset; e.g. pixel (100,
			/// 200), size 40 × 20 and offset (0, −26) give a rectangle at (80, 164).
			/// </summary>
			internal FloatRect ScreenRect
			{
				get
				{
					float width = SizePixel.Width;
					float height = SizePixel.Height();
					return new FloatRect(mm.ScreenPixel.X - width / 2f + OffsetPixel.Width, mm.ScreenPixel.Y - height / 2f + OffsetPixel.Height(), width, height);
				}
			}

			/// <summary>
			/// Cached after the first call. Per-style labels use LabelId to pick style and text;
			/// otherwise the text and style follow the same rules as GenerateMmLabel, so the two
			/// must stay in step.
			/// </summary>
			internal PixelImage GetLabelBitmap()
			{
				if (_labelBitmap != null)
				{
					return _labelBitmap;
				}

				if (mm.HasLabelsStyles)
				{
					RenderLabelBitmap(mm.Labelstyles[LabelId], mm.Labels[LabelId]);
					return _labelBitmap;
				}

				var style = (SingleStyle)StyleExtensions.ToLabelStyleExtra(mm.Markex.Mark, 150001, 1f);
				string label;
				if (DbExtensions.IsSharedLocation(mm.Markex))
				{
					label = (mm.Markex as WaypointEx).GetSharedLabel((ILiveLocation)null);
				}
				else
				{
					label = mm.Markex.Mark.Name;
				}

				RenderLabelBitmap(style, label);
				return _labelBitmap;
			}

			/// <summary>
			/// Only labels are deleted here, since they are uploaded directly in LoadTextureId
			/// while icon ids come from TextureCache.
			/// </summary>
			public void Dispose()
			{
				if (Flag != TextureType.Label)
				{
					return;
				}

				HelperOGL.DeleteTextureHandle(ref Id);
			}

			public override string ToString()
			{
				return Draworder.ToString() + StringResources.aJl2(588) + DebugLabel;
			}

			/// <summary>
			/// Replaces the estimated size with the bitmap's, and computes the icon clearance from
			/// half the bitmap height: a 20-pixel bitmap under a 32-pixel icon with no offset gives
			/// −(16 + 10) = −26.
			/// </summary>
			private void RenderLabelBitmap(SingleStyle style, string label)
			{
				float fontsize = style.Size * mm.VmsFontfactor * QvxApp.Settings.Maps.RenderScaleFactor;
				_labelBitmap = SkiaRenderer.RenderMultilineText(label, fontsize, style);

				int width = _labelBitmap.Width;
				int height = _labelBitmap.GetHeight();

				float flipMargin = 0f;
				var follower = mm.IconTexture;
				if (follower != null)
				{
					var followerSize = follower.SizePixel;
					flipMargin = -(followerSize.Height() / 2f - follower.OffsetPixel.Height() / 2f * QvxApp.Settings.Maps.RenderScaleFactor + height / 2f) * mm.VmsPoifactor;
				}

				OffsetPixel = new FloatSize(0f, flipMargin);
				SizePixel = new FloatSize(width, height);
			}
		}
		#endregion Texture

		#region TextureDrawOrder Comparer
		private class TextureDraworderComparer : IComparer<Texture>
		{
			#region Methodes
			/// <summary>
			/// Orders by Draworder, then by texture Id to break ties.
			/// </summary>
			public int Compare(Texture a, Texture b)
			{
				var c = a.Draworder.CompareTo(b.Draworder);
				if (c == 0)
				{
					c = a.Id.CompareTo(b.Id);
				}
				return c;
			}
			#endregion Methodes
		}
		#endregion TextureDrawOrder Comparer

		#region Mapmark
		/// <summary>
		/// Per-mark state shared by the worker pass and Render: cached textures, world and screen
		/// positions, and for styled POIs the styles, labels and scale factors.
		/// </summary>
		protected class Mapmark
		{
			internal IMarkEx Markex;
			/// <summary>
			/// Vector3.Zero means not yet computed for the current projection.
			/// </summary>
			internal Vector3 LocationWorld;
			internal List<Texture> Textures = new List<Texture>();
			internal SingleStyle Poistyle;
			internal List<SingleStyle> Labelstyles;
			internal List<string> Labels;
			/// <summary>
			/// Both factors default to 1, which leaves POI and font sizes unscaled.
			/// </summary>
			internal float VmsPoifactor = 1f;
			internal float VmsFontfactor = 1f;
			internal bool IgnoreRtree;
			internal Vector2 ScreenPixel;
			internal string Key;

			internal bool Visible { get; set; }

			internal bool HasLabelsStyles
			{
				get
				{
					return Labelstyles != null && Labelstyles.Count > 0;
				}
			}

			internal bool HasIcon
			{
				get
				{
					return IconTexture != null;
				}
			}

			/// <summary>
			/// The first texture that is not a label, used to place labels clear of the icon.
			/// </summary>
			internal Texture IconTexture
			{
				get
				{
					return Textures.Find(t => t.Flag != TextureType.Label);
				}
			}

			/// <summary>
			/// Does not dispose the textures; ResetMark registers them for disposal first.
			/// </summary>
			internal void Reset()
			{
				LocationWorld = Vector3.Zero;
				Textures.Clear();
			}
		}
		#endregion Mapmark

		protected enum TextureType
		{
			IconMarkStyle = 0,
			Label = 1,
			IconSingleStylePoi = 2,
		}
	}
	#endregion WorldDrawItem
}
