using System.Runtime.InteropServices;
using OpenTK;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// A vertex with a position only (3 floats, 12 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniVertex : IUpdate
    {
        public const int Size = 12;

        public Vector3 position;

        public UniVertex(Vector3 position)
        {
            this.position = position;
        }

        public Vector3 Position => position;

        public void MoveTo(Vector3 position) => this.position = position;

        public void Resize(Vector2 mousecoords) => position = new Vector3(mousecoords.X, mousecoords.Y, position.Z);
    }
}
