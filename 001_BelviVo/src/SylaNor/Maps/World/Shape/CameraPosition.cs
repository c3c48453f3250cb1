using Imaging;
using LanraVia.Geo;
using LanraVia.Maps;
using OpenTK;

namespace SylaNor.Maps.World.Shape
{
    /// <summary>
    /// The camera of a map control: where it is, where it looks and which way is up, with the
    /// values a world shape needs to move it. Ok tells whether a move gave a valid camera.
    /// </summary>
    public struct CameraPosition
    {
        public Vector3 Position;
        public Vector3 Lookat;
        public Vector3 Up;
        public IntRect ViewportSize;
        public int Level;
        public Coordinate GeoPosition;
        public float AltWorld;
        public double ResolutionMeterPerPixel;
        public Worldmodes Worldmode;
        public bool Ok;
    }
}
