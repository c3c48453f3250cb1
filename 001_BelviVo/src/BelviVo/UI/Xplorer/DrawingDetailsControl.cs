/*
 * Shows a status line and a drawings toolbox for the selection held by the shared DetailsControl,
 * in a tab page whose content is built lazily. CreateContent runs on first load, after which
 * LazyLoad calls Refresh to fill in the current selection. Refresh returns early while
 * NeedLazyLoad is set, because _status and _toolbox are assigned only in CreateContent.
 */
#region

using System.Collections.Generic;
using LanraVia.Db;
using LanraVia.Localization;

#endregion

namespace BelviVo.UI.Xplorer
{
#pragma warning disable CS1591
  public class DrawingDetailsControl : LazyTabPage, IDetails
  {
    ReportProgressControl _status;
    DetailsControl        _details;
    DrawingsToolbox       _toolbox;

    bool _geometryChanged;

    public DrawingDetailsControl(DetailsControl details)
    {
      Text = AppResources.TextDbDrawing;
      _isScrollable = true;
      _details = details;
      // Content creation is deferred, so the fields it sets remain null until the page first
      // loads.
      CreateContentFunc = CreateContent;
    }

    List<Eto.Forms.Command> IDetails.ToolbarCommands => new List<Eto.Forms.Command>();

    Eto.Forms.Control CreateContent()
    {
      _status = new ReportProgressControl(false, false, false)
                {
                  Width = 350
                };

      _toolbox = new DrawingsToolbox();

      var table = new Eto.Forms.TableLayout();
      table.Padding = 0;
      table.Spacing = new Eto.Drawing.Size(3, 6);

      table.Rows.Add(new Eto.Forms.TableRow(_status));
      // The toolbox content is built from the first marked item of the selection at the time the
      // page is created.
      table.Rows.Add(new Eto.Forms.TableRow(_toolbox.BuildContent(_details._selection.MarkExFirstItem)));
      return table;
    }

    internal override void LazyLoad()
    {
      base.LazyLoad();
      Refresh();
    }

    public void Refresh()
    {
      if (NeedLazyLoad)
        return;

      _toolbox.UpdateSelection(_details._selection);

      // When more than one item is selected, a joined summary of the whole selection is shown and
      // the single-item summary is skipped.
      if (_details._selection.Count > 1)
      {
        _status.ReportProgress(_details._selection.JoinedSummary());
        return;
      }

      var mark = _details._selection.MarkFirstItem;
      _status.ReportProgress(mark.Summary);
    }

    public void SaveChanges(ref WhatsChanging whatToSave)
    {
    }
  }
}
