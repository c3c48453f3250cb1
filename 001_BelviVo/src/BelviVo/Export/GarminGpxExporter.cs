/*
 * Prepares a selection for GPX export to a Garmin device and builds the options panel that
 * controls how routes are prepared. Export walks the selection and runs each route through
 * GarminHelper.ConvertRoute, using limits read from the shared MarksExportParameter. Other marks
 * pass through unchanged, and the new selection goes to GpxExporter along with a namer that maps
 * mark styles to Garmin symbol names. The checkbox and picker built by CreateContent write back
 * into that same parameter object, so choices made in the panel take effect on the next Export
 * call.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Export;
using LanraVia.Gps;
using LanraVia.Localization;
using ZensaLix.Usb;
using BelviVo.UI;
using BelviVo.UI.Xplorer.Dialogs;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Control = Eto.Forms.Control;
using StackLayout = Eto.Forms.StackLayout;
using StackLayoutItem = Eto.Forms.StackLayoutItem;
using Label = Eto.Forms.Label;
using CheckBox = Eto.Forms.CheckBox;
using EventArgs = System.EventArgs;
using GroupBox = Eto.Forms.GroupBox;
using Task = System.Threading.Tasks.Task;


namespace BelviVo.Export
{
    public class GarminGpxExporter : IDbExportDestination
    {
        MarksExportParameter _parameter;
        ReportProgressDelegate _progress;
        OptionPicker<int> _modelPicker;
        CheckBox _chkFillupPoints;

        public GarminGpxExporter(MarksExportParameter parameter, ReportProgressDelegate progress)
        {
            _parameter = parameter;
            _progress = progress;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task Export(Selection selection, object moreparameter)
        {
            List<IMarkEx> newsel = new List<IMarkEx>();

            // Turns a mark style symbol into its name in the Garmin symbol set; GpxExporter
            // receives it as its second Export argument.
            Func<string, string> stylenamer = markstylesym => QvxApp.StyleFactory.GarminSymbolSet.MarkstyleToName(markstylesym);

            foreach (var original in selection)
            {
                if(original is RouteEx route)
                {
                    // cut route if required
                    var limits = new GpsDeviceLimits();                            
                    limits.MaxRoutePts = _parameter.GarminMaxRoutePts;
                    limits.MaxShapingPtsBetweenVias = _parameter.GarminMaxShapingPtsBetweenVias;

                    // The converted route, not the original, goes into the new selection, and the
                    // fill-up flag from the checkbox controls how ConvertRoute treats it.
                    var cutted = GarminHelper.ConvertRoute(route, _parameter.GarminRouteFillUp, limits);
                    newsel.Add(cutted);
                }
                else
                    newsel.Add(original);
            }


 
            var exporter = new GpxExporter(_parameter, _progress);
            await exporter.Export(new Selection(newsel), stylenamer);
        }

 

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Control CreateContent()
        {
            GroupBox groupBox = new Eto.Forms.GroupBox();
            groupBox.Text = AppResources.ExportRouteCapabilities;

            _modelPicker = new OptionPicker<int>(AppResources.ExportRouteCapabilities);
            _modelPicker.ValueLabels = new List<string>() { AppResources.ExportRouteBasic, AppResources.ExportRouteFull };
            _modelPicker.Values = new List<int>() { (int)1, 2 };
            _modelPicker.OnNewValue += _modelPicker_OnNewValue;
            // The initial choice is derived from the stored parameter: 0 shaping points selects
            // basic (1), and any other count selects full (2).
            _modelPicker.SelectedItem = _parameter.GarminMaxShapingPtsBetweenVias == 0 ? 1 : 2;


            // checkbox fillup routepoints

            _chkFillupPoints = new CheckBox();
            _chkFillupPoints.Text = AppResources.ExportFillupRoutepoints;
            _chkFillupPoints.Checked = _parameter.GarminRouteFillUp;
            _chkFillupPoints.CheckedChanged += _chkFillupPoints_CheckedChanged;

            // The capability picker is usable only while route point fill-up is checked, here and
            // in the CheckedChanged handler.
            _modelPicker.Enabled = _chkFillupPoints.Checked.Value;

            StackLayout layout = StandardLayouts.CreateVerticalStack(6,
                _chkFillupPoints,
                _modelPicker,
                null
                );

            groupBox.Content = StandardLayouts.CreateVerticalStack(layout);

            return groupBox;
        }

        private void _chkFillupPoints_CheckedChanged(object sender, EventArgs e)
        {
            // Writes straight into the shared parameter, so the next Export reads the new flag.
            _parameter.GarminRouteFillUp = _chkFillupPoints.Checked.Value;

            _modelPicker.Enabled = _chkFillupPoints.Checked.Value;
        }

        public FileDialogPurpose FileDialogPurpose => FileDialogPurpose.ExportGpx;

        private void _modelPicker_OnNewValue(int kind)
        {
            // Values other than 1 or 2 leave both limits unchanged.
            if (kind == 1)
            {
                _parameter.GarminMaxShapingPtsBetweenVias = 0;
                _parameter.GarminMaxRoutePts = 50;
            }
            else if (kind == 2)
            {
                _parameter.GarminMaxShapingPtsBetweenVias = 125;
                _parameter.GarminMaxRoutePts = 28;
            }
        }
    }

}
