/*
 * Chooses which map layer object to build for a mark. CreateLayer tests the mark against a fixed
 * sequence of conditions and returns a new layer for the first one that matches: the internal
 * layer kinds, then debug info, then, for drawings only, the drawing's source. The small static
 * helpers each take object, cast it to the expected mark, drawing or string type, and forward the
 * call to StandardMaps, Covid19.GlobalCasesLayer or the URL check. Passing the wrong argument type
 * therefore throws InvalidCastException.
 */
using Imaging;
using LanraVia.Db;
using System.Runtime.CompilerServices;

namespace SylaNor.Maps.Source
{
    internal class DrawingLayerFactory
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal bool IsInternalLayer(object mark, EnumsConsts.InternalLayer internalLayer)
        {
            return StandardMaps.IsInternalLayer((IMark)mark, internalLayer);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetMark(object mark)
        {
            return ((IMarkEx)mark).Mark;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal bool IsDebugInfoLayer(object mark)
        {
            return StandardMaps.IsDebugInfo((IMark)mark);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetDrawingMark(object drawing)
        {
            return ((DrawingEx)drawing).Mark;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal bool IsGlobalCasesMark(object mark)
        {
            return Covid19.GlobalCasesLayer.MatchesMarkName(mark);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetMarkSource(object mark)
        {
            return ((IMark)mark).Source;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal bool IsWebSource(object source)
        {
            return LanraVia.Extensions.IsWebUrl((string)source);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IMapLayer CreateLayer(object mark)
        {
            // Internal layers are tested before the DrawingEx check, so a mark flagged as one of
            // these kinds gets its built-in layer even when it is also a drawing.
            if (IsInternalLayer(((IMarkEx)mark).Mark, EnumsConsts.InternalLayer.MapGridLayer))
            {
                return new MapGrid();
            }
            if (IsInternalLayer(GetMark(mark), EnumsConsts.InternalLayer.DayNightTerminatorLayer))
            {
                return new DayNightTerminator();
            }
            if (IsInternalLayer(GetMark(mark), EnumsConsts.InternalLayer.TemperatureLayer))
            {
                return new WeatherIconsLayer();
            }
            if (StandardMaps.IsInternalLayer((IMark)GetMark(mark), EnumsConsts.InternalLayer.DrawingLayerVbo))
            {
                return new DrawingLayerVbo();
            }
            if (IsDebugInfoLayer(GetMark(mark)))
            {
                return new DebugInfoLayer();
            }

            // Marks that are not drawings and match no internal or debug kind have no layer, so
            // callers get null.
            DrawingEx drw = mark as DrawingEx;
            if (drw == null)
            {
                return null;
            }
            // A null or empty source goes straight to the Skia layer, so the global-cases and web
            // URL checks below only ever see a non-empty source.
            if (string.IsNullOrEmpty(((IMark)GetDrawingMark(drw)).Source))
            {
                return new DrawingLayerSkia();
            }
            if (IsGlobalCasesMark(GetDrawingMark(drw)))
            {
                return new Covid19.GlobalCasesLayer();
            }
            // Only sources that the URL check accepts become a KmlGpxLayer; any other non-empty
            // source falls back to DrawingLayerSkia.
            if (IsWebSource(GetMarkSource(drw.Mark)))
            {
                return new KmlGpxLayer();
            }
            return new DrawingLayerSkia();
        }
    }
}
