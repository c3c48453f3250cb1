using System.Runtime.InteropServices;
using OpenTK;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// A vertex with a position, a normal and a texture coordinate (8 floats, 32 bytes). The
    /// shader attributes carry the names of the properties.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TextureVertexNormal : IUpdate
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector2 uv;

        public TextureVertexNormal(Vector3 position, Vector3 normal, Vector2 uv)
        {
            this.position = position;
            this.normal = normal;
            this.uv = uv;
        }

        public Vector3 Position => position;

        public Vector3 Normal => normal;

        public Vector2 TextureCoordinate => uv;

        public void MoveTo(Vector3 position) => this.position = position;

        public void Resize(Vector2 mousecoords) => position = new Vector3(mousecoords.X, mousecoords.Y, position.Z);
    }
}
