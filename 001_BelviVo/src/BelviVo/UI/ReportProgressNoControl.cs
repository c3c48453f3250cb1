using System;


using Eto.Forms;
using Eto.Drawing;
using LanraVia.Geo;

using LanraVia.Localization;

using LanraVia;


namespace BelviVo.UI
{
  /// <summary>
  /// Prints to a summary text accumulator instead of on the UI
  /// </summary>
  public class ReportProgressNoControl
  {

    public String Summary { get; set; }

    public bool AppendSummaryLine(String message, eReportStatus status = eReportStatus.InProgress, int percent = 0)
    {
      String summary = this.Summary;
      // Properties cannot be passed by ref, so the line is added to a local copy and written back.
      HelperX.AddLine(ref summary, message);

      this.Summary = summary;
      return true;

    }


  }
}
