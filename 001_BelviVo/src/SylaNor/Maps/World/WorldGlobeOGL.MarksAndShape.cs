/*
 * Routes changes to map marks into the layers that hold them, adds and removes layers, and
 * rebuilds the world shape and its render objects for the current world mode. NotifyChanged and
 * UpdateMarks find the layer containing each mark, update or remove that layer, then request a
 * render whose flags depend on the kind of change. RemoveLayer passes the new layer to
 * AddLayersWithoutRender; when it ends up with draw order zero, it rebuilds the world shape
 * through UpdateWorldShape and resets the camera. Setting the mouse position fills in its altitude
 * from the first DEM before the dashboard is told.
 */
using OpenTK;
using LanraVia;
using LanraVia.Db;
using LanraVia.Dems;
using LanraVia.Geo;
using LanraVia.Maps;
using Imaging;
using BelviVo.UI.Maps;
using SylaNor.Maps.Dashboard;
using SylaNor.Maps.Source;
using SylaNor.Maps.World;
using SylaNor.Maps.World.Shape;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace SylaNor.Maps.World
{
    public partial class WorldGlobeOGL : IMapControlQvx1
    {
        #region Called from server/xfFacade
        /// <summary>
        /// Xface!
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void NotifyChanged(WhatsChanging w, Selection obj)
        {
            // The flag is raised only around the per-mark loop and is cleared before any render
            // below is requested.
            _ignoreRenderEvents = true;
            foreach (IMarkEx markex in (List<IMarkEx>)obj)
            {
                // A mark that no layer contains is skipped silently.
                IMapLayer layer = Layer.Find(la => la.Contains(markex));
                if (layer != null) layer.OnDataChanged(markex, w);
            }
            _ignoreRenderEvents = false;

            // A coordinate system change also flags a shape change; a projection data change
            // notifies listeners and restarts tile work; every other change just marks layers
            // dirty.
            if (w == WhatsChanging.CoordinateSystemChanged)
                Render(eRenderLoopFlags.LayerDirty | eRenderLoopFlags.CaliOrShapeChanged);
            else if (w == WhatsChanging.SourceProjectionExtensionDataChanged)
            {
                // The handler is copied to a local so the null check and the call use the same
                // delegate.
                MapControlContentChangedDelegate e = contentChangedHandler;
                if (e != null) e();
                AddLayersToRenderObjects();
                Render(eRenderLoopFlags.Render);
            }
            else Render(eRenderLoopFlags.LayerDirty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessLayers()
        {
            // Every layer's tile preparer is started here without checking, unlike
            // AddLayersToRenderObjects below.
            foreach (IMapLayer l in Layer)
                ((IJobQueue)GetTilePreparer(l)).Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddLayersToRenderObjects()
        {
            // Start is called only for preparers whose CheckRunning returns true.
            foreach (IMapLayer l in Layer)
                if (((IJobQueue)GetTilePreparer(l)).CheckRunning()) ((IJobQueue)GetTilePreparer(l)).Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ContainsMark(IMarkEx mark)
        {
            // A null mark returns false without scanning the layers.
            if (mark == null) return false;
            foreach (IMapLayer l in Layer)
                if (l.Contains(mark)) return true;
            return false;
        }
        #endregion
        #region Map from external code
        /// <summary>
        /// Main Map control clear proc, from Xface and here
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateMarks(params IMarkEx[] maps)
        {
            foreach (IMarkEx map in maps)
            {
                IMapLayer lay = Layer.Find(la => la.Contains(map));
                if (lay == null) continue;

                // A QMV reader layer takes the mark in and is removed only if its bounding box is
                // no longer defined; any other owning layer is removed outright.
                if (lay is IQmvReader qmvr)
                {
                    qmvr.AddMark(map);
                    if (!lay.Boundingbox.IsDef) RemoveLayersWithoutRender(new IMapLayer[] { lay });
                }
                else RemoveLayersWithoutRender(new IMapLayer[] { lay });
            }

            // With no basemap left, layers matching HasDatatype64 are dropped and an empty-world
            // layer is added through RemoveLayer.
            if (Layer.Basemap == null)
            {
                foreach (IMapLayer l in Layer.Where(DelegateCache.Instance.HasDatatype64))
                    RemoveLayersWithoutRender(new IMapLayer[] { l });
                RemoveLayer(MapSourceFactory.CreateMapLayer((MapEx)GetEmptyWorld(), this));
            }

            bool ready;
            _mainLayer.CheckReady(out ready);

            // A ready main layer needs only a visible-tile update; otherwise textures, tile
            // preparers and all layers are refreshed.
            if (ready) Render(eRenderLoopFlags.UpdateVisibleTiles);
            else
            {
                _globe?.RequestTextureUpdates();
                AddLayersToRenderObjects();
                Render(eRenderLoopFlags.LayerDirty);
            }

            // This runs on every call, even when no mark matched a layer.
            BelviVo.QvxApp.MapsManager.CloseProjectManager();

            MapControlContentChangedDelegate e = contentChangedHandler;
            if (e != null) e();
        }


        /// <summary>
        /// Gets the loaded maps of the given datatypes
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<IMarkEx> GetLoadedMarks(EnumsConsts.eDatatypes dt)
        {
            List<IMarkEx> loadedm = new List<IMarkEx>();

            // Drawing and DrawingOtherTypes requests are narrowed to DrawingPoint, so asking for
            // Drawing matches only layers whose datatype bits all lie within DrawingPoint.
            EnumsConsts.eDatatypes wanted = dt == EnumsConsts.eDatatypes.DrawingOtherTypes || dt == EnumsConsts.eDatatypes.Drawing
                ? EnumsConsts.eDatatypes.DrawingPoint
                : dt;

            // Layers are visited by ascending DrawOrder, so results come back in drawing order.
            foreach (IMapLayer lay in Layer.OrderBy(l => l.DrawOrder))
            {
                if (lay.MarkEx == null) continue;

                var dato = lay.MarkEx.Datatype;

                // HasFlag is true when every bit of the layer's datatype is set in wanted; a zero
                // datatype always matches.
                if (wanted.HasFlag(dato))
                {
                    if (lay is IQmvReader qmvr)
                    {
                        // A QMV reader contributes all of its marks rather than its own MarkEx.
                        loadedm.AddRange(qmvr.AllQmvAsMarkEx);
                        continue;
                    }

                    if (dato == EnumsConsts.eDatatypes.DrawingPoint ||
                         dato == EnumsConsts.eDatatypes.DrawingSelected ||
                         dato == EnumsConsts.eDatatypes.DrawingOtherTypes)
                    {
                        // Drawing layers contribute the marker items held in their render objects;
                        // any other match adds the layer's MarkEx.
                        var l = RenderObjectTools.CollectMarkerItems(lay.RenderObjectsWorld);
                        loadedm.AddRange(l);
                        continue;
                    }

                    loadedm.Add(lay.MarkEx); continue;
                }
            }

            return loadedm;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveLayer(IMapLayer newLayer)
        {
            if (_mainLayer != null)
            {
                // In Usual mode with a valid main source, the new layer takes draw order zero and
                // replaces the main layer; otherwise its order is shifted past the existing
                // layers, e.g. order 1 with 3 layers becomes 4.
                if (Worldmode == LanraVia.Maps.Worldmodes.Usual && IsMapSourceValid(_mainLayer)) newLayer.DrawOrder = 0;

                if (Worldmode == LanraVia.Maps.Worldmodes.Usual && newLayer.DrawOrder == 0) RemoveLayersWithoutRender(new IMapLayer[] { _mainLayer });
                else newLayer.DrawOrder += Layer.Count;
            }

            AddLayersWithoutRender(new IMapLayer[] { newLayer });

            // Only a draw-order-zero layer rebuilds the shape; the camera then restores the
            // previous map detail if it is defined, or else shows the main layer's bounds.
            if (newLayer.DrawOrder != 0) Render(eRenderLoopFlags.UpdateVisibleTiles);
            else
            {
                UpdateWorldShape();

                if (_currentMapDetail == null || !_currentMapDetail.IsDef) ShowBoundingArea();
                else CurrentMapDetail = _currentMapDetail;
            }

            ((IJobQueue)GetTilePreparer(newLayer))?.Start();
        }
        #endregion
        #region Change views or world models
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateWorldShape()
        {
            // The level is reset to 0 because the shape is being replaced.
            _level = 0;

            // In a mode other than Usual or Globe the old shape is kept, yet it is still handed to
            // DrawInMap and a render is requested.
            if (Worldmode == LanraVia.Maps.Worldmodes.Usual) WorldShape = new Flat3DNoAlt(_mainLayer);
            else if (Worldmode == LanraVia.Maps.Worldmodes.Globe) WorldShape = new Globe3D(_mainLayer);
            DrawInMap.WorldShape = WorldShape;

            Render(eRenderLoopFlags.Resize | eRenderLoopFlags.CreateGlobe | eRenderLoopFlags.CaliOrShapeChanged);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateRenderObjects()
        {
            // Old objects are removed and disposed before new ones are created, so the render list
            // never holds two globes or two indicators.
            _renderObjectsWorld.Remove(_globe);
            _globe?.Dispose();
            if (_xyz != null) _renderObjectsWorld.Remove(_xyz);
            _xyz?.Dispose();
            if (Worldmode == LanraVia.Maps.Worldmodes.Globe)
            {
                _globe = new Globe(this);
                _renderObjectsWorld.Add(_globe);
                // DrawInMap is removed and added again so that it comes after the new globe in the
                // list.
                _renderObjectsWorld.Remove(DrawInMap);
                _renderObjectsWorld.Add(DrawInMap);
            }
            else
            {
                // The indicator is sized to 1.1 times the shape radius (a radius of 100 gives 110)
                // and starts hidden.
                _xyz = new XYZIndicator(WorldShape.Radius * 1.1f);
                _renderObjectsWorld.Add(_xyz);
                _xyz.Hidden = true;
            }
        }
        #endregion
        #region Normal helper functions
        /// <summary>
        /// Uses the _mainLayer's Boundingbox
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowBoundingArea()
        {
            LocationArea la = _mainLayer.Boundingbox;
            ApplyCameraDelta(CameraProperty.ShowArea, new object[] { la });
        }

        /// <summary>
        /// Projects the viewport centre to world space; a viewport with Left 0 and Width 800
        /// samples x = 400.
        /// </summary>
        private OpenTK.Vector3 WorldCenterScreen { [MethodImpl(MethodImplOptions.NoInlining)] get { return ScreenToWorld(_vpRect.Left() + _vpRect.Width / 2, _vpRect.Top() + _vpRect.GetHeight() / 2); } }
        #endregion
        #region GeoMouse
        public Coordinate GeoMouse
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _geoMouse; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The altitude lookup runs before the value is stored and sent to the dashboard
                // together with the cursor coordinate.
                UpdateAltitude(value);
                _geoMouse = value;
                _mapDashboard.SendElementParameters(DashElement.Mouse, new object[] { _geoCursor, _geoMouse });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateAltitude(Coordinate geo)
        {
            IDemReader demReader;
            // Only the first DEM is consulted; with no DEM the coordinate is left unchanged.
            if (Layer.Dems != null)
                demReader = Layer.Dems.FirstOrDefault();
            else demReader = null;

            double alt;
            bool valid;
            if (demReader == null) return;

            alt = DemTools.GetSingleAlt(GetCoordinateLatitude(geo), geo.Longitude, demReader, out valid);

            // The altitude is overwritten only when the lookup reports a valid value.
            if (valid) geo.Altitude = alt;
        }

        #endregion
    }
}
