/*
 * Exports the map as one raster image file at a path the user picks. Reading ParameterControl
 * creates the file picker and the open-result link, so it must run before TryGetOutputPath, Export
 * or the link click. PrepareExport sets up a single page bounded only by a maximum pixel area.
 * TryGetDefaultName checks that an image of that page's size can be allocated. Export then draws
 * every tile into one in-memory image and writes it to the picked path.
 */
using Imaging;
using LanraVia;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Tiles;
using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Xplorer.Dialogs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Forms;

namespace SylaNor.Maps.Export
{
  class ImageDest : IDestination
  {
    MapExportParameter _parameter;
    Control _control;
    SaveFilePickerControl _filePicker;
    LinkButton btnOpenResult;

    public ImageDest(MapExportParameter parameter)
    {
      _parameter = parameter;
    }

    async Task IDestination.PrepareExport(MapExportParameter param, IMapControlQvx1 mapcontrol)
    {
      // Replaces the parameter given to the constructor, so later calls use this one.
      _parameter = param;
      ((Preparation)_parameter.Prepare).MaxAreaPixelPage = LocationArea.MaxPixel;
      ((Preparation)_parameter.Prepare).SizeOnePageMM = null;
      await mapcontrol.ExportMap(param, true);
    }

    bool IDestination.TryGetDefaultName( out String exceptionReason)
    {
      exceptionReason = String.Empty;
      try
      {
        // If Pages is empty or the RgbImage allocation fails, the exception is caught and its
        // message returned with false.
        var pp = ((Preparation)_parameter.Prepare).Pages[0];
        new RgbImage((int)pp.out_pixel_w, (int)pp.out_pixel_h);
        return true;
      }
      catch(Exception e)
      {
        exceptionReason = HelperX.CreateExeptionMessage(e, false, null);
      }
      return false;
    }

    async Task IDestination.Export(IMapControlQvx1 mapcontrol)
    {
      // Stays disabled unless this run succeeds, so the link does not point at a previous result.
      btnOpenResult.Enabled = false;
      var pp = (Preparation)_parameter.Prepare;
      // The path is read before entering the background task, which uses only this copy.
      var filename = _filePicker.Value;
      _parameter.ReportProgress(StringResources.GetString(227268), eReportStatus.Progress, 1);
      await Task.Run(async () =>
      {
        var ppp = pp.Pages[0];
        var dest = new PixelImage((int)ppp.out_pixel_w, (int)ppp.out_pixel_h);
        // Each tile is scaled, then placed by its column and row times the scaled size, minus the
        // page offset. For example, x = 2, scaled width 256 and out_offset_x 100 give left = 412.
        pp.ProcessTileAction = (image, x, y, page, webtile) =>
        {
          var scaled = image.Scale(pp.out_exportscale, true);
          double left = x * scaled.Width - ppp.out_offset_x;
          double top = y * scaled.GetHeight() - ppp.out_offset_y;
          dest.DrawCentered(scaled, (int)left, (int)top, false);
        };
        await mapcontrol.ExportMap(_parameter, false);
        if (_parameter.Status == ExportStatus.Success)
        {
          _parameter.ReportProgress(StringResources.GetString(232544), eReportStatus.Progress, 0);
          string path;
          // The file is written only when the picker confirms the name.
          if (_filePicker.TryConfirmFilename(filename, out path))
            ImageFileExtensions.SaveBytePackedPixels(dest.GetPixels(), path);
        }
      });

      // Status is checked again after the task so the completion report runs outside it.
      if (_parameter.Status == ExportStatus.Success)
      {
        btnOpenResult.Enabled = true;
        _parameter.ReportProgress(AppResources.TextSuccess, eReportStatus.Completed, 0);
      }
      else
      {
        _parameter.ReportProgress(_parameter.Status.ToString(), eReportStatus.Completed, 0);
      }
    }


    Action _ParameterChangedAction;
    public Action ParameterChangedAction
    {
      get
      {
        return _ParameterChangedAction;
      }

      set
      {
        _ParameterChangedAction = value;
      }
    }

    Control IDestination.ParameterControl
    {
      get
      {
        // Each read builds a new picker and link and replaces the fields that the other methods
        // use.
        _filePicker = new SaveFilePickerControl((FileDialogPurpose)_parameter.Format, 45);

        btnOpenResult = new LinkButton() { Text = AppResources.TextShowOnDisc };
        btnOpenResult.Enabled = false;
        btnOpenResult.Click += OnOpenResultClick;

        _control = StandardLayouts.CreateTableFromRows(
          _filePicker,
          btnOpenResult,
          new Eto.Drawing.Padding(0, 6, 0, 0)
          );
        return _control;
      }
    }

    bool IDestination.TryGetOutputPath(IMapControlQvx1 mapcontrol, out String reason)
    {
      reason = "";
      if (String.IsNullOrEmpty(_filePicker.Value))
      {
        // Clearing DestParams keeps a previously picked path from being used.
        _parameter.DestParams = null;
        reason = AppResources.ErrorMissingInput;
        return false;
      }

      _parameter.DestParams = new List<object>() { _filePicker.Value };

      return true;
    }

    void OnOpenResultClick(object sender, EventArgs e)
    {
      CommandManager.ProcessFileSystemItem(_filePicker.Value);
    }

  }
}
