using System;
using LanraVia.Geo;

namespace BelviVo.UI
{
    /// <summary>
    /// Coordinate text box that reports after each edit whether the text is a valid coordinate.
    /// </summary>
    public class CoordinateBox : LabelCoordinatebox
    {
        public CoordinateBox(string label, Coordinate coordinate, Action<bool> validChanged, int width = 0, int maxWidth = 0)
            : base(label, Coordinatesystems.ToStringCoo(coordinate), width, maxWidth)
        {
            OnNewValue += sender => validChanged?.Invoke(Coordinate != null);
        }
    }
}
