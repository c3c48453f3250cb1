/*
 * Settings for one marks export: the target file and format, TomTom and Garmin route options, and
 * flag sets that choose which fields are written for a mark and for each of its points.
 */
namespace LanraVia.Export
{
    public class MarksExportParameter
    {
        public string File { get; set; }
        public bool TomTomReducePoints { get; set; } = true;
        public bool GarminRouteFillUp { get; set; } = true;
        public int GarminMaxRoutePts { get; set; } = 50;
        /// <summary>
        /// No initializer, so zero unless the caller sets it.
        /// </summary>
        public int GarminMaxShapingPtsBetweenVias { get; set; }
        public MarksExportFormat Format { get; set; }
        public MarksExportFormat TomTomSendFormat { get; set; } = MarksExportFormat.GPX_TomTom;
        public bool EachMarkSeparateFile { get; set; }
        public MarkExportFlags MarkFlags { get; set; } = MarkExportFlags.Name | MarkExportFlags.Profile | MarkExportFlags.Summary;
        public MarkExportFlags MarkpointFlags { get; set; } = MarkExportFlags.Pos | MarkExportFlags.PointName | MarkExportFlags.TotalDist | MarkExportFlags.Info | MarkExportFlags.Time;
    }
}
