using System;

namespace SylaNor.Maps.Dashboard
{
    /// <summary>
    /// Where a dashboard panel sits in the map window and how its text is placed in it.
    /// </summary>
    [Flags]
    public enum PanelAllign
    {
        TopLeft = 0,
        Right = 1,
        Top = 2,
        CenterHorizontally = 4,
        DynamicWidth = 8,
        DynamicHeight = 16,
        CenterTextHorizontally = 32,
        CenterTextVertically = 64,
        AllignTextBottom = 128,
    }
}
