/*
 * Places a flat map layer in a 3D world for an OpenTK camera and moves that camera over it. A
 * geographic coordinate becomes a world position by multiplying by _factor and subtracting Offset;
 * ToGeoCoordinate and ToLatLon reverse this. For a meters bounding box, the vertical axis is also
 * flipped against the box height. setFactors derives _factor, the clip planes and Radius from
 * AltWorldMax, so the constructor calls it before Offset is set. MoveCamera applies one camera
 * operation, then rejects any result whose altitude falls outside the configured range.
 */
using SylaNor.Maps.OTK;
using Imaging;
using LanraVia;
using LanraVia.Geo;
using static LanraVia.Geo.Units;
using LanraVia.Maps;
using System;
using static SylaNor.Maps.OTK.HelperOGL;

namespace SylaNor.Maps.World.Shape
{

    public class Flat3D : IWorldShape
    {
        /// <summary>
        /// /MainLayer
        /// </summary>
        protected IMapLayer _mainLayer;

        /// <summary>
        /// Bounding box of the main layer, taken when the object is built; its Unit picks which
        /// conversion branch every method uses, and its Height is the axis that meters coordinates
        /// are flipped against.
        /// </summary>
        protected LocationArea _bb;
        /// <summary>
        /// Umrechnungsfactor geogr. zu plan.
        /// </summary>
        protected double _factor;
        /// <summary>
        /// Camera limits shared by all methods: altitude range, field of view, clip planes and
        /// Radius, partly filled by the constructor and partly by setFactors.
        /// </summary>
        protected CamSettings _defaults;
        /// <summary>
        /// Altitude scale between geographic and world Z; the constructor sets it to 1 and nothing
        /// here changes it.
        /// </summary>
        private double _altScale;

        /// <summary>
        /// World position of the bounding box center, subtracted from every converted coordinate so
        /// the map sits around the origin; the setter always forces Z to 0, so altitude never
        /// becomes part of the shift.
        /// </summary>
        public OpenTK.Vector3 Offset
        {
            get { return _offset; }
            private set
            {
                _offset.X = value.X;
                _offset.Y = value.Y;
                _offset.Z = 0;
            }
        }
        OpenTK.Vector3 _offset;

        /// <summary>
        /// Vertical field of view and aspect ratio, kept from the last GetProjectionMatrix call;
        /// _ar starts at 1 so ShowArea works before any projection is built.
        /// </summary>
        float _fovy;
        float _ar;

        public float Radius => _defaults.Radius;

        public Flat3D(IMapLayer ml)
        {
            this._offset = OpenTK.Vector3.Zero;
            _ar = 1;
            _mainLayer = ml;
            _bb = ml.Boundingbox.Clone();
            // Top altitude is twice the larger box side, e.g. a 4000 by 3000 box gives 8000.
            _defaults.AltWorldMax = (float)(Math.Max(_bb.Width, (_bb.Height)) * 2);
            _altScale = 1;
            int l = 0;
       
            // The lowest altitude halves the top once per level the layer spans, then once more;
            // with 8000 and five levels that is 8000 >> 5 = 250, halved to 125.
            l = (int)(_defaults.AltWorldMax) >> _mainLayer.MaxLevel - _mainLayer.MinLevel;
            _defaults.AltWorldMin = l;
            _defaults.AltWorldMin /= 2;
            _defaults.FovY = 60;
     
            
            // Factors must exist before ToWorldPosition runs, because it multiplies by _factor.
            setFactors(_mainLayer.MinLevel, OpenTK.Vector3.Zero);
      
            // Offset is still zero here, so the center's raw world position becomes the shift and
            // later conversions put the center at the origin.
            Offset = ToWorldPosition(_bb.Center);

        }

        public OpenTK.Matrix4 GetProjectionMatrix(IntRect sz)
        {
            // The aspect ratio is stored because ShowArea in GetCameraValue widens the area by it.
            _ar = (float)sz.Width / (float)sz.Height();
            _fovy = _defaults.Fovy(sz.Height());
            // The field of view is kept in degrees and converted to radians only for OpenTK.
            return OpenTK.Matrix4.CreatePerspectiveFieldOfView(_fovy * (float)Math.PI / 180.0f, _ar, _defaults.ZNear, _defaults.ZFar);
        }
 
        public virtual Coordinate ToGeoCoordinate(OpenTK.Vector3 world)
        {
            var c = new Coordinate();
    
            c.Unit = _bb.Unit;
            // Undoes the forward mapping by adding Offset back and dividing by _factor, before the
            // layer projects the result.
            c.Longitude = (double)(world.X + Offset.X) / _factor;
            c.Latitude = (double)(world.Y + Offset.Y) / _factor;
            c.Altitude = world.Z / _altScale;
            return (Coordinate)_mainLayer.ProjectCoordinate(c);
        }

        public Tuple<double,double> ToLatLon(OpenTK.Vector3 world)
        {
       

            if (_bb.Unit == eUnits.METERS)
            {
                double x = (world.X + Offset.X) / _factor;
                // Y is flipped against the box height and both values are rounded to whole units;
                // e.g. world (0,0), Offset (50000,37500), factor 25 gives (2000, 1500) for a
                // 3000-high box. Other units always yield (0,0).
                double y = _bb.Height - (world.Y + Offset.Y) / _factor;

                return Tuple.Create(Math.Round(x, 0), Math.Round(y, 0));
            }
            return Tuple.Create(0d,0d);
        }

        public virtual OpenTK.Vector3 ToWorldPosition(Coordinate geo)
        {
      float x;
      float z;
      if (geo.Unit == eUnits.RAD)
      {
        if (_bb.Unit == eUnits.METERS)
        {
          // Radian input on a meters layer goes through the layer's pixel conversion, and the
          // pixel row is flipped against the box height so north points to +Y.
          _mainLayer.ToPixel(geo, out x, out z);
          z = (float)_bb.Height - z;
          var r= new OpenTK.Vector3d(x * _factor - Offset.X, z * _factor - Offset.Y, geo.Altitude * _altScale);
          return (OpenTK.Vector3)r;
        }
      }
            // Otherwise only matching units are scaled; any other unit pair maps to the origin.
            if (geo.Unit == _bb.Unit)
                return (OpenTK.Vector3)new OpenTK.Vector3d(geo.Longitude * _factor - Offset.X, geo.Latitude * _factor - Offset.Y, geo.Altitude * _altScale);
            return OpenTK.Vector3.Zero;
        }
    
        public object GetCameraValue(CameraProperty art, CameraPosition camera)
        {
            switch (art)
            {
                case CameraProperty.Zoom:
                    // Zoom is the camera height per world-scaled viewport pixel, the larger
                    // viewport side being used.
                    return camera.Position.Z / (Math.Max(camera.ViewportSize.Width, camera.ViewportSize.Height()) * _factor);
                case CameraProperty.Sichtweite:
                    return 180f; // max
                case CameraProperty.TileLevel:
                    // Starts at the top altitude and halves it per level until it drops below the
                    // camera altitude, capped at MaxLevel; e.g. top 8000 and camera 1500 pass
                    // 8000, 4000 and 2000, giving MinLevel + 3.
                    int level = _mainLayer.MinLevel;
                    float alt = _defaults.AltWorldMax;
                    for (int i = 0; i < _mainLayer.MaxLevel - _mainLayer.MinLevel; i++)
                    {
                        if (alt < camera.AltWorld)
                            break;
                        if (level == _mainLayer.MaxLevel)
                            break;
                        alt /= 2;
                        level++;
                    }
                    return level;
                case CameraProperty.Center:
                case CameraProperty.AltWorld:
                case CameraProperty.ResetNorth:
                case CameraProperty.UpdateFactors:
                    return null;
                case CameraProperty.ShowArea:
                    LocationArea a = new LocationArea(camera.GeoPosition);
                    double v = GetVisibleExtent(camera.AltWorld);
                    float p = 0.6F;
                    // The shown area spans 0.6 of the visible extent each way around the camera
                    // point, widened horizontally by the aspect ratio.
                    a.ExpandDegree(v * p * _ar, v * p );

                    return a;
                case CameraProperty.InfoNearFar:
                    return "Clipping [" + _defaults.ZNear.ToString("0.000") + " < " + _defaults.ZFar.ToString("0.000") + "] @ " + _factor.ToString("0.000");
            }
            return null;
        }

        public CameraPosition MoveCamera(CameraProperty art, CameraPosition camera, params object[] deltas)
        {
            CameraPosition Resch = camera;

            switch (art)
            {
                case CameraProperty.MoveNorth:
                case CameraProperty.MoveSouth:
                case CameraProperty.MoveWest:
                case CameraProperty.MoveEast:
                    // Step size grows with the camera's distance from the origin; a position 1800
                    // away moves 100 units per unit of deltas[1] along the direction deltas[0].
                    float mps = camera.Position.Length / 18;
                    OpenTK.Vector3 deltaNSOWNE = (OpenTK.Vector3)deltas[0] * (float)deltas[1] * mps;
                    Resch = MoveBy(camera, deltaNSOWNE);
                    break;
                case CameraProperty.Closer:
                    float delta = (float)deltas[0];
                    OpenTK.Vector3 dirtozero = OpenTK.Vector3.Subtract((OpenTK.Vector3)deltas[1], camera.Position);
                    // Moves 15 percent of deltas[0] times the vector to the target in deltas[1];
                    // e.g. delta 1 and a target 100 away moves 15 units toward it, and a negative
                    // delta moves away.
                    delta *= .15f;
                    OpenTK.Vector3 dir = OpenTK.Vector3.Multiply(dirtozero, delta);
                    Resch = MoveBy(camera, dir);
                    break;
                case CameraProperty.AltMax:
                    _defaults.AltWorldMax = ((float)deltas[0]);
                    // A new top altitude changes _factor, so factors are recomputed; Ok is left as
                    // it came in.
                    setFactors(_mainLayer.MinLevel, OpenTK.Vector3.Zero);
                    break;
                case CameraProperty.AltWorld:
                    {
                        Resch.Position.Z = (float)deltas[0] * (float)_factor;
                        Resch.Ok = true;
                        break;
                    }

                case CameraProperty.Zoom:
                    float cged = (float)deltas[0];
                    if (_bb.Unit == eUnits.METERS)
                    {
                        // Height is inverse to the zoom value; with factor 25, zoom 2 gives Z
                        // 12500, so AltWorld becomes 500.
                        Resch.Position.Z = (float)(1000 * _factor / cged);
                        Resch.Lookat = ProjectToSurface(Resch.Position);
                        Resch.Ok = true;
                    }
                    break;
                case CameraProperty.DragRotate:
                    var delta4 = ((float)deltas[0]);
                    // deltas[3] must hold a CurrentMouseKeysStatus. Only horizontal drags rotate Up
                    // about the Z axis; vertical drags reject the move.
                    var m = (CurrentMouseKeysStatus)deltas[3];
                    if (m.dragdirection == eMouseStatus.DragVertical)
                    {
                        Resch.Ok = false;
                    }
                    else if (m.dragdirection == eMouseStatus.DragHorizontal)
                    {
                        // Up is rotated about the world Z axis through the origin, so it stays in
                        // the XY plane and survives the Up check at the end.
                        Resch.Up = RotateAroundAxis(camera.Up, OpenTK.Vector3.Zero, new OpenTK.Vector3(0, 0, 1), -delta4);
                        Resch.Ok = true;
                    }
                    break;
                case CameraProperty.DragMove:
                    OpenTK.Vector3 delta5 = (OpenTK.Vector3)deltas[0];
                    // The camera is shifted by the difference between the two drag points,
                    // deltas[1] minus deltas[0].
                    Resch = MoveBy(camera, (OpenTK.Vector3)deltas[1] - delta5);
                    break;
                case CameraProperty.Center:
                    {
                        Coordinate cg = (Coordinate)deltas[0];
                        if (Coordinate.IsCoordinateOk(cg))
                        {
                            if (cg.Unit == eUnits.METERS)
                            {
                                // A meters coordinate has its latitude flipped against the box
                                // height first, the same flip ToLatLon applies.
                                var g = new Coordinate((float)_bb.Height - cg.Latitude, cg.Longitude);
                                g.Unit = eUnits.METERS;
                                Resch.Position = ToWorldPosition(g);
                            }
                            else
                                Resch.Position = ToWorldPosition(cg);
                            // Centering keeps the current height and only moves X and Y.
                            Resch.Position.Z = camera.Position.Z;
                            Resch.Lookat = ProjectToSurface(Resch.Position);
                            Resch.Ok = true;
                        }
                    }
                    break;

                case CameraProperty.ShowArea:
                    var gbg = (LocationArea)deltas[0];
                    if (LocationArea.IsValid(gbg))
                    {
                        double dist;
                        if (gbg.IsSinglePoint)
                        {
                            // A single point keeps the current altitude; a real area gets the
                            // height that fits it in view.
                            dist = camera.Position.Z / _factor;
                        }
                        else
                        { 
                            dist = GetDistanceForArea(gbg);
                        }
                        // The height passes through the camera's altitude limiter before it is
                        // turned back into world units.
                        _defaults.LimitAltWorld(ref dist);
                        Resch.Position = ToWorldPosition((Coordinate)gbg.Center);
                        Resch.Position.Z = (float)(dist * _factor);
                        Resch.Lookat = ProjectToSurface(Resch.Position);
                        Resch.Ok = true;
                    }
                    break;
                case CameraProperty.ResetNorth:
                    Resch.Up = new OpenTK.Vector3(0, 1, 0);
                    Resch.Ok = true;
                    break;
                case CameraProperty.UpdateFactors:
                    if (setFactors(camera.Level, camera.Position))
                    {
                        // When the factors changed, the world position is rebuilt from the stored
                        // geographic position, since _factor and Offset may both have moved.
                        Resch.Position = ToWorldPosition(Resch.GeoPosition);
                        Resch.Position.Z = camera.Position.Z;
                        Resch.Lookat = ProjectToSurface(Resch.Position);
                        Resch.Ok = true;
                    }
                    break;
            }

            if (Resch.Ok)
            {
                // An Up vector that is zero or leaves the XY plane is reset to north, keeping the
                // view top-down.
                if (Resch.Up == OpenTK.Vector3.Zero || Resch.Up.Z != 0)
                    Resch.Up = new OpenTK.Vector3(0, 1, 0);
                Resch.AltWorld = (float)(Resch.Position.Z / _factor);
                // Every successful operation is rejected again if the resulting altitude lies
                // outside the min and max range.
                if (!HelperX.IsBetween(Resch.AltWorld, _defaults.AltWorldMin, _defaults.AltWorldMax))
                    Resch.Ok = false;
            }

            return Resch;
        }


        public OpenTK.Vector3 ClampToSurface(OpenTK.Vector3 p1)
        {
            // Returns the same vector whatever point is passed in.
            return new OpenTK.Vector3(-0.1f, 0.1f, 1);
        }

        public OpenTK.Vector3 Normal(OpenTK.Vector3 world)
        {
            return new OpenTK.Vector3(0, 0, 1);
        }
        /// <summary>
        /// vom Surface-Punkt zur Kamera-ZielPosition, so berechnen, das man geradeaus schaut
        /// </summary>
        public OpenTK.Vector3 ProjectToSurface(OpenTK.Vector3 punkt)
        {
            // The look-at point lies directly below the given point, so the camera looks straight
            // down.
            return new OpenTK.Vector3(punkt.X, punkt.Y, -1);
        }
        /// <summary>
        /// am Window-Mausposition in N-Welt sollte man landen P
        /// surface ist nullpunkt, dann z
        /// </summary>
        public OpenTK.Vector3 ToSurfaceCoordinate(OpenTK.Vector3 hitOrg)
        {
            // Keeps X and Y and puts the point at Radius height.
            return new OpenTK.Vector3(hitOrg.X, hitOrg.Y, _defaults.Radius);
        }

        #region HelperFunktionen
        bool setFactors(int baseLevel, OpenTK.Vector3 look)
        {
            float rfar = 0;
            // Example for a meters box with top altitude 8000: altBase 4000, factor 100000/4000 =
            // 25, far plane 200000 * 1.1 = 220000, near plane 220 and Radius 50000.
            var altBase = _defaults.AltWorldMax / 2;
            double factor;
            if (_bb.Unit == eUnits.RAD)
                factor = altBase / 360f * 10000f;
            else
                factor = 1f / altBase * 100000f;
            float altHigh = (float)(_defaults.AltWorldMax * factor);
            // At coarse levels or without a look position, the far plane covers the top altitude
            // with ten percent margin; otherwise it is twice the look height.
            if (baseLevel < 6 || look.Z == 0)
                rfar = altHigh * 1.1f;
            else
                rfar = look.Z * 2;
            // Returns false when nothing changed, so UpdateFactors leaves the camera alone.
            if (factor == _factor && rfar == _defaults.ZFar)
                return false;
            _factor = factor;
            _defaults.Radius = (float)(altBase * _factor)/2;
            _defaults.ZFar = rfar;
            _defaults.ZNear = rfar / 1000;
            // A look position beyond the clip depth is folded into Offset, keeping world values
            // near the origin; Z is dropped by the setter.
            if (look.Length > _defaults.ZFar - _defaults.ZNear)
                Offset += look;
     
            return true;
        }
        #endregion
        #region AtomicOperations
        private CameraPosition MoveBy(CameraPosition camera, OpenTK.Vector3 newPos)
        {
            CameraPosition Resch = camera;
            Resch.Position = OpenTK.Vector3.Add(camera.Position, newPos);
            Resch.Lookat = ProjectToSurface(Resch.Position);
            Resch.Ok = true;

            return Resch;
        }

        private double GetDistanceForArea(LocationArea area)
        {
            if (area.Unit == eUnits.RAD && _bb.Unit == eUnits.METERS)
            {
                double size = Math.Max(area.Width, area.Height);
                double layerHeight = _mainLayer.Boundingbox.Height;
                // Height at which the area fits the vertical field of view: half its size over
                // tan(fov/2), rescaled from layer units to box units; e.g. a tenth of a 3000-high
                // box at 60 degrees gives 300 / 0.577 / 2 ≈ 260.
                double distance = ((size / layerHeight) * _bb.Height) / Math.Tan(_defaults.FovY / 2 * Math.PI / 180) / 2;
                return distance;
            }
            // In other unit combinations, the larger side of the area is used as the height
            // directly.
            return Math.Max(area.Width, area.Height);
        }

        private double GetVisibleExtent(float f)
        {
            // The view height at altitude f is 2·tan(fov/2)·f, the inverse of GetDistanceForArea;
            // at 60 degrees, f 260 gives about 300.
            double d = (Math.Tan(_defaults.FovY / 2 * Math.PI / 180) * f*2);

            if (_bb.Unit == eUnits.METERS)
            {
                var h1 = d;
                var dist = _mainLayer.Boundingbox.Height;
                // Meters boxes convert that extent back into the layer's bounding box units.
                var res = h1 / _bb.Height * dist;

                return res;
            }
            return d;
        }


        #endregion
    }
}
