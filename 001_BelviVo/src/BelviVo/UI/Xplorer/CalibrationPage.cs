/*
 * Runs a details tab for editing the calibration of the selected map, with its content built only
 * when first loaded. Loading passes the single selected map to the calibration control, and
 * unloading clears it. A change reported by the control refreshes the details view and sets a
 * flag. SaveChanges then copies the control's calibration onto each map item in the selection.
 */
using System.Collections.Generic;
using LanraVia.Db;
using LanraVia.Maps.Projection;
using BelviVo.UI.Calibration;
using LanraVia.Localization;

namespace BelviVo.UI.Xplorer
{
    public class CalibrationPage : LazyTabPage, IDetails
    {
        private CalibrationControl _calibrationControl;
        private DetailsControl _details;

        public CalibrationPage(DetailsControl details)
        {
            _details = details;
            _isScrollable = true;
            Text = AppResources.CaliText;
            // Until ContentBuilder runs on first load, _calibrationControl is null, which is why
            // the other methods check NeedLazyLoad or null first.
            CreateContentFunc = ContentBuilder;
        }

        private Eto.Forms.Control ContentBuilder()
        {
            _calibrationControl = new CalibrationControl();
            _calibrationControl.OnCalibrationChanged += _calibrationControl_OnCalibrationChanged;
            return _calibrationControl.CreateCalibrationPanel(false);
        }

        void _calibrationControl_OnCalibrationChanged(CalibrationInfo calibrationInfo)
        {
            _details.UpdateFromSelection(true, true);
            _caliChanged = true;
        }


        System.Collections.Generic.List<Eto.Forms.Command> IDetails.ToolbarCommands
        {
            get { return new List<Eto.Forms.Command>(); }
        }

        internal override void LazyLoad()
        {
            base.LazyLoad();
            Refresh();
        }

        internal override void LazyUnLoad()
        {
            base.LazyUnLoad();

            if (_calibrationControl != null)
                _calibrationControl.LoadMap(null);
        }

        public void Refresh()
        {
            if (NeedLazyLoad)
                return;

            // If the selection is not single, or its first item is not a MapEx, the control gets
            // null and shows no map.
            _calibrationControl.LoadMap(_details._selection.IsSingle ? _details._selection.MarkExFirstItem as MapEx : null);
        }

        private bool _caliChanged;
        /// <summary>
        /// whatsChanging is left untouched when content was never loaded or no change was reported.
        /// Selection entries that are not MapItem are skipped.
        /// </summary>
        public void SaveChanges(ref LanraVia.Db.WhatsChanging whatsChanging)
        {
            if (NeedLazyLoad)
                return;

            var c = _calibrationControl.CalibrationInfo;
            if (!_caliChanged)
                return;

            whatsChanging = WhatsChanging.MapItemCalibration;
            if (_caliChanged)
            {
                for (int i = 0; i < _details._selection.Count; i++)
                {
                    var item = _details._selection[i].Mark as MapItem;
                    if (item == null || c == null)
                        continue;

                    item.Calibration = c;
                }
            }
        }
    }
}
