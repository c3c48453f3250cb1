/*
 * Draws the entities of a drawing mark through a WaysRenderer, keeps the renderer's hidden flag in
 * step with the mark, and finds which entities lie under a pointer area. Init must set
 * RenderObjectWorld before anything reads Visible, then forces a full refresh. WYSN re-adds every
 * entity on Everything or passes each again on Selecting, then requests a render. dYSZ rejects
 * areas outside the layer bounds, then tests each entity's segment by point, then by line.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SylaNor.Maps.Source
{
    public class DrawingLayer : VectorMapSource
    {
        public override int MinLevel => _mainLayer.MinLevel;

        public override int MaxLevel => _mainLayer.MaxLevel;

        protected WaysRenderer _renderer;

        /// <summary>
        /// Visible is stored inverted in the renderer's Hidden flag, so it is only usable once Init
        /// has set RenderObjectWorld.
        /// </summary>
        public override bool Visible
        {
            get
            {
                return !RenderObjectWorld.Hidden;
            }
            set
            {
                RenderObjectWorld.Hidden = !value;
            }
        }

        public override LocationArea Boundingbox => (LocationArea)MarkEx.BoundingBox;

        public DrawingLayer()
        {
            DrawOrder = 12000;
        }

        public override void Init(IMarkEx markEx, IMapControlQvx1 mapControl, ReportProgressDelegate reportProgress)
        {
            // The renderer is assigned before base.Init runs, so RenderObjectWorld is already set
            // during base initialisation.
            _renderer = new WaysRenderer(mapControl);
            RenderObjectWorld = _renderer;
            base.Init(markEx, mapControl, reportProgress);

            // A full refresh at start draws all entities and matches visibility to the mark's
            // Hidden flag.
            WYSN(MarkEx, WhatsChanging.Everything);
        }


        public override void WYSN(IMarkEx me, WhatsChanging a)
        {
            Visible = !me.Hidden;

            if (a == WhatsChanging.Everything)
            {
                // The per-entity ac4 calls are wrapped between vcl and Qci; me must be a DrawingEx
                // for the loop to run.
                _renderer.vcl();

                foreach (DrawingEntity current in (me as DrawingEx).DREs)
                {
                    _renderer.ac4(current, 1f, 0);
                }

                _renderer.Qci();
            }
            else if (a == WhatsChanging.Selecting)
            {
                foreach (DrawingEntity current in (me as DrawingEx).DREs)
                {
                    _renderer.Pcp(current, 1f, 0);
                }
            }

            base.WYSN(me, a);
            // A render is requested for every change kind, including ones not handled above.
            _mapControl.FY6K(eRenderLoopFlags.Render);
        }


        public override async Task dYSZ(object parameter, List<IMarkEx> hits)
        {
            if (parameter is LocationArea)
            {
                // Hover is cleared first, so an area outside the bounds leaves nothing hovered.
                RenderObjectWorld.WYSN(null, WhatsChanging.Unhover);

                LocationArea locationArea = parameter as LocationArea;

                if (!locationArea.IsIntersecting(Boundingbox))
                {
                    return;
                }

                DrawingEx drawingEx = MarkEx as DrawingEx;

                foreach (DrawingEntity current in drawingEx.DREs)
                {
                    if (!locationArea.IsIntersecting(current.Segment.BoundingBox))
                    {
                        continue;
                    }

                    // Tolerance is a fifth of the area width, e.g. width 10 gives 2; a point hit
                    // adds one entity and stops the search.
                    if (current.Segment.HitPoint(locationArea.Center, locationArea.Width / 5.0) >= 0)
                    {
                        RenderObjectWorld.WYSN(current, WhatsChanging.Hover);
                        hits.Add((IMarkEx)new DrawingEntityEx(current, drawingEx));
                        return;
                    }

                    // A negative index means no line hit; a line hit keeps the loop going, so
                    // MouseHit ends up holding the last matching entity's index.
                    int lineIdx = current.Segment.HitLine(locationArea.Center, locationArea.Width / 5.0, true);

                    if (lineIdx < 0)
                    {
                        continue;
                    }

                    RenderObjectWorld.WYSN(current, WhatsChanging.Hover);
                    MarkEx.MouseHit = new MouseHit
                    {
                        LineIdx = (int?)lineIdx
                    };
                    hits.Add((IMarkEx)new DrawingEntityEx(current, drawingEx));
                }
            }
            else if (MapSourceExtensions.WhO(this, parameter))
            {
                hits.Add((IMarkEx)MarkEx);
            }
        }

        protected override async Task lYsI(CancellationToken cancellationToken, IGraphicsRendererImg32 graphics)
        {
            bool isPrinting = graphics.IsPrinting;
        }
    }
}
