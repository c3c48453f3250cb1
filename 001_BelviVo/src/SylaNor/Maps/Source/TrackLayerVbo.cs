/*
 * Shows one track mark as a vector map layer. Init connects a polyline renderer and a label
 * renderer to the world render list, and it must run before the other members, which use those
 * renderers and MarkEx. LoadMarksAsync turns a selection window into trackpoint and track hits.
 * DrawOrder is raised while the line is hovered. Tile rendering only draws when printing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Maps;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;

namespace SylaNor.Maps.Source;

public class TrackLayerVbo : VectorMapSource
{
    private MapmarksRendererWorld         _labelRenderer;
    private PolylineRenderer              _lineRenderer;

    public override LocationArea Boundingbox => MarkEx.BoundingBox;

    public override void Init(IMarkEx mark, IMapControlQvx1 mapControl, ReportProgressDelegate reportProgress)
    {
        _mapControl     = mapControl;
        _reportProgress = reportProgress;

        MarkEx                      = mark;
        TilePreparer                = new TileBatch();

        (MarkEx.Mark as IMarkStyle).SetDefaultStyle(false);

        _lineRenderer = new PolylineRenderer(_mapControl);
        RenderObjectTools.AddUnique(RenderObjectsWorld, _lineRenderer);

        _labelRenderer = new MapmarksRendererWorld(_mapControl, mark.Mark.Name as string);
        RenderObjectTools.AddUnique(RenderObjectsWorld, _labelRenderer);

        // Gives the line renderer the track data once, so it has geometry before the first draw.
        _lineRenderer.OnSourceChanged(MarkEx, WhatsChanging.Data);
        // Visibility follows the mark's Hidden flag only as it was when Init ran.
        Visible = !MarkEx.Hidden;
        DrawOrder = 40000;

        DrawLables();
    }

    /// <summary>
    /// What cause a mouse event
    /// </summary>
    /// <param name="parameter">Mouse hit on this location</param>
    /// <param name="hits"></param>
    public override async Task LoadMarksAsync(object parameter, List<IMarkEx> hits)
    {
        // A LocationArea is treated as a selection window. Any other parameter falls through to
        // the child-of-mark check below.
        if (parameter is LocationArea)
        {
            // window select trackpoints!
            var boundingBox = parameter as LocationArea;
            if (boundingBox.IsIntersecting(Boundingbox))
            {
                // Find nearest point on raster
                var idx = (MarkEx.Track as Segments).HitPoint(boundingBox.Center, boundingBox.Width / 2.0);

                if (idx >= 0)
                {
                    var trackpointEx = new TrackpointEx((MarkEx.Track as Segments).GetPoint(idx) as Trackpoint,
                                                               MarkEx as TrackEx);
                    trackpointEx.MouseHit = new MouseHit
                    {
                        PointIdx = idx
                        , IdxLast = ((MarkEx.Track as Segments).CountPoints - 1)
                    };

                    // After a point hit, the trackpoint comes before the track. IdxLast lets
                    // consumers tell whether the hit point is the last one.
                    hits.Add(trackpointEx);
                    hits.Add(MarkEx);
                }

                // Find nearest line of linestring
                var ix  = (MarkEx.Track as Segments).HitLine(boundingBox.Center, boundingBox.Width / 5.0, true);

                if (ix >= 0)
                {
                    MarkEx.MouseHit = new MouseHit()
                    {
                        LineIdx = ix
                    };

                    // With no point hit, the track is listed first, followed by a trackpoint built
                    // from the line index ix.
                    if (idx < 0)
                    {
                        hits.Add(MarkEx);
                        hits.Add(new TrackpointEx((MarkEx.Track as Segments).GetPoint(ix) as Trackpoint, MarkEx as TrackEx));
                    }
                }
            }

            return;
        }

        if (MapSourceExtensions.IsChildOfMark(this, parameter))
            hits.Add(MarkEx);
    }

    public override int DrawOrder
    {
        // With a base of 40000, the order reads 55000 while the mouse is over the line. The setter
        // stores only the base value.
        get => base.DrawOrder + (_lineRenderer.IsMouseOver ? 15000 : 0);
        set
        {
            base.DrawOrder = value;
        }
    }

    private void DrawLables()
    {
        // Clearing first keeps repeated calls from stacking labels. A label is added only when bit
        // 0x800000 of the flags is clear.
        _labelRenderer.ClearMarks();

        if (HelperX.IsFlagNotSet(MarkEx.Mark.Flags, 0x800000))
            _labelRenderer.AddMarkLabel(MarkEx);
    }

    protected override async Task RenderTilesAsync(System.Threading.CancellationToken     cancellationtoken,
                                           IGraphicsRendererImg32 graphics)
    {
        // Screen drawing returns at once. Only printing renders the base tiles and then the
        // segments.
        if (!graphics.IsPrinting)
            return;

        await base.RenderTilesAsync(cancellationtoken, graphics);

        // Segment colours are rebuilt into the shared _segmentColors field on every print.
        SegmentColors.Create(MarkEx.Mark, MarkEx.Track, false, ref _segmentColors);
        Printing.RenderMarkSegments(MarkEx.Mark, MarkEx.Track, _segmentColors, _scene, this,
                                             0, _tile, graphics.ExportParameter);
    }
}
