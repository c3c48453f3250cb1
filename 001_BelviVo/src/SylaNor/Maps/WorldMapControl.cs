/*
 * Adapts one map-control interface onto a wrapped map control held in a single field, and most
 * members simply forward to it. AddSelection sorts a selection's marks by datatype. Points and
 * markers are batched into mark additions, routes, tracks and overlays become new drawing layers,
 * maps go through AddMap, and categories are expanded recursively. Layers already showing the same
 * items are removed before the new layers are added. RemoveSelection splits mixed selections by
 * datatype and recurses, then removes marks or layers and closes each item's details dialog.
 * Shared-location waypoints are updated one by one, and their track is added if it is not yet
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using BelviVo;
using BelviVo.UI.Xplorer;
using SylaNor.Maps.Source;
using SylaNor.Maps.World;
using SylaNor.Maps.World.Shape;
using OpenTK;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace SylaNor.Maps
{
	/// <summary>
	/// Adapter that forwards IMapControlQvm3 calls to an IMapControlQvx1. Members that throw
	/// NotSupportedException have no counterpart here, so callers must not use them with this
	/// control.
	/// </summary>
	public class WorldMapControl : IMapControlQvm3
  {
    /// <summary>
    /// Only assigned in the constructor; every forwarded call and every layer lookup goes through
    /// this control.
    /// </summary>
    private IMapControlQvx1 _mapControlLanravia1;

    public WorldMapControl(IMapControlQvx1 mapControl)
    {
      _mapControlLanravia1 = mapControl;
    }

    #region Async Methods

    #region AddMap
    /// <summary>
    /// Fails with an information message when no map source is available for the map item, and
    /// returns false when the factory yields no layer. Visibility comes from the Hidden flag and
    /// draw order from the mark's Layer value. AddSelection stores the result in its
    /// selectionCanChange flag.
    /// </summary>
    public async Task<bool> AddMap(MapEx mapex)
		{
      string msg;
      if (!MapSourceFactory.TryGetMapSource(mapex.Mark as MapItem, out msg))
      {
        Helper.ShowMessage(msg, Eto.Forms.MessageBoxType.Information);
        return false;
      }
      IMapLayer dl = MapSourceFactory.CreateMapLayer(mapex, _mapControlLanravia1);
      if (dl == null)
        return false;

      dl.Visible = !mapex.Hidden;
      dl.DrawOrder = mapex.Mark.Layer;

      _mapControlLanravia1.RemoveLayer(dl);
      return true;
		}    
    #endregion

    #region AddMark
    /// <summary>
    /// Wraps the single mark in a Selection so it follows the AddSelection path; the boolean result
    /// is dropped.
    /// </summary>
    public async Task AddMark(IMarkEx markex)
    {
      await AddSelection(new Selection(markex));
    }
    #endregion

    #region UpdateMark(s)
    public void UpdateMarks(Selection selects, WhatsChanging what)
    {
			// Shared-location marks are updated one at a time. For example, a selection of three
			// marks with one shared location gives one UpdateMark call, then one NotifyChanged
			// call carrying all three.
			foreach (IMarkEx markex in selects.Where((m) => DbExtensions.IsSharedLocation(m)))    //update also shared locations
      {
				UpdateMark(markex, what);
      }
      // The change notification is sent only when at least one mark is not a shared location.
      if (selects.Count(d => !DbExtensions.IsSharedLocation(d)) > 0)
        _mapControlLanravia1.NotifyChanged(what, selects);
    }

    /// <summary>
    /// Does nothing for a mark that no layer contains, unless it is a shared location.
    /// </summary>
    public void UpdateMark(IMarkEx markex, WhatsChanging what)
    {
      if (DbExtensions.IsSharedLocation(markex))
      {
        UpdateSharedLocationTrack(markex, what);
      }
      else if (GetDLIfInMap(markex) != null)
          GetDLIfInMap(markex).OnDataChanged(markex, what);
    }

    /// <summary>
    /// Returns null when no layer holds the mark; callers treat null as "not on the map".
    /// </summary>
    IMapLayer GetDLIfInMap(IMarkEx markex)
    {
      return _mapControlLanravia1.Layer.FindLayerContaining(markex);
    }

    /// <summary>
    /// Stops early if the waypoint itself is not drawn. After its layer is notified, the waypoint's
    /// shared-location track is added when no layer shows it yet. The cast assumes shared-location
    /// marks are WaypointEx.
    /// </summary>
    void UpdateSharedLocationTrack(IMarkEx m, WhatsChanging what)
    {
      IMapLayer draw = GetDLIfInMap(m);
      if (draw == null)
        return;
      draw.OnDataChanged(m, what);

      var mapEx = m as WaypointEx;
      TrackEx ts = mapEx.SharedLocationTrackEx;
      if (ts == null)
        return;

      if (GetDLIfInMap(ts) != null)
        return;
      AddMark(ts);
    }

    #endregion

    #region AddSelection
    public async Task<bool> AddSelection(Selection selection)
    {
      string msg;
      // This check runs before the busy indicator is shown, so this early return does not need to
      // hide it.
      if (!MapSourceFactory.TryGetFirstMapUrl(selection, out msg))
      {
        Helper.ShowMessage(msg, Eto.Forms.MessageBoxType.Warning);
        return false;
      }

      UsageStatisticsReporter.SendUsageReport(UsageStatisticsReporter.UsageEventKind.MapAdd, selection.ToString(), 0, "");
      // From here on, each return first hides the busy indicator with HideBusy.
      _mapControlLanravia1.ReportProgress(StringResources.aJl2(226246) + selection.ToString(), eReportStatus.ShowBusy, 0);

      // Stays true unless a Map item's AddMap returns false. Each map overwrites the flag, so with
      // two maps returning false then true, the result is true.
      bool selectionCanChange = true;
      List<IMapLayer> drawingLayerMovetopos = new List<IMapLayer>();
      List<IMapLayer> drawingLayer = new List<IMapLayer>();
      List<IMarkEx> mxLayerVbo = new List<IMarkEx>();
      List<IMarkEx> mxTrackVbo = new List<IMarkEx>();

      #region procDrop
      // With a drop point set, the screen point is converted to world and then geo coordinates,
      // and nothing is added; the method returns false.
      if (selection.DropPointInMap != null)
      {
        Vector3 vxyz = _mapControlLanravia1.ScreenToWorld(selection.DropPointInMap.x, selection.DropPointInMap.y);
        ((IWorldShape)_mapControlLanravia1.WorldShape).ToGeoCoordinate(vxyz);
        _mapControlLanravia1.ReportProgress("", eReportStatus.HideBusy, 0);
        return false;
      }
      #endregion

      #region selectCanChange FW
      foreach (IMarkEx mx in selection)
      {
        // A category expands to all its items through a nested AddSelection call. That call shows
        // and hides the busy indicator itself.
        if (mx is CatEx)
        {
          await AddSelection((Selection)(mx as CatEx).GetAllItems());
          continue;
        }

        eDatatypes track = mx.Datatype;

        // Layers already drawing these items are collected so they can be taken off before the new
        // layers go on.
        if (track == eDatatypes.Route || track == eDatatypes.Track || track == eDatatypes.Map || track == eDatatypes.Overlay)
        {
          IMapLayer dl = GetDLIfInMap(mx);
          if (dl != null)
            drawingLayerMovetopos.Add(dl);
        }

        switch (track)
        {
          // Mark points and log points go in one AddMarks batch; markers get their own batch
          // below.
          case eDatatypes.MarkPoint:
          case eDatatypes.Logpoint:
            {
              mxLayerVbo.Add(mx);
              break;
            }

          case eDatatypes.Marker:
            {
              mxTrackVbo.Add(mx);
              break;
            }

          // Route and track layers receive the wrapped control and its progress delegate through
          // the ReportProgress property.
          case eDatatypes.Route:
            {
              RouteLayerVbo rv = new RouteLayerVbo();
              rv.Init(mx, _mapControlLanravia1, ReportProgress);
              drawingLayer.Add((IMapLayer)rv);
              break;
            }

          case eDatatypes.Track:
            {
              var plotterbase = new TrackLayerVbo();
              plotterbase.Init(mx, _mapControlLanravia1, ReportProgress);
              drawingLayer.Add((IMapLayer)plotterbase);
              break;
            }

          case eDatatypes.Map:
            {
              // The info dialog is launched whatever AddMap returned.
              selectionCanChange = await AddMap((MapEx)mx);
              MapLegend.LaunchInfoDialog(mx);
              break;
            }

          case eDatatypes.Overlay:
            {
              // The factory may return null, and then the overlay is skipped without any message.
              IMapLayer layer = (IMapLayer)DrawingLayerFactory.CreateLayer(mx);
              if (layer != null)
              {
                layer.Init(mx, _mapControlLanravia1, ReportProgress);
                drawingLayer.Add(layer);
                MapLegend.LaunchInfoDialog(mx);
              }
              break;
            }

          case eDatatypes.RoutePoint:
          case eDatatypes.TrackPoint:
            {
              // Child points make sure their parent route or track is on the map, recursing if it
              // is not, and then move the geo cursor. The cast assumes the first item is an
              // IMarkPoint.
              Selection parent = (Selection)selection.Parent;
              if (GetDLIfInMap(parent.MarkExFirstItem) == null)
                await AddSelection(parent);
              _mapControlLanravia1.GeoCursor = (selection.MarkFirstItem as IMarkPoint).Coordinate;
              break;
            }
        }
      }
      #endregion 

      #region layerVbo WarmUp
      // Removal happens before AddLayers so an item never has both its old and its new layer at
      // once.
      if (drawingLayerMovetopos.Count > 0)
        _mapControlLanravia1.RemoveLayers(drawingLayerMovetopos.ToArray());

      if (drawingLayer.Count > 0)
      {
        _mapControlLanravia1.AddLayers(drawingLayer.ToArray());
      }
      #endregion

      #region vbo
      if (mxLayerVbo.Count > 0)
      {
        _mapControlLanravia1.AddMarks(mxLayerVbo.ToArray());
      }

      if (mxTrackVbo.Count > 0)
      {
        _mapControlLanravia1.AddMarks(mxTrackVbo.ToArray());
      }
      #endregion

      IMapLayer basemap = (IMapLayer)_mapControlLanravia1.Layer.Basemap;
      if (basemap != null)
      {
        bool test;
        // The readiness check on the basemap runs after the additions; its output flag is ignored.
        basemap.CheckReady(out test);
      }

      _mapControlLanravia1.ReportProgress("", eReportStatus.HideBusy, 0);
      return selectionCanChange;
    }
    #endregion

    #region remove-Marks/Selection
    /// <summary>
    /// Returns void, so callers cannot await the removal or observe its completion.
    /// </summary>
    public async void RemoveMark(IMarkEx markex)
    {
      await RemoveSelection(new Selection(markex));
    }

    public async Task RemoveSelection(Selection selection)
    {
			// A mixed selection is split by GroupByDatatype and each group is handled by a
			// recursive call, so every branch below sees a single datatype.
			if (selection.IsAllSameDatatype)
			{
				UsageStatisticsReporter.SendUsageReport(UsageStatisticsReporter.UsageEventKind.MapRemove, selection.ToString(), 0, "");

				// Point-like datatypes are stored as marks, not layers, so they are removed as
				// marks.
				if (selection.Datatype == eDatatypes.MarkPoint || selection.Datatype == eDatatypes.Marker || selection.Datatype == eDatatypes.Logpoint)
				{
					_mapControlLanravia1.RemoveMarks(selection.ToArray());
				}
				else if (selection.Datatype == eDatatypes.Map)
				{
					_mapControlLanravia1.UpdateMarks(selection.ToArray());
				}
				else if (selection.IsCategories || selection.IsDbs)
				{
					foreach (IMarkEx item in selection)
					{
						foreach (IMapLayer layer in _mapControlLanravia1.Layer)
						{
							var mxLayerVbo = new List<IMarkEx>();
							await layer.LoadMarksAsync(item, mxLayerVbo);
							if (mxLayerVbo.Count > 0)
								await RemoveSelection(new Selection(mxLayerVbo));
						}
					}
				}
				else
				{
					// Items not on the map are skipped, and the found layers are removed in one
					// call.
					var drawingLayer = new List<IMapLayer>();
					foreach (IMarkEx item in selection)
					{
						IMapLayer dl = GetDLIfInMap(item);
						if (dl != null)
						{
							drawingLayer.Add(dl);
						}
					}
					_mapControlLanravia1.RemoveLayers(drawingLayer.ToArray());
				}

				// Runs after any of the branches above, closing the details dialog of each item in
				// the homogeneous selection.
				foreach (IMarkEx item in selection)
				{
					QvxApp.XplorerManager.InfoDialogs.CloseDetailsForm(item);
				}
			}
			else
			{ 
				foreach (var sel in selection.GroupByDatatype())
				{
					await RemoveSelection(sel);
				}
			}
    }
    #endregion

    public void HideMark(IMarkEx markex)
    {
      throw new NotSupportedException();
    }

    public bool ContainsMark(IMarkEx markex)
    {
      return GetDLIfInMap(markex) != null;
    }
    #endregion

    #region IWorldControl auto

    public void Pause()
		{
			throw new NotSupportedException();
		}

    /// <summary>
    /// Resumes by asking the wrapped control to render with the camera-changed flag.
    /// </summary>
    public void Resume() { _mapControlLanravia1.Render(eRenderLoopFlags.CamChanged); }

		public event MapHeadingChangedDelegate OnMapHeadingChanged;
		public event MapCenterChangedDelegate OnMapCenterChanged;
		public event MapClickedDelegate OnMapClicked;
    public event MarkClickedDelegate OnMarkClicked;


    /// <summary>
    /// Disposes the wrapped control; this adapter keeps its reference to the disposed control
    /// afterwards.
    /// </summary>
    public void Close() { _mapControlLanravia1.Dispose(); }

    public void UpdateMapParams() { throw new NotSupportedException(); }

    /// <summary>
    /// Toggle2D3D expects a bool in args[0] and returns null. FindLayer expects an IMarkEx in
    /// args[0]; any other type becomes null through the as cast. Unknown commands return null.
    /// </summary>
    public object PerformCommand(MapHelpers.Commands mapCommand, params object[] args)
    {
      IMarkEx markex = null;
      switch (mapCommand)
      { 
        case MapHelpers.Commands.Toggle2D3D:
          _mapControlLanravia1.Worldmode = (bool)args[0] ? Worldmodes.Globe : Worldmodes.Usual;
          break;
        case MapHelpers.Commands.Is3D:
          return _mapControlLanravia1.Worldmode == Worldmodes.Globe;
        case MapHelpers.Commands.GetIMapControlLanravia1:
          return _mapControlLanravia1;
        case MapHelpers.Commands.FindLayer:
          markex = args[0] as IMarkEx;
          return GetDLIfInMap(markex);
        case MapHelpers.Commands.IsEmpty:
          return _mapControlLanravia1.Layer.Count == 0;
        default:
          return null;
      }
      return null;
    }

    public float Zoom
    {
      get
      {
        return _mapControlLanravia1.Zoom;
      }
      set
      {
        _mapControlLanravia1.Zoom = value;
      }
    }

    public float AltWorld
    {
      get
      {
        return _mapControlLanravia1.AltWorld;
      }
      set
      {
        _mapControlLanravia1.AltWorld = value;
      }
    }

    /// <summary>
    /// which location is in the center of view 
    /// </summary>
    public Coordinate Center
    {
      get
      {
        return _mapControlLanravia1.Center;
      }
      set
      {
        _mapControlLanravia1.Center = value;
      }
    }

    public float ViewDirection
    {
      get
      {
        return _mapControlLanravia1.ViewDirection;
      }
      set
      {
        _mapControlLanravia1.ViewDirection = value;
      }
    }

    /// <summary>
    /// Write-only; the location is passed straight to the wrapped control.
    /// </summary>
    public Coordinate MyLocation
    {
      set
      {
        _mapControlLanravia1.MyLocation = value;
      }
    }

    /// <summary>
    /// Shares its value with the geo cursor that AddSelection moves for route and track points.
    /// </summary>
    public Coordinate CursorLocation { set { _mapControlLanravia1.GeoCursor = value; } get { return _mapControlLanravia1.GeoCursor; } }
    public LocationArea CurrentVisibleMapDetail
    {
      set
      {
        _mapControlLanravia1.CurrentMapDetail = value;
      }
      get { return _mapControlLanravia1.CurrentMapDetail; }
    }

    public double ResolutionMeterPixel
    {
      get { throw new NotSupportedException(); }
    }

    /// <summary>
    /// The getter hands out the wrapped control's delegate, which AddSelection passes to each new
    /// layer's Init.
    /// </summary>
    public ReportProgressDelegate ReportProgress
    {
      get
      {
        return _mapControlLanravia1.ReportProgress;
      }
      set
      {

      }
    }

    public IMark MyLocationMark { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

    
    public Worldmodes Worldmode
    {
      get
      {
        return _mapControlLanravia1.Worldmode;
      }
      set
      {
        _mapControlLanravia1.Worldmode = value;
      }
    }

    /// <summary>
    /// The list comes entirely from the wrapped control, filtered by the given datatype.
    /// </summary>
    public List<IMarkEx> GetLoadedMarks(eDatatypes eMapDatatype)
    { 
      return _mapControlLanravia1.GetLoadedMarks(eMapDatatype);
    }

    public object AddTrack(TrackEx track)
    {
      throw new NotSupportedException();
    }

    public Task AddWaypoint(WaypointEx markex)
    {
      throw new NotSupportedException();
    }

    public void AddOnlineTrackPoint(Coordinate geocoordinate)
    {
      throw new NotSupportedException();
    }

    public object AddRoute(RouteEx markex)
    {
      throw new NotSupportedException();
    }

    public void RemoveActiveRoutePoints(RouteEx routex, int count)
    {
      throw new NotSupportedException();
    }

    public void AddRouteWpDrag(RouteEx routex, Coordinate coordinate, int vtx, bool nee)
    {
      throw new NotSupportedException();
    }

    public Coordinate OffsetCoordinate(Coordinate geoCoordinate, double distance, double bearing)
    {
      throw new NotSupportedException();
    }

    public IMarkEx ResolveMark(IMarkEx mx)
    {
      throw new NotSupportedException();
    }

    public Task UpdateRoute(RouteEx mappedItem, ReportProgressDelegate report = null)
    {
      throw new NotSupportedException();
    }

    #endregion
  }
}
