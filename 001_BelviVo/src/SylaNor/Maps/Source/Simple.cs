using System;
using Imaging;
using LanraVia.Geo;
using OpenTK;
using SylaNor.Maps.World.Shape;

namespace SylaNor.Maps.Source
{
    /// <summary>
    /// The plainest world: longitude is x and latitude is y, unscaled, on the plane z = 0. A grid
    /// over the unit square (as the texture reprojection draws) then covers the unit square.
    /// The camera stays where it is given.
    /// </summary>
    public class Simple : IWorldShape
    {
        public CameraPosition MoveCamera(CameraProperty eWhat, CameraPosition login, params object[] deltas) => login;

        public object GetCameraValue(CameraProperty eWhat, CameraPosition login) => null;

        public Vector3 ToWorldPosition(Coordinate geo) => new Vector3((float)geo.Longitude, (float)geo.Latitude, 0);

        public Coordinate ToGeoCoordinate(Vector3 world) => new Coordinate(world.Y, world.X);

        public Tuple<double, double> ToLatLon(Vector3 world) => Tuple.Create((double)world.Y, (double)world.X);

        public Matrix4 GetProjectionMatrix(IntRect transform) => Matrix4.CreateOrthographic(1f, 1f, 0f, 2f);

        public float Radius => 1f;

        public Vector3 ClampToSurface(Vector3 geo) => new Vector3(geo.X, geo.Y, 0);

        public Vector3 Normal(Vector3 world) => Vector3.UnitZ;

        public Vector3 ProjectToSurface(Vector3 geo) => new Vector3(geo.X, geo.Y, 0);

        public Vector3 ToSurfaceCoordinate(Vector3 world) => new Vector3(world.X, world.Y, 0);

        public Vector3 Offset => Vector3.Zero;
    }
}
