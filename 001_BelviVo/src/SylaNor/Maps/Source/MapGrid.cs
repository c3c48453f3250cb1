/*
 * Builds a coordinate grid overlay for the map by turning grid lines into labelled drawing
 * entities, in degrees or in projected meters depending on the current coordinate system unit.
 * Each tile render first runs the base rendering, then either reuses the grid already built or
 * rebuilds it. Both builders enlarge the current map detail three times, clip it, choose a line
 * spacing, sample each line at 15 points, replace the drawing's entities and raise a data change.
 * The enlarged area and tile level are cached in fields, and a visibility change clears that
 * cache.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using BelviVo;
using BelviVo.Settings;
using SylaNor.Maps.Scene;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Imaging;
using RectangleF = System.Drawing.RectangleF;
using LanraVia.Maps.Projection;
using System.Runtime.CompilerServices;

namespace SylaNor.Maps.Source
{
    public class MapGrid : DrawingLayerVbo
    {
        /// <summary>
        /// Enlarged area the current grid was built for; null means no grid yet or an invalidated
        /// one, and Boundingbox then falls back to the main layer.
        /// </summary>
        private LocationArea _currentMapDetailBig;
        /// <summary>
        /// Tile level at which the cached area was built, so zooming forces a rebuild.
        /// </summary>
        private int _level;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override async Task RenderTilesAsync(CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics)
        {
            await base.RenderTilesAsync(cancellationtoken, graphics);

            // Skips rebuilding while the tile lies fully inside the cached area at the same level.
            if (_currentMapDetailBig != null &&
                _tile.IsFullyIn(_currentMapDetailBig) &&
                _tile.Level == _level)
                return;

            // Only Meter and Degree units build a grid; any other unit leaves the existing
            // entities untouched.
            if (Coordinatesystems.Current.Unit == Coordinatesystems.eUnit.Meter)
            {
                await DrawMeterGridAsync(cancellationtoken, ((BelviVo.Settings.Settings)QvxApp.Settings).Units.MeterGrid);
                return;
            }

            if (Coordinatesystems.Current.Unit == Coordinatesystems.eUnit.Degree)
                await DrawDegreeGridAsync(cancellationtoken, ((BelviVo.Settings.Settings)QvxApp.Settings).Units.DegreeGrid);
        }

        public override LocationArea Boundingbox
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_currentMapDetailBig == null)
                    return _mainLayer.Boundingbox;

                return _currentMapDetailBig;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnDataChanged(IMarkEx markEx, WhatsChanging whatsChanging)
        {
            // Clearing the cache makes the next render rebuild the grid; the Data changes raised
            // by the grid builders leave the cache alone.
            if (whatsChanging == WhatsChanging.Visibility)
                _currentMapDetailBig = null;

            base.OnDataChanged(markEx, whatsChanging);
        }

        #region Grid

        private async Task DrawDegreeGridAsync(CancellationToken cancellationtoken, GridSettings settings)
        {
            _level = _tile.Level;
            _currentMapDetailBig = ((IMapControlQvx1)_mapControl).CurrentMapDetail.Scale(3, false);
            _currentMapDetailBig.Clip();

            var drawing = MarkEx as DrawingEx;
            var entities = new List<DrawingEntity>();

            // Guards the division below; the 1 is written back into the settings object.
            if (settings.Factor == 0)
                settings.Factor = 1;
            float factor = settings.Factor;

            // A positive configured width wins; otherwise the GridSíze entry closest to the tile
            // width divided by the factor is used, e.g. tile width 2 and factor 4 look for 0.5.
            double interval = settings.Width > 0
                ? settings.Width
                : HelperX.ArrayGetClosest(Coordinatesystems.Current.GridSíze, _tile.Width / factor);

            // The int cast truncates toward zero, so negative values need one extra step down.
            // South -7.3 with interval 2 gives (int)-3.65 = -3, so -6, then -8, which lies below
            // -7.3; south 7.3 gives 6 directly.
            double lat = (int)(_currentMapDetailBig.South / interval) * interval;
            if (_currentMapDetailBig.South < 0)
                lat -= interval;

            double north = _currentMapDetailBig.North;

            var validArea = ((IMapLayer)_mainLayer).ProjectionMap.ValidGeoArea;
            // Pulls the first and last latitude by one interval each toward the projection's valid
            // area.
            if (lat < validArea.South)
                lat += interval;
            if (north > validArea.North)
                north -= interval;

            // Each line is sampled at n + 1 = 15 points so it can bend once projected.
            int n = 14;
            double d3 = (_currentMapDetailBig.East - _currentMapDetailBig.West) / n;
            double d2 = (_currentMapDetailBig.North - _currentMapDetailBig.South) / n;

            // Latitude lines include a line exactly at north, while the longitude loop below stops
            // before east.
            for (double value = lat; value <= north; value += interval)
            {
                var segment = new Segment();
                for (int j = 0; j <= n; j++)
                    segment.Add(CreatePoint(value, _currentMapDetailBig.West + j * d3, null));

                var lys = Coordinatesystems.ToStringLat(value);
                entities.Add(CreateGridEntity(lys, segment, value, settings));

                // Returning here leaves the previous entities on the drawing, although the cache
                // fields were already updated at the start.
                if (cancellationtoken.IsCancellationRequested)
                    return;
            }

            double lon = (int)(_currentMapDetailBig.West / interval) * interval;
            if (_currentMapDetailBig.West < 0)
                lon -= interval;

            for (double value = lon; value < _currentMapDetailBig.East; value += interval)
            {
                var segment = new Segment();
                for (int j = 0; j <= n; j++)
                    segment.Add(CreatePoint(_currentMapDetailBig.South + j * d2, value, null));

                var lys = Coordinatesystems.ToStringLon(value);
                entities.Add(CreateGridEntity(lys, segment, value, settings));

                if (cancellationtoken.IsCancellationRequested)
                    return;
            }

            drawing.DREs = entities;
            OnDataChanged(drawing, WhatsChanging.Data);
        }

        private async Task DrawMeterGridAsync(CancellationToken cancellationtoken, GridSettings settings)
        {
            _level = _tile.Level;
            _currentMapDetailBig = ((IMapControlQvx1)_mapControl).CurrentMapDetail.Scale(3, false);
            _currentMapDetailBig.Clip();

            // The grid is computed in projected units; the tile's projected width only drives the
            // spacing choice.
            Proj4 proj = Coordinatesystems.Current.Proj4;
            LocationArea area = ((IMapProjection)proj).ProjectedArea(_currentMapDetailBig);
            LocationArea tileArea = ((IMapProjection)proj).ProjectedArea(_tile);

            var drawing = MarkEx as DrawingEx;
            var entities = new List<DrawingEntity>();

            if (settings.Factor == 0)
                settings.Factor = 1;
            float factor = settings.Factor;

            double m = settings.Width > 0
                ? settings.Width
                : HelperX.ArrayGetClosest(Coordinatesystems.Current.GridSíze, tileArea.Width / factor);

            int n = 14;
            double d3 = (area.East - area.West) / n;
            double d2 = (area.North - area.South) / n;

            // Same snapping as the degree grid: south -2500 with spacing 1000 gives -2000 and then
            // -3000.
            double lat = (int)(area.South / m) * m;
            if (area.South < 0)
                lat -= m;

            // only show if not too many lines (nobody wants to see millions of lines)
            if ((area.North - lat) / m < 50)
            {
                for (double value = lat; value <= area.North; value += m)
                {
                    var segment = new Segment();
                    for (int j = 0; j <= n; j++)
                        segment.Add(CreatePoint(value, area.West + j * d3, proj));

                    var lys = value.ToString(StringResources.aJl2(24968));
                    entities.Add(CreateGridEntity(lys, segment, value, settings));

                    if (cancellationtoken.IsCancellationRequested)
                        return;
                }

                double lon = (int)(area.West / m) * m;
                if (area.West < 0)
                    lon -= m;

                double east = area.East;
                for (double value = lon; value < east; value += m)
                {
                    var segment = new Segment();
                    for (int j = 0; j <= n; j++)
                        segment.Add(CreatePoint(area.South + j * d2, value, proj));

                    var lys = value.ToString(StringResources.aJl2(24968));
                    entities.Add(CreateGridEntity(lys, segment, value, settings));

                    if (cancellationtoken.IsCancellationRequested)
                        return;
                }
            }

            drawing.DREs = entities;
            OnDataChanged(drawing, WhatsChanging.Data);
        }

        #endregion Grid


        /// <summary>
        /// Size1 sets the line weight from the line's value: 30 for the zero line, 20 for whole
        /// numbers below 400 such as 45 or -45, 20 for values above 1400 that are multiples of
        /// 500000 such as 1000000, and 10 otherwise, such as 12.5 or 1000.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        DrawingEntity CreateGridEntity(string namestring, Segment se, double fixpos, GridSettings settings)
        {
            var dre = new DrawingEntity { Name = namestring, Segment = se };

            dre.Color1 = settings.Color;

            int pixelFactor;
            if (fixpos != 0)
            {
                if (fixpos < 400 && Math.Round(fixpos, 0) == Math.Round(fixpos, 5))
                    pixelFactor = 20;
                else if (fixpos <= 1400 || fixpos % 500000 != 0)
                    pixelFactor = 10;
                else
                    pixelFactor = 20;
            }
            else
                pixelFactor = 30;

            dre.Size1 = pixelFactor;

            dre.Flags = 3;

            return dre;
        }


        public MapGrid() : base()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Trackpoint CreatePoint(double y, double x, Proj4 proj)
        {
            Trackpoint result;
            if (proj != null)
            {
                // y is the northing or latitude and x the easting or longitude, so x is
                // passed first.
                var coordinate = proj.XY2LatLon(x, y);
                result = new Trackpoint { Lat = coordinate.Latitude, Lon = coordinate.Longitude };

                return result;
            }

            result = new Trackpoint { Lat = y, Lon = x };

            return result;
        }
    }
}
