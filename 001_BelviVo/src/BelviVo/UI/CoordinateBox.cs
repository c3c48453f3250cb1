using System;
using Eto.Forms;
using LanraVia.Geo;

namespace BelviVo.UI
{
    /// <summary>
    /// Coordinate box that reports after each change whether its text is a valid coordinate.
    /// </summary>
    public class CoordinateBox : LabelCoordinatebox
    {
        public CoordinateBox(string label, Coordinate coordinate, Action<bool> validChanged, int width = 0, int maxWidth = 0)
            : base(label, "", width, maxWidth)
        {
            Coordinate = coordinate;
            OnNewValue += (TextControl sender) => validChanged(Coordinate != null);
        }
    }
}
