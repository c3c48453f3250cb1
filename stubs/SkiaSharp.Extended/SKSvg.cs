// Stand-in for SkiaSharp.Extended.Svg's SKSvg (SkiaSharp.Extended is not served): reads an SVG
// document and records its shapes (path, rect, circle, ellipse, line, polyline, polygon in nested
// groups, with fill, stroke, opacity and transform) into an SKPicture.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace SkiaSharp.Extended.Svg
{
    public class SKSvg
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        static readonly Dictionary<string, SKColor> Named = new Dictionary<string, SKColor>(StringComparer.OrdinalIgnoreCase)
        {
            { "black", SKColors.Black }, { "white", SKColors.White }, { "red", SKColors.Red },
            { "green", SKColors.Green }, { "blue", SKColors.Blue }, { "yellow", SKColors.Yellow },
            { "gray", SKColors.Gray }, { "grey", SKColors.Gray }, { "orange", SKColors.Orange },
            { "transparent", SKColors.Transparent },
        };

        /// <summary>The size of the drawing (width and height, else those of the viewBox).</summary>
        public SKSize CanvasSize { get; private set; }

        public SKPicture Picture { get; private set; }

        public SKPicture Load(Stream stream)
        {
            var svg = XDocument.Load(stream).Root;
            var viewBox = Numbers((string)svg.Attribute("viewBox"));
            float width = Length((string)svg.Attribute("width"), viewBox.Length == 4 ? viewBox[2] : 0);
            float height = Length((string)svg.Attribute("height"), viewBox.Length == 4 ? viewBox[3] : 0);
            CanvasSize = new SKSize(width, height);

            using (var recorder = new SKPictureRecorder())
            {
                var canvas = recorder.BeginRecording(SKRect.Create(CanvasSize));
                if (viewBox.Length == 4 && viewBox[2] > 0 && viewBox[3] > 0)
                {
                    canvas.Scale(width / viewBox[2], height / viewBox[3]);
                    canvas.Translate(-viewBox[0], -viewBox[1]);
                }
                DrawChildren(canvas, svg, new Style());
                Picture = recorder.EndRecording();
            }
            return Picture;
        }

        class Style
        {
            public SKColor? Fill = SKColors.Black;
            public SKColor? Stroke;
            public float StrokeWidth = 1;
            public float Opacity = 1, FillOpacity = 1, StrokeOpacity = 1;
            public bool EvenOdd;

            public Style Copy() => (Style)MemberwiseClone();
        }

        void DrawChildren(SKCanvas canvas, XElement parent, Style style)
        {
            foreach (var e in parent.Elements())
                Draw(canvas, e, style);
        }

        void Draw(SKCanvas canvas, XElement e, Style parentStyle)
        {
            string name = e.Name.LocalName;
            if (name == "defs" || name == "title" || name == "desc" || name == "metadata")
                return;
            var style = ReadStyle(e, parentStyle);
            canvas.Save();
            var transform = (string)e.Attribute("transform");
            if (transform != null)
                ApplyTransform(canvas, transform);
            if (name == "g" || name == "svg")
                DrawChildren(canvas, e, style);
            else
            {
                using (var path = Shape(e))
                {
                    if (path != null)
                    {
                        path.FillType = style.EvenOdd ? SKPathFillType.EvenOdd : SKPathFillType.Winding;
                        if (style.Fill.HasValue)
                            using (var paint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill, Color = Fade(style.Fill.Value, style.Opacity * style.FillOpacity) })
                                canvas.DrawPath(path, paint);
                        if (style.Stroke.HasValue && style.StrokeWidth > 0)
                            using (var paint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = style.StrokeWidth, Color = Fade(style.Stroke.Value, style.Opacity * style.StrokeOpacity) })
                                canvas.DrawPath(path, paint);
                    }
                }
            }
            canvas.Restore();
        }

        SKPath Shape(XElement e)
        {
            float A(string n) => Length((string)e.Attribute(n), 0);
            var path = new SKPath();
            switch (e.Name.LocalName)
            {
                case "path":
                    path.Dispose();
                    return SKPath.ParseSvgPathData((string)e.Attribute("d") ?? "");
                case "rect":
                    float rx = A("rx"), ry = A("ry");
                    path.AddRoundRect(SKRect.Create(A("x"), A("y"), A("width"), A("height")), rx > 0 ? rx : ry, ry > 0 ? ry : rx);
                    return path;
                case "circle":
                    path.AddCircle(A("cx"), A("cy"), A("r"));
                    return path;
                case "ellipse":
                    path.AddOval(new SKRect(A("cx") - A("rx"), A("cy") - A("ry"), A("cx") + A("rx"), A("cy") + A("ry")));
                    return path;
                case "line":
                    path.MoveTo(A("x1"), A("y1"));
                    path.LineTo(A("x2"), A("y2"));
                    return path;
                case "polyline":
                case "polygon":
                    var n = Numbers((string)e.Attribute("points"));
                    var points = Enumerable.Range(0, n.Length / 2).Select(i => new SKPoint(n[2 * i], n[2 * i + 1])).ToArray();
                    path.AddPoly(points, e.Name.LocalName == "polygon");
                    return path;
                default:
                    path.Dispose();
                    return null;
            }
        }

        Style ReadStyle(XElement e, Style parent)
        {
            var style = parent.Copy();
            var values = e.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value);
            foreach (var decl in ((string)e.Attribute("style") ?? "").Split(';'))
            {
                int colon = decl.IndexOf(':');
                if (colon > 0)
                    values[decl.Substring(0, colon).Trim()] = decl.Substring(colon + 1).Trim();
            }
            foreach (var pair in values)
            {
                switch (pair.Key)
                {
                    case "fill": style.Fill = Color(pair.Value, style.Fill); break;
                    case "stroke": style.Stroke = Color(pair.Value, style.Stroke); break;
                    case "stroke-width": style.StrokeWidth = Length(pair.Value, style.StrokeWidth); break;
                    case "opacity": style.Opacity = parent.Opacity * Length(pair.Value, 1); break;
                    case "fill-opacity": style.FillOpacity = Length(pair.Value, 1); break;
                    case "stroke-opacity": style.StrokeOpacity = Length(pair.Value, 1); break;
                    case "fill-rule": style.EvenOdd = pair.Value.Trim() == "evenodd"; break;
                }
            }
            return style;
        }

        static SKColor? Color(string text, SKColor? inherited)
        {
            text = text.Trim();
            if (text == "none") return null;
            if (text == "inherit") return inherited;
            if (Named.TryGetValue(text, out var named)) return named;
            var rgb = Regex.Match(text, @"^rgb\(\s*(\d+)\s*,\s*(\d+)\s*,\s*(\d+)\s*\)$");
            if (rgb.Success)
                return new SKColor(byte.Parse(rgb.Groups[1].Value), byte.Parse(rgb.Groups[2].Value), byte.Parse(rgb.Groups[3].Value));
            return SKColor.TryParse(text, out var c) ? c : inherited;
        }

        static SKColor Fade(SKColor c, float opacity) => c.WithAlpha((byte)(c.Alpha * Math.Max(0, Math.Min(1, opacity))));

        static void ApplyTransform(SKCanvas canvas, string text)
        {
            foreach (Match m in Regex.Matches(text, @"(\w+)\s*\(([^)]*)\)"))
            {
                var v = Numbers(m.Groups[2].Value);
                switch (m.Groups[1].Value)
                {
                    case "translate" when v.Length > 0:
                        canvas.Translate(v[0], v.Length > 1 ? v[1] : 0);
                        break;
                    case "scale" when v.Length > 0:
                        canvas.Scale(v[0], v.Length > 1 ? v[1] : v[0]);
                        break;
                    case "rotate" when v.Length == 1:
                        canvas.RotateDegrees(v[0]);
                        break;
                    case "rotate" when v.Length == 3:
                        canvas.RotateDegrees(v[0], v[1], v[2]);
                        break;
                    case "matrix" when v.Length == 6:
                        var matrix = new SKMatrix(v[0], v[2], v[4], v[1], v[3], v[5], 0, 0, 1);
                        canvas.Concat(ref matrix);
                        break;
                }
            }
        }

        static float[] Numbers(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return new float[0];
            return Regex.Matches(text, @"[-+]?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?").Cast<Match>()
                .Select(m => float.Parse(m.Value, Inv)).ToArray();
        }

        // A length in px; pt, mm, cm and in are converted at 96 dpi; a percentage gives the fallback.
        static float Length(string text, float fallback)
        {
            if (string.IsNullOrWhiteSpace(text)) return fallback;
            var m = Regex.Match(text.Trim(), @"^([-+]?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?)\s*(px|pt|mm|cm|in|%)?$");
            if (!m.Success) return fallback;
            float v = float.Parse(m.Groups[1].Value, Inv);
            switch (m.Groups[4].Value)
            {
                case "pt": return v * 96 / 72;
                case "mm": return v * 96 / 25.4f;
                case "cm": return v * 96 / 2.54f;
                case "in": return v * 96;
                case "%": return fallback;
                default: return v;
            }
        }
    }
}
