/*
 * Collects map elements in tile pixel coordinates and paints them onto a 32-bit image in one pass
 * per render. The constructors set how longitude and latitude become pixels, and the JY2T
 * overloads convert coordinates and queue one element each. nY2O derives the line, text and icon
 * scale factors from zoom and settings, so it should run before tY2F. tY2F fills the background,
 * sorts the queue, dispatches each element by its style and then draws POI icons in a second pass.
 * Labels and icons share an RTreeOverlap that is created anew on each render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SylaNor.Maps;
using SylaNor.Maps.Scene.RTree;
using BelviVo;
using id;
using Eto.Drawing;

namespace SylaNor.Maps.Scene
{
  
  public class OpenCvRenderer : IRenderScene
  {
    /// <summary>
    /// Queued element: JY2T fills Points for polylines and areas, Point1 for single labels and
    /// POIs, and Image for ready-made pictures.
    /// </summary>
    class SceneElementOpenCv : SceneElement
    {
      IntPoint _point1;
      internal IntPoint Point1 { get => _point1; set { _point1 = value; } }
      List<IntPoint[]> _points;
      internal List<IntPoint[]> Points { get => _points; set { _points = value; } }
      h2t _image;
      internal h2t Image { get => _image; set { _image = value; } }
    }

    void RenderElement(EkA graphicrenderer, SceneElementOpenCv el)
    {
      var style = el.Style;
      IKW<byte> cvcolor = IKW<byte>.DLm(style.Color);
      // Style size is scaled by the zoom-dependent factor from nY2O and truncated, so sizes below
      // one pixel become 0.
      int size = (int)(style.Size * _lineSizeFactor);

      if (style.IsFilledArea)
        A2B.wSX(graphicrenderer, el.Points, cvcolor);
      else if (style.IsOutlinedArea)
        A2B.RS3(graphicrenderer, el.Points, cvcolor, size, true);
    }

    void RenderLine(EkA graphicrenderer, SceneElementOpenCv el)
    {
      var style = el.Style;
      IKW<byte> cvcolor = IKW<byte>.DLm(style.Color);
      int size = (int)(el.Style.Size * _lineSizeFactor);
      A2B.RS3(graphicrenderer, el.Points, cvcolor, size, false);
    }
    
    /// <summary>
    /// Returns false without drawing when the icon from CvCache has no data or when P2W reports
    /// that the icon's box, checked with NoSelf against its ImageSrc, overlaps.
    /// </summary>
    bool RenderCheckLabel(h2t graphicrenderer, SceneElementOpenCv el)
    {
      var style = el.Style;
      var image = CvCache.lu5(style, _iconSizeFactor);
      if (image.ElA() == null)
        return false;
      var imagesrc = style.ImageSrc;
      if (_rtreeOverlap.P2W(el.Point1.X, el.Point1.Y, image.Width, image.alN(), imagesrc, RTreeOverlap.eCheckMode.NoSelf, true, true))
        return false;
      graphicrenderer.LSd(image, el.Point1, true);
      return true;
    }

    void RenderImg(h2t graphicrenderer, SceneElementOpenCv el)
    {
      el.Image = new h2t(el.Style.Image);
      RenderLabel(graphicrenderer, el);
    }

    void RenderLabel(h2t graphicrenderer, SceneElementOpenCv el)
    {
      // Points[0][0] is the top-left corner and Points[0][1] the bottom-right one; for example
      // (10,10) and (11,50) give w = 1, so nothing is drawn.
      var x = el.Points[0][0].X;
      var y = el.Points[0][0].Y;
      var w = el.Points[0][1].X - x;
      var h = el.Points[0][1].Y - y;
      if (w <= 1 || h <= 1)
        return;
      RectangleF targetrect = new RectangleF(x, y, w, h);
      graphicrenderer.eS0(el.Image, targetrect);
    }

    void RenderText(h2t graphicrenderer, SceneElementOpenCv el)
    {
      var s = el.Style.Size * _textSizeFactor;
      IKW<byte> textcolor = IKW<byte>.DLm(el.Style.Color);
      _labelRenderer.auH(s, 1, 0f);
      var textimage = _labelRenderer.RuC(el.Label, textcolor);
      // The label is moved down by Dy scaled with the icon factor.
      IntPoint p = new IntPoint(el.Point1.X, el.Point1.Y + (int)(el.Style.Dy * _iconSizeFactor));
      // IsLabelNoRtreeCheck skips the overlap test, so such labels are drawn even when they
      // overlap.
      if (!el.Style.IsLabelNoRtreeCheck &&
          _rtreeOverlap.P2W(p.X, p.Y, textimage.Width, textimage.alN(), "", RTreeOverlap.eCheckMode.None, true, true))
        return;
      graphicrenderer.LSd(textimage, p, true);
    }

    void RenderLabelsAlongLine(h2t graphicrenderer, SceneElementOpenCv el)
    {
      var s = el.Style.Size * _textSizeFactor;
      IKW<byte> textcolor = IKW<byte>.DLm(el.Style.Color);
      var text = el.Label;
      _labelRenderer.auH(s, 1, 0f);
      var textimage = _labelRenderer.RuC(text, textcolor);
      // The width of the whole rendered text is used as its length along the line.
      int textLength = textimage.Width;

      Action<IntPoint[]> drawalongline = polyline =>
      {
        double lineLength = IntPointExtensions.kxA(polyline);
        // A line must be longer than 1.3 times the text width to carry a label at all.
        if (!(lineLength > textLength * 1.3f))
          return;
        int count = (int)Math.Ceiling(lineLength / (textLength * 5));
        int textsum = count * textLength;
        double gap = (lineLength - textsum) / (count + 1);
        // Only the angle at the first copy's start decides whether this polyline is reversed.
        IntPointExtensions.Dxx(polyline, gap, out float angle);
        if (angle < -90f || angle > 90f)
        {
          //text would be upside down: draw along the reversed line
          polyline = polyline.Reverse().ToArray();
          text = "" + text;
        }
        for (double pos = gap; pos < lineLength; pos += gap + textLength)
        {
          double charpos = pos;
          foreach (char c in text)
          {
            IntPoint point = IntPointExtensions.Dxx(polyline, charpos, out float charangle);
            // When the position equals IntPoint.SA0 the character is skipped and its advance is not
            // added, so the following characters shift back.
            if (point == IntPoint.SA0)
              continue;
            // Each character is rendered on its own, rotated to the line's angle at its position,
            // and placed with its offset.
            h2t charimage = _labelRenderer.Lub(c, textcolor, charangle, out double advance, out IntPoint offset);
            if (charimage != null)
              graphicrenderer.LSd(charimage, point + offset, false);
            charpos += advance;
          }
        }
      };

      foreach (var polyline in el.Points)
        drawalongline(polyline);
    }

    /// <summary>
    /// Filled by JY2T, emptied only by Clear, and sorted in place by tY2F.
    /// </summary>
    private List<SceneElementOpenCv> _elements;
    private LabelRenderer _labelRenderer;
    /// <summary>
    /// These factors start at 1 and are recomputed by nY2O.
    /// </summary>
    float _lineSizeFactor;
    float _textSizeFactor;
    float _iconSizeFactor;
    float _tileScaleFactor;
    /// <summary>
    /// Maps a coordinate pair to a pixel; when the bool is true the values are only truncated.
    /// </summary>
    Func<float, float, bool, IntPoint> ToTilePoint;
    RTreeOverlap _rtreeOverlap { get; set; }

    IKW<byte> _backColor;

    /// <summary>
    /// For example, x = tileL + tileW/2 with sizeW 512 gives pixel column 256.
    /// </summary>
    public OpenCvRenderer(double tileL, double tileT, double tileW, double tileH, int sizeW, int sizeH)
    {
      _elements = new List<SceneElementOpenCv>();
      _labelRenderer = new LabelRenderer();
      _lineSizeFactor = 1;
      _textSizeFactor = 1;
      _iconSizeFactor = 1;
      _tileScaleFactor = 1;
      _backColor = new IKW<byte>(220, 245, 245, 255);

      ToTilePoint = (x, y, dont_convert_points) =>
      {
        if (dont_convert_points)
          return new IntPoint((int)x, (int)y);
        var xx = (int)((x - tileL) / tileW * sizeW);
        var yy = (int)((y - tileT) / tileH * sizeH);
        return new IntPoint(xx, yy);
      };
      // The scale factor is relative to a 512-pixel tile, so sizeW 1024 gives 2.
      _tileScaleFactor = sizeW / 512f;
    }

    public OpenCvRenderer()
    {
      _elements = new List<SceneElementOpenCv>();
      _labelRenderer = new LabelRenderer();
      _lineSizeFactor = 1;
      _textSizeFactor = 1;
      _iconSizeFactor = 1;
      _tileScaleFactor = 1;
      _backColor = new IKW<byte>(220, 245, 245, 255);
      // Without tile bounds every coordinate is taken as a pixel position and only truncated.
      ToTilePoint = (x, y, dont_convert_points) => new IntPoint((int)x, (int)y);
    }

    /// <param name="er"> 0 = no erase, other values = custom color </param>
    public void LY2e(int er)
    {
      if (er == 0)
        _backColor = IKW<byte>.CLp();
      else
        _backColor = IKW<byte>.DLm(er);
    }

    public void Clear()
    { 
      _elements.Clear();
    }

    public void JY2T(int sheetNr, float startlon, float startlat, float endlat, float endlon, byte[] picdata)
    {
      var point1 = ToTilePoint(startlon, startlat, false);
      var point2 = ToTilePoint(endlon, endlat, false);
      var el = new SceneElementOpenCv();
      el.Draworder = sheetNr;
      el.Points = new List<IntPoint[]>() { new IntPoint[] { point1, point2 } };
      // The picture bytes are kept in the style; RenderImg turns them into an image only at render
      // time.
      var style = new LanraVia.Qmv.SingleStyle() { Flagstyle = 20, Image = picdata };
      style.ImageSrc = string.Empty;
      el.Style = style;
      _elements.Add(el);
    }

    /// <summary>
    /// Elements from this overload carry an Image but no Style, which is why tY2F tests Image first
    /// and the POI pass skips a null Style.
    /// </summary>
    public void JY2T(int sheetNr, float startlon, float startlat, float endlat, float endlon, h2t image)
    {
      var point1 = ToTilePoint(startlon, startlat, false);
      var point2 = ToTilePoint(endlon, endlat, false);
      var el = new SceneElementOpenCv();
      el.Draworder = sheetNr;
      el.Points = new List<IntPoint[]>() { new IntPoint[] { point1, point2 } };
      el.Image = image;
      _elements.Add(el);
    }

    public void JY2T(int sheetNr, float lon, float lat, LanraVia.Qmv.SingleStyle style, string label)
    {
      float[] lons = { lon };
      float[] lats = { lat };
      // The single point is passed with dont_convert_points set, so lon and lat are used as pixel
      // values without tile conversion.
      JY2T(sheetNr, lons, lats, style, label, null, true);
    }

    //New method for poi, point, label, image
    public void JY2T(int sheetNr, float[] lons, float[] lats, LanraVia.Qmv.SingleStyle style, string label, int[] chars, bool dont_convert_points=false)
    {
      // Line text and labels without text are dropped before anything is queued.
      if ((style.IsLineText || style.IsLabel) && string.IsNullOrEmpty(label))
        return;

      var item = new SceneElementOpenCv()
      {
        Draworder = sheetNr,
        Style = style,
        Label = label
      };

      if (style.IsLine || style.IsFilledArea || style.IsOutlinedArea || style.IsLineText)
      {
        item.Points = new List<IntPoint[]>();
        if (chars == null)//single polyline
        {
          var points = new IntPoint[lons.Length];
          for (int i = 0; i < lons.Length; i++)
          {
            points[i] = ToTilePoint(lons[i], lats[i], dont_convert_points);
          }
          item.Points.Add(points);
        }
        else //several parts: chars holds the start index of each part
        {
          // chars holds the start index of each part plus a final end index, so n entries give n -
          // 1 parts; for example {0,4,9} gives indices 0..3 and 4..8.
          for (int ch = 1; ch < chars.Length; ch++)
          {
            var psin = new List<IntPoint>();
            for (int i = chars[ch - 1]; i < chars[ch]; i++)
              psin.Add(ToTilePoint(lons[i], lats[i], dont_convert_points));
            // Area parts with fewer than three points are left out, while line parts are kept at
            // any length.
            if (style.IsFilledArea || style.IsOutlinedArea)
            {
              if (psin.Count > 2)
                item.Points.Add(psin.ToArray());
            }
            else
              item.Points.Add(psin.ToArray());
          }
        }
      }
      else if (style.IsLabel)
      {
        if (!string.IsNullOrEmpty(item.Label))
          item.Point1 = ToTilePoint(lons[0], lats[0], dont_convert_points);
      }
      else if (style.IsPoi && style.Image != null)
      {
        item.Point1 = ToTilePoint(lons[0], lats[0], dont_convert_points);
      }
      _elements.Add(item);
    }

    public void nY2O(float zoomlevel, LanraVia.Qmv.VecmapSettings drawsettings)
    {
      // The application's render scale times the tile scale is shared by all three factors; a null
      // drawsettings falls back to a new default VecmapSettings.
      float tilescalefactor = QvxApp.Settings.Maps.RenderScaleFactor * _tileScaleFactor;
      if (drawsettings == null)
        drawsettings = new LanraVia.Qmv.VecmapSettings();

      _iconSizeFactor = tilescalefactor * drawsettings.IconFactor;
      _textSizeFactor = tilescalefactor * drawsettings.FontFactor;
      float linefactor = tilescalefactor * drawsettings.LineFactor;

      //init _lineSizeFactor depending on zoomlevel
      if (zoomlevel < 7)
        _lineSizeFactor = linefactor * 0.3f;
      else if (zoomlevel < 10)
        _lineSizeFactor = linefactor * 0.4f;
      else if (zoomlevel < 11)
        _lineSizeFactor = linefactor * 0.5f;
      else if (zoomlevel < 12)
        _lineSizeFactor = linefactor * 0.6f;
      else if (zoomlevel < 13)
        _lineSizeFactor = linefactor * 0.7f;
      else if (zoomlevel < 14)
        _lineSizeFactor = linefactor * 0.8f;
      else if (zoomlevel < 15)
        _lineSizeFactor = linefactor * 0.9f;
      else if (zoomlevel < 16)
        _lineSizeFactor = linefactor * 1.3f;
      else if (zoomlevel < 17)
        _lineSizeFactor = linefactor * 1.6f;
      else
        _lineSizeFactor = linefactor * 2.0f;
    }

    public async Task tY2F(IGraphicsRendererImg32 graphicrenderer, CancellationToken cancellationtoken)
    {
      //clear image with background color
      if (graphicrenderer.NeedBackground)
        graphicrenderer.Image.zll(_backColor);

      if (_elements.Count > 0)
      {
        // A new RTreeOverlap per render means label and icon checks begin empty on each call.
        _rtreeOverlap = new RTreeOverlap();
        _elements.Sort(new ElementComparer()); //order background behind polylines, ...

        // Lines and areas are drawn through the EkA surface built over the image's pixel span
        // inside this using block, while images and text are drawn straight onto
        // graphicrenderer.Image.
        using (var imagespan = vjd.EKr<IKW<byte>>(graphicrenderer.Image.ElA()))
        {
          EkA drawingsurface = zko.oMy(imagespan);
          foreach (var el in _elements)
          {
            // Cancelling returns at once, leaving a partly drawn image and NeedBackground
            // unchanged.
            if (cancellationtoken.IsCancellationRequested)
              return;
            // An element with an Image is drawn as a picture whatever its style says, and the
            // order of these tests decides which one style flag wins.
            if (el.Image != null)
              RenderLabel(graphicrenderer.Image, el);
            else if (el.Style.IsLine)
              RenderLine(drawingsurface, el);
            else if (el.Style.IsFilledArea || el.Style.IsOutlinedArea)
              RenderElement(drawingsurface, el);
            else if (el.Style.IsLineText)
              RenderLabelsAlongLine(graphicrenderer.Image, el);
            else if (el.Style.IsLabel)
              RenderText(graphicrenderer.Image, el);
            else if (el.Style.IsTile)
              RenderImg(graphicrenderer.Image, el);
          }
        }

        //draw poi icons
        foreach (var el in _elements)
        {
          if (cancellationtoken.IsCancellationRequested)
            return;
          if (el.Style == null)
            continue;
          if (el.Style.IsPoi)
            RenderCheckLabel(graphicrenderer.Image, el);
        }

        // The flag is cleared only when elements were drawn, so an empty render leaves the
        // background request in place.
        graphicrenderer.NeedBackground = false;
      }
    }
  }
}
