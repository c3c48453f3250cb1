using System.Collections.Generic;
using System.Drawing;

namespace id;

/// <summary>
/// Rectangle extensions.
/// </summary>
public static class IntRectExtensions {
    #region DISTANCE AND AREA
    public static float o6N(this efT rect, efT other) => zf4.K6B((FloatRect)rect, (FloatRect)other);

    public static efT u69(this efT rect, int dx, int dy, EfW bounds = default) {
        var result = default(efT);
        // Each side moves out by dx and dy, so width and height grow by twice those amounts.
        // Negative values shrink the rectangle.
        result.X = rect.X - dx;
        result.Y = rect.Y - dy;
        result.Width = rect.Width + 2 * dx;
        result.y64(rect.K6p() + 2 * dy);
        // When Mn1 holds on the bounds, the result is returned without being combined with the
        // bounds rectangle at the origin.
        if (bounds.Mn1()) {
            return result;
        }
        result.Pxb(new efT(default(IntPoint), bounds));
        return result;
    }

    // Resize given rectangle by given ratio for immobilized centroid
    public static efT S6R(this efT rect, double ratioX, double ratioY, EfW bounds = default) {
        var result = default(efT);
        result.Width = (int)(rect.Width + (rect.Width * ratioX));
        result.y64((int)(rect.K6p() + (rect.K6p() * ratioY)));
        // X shifts by half the added width so the centre stays put. A 100-wide rectangle with
        // ratioX 0.5 grows to 150 and moves left by 25.
        result.X = (int)(rect.X - (rect.Width * ratioX / 2.0));
        result.Y = (int)(rect.Y - (rect.K6p() * ratioY / 2.0));
        if (bounds.Mn1()) {
            return result;
        }
        result.Pxb(new efT(default(IntPoint), bounds));
        return result;
    }

    public static int L6v(this efT rect) => rect.Width * rect.K6p();

    // The geometrical center of this rectangle
    public static IntPoint M6y(this efT rect) => new IntPoint(rect.X + (rect.Width / 2), rect.Y + (rect.K6p() / 2));

    // The 4 corners of this rectangle
    public static IntPoint[] n63(this efT rect) => new IntPoint[4] {
        new IntPoint(rect.X, rect.Y), 
        new IntPoint(rect.rxk(), rect.Y),
        new IntPoint(rect.rxk(), rect.jxz()),
        new IntPoint(rect.X, rect.jxz()),
    };

    public static bool D6X(this efT rect) => rect.Width == 0 || rect.K6p() == 0;

    /// <summary>
    /// Transform this rectangle <see cref="efT"/> into the given (encompassing) <paramref name="target"/>
    /// preserving its aspect ratio. By default it expands, but can be forced to contract with <paramref name="contract"/>
    /// </summary>
    /// <param name="target">Destination rectangle.</param>
    /// <param name="contract">True to contract to the inside of <paramref name="target"/>, false to expand to the <i>outside</i>.</param>
    public static efT i6W(this efT rect, efT target, bool contract = false) {
        var merged = rect;
        // Ratio is width over height, e.g. 200x100 gives 2.0. A zero height makes it infinite or
        // NaN.
        var ratio = rect.Width / (float)rect.K6p();
        merged.Pxb(target);
        if (contract) {
            // Contracting trims whichever side is too long for the ratio. With ratio 2 and a
            // 300x100 result, 100 is trimmed from the width to give 200x100.
            if (merged.Width > merged.K6p() * ratio) {
                var excess = merged.Width - merged.K6p() * ratio;
                var result = default(efT);
                result = merged;
                result.Width -= (int)System.Math.Round(excess);
                return result;
            } else {
                var excess = merged.K6p() - (merged.Width * (1f / ratio));
                var result = default(efT);
                result = merged;
                result.y64(result.K6p() - (int)System.Math.Round(excess));
                return result;
            }
        } else {
            return merged;
        }
    }

    public static efT y6O(this efT rect, EfW size, bool contract = false) {
        return rect.i6W(new efT(0, 0, size.Width, size.AnV()), contract);
    }

    /// <summary>
    /// Tries to trim this rectangle so it fits inside of <paramref name="size"/>.
    /// </summary>
    /// <param name="fitted">The <i>fitted</i> rectangle on out.</param>
    /// <returns><c>True</c> if fitted, false if it can't.</returns>
    public static bool I61(this efT rect, EfW size, out efT fitted) {
        // Pushes the rectangle right or down onto the near edges first, then back from the far
        // edges. A rectangle larger than the size ends past the near edge and reports false.
        if (rect.X < 0) {
            var shiftX = -rect.X;
            rect.X += shiftX;
        }
        if (rect.Y < 0) {
            var shiftY = 0 - rect.Y;
            rect.Y += shiftY;
        }
        if (rect.rxk() > size.Width) {
            var overflowX = size.Width - rect.rxk();
            rect.X += overflowX;
        }
        if (rect.jxz() > size.AnV()) {
            var overflowY = size.AnV() - rect.jxz();
            rect.Y += overflowY;
        }
        // Fitted is set to the shifted rectangle even when the method returns false.
        fitted = rect;
        if ((rect.X < 0) || (rect.Y < 0)) {
            return false;
        }
        if (rect.rxk() > size.Width) {
            return false;
        }
        if (rect.jxz() > size.AnV()) {
            return false;
        }
        return true;
    }
    #endregion

    #region BOUNDING
    /// <summary>
    /// Starts with left/top at 32767 and right/bottom at -32768, so the first rectangle always
    /// replaces them. With no rectangles these inverted limits are passed through unchanged.
    /// </summary>
    public static efT t6a(this IEnumerable<efT> rects) {
        var left = 32767;
        var top = 32767;
        var right = -32768;
        var bottom = -32768;
        foreach (var item in rects) {
            if (item.OxG() < left) {
                left = item.OxG();
            }
            if (item.MxF() < top) {
                top = item.MxF();
            }
            if (item.rxk() > right) {
                right = item.rxk();
            }
            if (item.jxz() > bottom) {
                bottom = item.jxz();
            }
        }
        return efT.Wxg(left, top, right, bottom);
    }
    #endregion
}
