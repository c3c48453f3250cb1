/*
 * Manages two point marks on the globe, the user's own location and the geo cursor, and the
 * context menus opened at the cursor or over marks. Setting either coordinate moves the matching
 * mark, sends the new state to the dashboard and fires the content-changed handler. The cursor
 * menu combines map-manager commands, a copy entry and then either drawing or tour-planning items.
 * The marks menu narrows the marks, falls back to marks under the mouse, and opens one mark's own
 * menu directly or a list to pick from. The remaining static members cast object arguments to
 * concrete types and forward one call each.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Eto.Drawing;
using Eto.Forms;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using BelviVo;
using BelviVo.Planning;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Icons;
using BelviVo.UI.Maps;
using SylaNor.Maps.Dashboard;
using SylaNor.Maps.Source;
using SylaNor.Maps.World.Draw;
using SylaNor.Maps.World.Shape;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Helper;
using LanraVia.Maps;
using Vector3 = OpenTK.Vector3;

namespace SylaNor.Maps.World
{
  public partial class WorldGlobeOGL : IMapControlQvx1
  {
    #region geo ObjectsUnderMouse

    /// <summary>
    /// Write-only property. Null removes the location mark if there is one. Any other value creates
    /// the mark on first use and then only moves it. MyLocForCursordist reads the coordinate of
    /// this same mark.
    /// </summary>
    public Coordinate MyLocation
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // Clearing removes the mark from the waypoint layer's renderer, closes the project manager
        // and notifies listeners before dropping the reference, so a later non-null value adds the
        // mark again. With no mark present, null does nothing.
        if (value == null)
        {
          if (_myLocationMark != null)
          {
            _wpsLayer.MapmarksRenderer.RemoveMarks(new IMarkEx[] {_myLocationMark});
            BelviVo.QvxApp.MapsManager.CloseProjectManager();
            // Copied into a local so the null check and the call use the same delegate instance.
            MapControlContentChangedDelegate removedHandler = contentChangedHandler;
            if (removedHandler != null)
            {
              removedHandler.Invoke();
            }

            _myLocationMark = null;
          }

          return;
        }

        // Runs only for the first non-null value after creation or clearing. It fetches the
        // standard location mark and adds it with both flags true, then notifies listeners. Later
        // values skip this block.
        if (_myLocationMark == null)
        {
          _myLocationMark = StandardMaps.LocationMarkInMap;
          _wpsLayer.MapmarksRenderer.AddMark(_myLocationMark, true, true);
          BelviVo.QvxApp.MapsManager.CloseProjectManager();
          MapControlContentChangedDelegate addedHandler = contentChangedHandler;
          if (addedHandler != null)
          {
            addedHandler.Invoke();
          }
        }

        ((IMarkPoint) _myLocationMark.Mark).Coordinate = value;

        // Both navigation elements get the same mark object. A render pass is then requested so
        // the moved mark is drawn.
        _mapDashboard.SendElementParameters(DashElement.NaviCurrent, new object[] {_myLocationMark});
        _mapDashboard.SendElementParameters(DashElement.NaviInstructions, new object[] {_myLocationMark});
        Render(eRenderLoopFlags.Render);
      }
    }

    /// <summary>
    /// The setter runs these steps in order: update the altitude, store the value, move the cursor
    /// mark, refresh the dashboard, notify content listeners and raise the MapCursor change.
    /// </summary>
    public Coordinate GeoCursor
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => _geoCursor;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // UpdateAltitude receives the new value while _geoCursor still holds the previous cursor,
        // because the field is assigned afterwards.
        UpdateAltitude(value);
        _geoCursor = value;

        {
          (_cursorMark.Mark as IMarkPoint).Coordinate = value;
          // Null when the last under-mouse search found nothing or its result list is null.
          _firstMarkAtCursor = _objectsUnderMouse._found?.FirstOrDefault();
          // The Cursor element receives five values in this order: cursor, mouse coordinate,
          // level, cursor mark and own location, which is null when no location mark exists.
          _mapDashboard.SendElementParameters(DashElement.Cursor, new object[]
            {_geoCursor, _geoMouse, Level, _cursorMark.Mark, MyLocForCursordist});
          MapControlContentChangedDelegate handler = contentChangedHandler;
          if (handler != null)
          {
            handler.Invoke();
          }

          // The tolerance is twenty pixels expressed in degrees. For example, at 0.001 degrees per
          // pixel, listeners receive 0.02.
          MapCursor.InvokeOnCursorChanged(_geoCursor, ResolutionDegreePerPixel * 20);
        }
      }
    }

    /// <summary>
    /// Coordinate of the location mark, or null while MyLocation was never set or was last set to
    /// null.
    /// </summary>
    private Coordinate MyLocForCursordist
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        if (_myLocationMark != null)
          return (_myLocationMark.Mark as IMarkPoint).Coordinate;
        return null;
      }
    }

    /// <summary>
    /// Returns without a menu unless the cursor reports IsOk. The fixed cursor items come first.
    /// The drawing tool then adds items for a waypoint built from the cursor.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ShowCursorContextMenu(object sender)
    {
      ContextMenuEx menu = default;
      {
        if (!GeoCursor.IsOk)
        {
          return;
        }

        menu = new ContextMenuEx();
        AddCursorMenuItems(menu.Items);

        // Tour planning adds its items only when the drawing tool's BuildContextMenu returns
        // false. Both branches name the waypoint with the same string id, read once directly and
        // once through GetLocalizedString.
        if (!DrawInMap.BuildContextMenu(menu.Items, GeoCursor.ToWp(Imaging.StringResources.GetString(49746)), false, true))
        {
          BelviVo.Planning.TourPlanning.BuildContextMenu(menu.Items, GeoCursor.ToWp((string)GetLocalizedString(49746)), ReportProgress);
        }

        // Shown with a null owner, whereas the marks list menu uses the active map.
        menu.ShowMenu(null);
      }
    }

    /// <summary>
    /// Adds the show-cursor, map, save-cursor and goto-cursor items from the active map and the
    /// location manager. The copy item is added last, with 0 as the extra argument.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AddCursorMenuItems(MenuItemCollection items)
    {
      PopupMenuCommandEx copyCommand = default;
      {
        items.Add(BelviVo.QvxApp.MapsManager.Active.ShowCursorCommand.CreateMenuItem());
        items.Add(BelviVo.QvxApp.MapsManager.Active.CreateMapMenuItem());
        items.Add(BelviVo.QvxApp.MapsManager.Active.SaveCursorCommand.CreateMenuItem());

        items.Add(BelviVo.QvxApp.MyLocationManager.GotoCursorCommand.CreateMenuItem());

        // A click copies the cursor coordinate to the clipboard through OnCopyCursorClick.
        copyCommand = new PopupMenuCommandEx(OnCopyCursorClick) {MenuText = LanraVia.Localization.AppResources.AppBarCopy};
        copyCommand.Image = IconFactory.GetToolbarBitmap(GetLocalizedString(30954), 0, 2);

        items.Add(copyCommand, 0);
      }
    }

    /// <summary>
    /// A waypoint panel whose dash panel has no popup function never has a menu. Any other mark has
    /// one unless flag 3 is set in its flags.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool HasMarkMenu(IMarkEx mark)
    {
      {
        if (mark is Imaging.WaypointPanel)
        {
          if (((Imaging.WaypointPanel) mark).GetDashPanel().PopupFunc == null)
          {
            return false;
          }
        }

        if (!HelperX.IsFlagSet(mark.Mark.Flags, 3))
        {
          return true;
        }

        return false;
      }
    }

    /// <summary>
    /// With exactly one mark, that mark's own menu opens through the builder, but only if
    /// HasMarkMenu allows it. Otherwise a menu lists each mark that has a menu. When the list is
    /// still empty after collecting, it falls to the list branch and shows a menu with no items.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ShowMarksContextMenu(Coordinate coordinate, List<IMarkEx> marks)
    {
      ContextMenuBuilder builder = new ContextMenuBuilder();
      builder.Owner = this;
      // itemmenu points back at the builder's own BuildContextMenu. List items get click handlers
      // whose MenuOwner is this builder.
      builder.itemmenu = new Action<IMarkEx>(builder.BuildContextMenu);

      {
        // Marks failing IsNotDatatype64 are dropped only if at least one mark passes. With three
        // marks and one passing, one remains. With all three failing, all three are kept.
        List<IMarkEx> filtered = marks.Where(DelegateCache.Instance.IsNotDatatype64).ToList();
        if (filtered.Count > 0)
        {
          marks = filtered;
        }
      }

      if (marks.Count == 0)
      {
        // An empty list, whether passed in or left after filtering, is filled with marks found at
        // the current mouse coordinate.
        _objectsUnderMouse.CollectMarks(_geoMouse, marks);
      }

      if (marks.Count == 1)
      {
        if (HasMarkMenu(marks[0]))
        {
          builder.itemmenu.Invoke(marks[0]);
        }
      }
      else
      {
        ContextMenuEx menu = new ContextMenuEx();

        {
          foreach (var mark in marks)
          {
            {
              MenuItemClickHandler clickHandler = new MenuItemClickHandler();
              clickHandler.MenuOwner = builder;
              if (HasMarkMenu(mark))
              {
                Bitmap styleBitmap = BelviVo.QvxApp.StyleFactory.GetBitmap(mark.Mark as IMarkStyle, 0, "");
                // The style bitmap is copied into a new Bitmap, passing default for width and
                // height. Marks without a style bitmap get an item with no image.
                Bitmap image = styleBitmap != null ? new Bitmap(styleBitmap, default, default, ImageInterpolation.Default) : null;

                clickHandler.item = new ButtonMenuItem()
                {
                  Text = mark.Mark.Name,
                  Tag = mark,
                  Image = image
                };
                // The handler keeps its item and builder, so each menu entry resolves its own mark
                // through Tag.
                clickHandler.item.Click += clickHandler.OnMenuItemClicked;
                menu.Items.Add(clickHandler.item);
              }
            }
          }
        }

        menu.ShowMenu(BelviVo.QvxApp.MapsManager.Active);
      }
    }

    /// <summary>
    /// True only for a visible layer that is not the waypoint layer.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool IsSelectableLayer(Imaging.IMapLayer layer)
    {
      {
        if (layer.Visible)
        {
          return !(layer == _wpsLayer);
        }
      }

      return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private double GetDistanceToCenter(LocationArea area)
    {
      // Distance from the area's center to the view's Center, as computed by
      // Calculations.CalcDistanceDegree.
      return Calculations.CalcDistanceDegree(area.Center, Center);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetCurrentMapDetail(LocationArea area)
    {
      {
        CurrentMapDetail = area;
      }
    }

    #endregion

    #region Click

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnCopyCursorClick(object sender, EventArgs e)
    {
      {
        // The clipboard text is the cursor formatted by Coordinatesystems.ToStringCoo.
        Clipboard.Instance.Text = Coordinatesystems.ToStringCoo(GeoCursor);
      }
    }

    #endregion

    /// <summary>The instance the two checks below read; nothing sets it.</summary>
    static WorldGlobeOGL _instance;

    /// <summary>
    /// IsInstanceNull and GetInstance read the same static field. GetInstance can return null, so
    /// test with IsInstanceNull before using its result.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool IsInstanceNull()
    {
      return _instance == null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static WorldGlobeOGL GetInstance()
    {
      return _instance;
    }

    /// <summary>
    /// Both arguments are cast to Delegate. A non-delegate throws InvalidCastException. Null passes
    /// the cast, and Combine with one null argument returns the other.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object CombineDelegates(object first, object second)
    {
      return Delegate.Combine((Delegate) first, (Delegate) second);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object RemoveDelegate(object source, object value)
    {
      // Removes the last occurrence of value's invocation list from source. The result is null
      // when nothing remains.
      return Delegate.Remove((Delegate) source, (Delegate) value);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool IsStringDifferent(object first, object second)
    {
      // Compares string contents, not references, so two nulls count as equal. A non-string
      // argument throws on the cast.
      return (string) first != (string) second;
    }

    /// <summary>
    /// The cursor name reaches the native control as a string. Any other type throws on the cast.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetNativeCursor(object control, object cursorName)
    {
      ((INativeMapControl) control).SetCursor((string) cursorName);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetCursorName(object drawManager)
    {
      return ((DrawManager) drawManager).CursorName;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool IsEmptyString(object text)
    {
      // True for null or zero-length text.
      return string.IsNullOrEmpty((string) text);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetLocalizedString(int id)
    {
      return Imaging.StringResources.GetString(id);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetMapSettings(object settings)
    {
      // These helpers walk one step each along the chain from Settings to Maps, then ShowInMap,
      // then OpenNewMapWorldmode.
      return ((BelviVo.Settings.Settings) settings).Maps;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetShowInMapSetting(object mapSettings)
    {
      return ((MapSettings) mapSettings).ShowInMap;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static Worldmodes GetOpenNewMapWorldmode(object parameters)
    {
      return ((MapSettings.ShowInMapParameters) parameters).OpenNewMapWorldmode;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void AddLayer(object layers, object layer)
    {
      ((Layers) layers).AddLayer((Imaging.IMapLayer) layer);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetCursorMarkInMap()
    {
      return StandardMaps.CursorMarkInMap;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetHighlightMarkInMap()
    {
      return StandardMaps.HighlightMarkInMap;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetDashboard(object owner)
    {
      return MapWindowDashboard.GetMapDashboard(owner);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetAppSettings()
    {
      return BelviVo.QvxApp.Settings;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool GetMouseCrosshair(object mapSettings)
    {
      return ((MapSettings) mapSettings).MouseCrosshair;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void InitVectorMapSource(object source, object mark, object mapControl, object reportProgress)
    {
      ((VectorMapSource) source).Init((IMarkEx) mark, (IMapControlQvx1) mapControl, (ReportProgressDelegate) reportProgress);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void DisposeTimer(object timer)
    {
      ((System.Threading.Timer) timer).Dispose();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void CancelTokenSource(object tokenSource)
    {
      ((System.Threading.CancellationTokenSource) tokenSource).Cancel();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool SetWaitHandle(object waitHandle)
    {
      // Returns the result of EventWaitHandle.Set, which is true when the event was signalled.
      // SignalWaitHandle below does the same.
      return ((System.Threading.EventWaitHandle) waitHandle).Set();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void DisposeRenderObject(object renderObject)
    {
      ((IRenderObject) renderObject).Dispose();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void ClearRenderObjects(object renderObjects)
    {
      ((System.Collections.Generic.List<IRenderObject>) renderObjects).Clear();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void DisposeObject(object disposable)
    {
      ((IDisposable) disposable).Dispose();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool MoveNextEnumerator(object enumerator)
    {
      return ((System.Collections.IEnumerator) enumerator).MoveNext();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void ClearLayers(object layers)
    {
      ((Layers) layers).ClearAll();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool IsMapSourceValid(object mapSource)
    {
      return MapSourceExtensions.IsEmptyWorld(mapSource);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetDrawOrder(object layer, int drawOrder)
    {
      ((Imaging.IMapLayer) layer).DrawOrder = drawOrder;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetEmptyWorld()
    {
      return StandardMaps.EmptyWorld;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void AddLayerItem(object layers, object layer)
    {
      ((Layers) layers).PrependLayer((Imaging.IMapLayer) layer);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool SignalWaitHandle(object waitHandle)
    {
      return ((System.Threading.EventWaitHandle) waitHandle).Set();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static System.Threading.CancellationToken GetCancellationToken(object tokenSource)
    {
      return ((System.Threading.CancellationTokenSource) tokenSource).Token;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object RunTask(object action, System.Threading.CancellationToken token)
    {
      // Queues the action on the thread pool. If the token is already cancelled, the returned task
      // ends cancelled without running the action.
      return System.Threading.Tasks.Task.Run((Action) action, token);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetTestDebug(object mapSettings)
    {
      return ((MapSettings) mapSettings).TestDebug;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool GetNoLevelChange(object parameters)
    {
      return ((MapSettings.TestDebugParameters) parameters).NoLevelChange;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool AreVectorsEqual(Vector3 first, Vector3 second)
    {
      // Uses Vector3 equality, which compares each float component exactly, with no tolerance.
      return first == second;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetClearColor(float red, float green, float blue, float alpha)
    {
      // This and the other GL wrappers act on the OpenGL context current on the calling thread, so
      // they must run on the render thread.
      GL.ClearColor(red, green, blue, alpha);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void ClearBuffers(ClearBufferMask mask)
    {
      GL.Clear(mask);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetBlendFunc(BlendingFactorSrc source, BlendingFactorDest destination)
    {
      GL.BlendFunc(source, destination);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void EnableCapability(EnableCap capability)
    {
      GL.Enable(capability);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static Vector3 ConvertToWorldVector(object worldShape, Vector3 vector)
    {
      // Forwards to the world shape's ClampToSurface with the given vector.
      return ((IWorldShape) worldShape).ClampToSurface(vector);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int GetTileJobsBusy(object globe)
    {
      return ((Globe) globe).TileJobsBusy;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void StartElapsedTimer(object elapsedTime)
    {
      ((MeasureElapsedTime) elapsedTime).StartIfNotRunning();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object ConcatStrings(object first, object second)
    {
      // string.Concat treats a null argument as empty. For example, "a" and null give "a".
      return string.Concat((string) first, (string) second);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool IsStopwatchRunning(object stopwatch)
    {
      return ((System.Diagnostics.Stopwatch) stopwatch).IsRunning;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetElapsedTimeString(object elapsedTime)
    {
      return ((MeasureElapsedTime) elapsedTime).ElapsedTimeToString;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetRenderObjectScreen(object layer)
    {
      return ((Imaging.IMapLayer) layer).RenderObjectScreen;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void DisableCapability(EnableCap capability)
    {
      GL.Disable(capability);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void DoneNativeRender(object control)
    {
      ((INativeMapControl) control).DoneRender();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SleepThread(int milliseconds)
    {
      // Blocks the calling thread for the given milliseconds.
      System.Threading.Thread.Sleep(milliseconds);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static System.Runtime.CompilerServices.AsyncTaskMethodBuilder CreateAsyncTaskBuilder()
    {
      // AsyncTaskMethodBuilder is a struct, so the caller holds a copy and must keep using that
      // copy.
      return System.Runtime.CompilerServices.AsyncTaskMethodBuilder.Create();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetWorldShapeProjection(object worldShape, CameraProperty property, CameraPosition position)
    {
      // Reads one camera property for the given position from the world shape.
      return ((IWorldShape) worldShape).GetCameraValue(property, position);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int GetLevelOffset(object mapSettings)
    {
      return ((MapSettings) mapSettings).LevelOffset;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static Eto.Drawing.Size GetOriginalTilePixelSize(object layer)
    {
      return ((Imaging.IMapLayer) layer).OriginalTilePixelSize;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int GetLocationAreaCount(object areas)
    {
      // Requires a List<LocationArea>. Any other collection type throws on the cast.
      return ((List<LocationArea>) areas).Count;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int GetAreaLevel(object area)
    {
      return ((LocationArea) area).Level;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetAreaLevelKey(object area)
    {
      return ((LocationArea) area).LevelKey;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetTilePreparer(object layer)
    {
      return ((Imaging.IMapLayer) layer).TilePreparer;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int GetHeightInViewport(object area)
    {
      // Returns the area's extent in GL viewport units. GetWidthInViewport below returns the other
      // dimension.
      return ((LocationArea) area).HeightInGlViewport;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int GetWidthInViewport(object area)
    {
      return ((LocationArea) area).WidthInGlViewport;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool IsStringEqual(object first, object second)
    {
      // Counterpart of IsStringDifferent, with the same value comparison and null rules.
      return (string) first == (string) second;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static double GetCoordinateLongitude(object coordinate)
    {
      return ((Coordinate) coordinate).Longitude;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool IsPointInArea(object area, double latitude, double longitude, double tolerance)
    {
      // Takes latitude before longitude, and forwards the tolerance unchanged to
      // LocationArea.IsPointIn.
      return ((LocationArea) area).IsPointIn(latitude, longitude, tolerance);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static double GetCoordinateLatitude(object coordinate)
    {
      return ((Coordinate) coordinate).Latitude;
    }
  }
}
