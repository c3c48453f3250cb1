/*
 * Computes the map's scale and visible area from the viewport, drives camera animation from a
 * timer, and manages marks and layers. Viewport points go through ScreenToWorld and then
 * WorldShape.ToGeoCoordinate. UpdateScale uses them to fill _resolutionMeterPerPixel and
 * _realScale, and RebuildMapDetail uses them to fill _currentMapDetail, which CurrentMapDetail
 * refills lazily when it is empty. Each camera translation is stored in _aniCurrent so the timer
 * tick can repeat it. Mark and layer changes are routed to layers, close the project manager and
 * raise contentChangedHandler; the public layer methods also request a render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using SylaNor.Maps.Source;
using SylaNor.Maps.World.Shape;
using BelviVo.UI.Maps;
using Imaging;

namespace SylaNor.Maps.World
{
    public partial class WorldGlobeOGL : IMapControlQvx1
    {
        /// <summary>
        /// Falls back to 10000 while a resolution calculation is pending, or when any step throws,
        /// such as when no map detail is available yet.
        /// </summary>
        public double ResolutionMeterPerPixel
        {
            get
            {
                try
                {
                    if (_needResolutionCalc)
                        return 10000.0;

                    // Meters per pixel, e.g. a 500000 m high area over a Height() of 1000 gives 500.
                    return CurrentMapDetail.HeightInMeter / _vpRect.Height();
                }
                catch (Exception)
                {
                    return 10000.0;
                }
            }
        }

        /// <summary>
        /// Works like ResolutionMeterPerPixel but in degrees, with 0.1 as the fallback.
        /// </summary>
        public double ResolutionDegreePerPixel
        {
            get
            {
                try
                {
                    if (_needResolutionCalc)
                        return 0.1;

                    var area = CurrentMapDetail;
                    // Rounded to five decimals, e.g. 2.0 degrees over a height of 600 gives
                    // 0.0033333, rounded to 0.00333.
                    return Math.Round(area.Height / _vpRect.Height(), 5);
                }
                catch (Exception)
                {
                    return 0.1;
                }
            }
        }

        public float ViewDirection
        {
            get { return _camViewDirection; }
            // Turns an absolute direction into a relative rotation: the difference from the
            // current angle is applied as a horizontal drag-rotate about the world point at the
            // screen centre.
            set
            {
                var dif = value - _camViewDirection;
                // A zero difference is skipped as there is no rotation to apply.
                if (dif == 0)
                    return;

                _prevAngle = dif;
                var center = WorldCenterScreen;
                ApplyCameraDelta(CameraProperty.DragRotate, new object[] { dif, center, retRight, new CurrentMouseKeysStatus() { dragdirection = eMouseStatus.DragHorizontal } });
            }
        }

        /// <summary>
        /// Both outputs are reset to zero first, so every early return leaves the scale unknown
        /// (zero). It samples two points 3 px inside the bottom-left and bottom-right corners.
        /// </summary>
        private void UpdateScale()
        {
            const int margin = 3;

            _resolutionMeterPerPixel = 0;
            _realScale = 0;

            var q0 = ScreenToWorld(margin, _vpRect.Height() - margin);
            var q1 = ScreenToWorld(_vpRect.Width - margin, _vpRect.Height() - margin);
            // A zero vector from ScreenToWorld counts as a miss, meaning the point is not on the
            // globe, so no scale is computed.
            if (q0 == Vector3.Zero || AreVectorsEqual(q1, Vector3.Zero))
                return;

            var c0 = WorldShape.ToGeoCoordinate(q0);
            var c1 = WorldShape.ToGeoCoordinate(q1);
            if (c0 == null || c1 == null)
                return;

            // For an uncalibrated main map there is no meter resolution, and _realScale holds
            // pixels per degree of longitude times 100, e.g. 800 px over 2 degrees gives 40000.
            if (_mainLayer.MarkEx?.Mark is MapItem mainMap && !mainMap.Calibration.IsCalibrated)
            {
                double widthDegree = GetCoordinateLongitude(c1) - GetCoordinateLongitude(c0);
                _resolutionMeterPerPixel = 0;
                _realScale = (int)(_vpRect.Width / widthDegree * 100.0);
                return;
            }

            double meterinpx = Calculations.CalcDistanceMeter(c0, c1);
            // Written as a negation so that a NaN distance also returns; spans under 50 m leave
            // both values at zero.
            if (!(meterinpx >= 50))
                return;
            _resolutionMeterPerPixel = meterinpx / _vpRect.Width;

            // The ratio of ground length to screen length; the width cancels out, e.g. at 2 m/px
            // and 96 DPI (about 3.78 dots/mm) it gives 2 * 1000 * 3.78 = 7559, about 1:7559.
            float dotsPerMm = Eto.Forms.Screen.PrimaryScreen.DPI / 25.4f;
            float widthMm = _vpRect.Width / dotsPerMm;
            _realScale = (int)(_resolutionMeterPerPixel * 1000.0 * _vpRect.Width / widthMm);
        }

        /// <summary>
        /// Takes four points 2 px inside the viewport corners; if any of them misses the globe, the
        /// area is taken from the shape's camera projection instead.
        /// </summary>
        private void RebuildMapDetail()
        {
            const int margin = 2;
            int right = _vpRect.Width - margin;
            int bottom = _vpRect.Height() - margin;

            var corners = new List<Vector3>();
            corners.Add(ScreenToWorld(margin, margin));
            corners.Add(ScreenToWorld(right, margin));
            corners.Add(ScreenToWorld(margin, bottom));
            corners.Add(ScreenToWorld(right, bottom));

            if (corners.Any(v => v == Vector3.Zero))
            {
                _currentMapDetail = (LocationArea)GetWorldShapeProjection(WorldShape, CameraProperty.ShowArea, CurrentCameraPosition);
                return;
            }

            var coords = new CoordinateList();
            foreach (var v in corners)
            {
                coords.Add(WorldShape.ToGeoCoordinate(v));
            }
            _currentMapDetail = new LocationArea(coords);
        }

        /// <summary>
        /// The getter refills the cached area from the camera when it is undefined or has zero
        /// width. The setter ignores invalid areas and does not store the value; it asks the camera
        /// to show the area.
        /// </summary>
        public LocationArea CurrentMapDetail
        {
            get
            {
                if (!_currentMapDetail.IsDef || _currentMapDetail.Width == 0.0)
                {
                    _currentMapDetail = (LocationArea)WorldShape.GetCameraValue(CameraProperty.ShowArea, CurrentCameraPosition);
                }
                return _currentMapDetail;
            }
            set
            {
                if (!LocationArea.IsValid(value))
                    return;

                ApplyCameraDelta(CameraProperty.ShowArea, new object[] { value });
            }
        }

        /// <summary>
        /// The timer is created once and reused; later calls only start or stop it through Change.
        /// </summary>
        private void SetAnimationTimer(bool enabled)
        {
            if (_animateTimer == null)
            {
                // Created stopped (Timeout.Infinite disables it); enabled it ticks every 50 ms, about 20 times a
                // second.
                _animateTimer = new System.Threading.Timer(OnAnimationTick, null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            }

            if (enabled)
                _animateTimer.Change(50, 50);
            else
                _animateTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// Runs on a thread-pool thread and repeats the last step stored in _aniCurrent: mode 1
        /// restarts the rotation, mode 2 applies the same translation again, and any other mode
        /// does nothing.
        /// </summary>
        private void OnAnimationTick(object state)
        {
            if (_aniCurrent.Mode == 1) // rotation
            {
                StartCameraAnimation(_aniCurrent.RotationAxis, _aniCurrent.RotationCenter, _aniCurrent.RotationAngle);
                return;
            }

            if (_aniCurrent.Mode == 2) // translation
            {
                ApplyCameraDelta(_aniCurrent.TranslationDelta);
            }
        }

        private void TranslateCamera(float dx, float dy)
        {
            var delta = new Vector3(dx, dy, 0f);
            ApplyCameraDelta(delta);
        }

        /// <summary>
        /// Records the delta as the current animation step (mode 2) for OnAnimationTick. Position
        /// and look-at move by the same delta, so the viewing direction is kept.
        /// </summary>
        private void ApplyCameraDelta(Vector3 delta)
        {
            _aniCurrent.TranslationDelta = delta;
            _aniCurrent.Mode = 2;
            CamPosition += delta;
            CamLookat += delta;
            Render(eRenderLoopFlags.CamChanged);
        }

        public Layers Layer
        {
            get { return currentLayer; }
            private set { currentLayer = value; }
        }

        /// <summary>
        /// Basemap of the current layer set; UpdateScale checks its calibration.
        /// </summary>
        private IMapLayer _mainLayer
        {
            get { return Layer.Basemap; }
        }

        /// <summary>
        /// The type of the first mark picks the renderer for the whole batch: photos go to the
        /// photo layer, and anything else, including an empty array, goes to the waypoint layer.
        /// </summary>
        public void RemoveMarks(params IMarkEx[] pois)
        {
            if (pois.FirstOrDefault() is PhotoEx)
                _photosLayer.MapmarksRenderer.RemoveMarks(pois);
            else
                _wpsLayer.MapmarksRenderer.RemoveMarks(pois);

            Render(eRenderLoopFlags.Render);
            BelviVo.QvxApp.MapsManager.CloseProjectManager();

            // The handler is copied to a local so it cannot turn null between the check and the
            // call.
            var handler = contentChangedHandler;
            if (handler != null)
                handler.Invoke();
        }

        /// <summary>
        /// Same routing as RemoveMarks, but without a render.
        /// </summary>
        public void AddMarks(params IMarkEx[] pois)
        {
            if (pois.FirstOrDefault() is PhotoEx)
                _photosLayer.MapmarksRenderer.AddMarks(pois);
            else
                _wpsLayer.MapmarksRenderer.AddMarks(pois);

            BelviVo.QvxApp.MapsManager.CloseProjectManager();

            var handler = contentChangedHandler;
            if (handler != null)
                handler.Invoke();
        }

        /// <summary>
        /// A null array returns without notifying anyone. Null and QmvReaderChild entries are
        /// skipped, and each other layer is added with its screen render object, if it has one,
        /// attached to the globe. Draw order is sorted once after the loop.
        /// </summary>
        private void AddLayersWithoutRender(params IMapLayer[] newlayers)
        {
            if (newlayers == null)
                return;

            foreach (var layer in newlayers)
            {
                if (layer is QmvReaderChild)
                    continue;
                if (layer == null)
                    continue;

                AddLayer(Layer, layer);
                var renderObject = GetRenderObjectScreen(layer);
                if (renderObject != null)
                {
                    ((IRenderObject)renderObject).AddChild(_globe, _vpRect, true);
                }
            }

            Layer.SortByDrawOrder();
            BelviVo.QvxApp.MapsManager.CloseProjectManager();

            var handler = contentChangedHandler;
            if (handler != null)
                handler.Invoke();
        }

        /// <summary>
        /// Public variant that follows the additions with an UpdateVisibleTiles render.
        /// </summary>
        public void AddLayers(params IMapLayer[] newlayers)
        {
            AddLayersWithoutRender(newlayers);
            Render(eRenderLoopFlags.UpdateVisibleTiles);
        }

        /// <summary>
        /// Only layers that were actually removed from the set are disposed.
        /// </summary>
        private void RemoveLayersWithoutRender(params IMapLayer[] oldlayers)
        {
            foreach (var layer in oldlayers)
            {
                if (Layer.TryRemoveLayer(layer))
                {
                    layer.Dispose();
                }
            }

            Layer.SortByDrawOrder();
            BelviVo.QvxApp.MapsManager.CloseProjectManager();

            var handler = contentChangedHandler;
            if (handler != null)
                handler.Invoke();
        }

        /// <summary>
        /// After removal, the globe (if one exists) is asked to refresh its textures before a
        /// LayerDirty render.
        /// </summary>
        public void RemoveLayers(params IMapLayer[] oldlayers)
        {
            RemoveLayersWithoutRender(oldlayers);

            var globe = _globe;
            if (globe != null)
                globe.RequestTextureUpdates();

            Render(eRenderLoopFlags.LayerDirty);
        }
    }
}
