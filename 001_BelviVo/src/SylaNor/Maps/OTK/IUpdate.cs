/*
 * Contract for objects moved to a world position and resized.
 */
using OpenTK;

namespace SylaNor.Maps.OTK;

public interface IUpdate
{
    void MoveTo(Vector3 position);
    void Resize(Vector2 mousecoords);
    Vector3 Position { get;}
}
