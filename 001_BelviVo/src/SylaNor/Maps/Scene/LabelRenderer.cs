/*
 * Turns text into bitmaps with FreeType through SharpFont. Each character is rasterized
 * separately, optionally with a black stroked outline behind it and a rotation transform, and
 * stored in a static cache keyed by the character and the current settings. RenderString lays
 * cached glyphs along a shared baseline, and RenderMultiline stacks those line bitmaps vertically.
 * SetOptions only records settings and raises a flag. The FreeType library, face and stroker are
 * created on the first cache miss, and Apply pushes the settings to them.
 */
using System;
using SharpFont;
using LanraVia;
using id;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;

namespace SylaNor.Maps.Scene
{
    public class LabelRenderer : IDisposable
    {
        private Library _lib;
        private Face _fontFace;
        private Stroker _stroker;
        private float _fontSize;
        private float _rotationDegree = 0;
        private int _outline;
        /// <summary>
        /// Raised by SetOptions and by RenderRotatedChar when the angle changes; Apply clears it
        /// after pushing size, stroke width and transform to FreeType.
        /// </summary>
        private bool _needSetProperties = false;

        /// <summary>
        /// Static, so every LabelRenderer instance shares the same glyph entries; the key built in
        /// RenderChar keeps different settings apart.
        /// </summary>
        static readonly ObjectCache<string, BitmapEx> _cache = new ObjectCache<string, BitmapEx>();

        /// <summary>
        /// Renders labels
        /// </summary>
        public LabelRenderer()
        {

        }

        /// <summary>
        /// Disposes fonts
        /// </summary>
        public void Dispose()
        {
            // The library exists only after the first cache miss, so a renderer that only hit the
            // cache has nothing to dispose.
            if (_lib != null && !_lib.IsDisposed)
                _lib.Dispose();
        }

        /// <summary>
        /// Sets properties for labels
        /// </summary>
        /// <param name="fontSize">Font size</param>
        /// <param name="outline">Outline width, pixels</param>
        /// <param name="rotationDegree">Rotation angle in degrees</param>
        public void SetOptions(float fontSize, int outline, float rotationDegree)
        {
            _fontSize = fontSize;
            // Sizes below 8 are raised to 8, e.g. 6 becomes 8.
            if (_fontSize < 8) _fontSize = 8;

            _outline = outline;
            _rotationDegree = rotationDegree;
            _needSetProperties = true;
        }

        public Bitmap RenderMultiline(string text, IRgba<byte> color)
        {
            // Splitting on both characters with RemoveEmptyEntries turns "a\r\nb" into two lines
            // and drops blank lines entirely.
            var lines = text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            var raster = new List<Bitmap>();

            foreach (var line in lines)
            {
                var bmp = RenderString(line, color);
                if (bmp != null)
                    raster.Add(bmp);
            }
            if (raster.Count == 0)
                return null;
            
            var width = raster.Max(b => b.Width);
            // Line pitch is the tallest line; with several lines it gains a third as spacing, e.g.
            // 30 becomes 30 + 30/3 = 40, so three lines need 120 rows.
            var height = raster.Max(b => b.GetHeight());
            if (raster.Count > 1)
                height += height / 3;

            var totalHeight = height * raster.Count;
            var ret = new Bitmap(width, totalHeight);
            var y = 0;

            foreach (var bmp in raster)
            {
                ret.Paste(bmp, 0, y, false);
                y += height;
            }
            return ret;
        }

        /// <summary>
        /// Renders single string with labels using current properties and color
        /// </summary>
        /// <param name="t">String to draw</param>
        /// <param name="color">Fill color</param>
        /// <return>Returns Bitmap that can be drawn with OpenGL</return>
        public Bitmap RenderString(string t, IRgba<byte> color)
        {
            var raster = new List<BitmapEx>();

            // useMap is false here, so characters missing from the font are still rendered instead
            // of being skipped.
            for (int i = 0; i < t.Length; ++i)
            {
                var gly = RenderChar(t[i], color, false);
                if (gly != null)
                    raster.Add(gly);
            }
            if (raster.Count == 0)
                return null;
            // A single glyph is returned as its cached bitmap without baseline padding; it is null
            // for glyphs with an empty bitmap, such as a space.
            if (raster.Count == 1)
                return raster.First().Bitmap;

            // Canvas height is the largest ascent plus the largest descent plus the outline on
            // both sides, e.g. ascents 12 and 9, descents 3 and 0, outline 1 give 12 + 3 + 2 = 17,
            // with the baseline at row 12.
            var height = raster.Max(b => b.AboveBaseline);
            var descent = raster.Max(b => b.BelowBaseline);
            var totalHeight = height + descent + _outline * 2;
            var totalWidth = raster.Sum(b => b.AdvanceX);
            var x = 0;
            var y = height;
            var ret = new Bitmap(totalWidth, totalHeight);

            foreach (var vec in raster)
            {
                // BitmapLeft shifts from the pen position and BitmapTop is measured up from the
                // baseline, so the top row lands at baseline minus BitmapTop.
                var x1 = x + vec.BitmapLeft;
                var y1 = y - vec.BitmapTop;
                if (vec.Bitmap != null)
                    ret.Paste(vec.Bitmap, x1, y1, false);
                x += vec.AdvanceX;
            }
            return ret;
        }

        /// <summary>
        /// Draws single rotated char
        /// </summary>
        /// <param name="ch">Char to render</param>
        /// <param name="color">Character color</param>
        /// <param name="rotationDegree">Rotation value in degrees</param>
        /// <param name="advance">Advance distance</param>
        /// <param name="topleft">X and Y offsets from the left top corner of bitmap bounding box</param>
        /// <returns>Bitmap of the rotated character</returns>
        public Bitmap RenderRotatedChar(char ch, IRgba<byte> color, float rotationDegree, out double advance, out Point topleft)
        {
            // The angle is part of the cache key, so a new angle yields fresh glyphs; the flag
            // makes Apply install the matching transform on the next miss.
            if (_rotationDegree != rotationDegree)
            {
                _rotationDegree = rotationDegree;
                _needSetProperties = true;
            }
            var glyph = RenderChar(ch, color, false);
            // A rotated advance points along the angle, so its length is taken, e.g. advance (6,
            // 8) gives 10.
            advance = Math.Sqrt(glyph.AdvanceX * glyph.AdvanceX + glyph.AdvanceY * glyph.AdvanceY);
            // (int)_fontSize is divided by 2 as an integer, e.g. size 16.7 and ascent 14 give -(14
            // - 8) = -6.
            topleft = new Point(0, -(glyph.AboveBaseline - (int)_fontSize / 2));
            return glyph.Bitmap;
        }

        #region Private

        private void Apply()
        {
            if (_lib == null)
            {
                var myFonts = @"c:\windows\fonts\arial.ttf";

                _lib = new Library();
                _fontFace = new Face(_lib, myFonts);
                _stroker = new Stroker(_lib);
            }
            if (!_needSetProperties) return;
            _needSetProperties = false;

            // Width 0 makes FreeType use the height for both; the size is set at 96 dpi vertical
            // resolution.
            _fontFace.SetCharSize(0, (Fixed26Dot6) _fontSize, 0, 96);
            // The stroker radius is in 26.6 fixed point, so multiplying by 64 makes the radius
            // _outline pixels.
            _stroker.Set(_outline * 64, StrokerLineCap.Round, StrokerLineJoin.Round, 0);

            if (_rotationDegree == 0)
            {
                // Resetting to identity keeps an earlier rotation from lingering on the face.
                _fontFace.SetTransform();
            }
            else
            {
                // Degrees are converted to radians and packed as a 16.16 fixed-point rotation
                // matrix, e.g. 90 degrees gives cos 0 and sin 1.
                var rot = _rotationDegree * Math.PI / 180.0;
                var cos = Math.Cos(rot);
                var sin = Math.Sin(rot);
                var mat = new FTMatrix(new FTVector(new Fixed16Dot16(cos), new Fixed16Dot16(sin)),
                                       new FTVector(new Fixed16Dot16(-sin), new Fixed16Dot16(cos)));
                _fontFace.SetTransform(mat);
            }
        }

        /// <summary>
        /// Renders single character using current properties and color
        /// </summary>
        /// <param name="c">Character to draw</param>
        /// <param name="color">Fill color</param>
        /// <param name="useMap">If true, glyph's existence is checked and null is returned for characters missing from the font</param>
        /// <return>Returns cached bitmap and glyph parameters</return>
        private BitmapEx RenderChar(char c, IRgba<byte> color, bool useMap = true)
        {
            var key = c + ":" + color.GetHashCode() + ":" + _fontSize + ":" + (_rotationDegree) + ":" + _outline;
            // A hit returns before Apply, so new settings reach FreeType only on a miss; that is
            // sufficient because every setting is part of the key.
            if (_cache.ContainsKey(key)) return _cache[key];

            Apply();

            // FreeType reports index 0 for characters the face lacks.
            if (useMap && _fontFace.GetCharIndex(c) == 0)
            {
                return null;
            }

            BitmapEx glyph = null;

            // Outline pass: the glyph is loaded as an outline, stroked and rendered to a gray
            // bitmap, then colored solid black.
            if (_outline > 0)
            {
                _fontFace.LoadChar(c, LoadFlags.NoBitmap, LoadTarget.Normal);
                var stroked = _fontFace.Glyph.GetGlyph().Stroke(_stroker, true);
                stroked.ToBitmap(RenderMode.Normal, new FTVector26Dot6(), true);
                var bmp = stroked.ToBitmapGlyph().Bitmap;

                glyph = new BitmapEx(_fontFace.Glyph, bmp, IRgba<byte>.Black(), true);
            }

            // Fill pass: the glyph is reloaded rendered in the requested color; its metrics
            // describe the combined result.
            _fontFace.LoadChar(c, LoadFlags.Render, LoadTarget.Normal);
            var bitmap = _fontFace.Glyph.Bitmap;

            var g1 = new BitmapEx(_fontFace.Glyph, bitmap, color, false);
            glyph = CombineGlyphs(glyph, g1);

            _cache.AddItem(key, glyph);
            return glyph;
        }

        /// <summary>
        /// The outline bitmap is the background and the fill is centered on it, e.g. outline 20x24
        /// and fill 16x20 give offset (2, 2); the clone keeps the fill's metrics.
        /// </summary>
        private BitmapEx CombineGlyphs(BitmapEx g1, BitmapEx g2)
        {
            if (g1 == null || g1.Bitmap == null) return g2;

            var ret = new Bitmap(g1.Bitmap.Width, g1.Bitmap.GetHeight());
            ret.CopyFrom(g1.Bitmap);

            var x = (g1.Bitmap.Width - g2.Bitmap.Width) / 2;
            var y = (g1.Bitmap.GetHeight() - g2.Bitmap.GetHeight()) / 2;

            ret.Paste(g2.Bitmap, x, y, false);
            var ret2 = g2.Clone() as BitmapEx;
            ret2.Bitmap = ret;
            return ret2;
        }

        #endregion

        /// <summary>
        /// Cached bitmap and glyph parameters for a character drawn using some font settings and color
        /// </summary>
        internal class BitmapEx
        {
            internal Bitmap Bitmap;
            internal int BitmapTop;
            internal int BitmapLeft;
            internal int AdvanceX;
            internal int AdvanceY;
            /// <summary>
            /// AboveBaseline comes from the vertical bearing; BelowBaseline is the rest of the
            /// bitmap rows.
            /// </summary>
            internal int AboveBaseline;
            internal int BelowBaseline;

            internal BitmapEx()
            {
            }

            internal BitmapEx(GlyphSlot glyph, FTBitmap bitmap, IRgba<byte> color, bool fullColor)
            {
                Bitmap = FTBitmapToBitmap(bitmap, color, fullColor);
                BitmapLeft = glyph.BitmapLeft;
                BitmapTop = glyph.BitmapTop;
                AdvanceX = (int) glyph.Advance.X;
                AdvanceY = (int) glyph.Advance.Y;
                AboveBaseline = (int) glyph.Metrics.HorizontalBearingY;
                // E.g. 14 rows with bearing 10 leaves 4 rows below the baseline.
                BelowBaseline = bitmap.Rows - (int) glyph.Metrics.HorizontalBearingY;
            }


            /// <summary>
            /// Shallow copy: the clone shares the Bitmap reference until CombineGlyphs replaces it.
            /// </summary>
            public object Clone()
            {
                return MemberwiseClone();
            }

            private Bitmap FTBitmapToBitmap(FTBitmap bitmap, IRgba<byte> color, bool fullColor)
            {
                // Empty, non-gray, disposed or bottom-up (negative pitch) bitmaps yield null.
                if (bitmap.Width == 0 || bitmap.Rows == 0) return null;
                if (bitmap.PixelMode != PixelMode.Gray || bitmap.IsDisposed)
                    return null;
                if (bitmap.Pitch< 0)
                    return null;

                var raster = new IRgba<byte>[bitmap.Rows, bitmap.Width];
                var i = 0;

                var full = bitmap.BufferData;

                for (var row = 0; row < bitmap.Rows; ++row)
                {
                    // Each row starts at row * Pitch because rows may be padded beyond Width.
                    i = row * bitmap.Pitch;
                    for (var col = 0; col < bitmap.Width; ++col)
                    {
                        // With fullColor, any nonzero coverage becomes solid color; zero-coverage
                        // pixels keep the array's default value.
                        if (fullColor)
                        {
                            var g = full[i++];
                            if (g == 0) continue;

                            raster[row, col] = color;
                        }
                        else
                        {
                            // Coverage scales all four channels, e.g. coverage 128 with (255, 0,
                            // 0, 255) gives red 128 and alpha 128.
                            var s = (float)(full[i++]) / 255;

                            raster[row, col].red = (byte)(s * color.red);
                            raster[row, col].green = (byte)(s * color.green);
                            raster[row, col].blue = (byte)(s * color.blue);
                            raster[row, col].alpha = (byte)(s * color.alpha);
                        }
                    }
                }

                return new Bitmap(raster);
            }
        }
    }
}
