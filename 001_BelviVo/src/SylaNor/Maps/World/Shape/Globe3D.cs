/*
 * Models the world as a sphere of radius 1,000,000 centred on the origin, with +Z pointing to the
 * north pole, and drives a perspective camera around it. ToWorldPosition and ToGeoCoordinate
 * convert between latitude/longitude/altitude and 3D vectors. MoveCamera uses those conversions
 * and RotateCamera to turn input deltas into a new CameraPosition. It then recomputes AltWorld and
 * flags the result as not Ok when the altitude leaves the allowed band. GetCameraValue derives the
 * visible area, tile level and view range from the camera's height above the surface through
 * RealFovY. All of them share the _defaults settings filled in by the constructor, and the static
 * helpers cast object arguments, so a wrong type throws InvalidCastException.
 */
using System;
using System.Linq;
using LanraVia.Geo;
using OpenTK;
using LanraVia.Maps;
using SylaNor.Maps.OTK;
using LanraVia.Tiles;
using Imaging;

using eMouseStatus = LanraVia.Maps.eMouseStatus;
using System.Runtime.CompilerServices;
namespace SylaNor.Maps.World.Shape {
  public class Globe3D : IWorldShape {
    CamSettings _defaults;
    int _minLevel;
    int _maxLevel;
    /// <summary>
    /// Applied as a multiplier in ToWorldPosition and as a divisor in ToGeoCoordinate, so the two
    /// conversions stay inverse to each other for any non-zero value.
    /// </summary>
    float _altScale; //Höhenüberhöhung

    public float Radius { [MethodImpl(MethodImplOptions.NoInlining)] get { return _defaults.Radius; } }
    public Vector3 Offset { [MethodImpl(MethodImplOptions.NoInlining)] get { return _offset; } }
    /// <summary>
    /// Never reassigned after initialisation, so Offset is always the zero vector, which is the
    /// globe centre.
    /// </summary>
    readonly Vector3 _offset = new Vector3();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Globe3D(IMapLayer layer) 
    {
      _defaults.Radius = 1000000;
      _defaults.ZNear = 10;
      // The far plane is 1,800,000 units and the near plane is 10 units. AltWorldMin is 20 and
      // AltWorldMax is 1,300,000, all derived from the radius.
      _defaults.ZFar = _defaults.Radius * 1.8f;

      _minLevel = GetMinLevel(layer);
      _maxLevel = GetMaxLevel(layer);
      _altScale = 1f;
      _defaults.AltWorldMin = 20;
      _defaults.AltWorldMax = _defaults.Radius * 1.3f;
      _defaults.FovY = 60;
    }


    #region Shape interface
    [MethodImpl(MethodImplOptions.NoInlining)]
    public object GetCameraValue(CameraProperty prop, CameraPosition cp)
    {
      switch (prop)
      {
      case CameraProperty.ShowArea:
        {
          // RealFovY gives the angular width in degrees that the camera sees on the ground. The
          // area around the point under the camera is grown by half of that width. For example, at
          // an altitude of 1,000,000 the span is about 66.2°, so the expansion is about 33.1°.
          double alt = RealFovY(cp.Position);
          var result = new LocationArea(ToGeoCoordinate(cp.Position));
          result.ExpandDegree(alt / 2);
          return result;
        }
      case CameraProperty.TileLevel:
        {
          var alt = RealFovY(cp.Position);
          return TileLevel.GetTileLevel(alt);
        }
      // The height passed here is the camera's distance from the centre minus the radius. It is
      // negative when the camera is below the surface.
      case CameraProperty.Sichtweite: return (float)Calculations.SichtweiteDegree(_defaults.Radius, cp.Position.Length - Radius);
      case CameraProperty.InfoNearFar:
        return
          "Near : " + _defaults.ZNear + " m" +
          "\r\nFar : " + _defaults.ZFar + " m";

      }
      // Any property not handled above yields null.
      return null;
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public CameraPosition MoveCamera(CameraProperty Method, CameraPosition current, params object[] deltas)
    {   
      var result = current;

      switch (Method)
      {
        case CameraProperty.MoveNorth:
        case CameraProperty.MoveSouth:
          {
            // Each value is unboxed with a cast to float, so a boxed double or int throws. The
            // factor is taken from deltas[1] times deltas[3], and deltas[2] is the rotation axis
            // through the origin. deltas[0] is not read here.
            float factor = -(float)deltas[1] * (float)deltas[3];
            result = RotateCamera(current, (OpenTK.Vector3)deltas[2], OpenTK.Vector3.Zero, factor);
            break;
          }
        case CameraProperty.MoveWest:
        case CameraProperty.MoveEast:
          {
            float radians = (float)deltas[1] * (float)deltas[2];
            // Rotating about +Z through the origin changes only longitude. The angle is deltas[1]
            // times deltas[2].
            result = RotateCamera(current, new OpenTK.Vector3(0, 0, 1), OpenTK.Vector3.Zero, radians);
            break;
          }
        case CameraProperty.DragMove:
          {
            var from = ToGeoCoordinate((OpenTK.Vector3)deltas[0]);
            var to = ToGeoCoordinate((OpenTK.Vector3)deltas[1]);
            // Both screen-picked world points are reduced to geo coordinates, and their latitude
            // and longitude differences are dispatched recursively as MoveNorth and MoveEast. For
            // example, dragging from 10°/20° to 12°/25° gives m = 2, so MoveNorth gets a factor of
            // -2. It also gives m1 = 5, so MoveEast rotates by 5. A zero difference skips its
            // call.
            float m = (float)(GetLatitude(to) - GetLatitude(from));
            float m1 = (float)(GetLongitude(to) - GetLongitude(from));
            result = current;
            if (m != 0)
              result = MoveCamera(CameraProperty.MoveNorth, result, null, 1f, deltas[2], m);
            if (m1 != 0)
              result = MoveCamera(CameraProperty.MoveEast, result, null, 1f, m1);
            break;
          }
        case CameraProperty.DragRotate:
          {
            var fRad = (float)deltas[0];
            var center = (OpenTK.Vector3)deltas[1];
            var axis = (OpenTK.Vector3)deltas[2];
            var sz = (CurrentMouseKeysStatus)deltas[3];
            if (sz.dragdirection == eMouseStatus.DragVertical)
            {
              // For a vertical drag, the rotation uses a quarter of the magnitude of fRad, and its
              // direction comes only from the sign of Dy. For example, fRad = -0.8 with Dy = 5
              // gives 0.2, while Dy = 0 gives no rotation. Drags in any other direction leave the
              // camera unchanged.
              float z = Math.Abs(fRad / 4f) * GetSign(sz.Dy);
              result = RotateCamera(current, axis, center, z);
            }
            else if (sz.dragdirection == eMouseStatus.DragHorizontal)
            {
              // The vector passed as the center is used here as the rotation axis through the
              // origin.
              result = RotateCamera(current, center, OpenTK.Vector3.Zero, -fRad);
            }
            break;
          }
        case CameraProperty.Closer:
          {
            // The camera moves 15% of the way toward the target point in deltas[1] for each unit
            // of deltas[0]. A negative delta moves it away. Lookat and Up stay as they were.
            float mod = (float)deltas[0] * 0.15f;

            var v = ScaleVector(SubtractVectors((OpenTK.Vector3)deltas[1], current.Position), mod);

            result.Position = AddVectors(result.Position, v);
            result.Ok = true;
            break;
          }
        case CameraProperty.Center:
          {
            var tN = (Coordinate)deltas[0];
            // Coordinate is a reference type, so this overwrites the altitude on the caller's
            // coordinate object. That keeps the current height while jumping to the new place.
            SetAltitude(tN, current.AltWorld);

            result.Position = ToWorldPosition(tN);

            result.Lookat = OpenTK.Vector3.Zero;
            result.Ok = true;
            break;
          }
        case CameraProperty.ResetNorth:
          result.Lookat = OpenTK.Vector3.Zero;
          result.Up = new OpenTK.Vector3(0, 0, 1);
          result.Ok = true;
          break;
        case CameraProperty.ShowArea:
          {
            var area = (LocationArea)deltas[0];
            if (!IsAreaDefined(area))
              area = (LocationArea)GetWorldArea();

            // A single-point area cannot define a zoom, so the current height is kept. Either way,
            // LimitAltWorld receives the height by reference before it is used.
            double alt = IsSinglePointArea(area) ? current.AltWorld : AltitudeForArea(area);
            _defaults.LimitAltWorld(ref alt);

            var center = (Coordinate)GetAreaCenter(area);
            SetAltitude(center, alt);

            result.Position = ToWorldPosition(center);
            result.Lookat = OpenTK.Vector3.Zero;
            result.Up = new OpenTK.Vector3(0, 0, 1);
            result.Ok = true;
            break;
          }
      }

      // Unhandled properties, and RotateCamera's early return, keep the Ok flag of the incoming
      // position.
      if (!result.Ok) return result;

      // A zero Up vector would make the view undefined, so it falls back to +Z.
      if (VectorsEqual(result.Up, OpenTK.Vector3.Zero)) result.Up = new OpenTK.Vector3(0, 0, 1);

      result.AltWorld = GetAltWorld(result.Position);
      // The position is still returned when it is out of range. Only Ok is cleared, so callers
      // must check it before applying the result.
      if (!IsWithinRange(result.AltWorld, _defaults.AltWorldMin, _defaults.AltWorldMax))
        result.Ok = false;
      return result;
    }

    #endregion

    #region Weltkoordinaten und Positionsumrechnungen
    [MethodImpl(MethodImplOptions.NoInlining)]
    public OpenTK.Matrix4 GetProjectionMatrix(IntRect block)
    {
      // The vertical field of view from the settings is in degrees and is converted to radians for
      // OpenTK.
      var fovy = _defaults.Fovy(block.GetHeight());
      var aspect_ratio = block.Width / (float)block.GetHeight();
      return OpenTK.Matrix4.CreatePerspectiveFieldOfView(fovy * (float)(Math.PI / 180), aspect_ratio, _defaults.ZNear, _defaults.ZFar);
    }
    /// <summary>
    /// Erdkoordinaten ermitteln
    /// ==> Hier arbeiten wir mit der reinen Kugel!
    /// </summary>
    /// <param name="direction"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Coordinate ToGeoCoordinate(OpenTK.Vector3 direction)
    {
      var result = new Coordinate();

      // When X and Y are both zero the vector lies on the polar axis. In that case latitude and
      // longitude keep the defaults of a new Coordinate, and only the altitude is filled in.
      double XquaYquad = direction.X * direction.X + direction.Y * direction.Y;
      if (XquaYquad != 0) //Sonderfall Pol
      {
        var h = Math.Sqrt(XquaYquad);
        var z = Math.Atan(direction.Z / h) * 180 / Math.PI;

        result.Latitude = z;

        var x = direction.X / h;
        // Acos yields 0–180°, and the sign of Y then picks the western half. For example, (0, 1e6,
        // 0) gives longitude 90, and (0, -1e6, 0) gives -90. Float rounding can push x slightly
        // past ±1, which makes Acos return NaN, hence the reset to 0.
        var r = Math.Acos(x);

        result.Longitude = r * 180 / Math.PI;

        if (double.IsNaN(result.Longitude))
        {
          result.Longitude = 0;
        }

        if (direction.Y < 0)
        {
          result.Longitude *= -1;
        }

        result.Normalize();
      }

      // The altitude is the distance from the centre minus the radius, divided by the vertical
      // exaggeration. It is negative below the surface.
      result.Altitude = (Math.Sqrt(XquaYquad + direction.Z * direction.Z) - _defaults.Radius) / _altScale;

      return result;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Tuple<double, double> ToLatLon(OpenTK.Vector3 direction)
    {
      return new Tuple<double, double>(0, 0);
    }
    /// <summary>
    /// Gibt die Position auf der Erde zur Erdkoordinate hinter der geo-Position plus der Höhe zurück
    /// </summary>
    /// <param name="geo"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public OpenTK.Vector3 ToWorldPosition(Coordinate geo)
    {
      var lonR = geo.Longitude * (Math.PI / 180);
      var latR = geo.Latitude * (Math.PI / 180);
      // This is the inverse of ToGeoCoordinate: a standard spherical-to-Cartesian conversion
      // computed in double. For example, latitude 0, longitude 90 and altitude 0 give about (0,
      // 1,000,000, 0).
      var len = _defaults.Radius + geo.Altitude * _altScale;
      return ToVector3(new OpenTK.Vector3d(
            len * Math.Cos(latR) * Math.Cos(lonR),
            len * Math.Cos(latR) * Math.Sin(lonR),
            len * Math.Sin(latR)
        ));
    }

    /// <summary>
    /// Einheitsvektor in Richtung der Weltposition
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public OpenTK.Vector3 Normal(OpenTK.Vector3 world)
    {
      return GetUnitVector(world);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public OpenTK.Vector3 ClampToSurface(OpenTK.Vector3 a) { return GetUnitVector(a); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public OpenTK.Vector3 ProjectToSurface(OpenTK.Vector3 a) { return ScaleVector(GetUnitVector(a), _defaults.Radius); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public OpenTK.Vector3 ToSurfaceCoordinate(OpenTK.Vector3 a) { return ScaleVector(HelperOGL.SafeNormalize(a), _defaults.Radius) * 1.2f; }
    #endregion// Weltkoordinaten und Positionsumrechnungen

    #region Camera

    /// <summary>
    /// Drehung der Kamera im Raum
    /// </summary>
    /// <param name="axis">the axis for rotation</param>
    /// <param name="center">the Center for rotation</param>
    /// <param name="rad">rotation angle</param>
    /// <returns>the camera modification</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    CameraPosition RotateCamera(CameraPosition cp, OpenTK.Vector3 axis, OpenTK.Vector3 center, float rad)
    {
      if (VectorsEqual(axis, center))
        return cp; //Jede weitere Achsendrehung um die eigene Achse macht die Kameradrehung obsolet

      // A fresh CameraPosition is used, so AltWorld is not carried over. MoveCamera recomputes it
      // afterwards from the rotated position.
      CameraPosition result = new CameraPosition();

      result.Position = HelperOGL.RotateAroundAxis(cp.Position, center, axis, rad);
      result.Lookat = RotateVector(cp.Lookat, center, axis, rad);
      result.Up = RotateVector(cp.Up, center, axis, rad);
      result.Ok = true;
      return result;
    }

    /// <summary>
    /// Sichtfeld in Grad bei der Höhe der Kamera-Position
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    double RealFovY(OpenTK.Vector3 pos)
    {
      var result = 1d;
      // The view cone's linear width at this height is 2·tan(FovY/2)·altitude. Dividing by the
      // radius turns it into a central angle in radians, which is then converted to degrees. For
      // example, at an altitude of 10,000 with FovY 60, the span is about 0.66°. At or below the
      // surface the method returns 1.
      var AltWorld = pos.Length - _defaults.Radius;
      if (AltWorld > 0)
      {
        var altY = _defaults.FovY / 2f * (Math.PI / 180);
        result = (Tangent(altY) * AltWorld * 2) / _defaults.Radius * (180 / Math.PI);
      }
      return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    float GetAltWorld(OpenTK.Vector3 pos) { return pos.Length - _defaults.Radius; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    double AltitudeForArea(LocationArea a)
    {
      return ComputeSeeAltitude(a, _defaults.FovY, _defaults.Radius);
    }
    #endregion // Camera

    #region Funktions-Hilfsmethoden
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int GetMinLevel(object layer)
    {
      return ((IMapLayer)layer).MinLevel;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int GetMaxLevel(object layer)
    {
      return ((IMapLayer)layer).MaxLevel;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static double SichtweiteToDegree(double radius, double height)
    {
      return Calculations.SichtweiteDegree(radius, height);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int ToTileLevel(double tileWidthDegree)
    {
      return TileLevel.GetTileLevel(tileWidthDegree);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void ExpandArea(object area, double degrees)
    {
      ((LocationArea)area).ExpandDegree(degrees);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool IsAreaDefined(object area)
    {
      return ((LocationArea)area).IsDef;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetWorldArea()
    {
      return LocationArea.World;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool IsSinglePointArea(object area)
    {
      return ((LocationArea)area).IsSinglePoint;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetAreaCenter(object area)
    {
      return ((LocationArea)area).Center;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetAltitude(object coordinate, double altitude)
    {
      ((Coordinate)coordinate).Altitude = altitude;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static double GetLatitude(object coordinate)
    {
      return ((Coordinate)coordinate).Latitude;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static double GetLongitude(object coordinate)
    {
      return ((Coordinate)coordinate).Longitude;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static OpenTK.Vector3 SubtractVectors(OpenTK.Vector3 a, OpenTK.Vector3 b)
    {
      return OpenTK.Vector3.Subtract(a, b);
    }
    internal static OpenTK.Vector3 ScaleVector(OpenTK.Vector3 x, float y) { return x * y; }
    internal static OpenTK.Vector3 AddVectors(OpenTK.Vector3 a, OpenTK.Vector3 b) { return a + b; }

    internal static int GetSign(int x) { return Math.Sign(x); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool VectorsEqual(OpenTK.Vector3 a, OpenTK.Vector3 b)
    {
      // OpenTK's == compares components exactly, with no tolerance, so vectors that differ only by
      // rounding count as different.
      return a == b;
    }

    /// <summary>
    /// test pos is in limit
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="limit1"></param>
    /// <param name="limit2"></param>
    /// <returns></returns>
    internal static bool IsWithinRange(double pos, double limit1, double limit2) { return LanraVia.HelperX.IsBetween(pos, limit1, limit2); }

    internal static OpenTK.Matrix4 CreatePerspective(float fovy, float aspect, float zNear, float zFar) { return OpenTK.Matrix4.CreatePerspectiveFieldOfView(fovy, aspect, zNear, zFar); }
    internal static double SquareRoot(double a) { return Math.Sqrt(a); }
    internal static void SetLatitude(object coordinate, double v) { ((Coordinate)coordinate).Latitude = v; }
    internal static double ArcCos(double x) { return Math.Acos(x); }
    internal static void SetLongitude(object coordinate, double v) { ((Coordinate)coordinate).Longitude = v; }
    internal static bool IsNaNValue(double v) { return double.IsNaN(v); }
    internal static void NormalizeCoordinate(object coordinate) { ((Coordinate)coordinate).Normalize(); }
    internal static double Cosine(double v) { return Math.Cos(v); }
    internal static double Sine(double v) { return Math.Sin(v); }
    /// <summary>
    /// Narrowing to float limits precision to about 0.06 units at radius 1,000,000.
    /// </summary>
    internal static OpenTK.Vector3 ToVector3(OpenTK.Vector3d v) { return (OpenTK.Vector3)v; }

    /// <summary>
    /// Used both for surface normals and for ClampToSurface, so both return a vector of length 1
    /// for any non-zero input.
    /// </summary>
    internal static OpenTK.Vector3 GetUnitVector(OpenTK.Vector3 a) { return HelperOGL.SafeNormalize(a); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static OpenTK.Vector3 RotateVector(OpenTK.Vector3 v, OpenTK.Vector3 center, OpenTK.Vector3 axis, float angle)
    {
      return HelperOGL.RotateAroundAxis(v, center, axis, angle);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static double Tangent(double angle)
    {
      return Math.Tan(angle);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static double ComputeSeeAltitude(object area, double fovY, float radius)
    {
      // Casts the area to LocationArea and leaves the height calculation to
      // Calculations.AltToSeeArea, using the vertical field of view and the radius.
      return Calculations.AltToSeeArea((LocationArea)area, fovY, radius);
    }
    #endregion
  }
}
