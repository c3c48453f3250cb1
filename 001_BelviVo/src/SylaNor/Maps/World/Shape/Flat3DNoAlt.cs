/*
 * Maps between flat world positions and geographic coordinates with altitude pinned to zero. World
 * X and Y are longitude and latitude scaled by the shared factor and shifted by Offset; the
 * reverse path goes through the main layer's projection.
 */
using Imaging;
using OpenTK;
using LanraVia.Geo;
using static LanraVia.Geo.Units;

namespace SylaNor.Maps.World.Shape
{
    public class Flat3DNoAlt : Flat3D
    {
        public Flat3DNoAlt(IMapLayer layer)
            : base(layer)
        {
        }

        public override Coordinate ToGeoCoordinate(Vector3 offset)
        {
            var from = new Coordinate {Unit = _bb.Unit};
            from.Longitude = (offset.X + Offset.X)/_factor;
            from.Latitude = (offset.Y + Offset.Y)/_factor;
            // Offset.Z is ignored, so every result lies on the ground plane.
            from.Altitude = 0;
            return (Coordinate) _mainLayer.ProjectCoordinate(from);
        }

        public override Vector3 ToWorldPosition(Coordinate c)
        {
            float x;
            float z;
            if (c.Unit == eUnits.KDeg && _bb.Unit == eUnits.Pixel)
            {
                _mainLayer.ToPixel(c, out x, out z);
                // Flips the pixel row so Y grows upward, e.g. height 100 and row 10 give 90.
                z = (float) _bb.Height - z;
                return (Vector3) new Vector3d(x*_factor - Offset.X, z*_factor - Offset.Y, 0);
            }
            if (c.Unit == _bb.Unit)
            {
                return (Vector3) new Vector3d(c.Longitude*_factor - Offset.X, c.Latitude*_factor - Offset.Y, 0);
            }
            // Any other unit pairing falls back to the origin.
            return Vector3.Zero;
        }
    }
}
