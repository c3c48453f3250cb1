using System.Runtime.InteropServices;
using OpenTK;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// A vertex with a position and a texture coordinate (5 floats, 20 bytes; uv at offset 12).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TextureVertex : IUpdate
    {
        public Vector3 position;
        public Vector2 uv;

        public TextureVertex(Vector3 position, Vector2 uv)
        {
            this.position = position;
            this.uv = uv;
        }

        public Vector3 Position => position;

        public void MoveTo(Vector3 position) => this.position = position;

        public void Resize(Vector2 mousecoords) => position = new Vector3(mousecoords.X, mousecoords.Y, position.Z);
    }
}
