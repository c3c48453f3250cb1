namespace SylaNor.Maps.Export
{
    /// <summary>
    /// Where a map export goes: the printer, an image file (PNG, JPEG) or a map file (QMV, QMZ).
    /// </summary>
    public enum MapExportFormat
    {
        Printer,
        Raster_Png_32,
        Raster_Jpg,
        Raster_Qmv,
        Raster_Qmz,
    }
}
