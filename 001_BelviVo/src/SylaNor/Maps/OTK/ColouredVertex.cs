using System.Runtime.InteropServices;
using OpenTK;
using OpenTK.Graphics;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// A vertex with a position and an RGBA colour (7 floats, 28 bytes; the colour at offset 12).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ColouredVertex : IUpdate
    {
        public const int Size = 28;

        public Vector3 position;
        public Color4 colour;

        public ColouredVertex(Vector3 position, Color4 colour)
        {
            this.position = position;
            this.colour = colour;
        }

        public Vector3 Position => position;

        public void MoveTo(Vector3 position) => this.position = position;

        public void Resize(Vector2 mousecoords) => position = new Vector3(mousecoords.X, mousecoords.Y, position.Z);
    }
}
