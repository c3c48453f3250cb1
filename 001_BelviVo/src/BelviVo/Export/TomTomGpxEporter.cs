/*
 * Exports a selection of routes as a GPX file by first turning them into a track, which can be
 * capped at a point limit. It also builds a checkbox that toggles that cap. The checkbox writes
 * straight into the shared export parameter, so Export uses whatever setting the UI last left
 * there.
 */
using System;
using System.Threading.Tasks;
using Eto.Forms;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Export;
using LanraVia.Geo;
using BelviVo.UI;
using BelviVo.UI.Xplorer.Dialogs;

namespace BelviVo.Export
{
    public class TomTomGpxEporter : IDbExportDestination
    {
        private MarksExportParameter _parameter;
        private ReportProgressDelegate _progress;
        /// <summary>
        /// Point cap used when reduction is on; it is also shown in the checkbox label.
        /// </summary>
        private int _max = 2000;
        private CheckBox _chkReducePoints;

        public TomTomGpxEporter(MarksExportParameter parameter, ReportProgressDelegate progress)
        {
            _parameter = parameter;
            _progress = progress;
        }

        public async Task Export(Selection selection, object moreparameter)
        {
            if (selection.IsRoutes)
            {
                // One route still needing recalculation stops the whole export, with its name in
                // the message.
                foreach (IMarkEx mark in selection)
                    if (mark.NeedRecalc)
                        throw new Exception(StringResources.Get(11912) + mark.Mark.Name);

                // int.MaxValue means no reduction in practice; with the box checked, the cap is
                // 2000.
                int max = _parameter.TomTomReducePoints ? _max : int.MaxValue;
                Selection track = await TrackProzessor.ToTrack(selection, max);

                await new GpxExporter(_parameter, _progress).Export(track, null);
            }
            else
                throw new Exception(StringResources.Get(225852));
        }

        public Control CreateContent()
        {
            _chkReducePoints = new CheckBox();
            _chkReducePoints.Text = StringResources.Get(43864) + _max.ToString();
            _chkReducePoints.Checked = _parameter.TomTomReducePoints;
            _chkReducePoints.CheckedChanged += OnReducePointsCheckedChanged;

            var stackLayout = StandardLayouts.CreateVerticalStack(new object[] { 6, _chkReducePoints, null });

            var group = new GroupBox();
            group.Text = StringResources.Get(43902);
            group.Content = StandardLayouts.CreateVerticalStack(new object[] { stackLayout });
            return group;
        }

        public FileDialogPurpose FileDialogPurpose => FileDialogPurpose.ExportGpx;

        private void OnReducePointsCheckedChanged(object sender, EventArgs e)
        {
            // Value assumes Checked is never null.
            _parameter.TomTomReducePoints = _chkReducePoints.Checked.Value;
        }
    }
}
