/*
 * Shows the legend of one selected waypoint, map or drawing, with a checkbox for whether the
 * legend opens when the item is opened. The controls are built only on lazy load, and Refresh
 * fills them from the selection through HasLegend. A legend appears as a hint label, as an
 * embedded web page, or as a bitmap in a scroll view. The checkbox value is stored in bit 512 of a
 * mark's Flags, or, for marks whose Id is zero, in the settings list DontShowLegendOnLoad.
 * LaunchInfoDialog runs the same checks on a worker thread before opening a details dialog on the
 * UI thread.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelviVo.UI.Xplorer
{

  /// <summary>
  /// Tab page showing the legend of the selected map, waypoint or drawing.
  /// </summary>
  public class MapLegend : LazyTabPage, IDetails
  {
    /// <summary>
    /// Bit in Mark.Flags for the show-on-open option; for example, flags 513 have it set because
    /// 513 &amp; 512 is 512.
    /// </summary>
    const int FlagShowLegend = 512;

    DetailsControl _details;

    Panel _panel = null;
    LabelCheckbox _showOnOpenCommand;

    /// <summary>
    /// Constructs
    /// </summary>
    /// <param name="details">Parent.</param>
    public MapLegend(DetailsControl details)
    {
      _details = details;

      // _panel and _showOnOpenCommand stay null until this delegate runs.
      CreateContentFunc = () => ContentControl();

      Text = LanraVia.Localization.AppResources.TextLegend;
    }

    List<Command> IDetails.ToolbarCommands =>
      new List<Command>();

    internal override void LazyLoad()
    {
      base.LazyLoad();
      Refresh();
    }

    /// <summary>
    /// Updates the GUI from the selection.
    /// </summary>
    public void Refresh()
    {
      // Before lazy load the panel and checkbox do not exist yet, so touching them would throw.
      if (NeedLazyLoad)
        return;

      bool _enabled = true;
      string _idx;
      bool _showOnLoad;
      // The old legend is cleared first, so a selection of several items leaves the panel empty
      // while the checkbox stays enabled.
      _panel.Content = null;
      if (_details._selection.IsSingle)
      {
        _enabled = HasLegend(_details._selection.MarkExFirstItem,
          out _idx, out _showOnLoad);

        // With no legend, _idx holds the real path of the map's legend file, which the hint text
        // shows.
        if (!_enabled)
          _panel.Content = new
            Label() { Text = string.Format(LanraVia.Localization.AppResources.LegendHint1, _idx) };
        else if (_showOnLoad)
          _panel.Content = GetImageView(Helper.GetWikiPage(_idx));
        else
        {
          // A map whose legend is not shown as a web page has its legend value loaded directly as
          // a bitmap file.
          var i = new ImageView();

          i.Image = new Bitmap(_idx);

          var sc = new Scrollable()
          {
            Content = i,
          };

          _panel.Content = sc;
        }
      }

      // With no legend the checkbox is disabled and cleared without raising OnNewValue.
      _showOnOpenCommand.Enabled = _enabled;
      if (_enabled)
        _showOnOpenCommand.SetFromBools(UpdateSelectedOption(_details._selection));
      else
        _showOnOpenCommand.SetValueSilently(false);
    }

    WebView GetImageView(string url) { 
      var wv = new WebView();
      wv.Url = new Uri(url);
      wv.DocumentLoading += delegate(object sender, WebViewLoadingEventArgs e) {
        // Only the exact requested URL loads inside the view; any other navigation, and every
        // new-window request, is cancelled and passed to Helper.OpenUrl.
        if (e.Uri.OriginalString != url)
        {
          e.Cancel = true;
          Helper.OpenUrl(e.Uri.AbsoluteUri);
        }
      };
      wv.OpenNewWindow += (s, e) => { e.Cancel = true; Helper.OpenUrl(e.Uri.AbsoluteUri); };

      return wv;
    }


    /// <summary>
    /// Save the options form. Applies it to the current selection.
    /// </summary>
    public void SaveChanges(ref LanraVia.Db.WhatsChanging whatsChanging)
    {
      // Only a definite checkbox value is applied; whatsChanging itself is not modified here.
      if (_showOnOpenCommand != null && _showOnOpenCommand.HasValue)
      {
        SetSelectionOptionFlag(_details._selection, _showOnOpenCommand.Value.Value);
      }
    }

    /// <summary>
    /// Gets the legend of a waypoint, map or drawing.
    /// </summary>
    /// <param name="_markex">The object to check.</param>
    /// <param name="legend">The legend, or the real path of the map's legend file if there is none.</param>
    /// <param name="legendOnOpen">True if the legend is shown as a web page.</param>
    /// <returns>True if the object has a legend.</returns>
    static bool HasLegend(object _markex, out string legend, out bool legendOnOpen)
    {
      string legendFile = "";
      legend = "";
      legendOnOpen = false;
      if (_markex is WaypointEx)
      {
        legend = (_markex as WaypointEx).LegendFile;
        legendOnOpen = true;
      }
      else if (_markex is MapEx)
      {
        legend = (_markex as MapEx).GetLegend(out legendFile, out legendOnOpen);
      }
      else if (_markex is DrawingEx)
      {
        legend = (_markex as DrawingEx).LegendFile;
        legendOnOpen = true;
      }

      // Any non-empty legend counts as present.
      if (!string.IsNullOrEmpty(legend))
      {
        return true;
      }

      // Without a legend, the out value becomes the map's legend file path, converted by
      // Rootfolder.ToRealPath.
      legend = LanraVia.Files.Rootfolder.ToRealPath(legendFile);
      return false;
    }

    /// <summary>
    /// Helper to provide unique pair with value of any bool.
    /// </summary>
    static List<bool> UpdateSelectedOption(object selection)
    {
      // New marks take the option from settings: true when the list is null, otherwise true unless
      // their legend file is listed; a map looks up an empty url.
      if (((Selection)selection).IsNewMark)
      {
        if (QvxApp.Settings.Maps.DontShowLegendOnLoad == null)
          return new List<bool>() { true };

        var mark = ((Selection)selection).MarkExFirstItem;
        string url = string.Empty;
        if (mark is DrawingEx)
          url = (mark as DrawingEx).LegendFile;
        else if (mark is WaypointEx)
          url = (mark as WaypointEx).LegendFile;
        return new List<bool>() { !QvxApp.Settings.Maps.DontShowLegendOnLoad.Contains(url) };
      }
      // Saved marks read bit 512 from every item, and Distinct collapses the results: all set
      // gives {true}, a mixed selection gives {true, false}.
      return (from ex in (List<IMarkEx>)selection select (ex.Mark.Flags & FlagShowLegend) > 0).Distinct().ToList();
    }

    static void SetSelectionOptionFlag(object _selection, bool yesOrNo)
    {
      foreach (IMarkEx ex in (List<IMarkEx>)_selection)
      {
        string url = string.Empty;

        // Zero-Id marks keep the option in settings: the url is removed first so it is listed at
        // most once, then added back only when the option is off.
        if (ex.Mark.Id == 0)
        {
          if (QvxApp.Settings.Maps.DontShowLegendOnLoad == null)
            QvxApp.Settings.Maps.DontShowLegendOnLoad = new List<string>();

          if (ex is DrawingEx)
            url = (ex as DrawingEx).LegendFile;
          else if (ex is WaypointEx)
            url = (ex as WaypointEx).LegendFile;

          QvxApp.Settings.Maps.DontShowLegendOnLoad.Remove(url);
          if (!yesOrNo)
            QvxApp.Settings.Maps.DontShowLegendOnLoad.Add(url);

          continue;
        }

        int flags = ex.Mark.Flags;
        // Flags goes through a local copy because FlagSet sets or clears the bit by ref.
        LanraVia.HelperX.FlagSet(ref flags, FlagShowLegend, yesOrNo);
        ex.Mark.Flags = flags;
      }
    }

    public static void LaunchInfoDialog(object markex)
    {
      IMarkEx _markex = (IMarkEx)markex;
      // The dialog opens only if the mark has a legend and the first option value is true; Invoke
      // moves its creation onto the UI thread.
      Task.Run(() =>
      {
        if (!HasLegend(_markex, out var _i, out var _o))
          return;

        if (!UpdateSelectedOption(new Selection(_markex)).First())
          return;

        Eto.Forms.Application.Instance.Invoke(() => QvxApp.XplorerManager.InfoDialogs.ShowDetailsDialog(
          new Selection(_markex), null, null, typeof(MapLegend), null, null, null));
      });
    }

    /// <summary>
    /// Provides the GUI controls.
    /// </summary>
    Control ContentControl()
    {
      _showOnOpenCommand = new LabelCheckbox(LanraVia.Localization.AppResources.LegendShowOnLoad);
      _showOnOpenCommand.OnNewValue += LabelCheckbox_OnNewValue;

      _panel = new Panel();

      return
        StandardLayouts.CreateVerticalStack(
          new StackLayoutItem(_panel, HorizontalAlignment.Stretch, true),
          _showOnOpenCommand);
    }

    /// <summary>
    /// Called by the checkbox when its value changes.
    /// </summary>
    void LabelCheckbox_OnNewValue(Control control)
    {
      WhatsChanging whatsChanging;

      // For new marks a checkbox change is saved at once as an options change; otherwise the
      // details control is updated from the selection.
      if (_details._selection.IsNewMark)
      {
        whatsChanging = WhatsChanging.Options;

        SaveChanges(ref whatsChanging);
      }
      else
      {
        _details.UpdateFromSelection(true, true);
      }
    }
  }
}
