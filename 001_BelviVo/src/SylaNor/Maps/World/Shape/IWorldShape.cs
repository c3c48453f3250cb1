using OpenTK;
using LanraVia.Geo;

namespace SylaNor.Maps.World.Shape;

public interface IWorldShape
{
    /// <summary>
    /// deltas is an untyped params array, so the number and meaning of its values depend on eWhat.
    /// </summary>
    CameraPosition MoveCamera(CameraProperty eWhat, CameraPosition login, params object[] deltas);
    /// <summary>
    /// This returns object, so callers must cast it according to the eWhat they asked for.
    /// </summary>
    object GetCameraValue(CameraProperty eWhat, CameraPosition login);
    /// <summary>
    /// Transforms geocoordinates to world (vector3: x,y,z)
    /// </summary>
    /// <param name="geo"></param>
    /// <returns></returns>
    Vector3 ToWorldPosition(Coordinate geo);
    /// <summary>
    /// transfroms world to geolocation Lat,Lon
    /// </summary>
    /// <param name="world"></param>
    /// <returns></returns>
    Coordinate ToGeoCoordinate(Vector3 world);
    /// <summary>
    /// transformes world to radius and winkel in world
    /// </summary>
    /// <param name="world">the world vector</param>
    /// <returns>Tuple: winkel in radius (winkel in radius, radius)</returns>
    System.Tuple<double, double> ToLatLon(Vector3 world);
    /// <summary>
    /// Creates a transform matrix from vector with 7 variables (size, angles and rotation center)
    /// </summary>
    /// <param name="transform"></param>
    /// <returns>transform matrix</returns>
    Matrix4 GetProjectionMatrix(Imaging.IntRect transform);
    /// <summary>
    /// Gets the Radius of the world
    /// </summary>
    float Radius{get;}
    /// <summary>
    /// These surface helpers take and return Vector3, even where the parameter is named geo. Only
    /// ToWorldPosition takes a Coordinate.
    /// </summary>
    Vector3 ClampToSurface(Vector3 geo);
    Vector3 Normal(Vector3 world);
    Vector3 ProjectToSurface(Vector3 geo);
    Vector3 ToSurfaceCoordinate(Vector3 world);
    Vector3 Offset { get;}
}
