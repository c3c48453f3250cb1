/*
 * Contract for a renderer exposing a pixel image, its dimensions, segment count, printing state
 * and export parameters.
 */
using Imaging;
using SylaNor.Maps.Export;

namespace SylaNor.Maps.Scene;

public interface IGraphicsRendererImg32
{
    PixelImage Image {get;set;}
    int Width {get;}
    int Height {get;}
    int Segments {get;}
    bool NeedBackground {get;set;}
    bool IsPrinting { get;}
    MapExportParameter ExportParameter {get;set;}
    void SetImageData(byte[] vectorarray);
}
