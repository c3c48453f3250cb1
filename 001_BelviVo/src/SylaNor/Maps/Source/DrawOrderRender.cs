/*
 * Integer ranks with wide gaps, from zero up to Last at the largest int.
 */
namespace SylaNor.Maps.Source
{
    using System;

    public enum DrawOrderRender
    {
        BasemapFirst = 0,
        FirstOverlay = 1,
        InfoOverlay = 1000,
        Dems = 11000,
        Drawing = 12000,
        Routes = 30000,
        Tracks = 40000,
        /// <summary>
        /// Its value falls between Drawing and Routes, not after Tracks.
        /// </summary>
        TrRtDelta = 15000,
        Pois = 70000,
        Labels = 70001,
        Photos = 140000,
        Waypoints = 150000,
        Last = 2147483647, // Int32.MaxValue
    }
}
