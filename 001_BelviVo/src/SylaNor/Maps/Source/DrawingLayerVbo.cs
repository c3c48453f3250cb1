/*
 * Draws a drawing's entities as vector ways on the map and hit-tests them under the pointer. Init
 * creates a WaysRenderer, registers it with the world render objects and loads every entity
 * through OnDataChanged. Later changes either rebuild the renderer's collections or only restyle
 * the entities, then ask the map control to render. LoadMarksAsync turns a picked area into hit
 * marks and highlights the entities it hits.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;

namespace SylaNor.Maps.Source {
    public class DrawingLayerVbo : VectorMapSource {
        /// <summary>
        /// Created only in Init, so OnDataChanged and LoadMarksAsync need Init to have run first.
        /// </summary>
        protected WaysRenderer _renderer;

        public override int MinLevel => _mainLayer.MinLevel;
        public override int MaxLevel => _mainLayer.MaxLevel;
        public override LocationArea Boundingbox => MarkEx.BoundingBox;

        public override void Init(IMarkEx mark, IMapControlQvx1 mapControl, ReportProgressDelegate reportProgress) {
            _renderer = new WaysRenderer(mapControl);
            // AddUnique keeps the renderer from being registered twice in RenderObjectsWorld.
            RenderObjectTools.AddUnique(RenderObjectsWorld, _renderer);
            base.Init(mark, mapControl, reportProgress);

            // Fills the renderer once all setup is done, so the layer shows the drawing's entities
            // right away.
            OnDataChanged(MarkEx, WhatsChanging.Init);
        }

        /// <summary>
        /// Expects newdrawing to be a DrawingEx, since its DREs are read through an as-cast.
        /// </summary>
        public override void OnDataChanged(IMarkEx newdrawing, WhatsChanging changing) {
            Visible = !newdrawing.Hidden;
            if (changing == WhatsChanging.Init) {
                // Init rebuilds from scratch: clear, add every entity, then reset the outside-view
                // flags.
                _renderer.ResetCollections();
                foreach (var de in (newdrawing as DrawingEx).DREs)
                    _renderer.AddEntity(de, 1, 0);
                _renderer.ClearOutsideViewFlags();
            }
            else if (changing == WhatsChanging.DrawingEntity) {
                // An entity change keeps the renderer's collections and only restyles each entity.
                foreach (var de in (newdrawing as DrawingEx).DREs)
                    _renderer.UpdateWayStyle(de, 1, 0);
            }

            base.OnDataChanged(newdrawing, changing);
            _mapControl.Render(eRenderLoopFlags.Render);
        }

        public override async Task LoadMarksAsync(object parameter, List<IMarkEx> hits) {
            var myself = this;
            if (parameter is LocationArea area) {
                // Clears the previous highlight before a new hit test.
                _renderer.OnSourceChanged(null, WhatsChanging.Deselect);
                if (area.IsIntersecting(myself.Boundingbox)) {
                    var drawing = myself.MarkEx as DrawingEx;
                    foreach (var de in drawing.DREs) {
                        if (!area.IsIntersecting(de.Segment.BoundingBox))
                            continue;
                        // The hit tolerance is a fifth of the area width, so a 50-wide area gives
                        // 10.
                        if (de.Segment.HitPoint(area.Center, area.Width / 5d) >= 0) {
                            myself._renderer.OnSourceChanged(de, WhatsChanging.Color);
                            hits.Add(new DrawingEntityEx(de, drawing));
                            // A point hit stops the search, so at most one entity is returned this
                            // way.
                            return;
                        }

                        // Line hits do not stop the loop, so several entities can be hit and
                        // highlighted, and the last one sets MouseHit.
                        var hitidx = de.Segment.HitLine(area.Center, area.Width / 5d, true);
                        if (hitidx >= 0) {
                            myself._renderer.OnSourceChanged(de, WhatsChanging.Color);
                            ((IMarkEx)myself.MarkEx).MouseHit = new MouseHit {
                                LineIdx = hitidx
                            };
                            hits.Add(new DrawingEntityEx(de, drawing));
                        }
                    }
                }
            }
            else if (MapSourceExtensions.IsChildOfMark(myself, parameter)) {
                // A non-area parameter that belongs to this mark returns the whole drawing as the
                // hit.
                hits.Add((IMarkEx)myself.MarkEx);
            }
        }

        protected override async Task RenderTilesAsync(CancellationToken cancellationToken, IGraphicsRendererImg32 graphics) {
            if (graphics.IsPrinting)
                return;
        }
    }
}
