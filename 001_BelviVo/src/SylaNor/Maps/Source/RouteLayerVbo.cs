/*
 * Exposes a route mark as map layers: a polyline renderer for the track, an optional polyline
 * renderer for alternative tracks, and a marker renderer for the route label and relevant
 * waypoints. Init must run first, because it sets the map control, the mark and the renderers that
 * every other member reads. LoadMarksAsync does hit testing: a relevant waypoint marker wins over
 * the line, and a line hit is mapped to a waypoint leg through the navigation result segment.
 * Tiles are drawn only when printing, by exporting segments and markers into the inherited scene
 * and tile.
 */
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Navi;
using SylaNor.Maps.Export;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SylaNor.Maps.Source
{
    public class RouteLayerVbo : VectorMapSource
    {
        private RouteEx _routex;
        private MapmarksRendererWorld _rwpRenderer;
        private PolylineRenderer _lineRenderer;
        private PolylineRenderer _lineRendererAlternatives;

        public override LocationArea Boundingbox => MarkEx.BoundingBox;

        /// <summary>
        /// The order matters here: _routex must be cast before RebuildRwpRenderers reads it, and
        /// both renderers must be in RenderObjectsWorld before Visible is set, so that SetHidden
        /// reaches them.
        /// </summary>
        public override void Init(IMarkEx mark, IMapControlQvx1 mapcontrol, ReportProgressDelegate reportProgress)
        {
            _mapControl = mapcontrol;
            _reportProgress = reportProgress;

            MarkEx = mark;

            TilePreparer = new TileBatch();

            (MarkEx.Mark as IMarkStyle).SetDefaultStyle(false);

            _routex = MarkEx as RouteEx;

            _lineRenderer = new PolylineRenderer(_mapControl);
            _lineRenderer.OnSourceChanged(MarkEx, WhatsChanging.Content);
            RenderObjectTools.AddUnique(RenderObjectsWorld, _lineRenderer);

            _rwpRenderer = new MapmarksRendererWorld(_mapControl, MarkEx.Mark.Name + "_Markers");
            RenderObjectTools.AddUnique(RenderObjectsWorld, _rwpRenderer);

            RebuildRwpRenderers();

            // Visible is applied to all world render objects, and the marker renderer also gets
            // the mark's hidden state directly.
            Visible = !MarkEx.Hidden;
            _rwpRenderer.Hidden = MarkEx.Hidden;

            // The DrawOrder getter adds 15000 while the line is hovered, giving 45000.
            DrawOrder = 30000;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override async Task LoadMarksAsync(object parameter, List<IMarkEx> hits)
        {
            if (parameter is LocationArea)
            {
                LocationArea locationArea = parameter as LocationArea;

                if (!locationArea.IsIntersecting(Boundingbox))
                    return;

                List<IMarkEx> rwpHits = new List<IMarkEx>();

                // A waypoint hit takes priority, and only the first relevant waypoint in the
                // collected hits is used.
                if (_rwpRenderer.CollectVisibleMarks(parameter, rwpHits))
                {
                    IMarkEx test = rwpHits.Find(r => (r.Mark) is RouteWaypoint && (r.Mark as RouteWaypoint).IsRelevant);

                    if (test != null)
                    {
                        var routepoints = _routex.JustStations();
                        int rwpidx = routepoints.IndexOf(test.Mark as RouteWaypoint);
                        // PointIdx is the station index and IdxLast is the last station index,
                        // e.g. a hit on the third of five stations gives PointIdx 2 and IdxLast 4.
                        test.MouseHit = new MouseHit { PointIdx = rwpidx, IdxLast = routepoints.Count - 1 };
                        hits.Add(test);
                        hits.Add(MarkEx);
                        return;
                    }
                }

                // The hit tolerance is a fifth of the search area's width around its center, and a
                // negative result means no line was hit.
                int lineIdx = MarkEx.Track.HitLine(locationArea.Center, locationArea.Width / 5, true);

                if (lineIdx < 0)
                    return;

                // The navigation result track is preferred, and the first track segment is the
                // fallback when that result is null or empty.
                Segment segment = (Segment)(_routex.Navi as INavi).ResultTrack;

                if (segment == null || segment.Count == 0)
                    segment = MarkEx.Track[0];

                var stations = _routex.JustStations();
                segment.RecalcTrpIdx2RwpIdx(stations);

                int rwpIdx = segment.GetNextRwpIdx(lineIdx);

                // The next waypoint after the hit point is stepped back to the waypoint that
                // starts the leg, e.g. 3 becomes 2, while 0 stays 0.
                if (rwpIdx > 0)
                    rwpIdx--;

                MarkEx.MouseHit = new MouseHit { LineIdx = rwpIdx, PointIdx = lineIdx };
                hits.Add(MarkEx);
            }

            else if (MapSourceExtensions.IsChildOfMark(this, parameter))
            {
                hits.Add(MarkEx);
            }
        }

        private void RebuildRwpRenderers()
        {
            _rwpRenderer.ClearMarks();

            // When flag 0x800000 is set, the marker renderer stays empty after ClearMarks, with no
            // label and no waypoints.
            if (HelperX.IsFlagNotSet(_routex.Mark.Flags, 0x800000))
            {
                _rwpRenderer.AddMarkLabel(_routex);

                foreach (RouteWaypoint rwp in _routex.RWPs)
                {
                    if (rwp.IsRelevant)
                        _rwpRenderer.AddMark(new RouteWaypointEx(rwp, _routex), false, false);
                }
            }
        }

        public override bool Visible
        {
            // Visibility is read from the first world render object only.
            get { return !RenderObjectTools.IsFirstHidden(RenderObjectsWorld); }
            set { RenderObjectTools.SetHidden(RenderObjectsWorld, !value); }
        }

        public override int DrawOrder
        {
            get => base.DrawOrder + (_lineRenderer.IsMouseOver ? 15000 : 0);
            set => base.DrawOrder = value;
        }

        /// <summary>
        /// The alternatives renderer is created lazily and inserted at the main line's index, which
        /// places it just before the main line in the list. It is removed and disposed once the
        /// route has no alternatives.
        /// </summary>
        private void replaceAlternatives()
        {
            if (_routex.HasAlternatives)
            {
                if (_lineRendererAlternatives == null)
                {
                    _lineRendererAlternatives = new PolylineRenderer(_mapControl);
                    int idx1stPolyline = RenderObjectsWorld.IndexOf(_lineRenderer);
                    RenderObjectsWorld.Insert(idx1stPolyline, _lineRendererAlternatives);
                }

                _lineRendererAlternatives.OnSourceChanged(_routex.TrackAlternatives, WhatsChanging.Content);
            }

            else if (_lineRendererAlternatives != null)
            {
                RenderObjectTools.RemoveAndDispose(RenderObjectsWorld, _lineRendererAlternatives);
                _lineRendererAlternatives = null;
            }
        }

        protected override async Task RenderTilesAsync(CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics)
        {
            // Returns at once unless printing.
            if (!graphics.IsPrinting)
                return;

            await base.RenderTilesAsync(cancellationtoken, graphics);

            // Segment colors are rebuilt into the shared _segmentColors field before the segments
            // are exported with them.
            SegmentColors.Create(MarkEx.Mark, MarkEx.Track, false, ref _segmentColors);

            Printing.RenderMarkSegments(MarkEx.Mark, MarkEx.Track, _segmentColors, _scene, this, 0, _tile, graphics.ExportParameter);

            _rwpRenderer.ExportMarks(_scene, _tile, graphics.ExportParameter as MapExportParameter);
        }
    }
}
