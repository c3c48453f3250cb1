/*
 * Draws a track or route mark as an OpenGL polyline, with optional arrow, dot and break overlays
 * chosen by the mark's style flags. OnSourceChanged builds new geometry into a pending vertex
 * array and asks the map control to render. AddChild records the viewport and marks the line as
 * outside when its bounding box misses the view. Render calls CreateShader, which swaps the
 * pending array in and binds it, then draws with one of three style paths and lets the overlays
 * draw. Geometry is built on source change but bound only on the render path.
 */
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Navi;
using SylaNor.Maps.OTK;
using static BelviVo.QvxApp;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Imaging;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Boolean = System.Boolean;
using static LanraVia.Db.EnumsConsts;
using SylaNor.Maps.World;

namespace SylaNor.Maps.Scene
  {
  public class PolylineRenderer : IRenderObject
    {
    private IVertexArray _vertexArray;
    private IVertexArray _newVA;
    private ShaderProgram _shader;
    private IMapControlQvx1 _mapControl;
 private IMarkStyle _style;
 private bool _isOutside = false;
    private bool _segmentedColors;
    private bool _isDashed;
    private IntRect _viewportRect;
    private ArrowsRenderer _arrowsRenderer;
    private DotsRenderer _dotsRenderer;
    private BreaksRenderer _breaksRenderer;
    private bool _needFullsegments;

    public PolylineRenderer(IMapControlQvx1 mapControl)
      {
      _mapControl = mapControl;
      }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSourceChanged(Object source, WhatsChanging whatsChanging)
      {
      // A source that is not an IMarkEx throws here; a null source gives a null mark and returns
      // below, after _style has been set to null.
      var stylableMark = (IMarkEx)source;
      IMark mark = stylableMark != null ? stylableMark.Mark : null;
      _style = mark as IMarkStyle;

      Segments segments;
      // Only Track and Route marks are drawn. Any other mark returns here, leaving the previous
      // geometry and overlays in place.
      if (mark is Track)
        segments = ((TrackEx)source).Track;
      else if (mark is Route)
        segments = (Segments)((RouteEx)source).Track;
      else
        return;

      // On a colour change for a route, the segments are clipped using the index one before the
      // navigation's next index and the current map diagonal in meters.
      if (whatsChanging == WhatsChanging.MarkColors && mark is Route)
        {
        var naviStatus = (NaviStatus)((RouteEx)source).Navi.Status;
        var zoom = _mapControl.CurrentMapDetail.DiagonalInMeter;
        segments = segments.ClipSegment(naviStatus.NextTrpIndex - 1, zoom);
        }

      // Each overlay is handled separately. It is created on first need and fed the same segments
      // and style, or disposed and cleared when its flag is absent.
      var flags = (eFlagsStyle)_style.Flagstyle;
      if (flags.HasFlag(eFlagsStyle.Arrows))
        {
        if (_arrowsRenderer == null)
          _arrowsRenderer = new ArrowsRenderer(_mapControl);
        _arrowsRenderer.OnSourceChanged(new List<object> { segments, _style }, whatsChanging);
        }
      else
        {
        _arrowsRenderer?.Dispose();
        _arrowsRenderer = null;
        }

      if (flags.HasFlag(eFlagsStyle.Breaks))
        {
        if (_breaksRenderer == null)
          _breaksRenderer = new BreaksRenderer(_mapControl);
        _breaksRenderer.OnSourceChanged(new List<object> { segments, _style }, whatsChanging);
        }
      else
        {
        _breaksRenderer?.Dispose();
        _breaksRenderer = null;
        }

      if (flags.HasFlag(eFlagsStyle.Dots))
        {
        if (_dotsRenderer == null)
          _dotsRenderer = new DotsRenderer(_mapControl);
        _dotsRenderer.OnSourceChanged(new List<object> { segments, _style }, whatsChanging);
        }
      else
        {
        _dotsRenderer?.Dispose();
        _dotsRenderer = null;
        }

      // These flags are reset before the geometry is chosen because Render uses them to pick its
      // draw path. Points takes precedence over Loop, and Loop over Dashed. Otherwise per-segment
      // colours are used when SegmentColors.Create reports them, and a reduced strip when it does
      // not.
      _isDashed = false;
      _segmentedColors = false;

      if (flags.HasFlag(eFlagsStyle.Points))
        _newVA = OTK.VboGeometries.Polylines.BuildPointsOrLoop(segments, _mapControl.WorldShape, false);
      else if (flags.HasFlag(eFlagsStyle.Loop))
        _newVA = OTK.VboGeometries.Polylines.BuildPointsOrLoop(segments, _mapControl.WorldShape, true);
      else if (flags.HasFlag(eFlagsStyle.Dashed))
        {
        _isDashed = true;
        _newVA = OTK.VboGeometries.Polylines.BuildLineVertices(segments, _mapControl.WorldShape);
        }
      else
        {
        ISegmentColors colors = null;
        _segmentedColors = SegmentColors.Create(mark, segments, true, ref colors);
        if (_segmentedColors)
          _newVA = OTK.VboGeometries.Polylines.BuildColouredLines(segments, _mapControl.WorldShape, colors);
        else
          _newVA = OTK.VboGeometries.Polylines.BuildReducedStrip(segments, _mapControl.WorldShape);
        }
      // The new geometry counts as visible until the next AddChild tests it against the view.
      _isOutside = false;

      // Requesting a render makes CreateShader swap in and bind the pending array.
      _mapControl.Render(eRenderLoopFlags.Render);
      }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddChild(IRenderObject child, IntRect context, Boolean option)
      {
      _viewportRect = context;
      // Before any geometry exists, neither the line nor the overlays record visibility.
      if (_newVA == null && _vertexArray == null) return;
      // The pending array is tested first because it replaces the current one on the next render.
      IVertexArray vertexesArray = _newVA == null ? _vertexArray : _newVA;
      _isOutside = !vertexesArray.BoundingBox.IntersectsView(_mapControl, context);
      _arrowsRenderer?.AddChild(child, context, option);
      _dotsRenderer?.AddChild(child, context, option);
      _breaksRenderer?.AddChild(child, context, option);
      }

    /// <summary>
    /// Returns true when there is an array to draw. A pending array gets the cached program for its
    /// shader type, replaces and disposes the current array, is bound, and is cleared. Otherwise
    /// the current array's program is fetched again.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private Boolean CreateShader()
      {
      if (_newVA != null)
        {
        _shader = SylaNor.Maps.OTK.ShaderCache.GetOrCreateProgram(_mapControl.UniqueId, _newVA.IShaderType);
        if (_vertexArray != null) _vertexArray.Dispose();
        _vertexArray = _newVA;
        _vertexArray.Bind(_shader);
        _newVA = null;
        return true;
        }

      if (_vertexArray != null)
        {
        _shader = SylaNor.Maps.OTK.ShaderCache.GetOrCreateProgram(_mapControl.UniqueId, _vertexArray.IShaderType);
        return true;
        }

      return false;
      }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Render(List<Tuple<String, Object>> shader_params)
      {
      if (Hidden)
        return;
      // The shader is created before the outside check, so pending geometry is bound even when the
      // line is culled.
      if (!CreateShader())
        return;
      if (_isOutside == true) return;

      // Hovering widens the line by half. For example, a 2-pixel line is drawn 3 pixels wide.
      float boldifyTimes = IsMouseOver ? 1.5f : 1.0f;

      Tuple<String, Object> Size1 = new Tuple<String, Object>("uSize1", _mapControl.WorldShape.Offset);
      Tuple<String, Object> Zoom = new Tuple<String, Object>("Zoom", 0.5f);

      _shader.SetUniforms(shader_params, new[] { Size1, Zoom });

      // Depth testing is off for the line and its overlays and is turned back on at the end. Every
      // early return comes before this call, so the state stays balanced.
      GL.Disable(EnableCap.DepthTest);

      // The coloured-lines path sets its own width. The dashed path uses the line style with the
      // viewport size, and the points, loop and strip geometry use the point style with 4.
      if (_segmentedColors == true)
        {
        // Pixel width is the style size converted to line pixels, times the render scale, times
        // the hover factor. A width of zero or less skips only the line; the overlays still draw.
        var a = (_style as IMarkStyle).Size1.StyleSizeToLinePixel() * Settings.Maps.RenderScaleFactor * boldifyTimes;
        if (a > 0.0f)
          {
          _shader.SetUniform("col2pix", a);

          _vertexArray.Render();
          }
        }
      else if (_isDashed == true)
        OTK.VboGeometries.Polylines.ApplyLineStyle(_shader, _vertexArray, _style, boldifyTimes, _mapControl.ViewportSize);
      else
        OTK.VboGeometries.Polylines.ApplyPointStyle(_shader, _vertexArray, _style, boldifyTimes, 4f);

      // Overlays draw after the main line, so they appear on top of it.
      _arrowsRenderer?.Render(shader_params);
      _dotsRenderer?.Render(shader_params);
      _breaksRenderer?.Render(shader_params);

      GL.Enable(EnableCap.DepthTest);
      }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
      {
      // The vertex array is handed to the map control to dispose instead of being disposed here.
      if (_vertexArray != null) _mapControl.RegisterDisposable(_vertexArray);
      _arrowsRenderer?.Dispose();
      _dotsRenderer?.Dispose();
      _breaksRenderer?.Dispose();
      }


    /// <summary>
    /// Always returns false, so clicks never report this polyline.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Boolean HitTest(Vector3 screenPos, Coordinate pos, ref List<Object> whatClicked)
      {
      return false;
      }

    #region propertiees

    public Vector3 Size
      {
      [MethodImpl(MethodImplOptions.NoInlining)] get;
      [MethodImpl(MethodImplOptions.NoInlining)] set;
      }

    /// <summary>
    /// When set, Render returns before any shader or GL work.
    /// </summary>
    public Boolean Hidden
      {
      [MethodImpl(MethodImplOptions.NoInlining)] get;
      [MethodImpl(MethodImplOptions.NoInlining)] set;
      }

    public Boolean RenderLast
      {
      [MethodImpl(MethodImplOptions.NoInlining)] get;
      [MethodImpl(MethodImplOptions.NoInlining)] set;
      }

    /// <summary>
    /// Read by Render to widen the line by 1.5 times.
    /// </summary>
    public Boolean IsMouseOver
      {
      [MethodImpl(MethodImplOptions.NoInlining)] get;
      [MethodImpl(MethodImplOptions.NoInlining)] set;
      }



    public String Name
      {
      [MethodImpl(MethodImplOptions.NoInlining)] get;
      [MethodImpl(MethodImplOptions.NoInlining)] set;
      }

    #endregion
    }
  }
