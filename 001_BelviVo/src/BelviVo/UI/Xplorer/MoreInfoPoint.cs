/*
 * Builds and runs the point-properties panel of a details view, editing the selected marks as one
 * group. The constructor lays out a coordinate row, an altitude row with an online-elevation
 * button, and a bit-8192 flag checkbox. It adds one more checkbox chosen by the selection's
 * datatype: the Fp flag for Trackpoints, or IsIntermediatePoint for RouteWaypoints. Refresh loads
 * each control from the distinct values found across the selection. SaveChanges writes the control
 * values back to every selected mark. Every edit calls back into the DetailsControl through
 * UpdateFromSelection.
 */
using System;
using System.Linq;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using SylaNor.Maps.Dems;
using static Imaging.StringResources;

namespace BelviVo.UI.Xplorer
{
    public class MoreInfoPoint : MoreInfoNone
    {
        private LabelCoordinatebox    _txtCoordinate;
        private LabelTextbox           _txtAlt;
        /// <summary>
        /// At most one of _fp and _garminShp is created, depending on the datatype. The other stays
        /// null, and Refresh and SaveChanges test for null to tell which one is in use.
        /// </summary>
        private LabelCheckbox  _fp;
        private LabelCheckbox  _garminShp;
        private LabelCheckbox  _syncGeoJpg;
        private DetailsControl _details;
        private Eto.Forms.DateTimePicker _timePicker;

        /// <summary>
        ///     ctor
        /// </summary>
        public MoreInfoPoint(DetailsControl details)
        {
            // The constructor already reads _details._selection, so the details control must hold
            // its selection before this panel is built.
            _details = details;
            var tb = new Eto.Forms.TableLayout { Padding = 0, Spacing = new Eto.Drawing.Size(3, 3) };
            // The same value is passed to every labeled row in this panel.
            var padding                 = 80;
            _txtCoordinate   = new LabelCoordinatebox(AppResources.TextCoordinate, "", padding, 170, true);
            // The coordinate and altitude rows call UpdateFromSelection(true, false), while the
            // checkboxes pass (true, true).
            _txtCoordinate.OnNewValue += (s) => { (_details as DetailsControl).UpdateFromSelection(true, false); };
            tb.Rows.Add(_txtCoordinate);
            if (_details._selection.Datatype == EnumsConsts.eDatatypes.Trackpoints)
            {
                _fp                          = new LabelCheckbox(GetString(36736), padding, false);
                _fp.OnNewValue               += (s) => { (_details as DetailsControl).UpdateFromSelection(true, true); };
                tb.Rows.Add(_fp);
            }
            else if (_details._selection.Datatype == EnumsConsts.eDatatypes.RouteWaypoints)
            {
                _garminShp                   = new LabelCheckbox(GetString(36760), padding, false);
                _garminShp.OnNewValue        += (s) => { (_details as DetailsControl).UpdateFromSelection(true, true); };
                tb.Rows.Add(_garminShp);
            }

            var elevationonlineButton = new GetElevationButton();
            // The controls are reloaded and the details view updated only when GetElevationsAsync
            // returns true.
            elevationonlineButton.OnGetElevationsClicked += async (s, e) =>
            {
	            if (await elevationonlineButton.GetElevationsAsync(_details._selection))
	            {
		            Refresh();
		            (_details as DetailsControl).UpdateFromSelection(true, true);
	            }
            };
            _txtAlt                          = new LabelTextbox(AppResources.ParameterAlt, "", padding, 70, false, true, "");
            _txtAlt.OnNewValue += (s) => { (_details as DetailsControl).UpdateFromSelection(true, false); };
            tb.Rows.Add(StandardLayouts.CreateHorizontalStack(new object[] { _txtAlt, elevationonlineButton }));

            _syncGeoJpg                  = new LabelCheckbox(GetString(36792), padding, false);
            // The checkbox starts hidden; Refresh shows it only when the selection has JPG links.
            _syncGeoJpg.Visible          = false;
            _syncGeoJpg.ToolTip          = "";
            _syncGeoJpg.OnNewValue       += (s) => { (_details as DetailsControl).UpdateFromSelection(true, true); };
            tb.Rows.Add(_syncGeoJpg);
            Content = tb;

        }

        public override void Refresh()
        {
            // Distinct collapses equal strings. Three points sharing one coordinate give a
            // one-item list, while two differing coordinates give two items.
            var q               = _details._selection.Select(s => LanraVia.Geo.Coordinatesystems.ToStringCoo((s.Mark as IMarkPoint).Coordinate)).Distinct()
                .ToList();
            _txtCoordinate.SetTextFromValues(q);
            var d               = _details._selection.Select(s => LanraVia.Geo.Units.ToStringAlt((s.Mark as IMarkPoint).Alt, false, false)).Distinct().ToList();
            _txtAlt.SetTextFromValues(d);
            if (_fp != null)
            {
                // The cast to Trackpoint relies on _fp existing only for the Trackpoints datatype.
                var a               = _details._selection.Select(s => (s.Mark as Trackpoint).Fp).Distinct().ToList();
                _fp.SetFromBools(a);
            }
            else if (_garminShp != null)
            {
                var b               = _details._selection.Select(s => (s.Mark as RouteWaypoint).IsIntermediatePoint).Distinct().ToList();
                _garminShp.SetFromBools(b);
            }

            if (_details._selection.HasJpgLinks)
            {
                _syncGeoJpg.Visible = true;
                // Collects the distinct states of bit 8192 in each mark's Flags, so a mixed
                // selection yields both true and false.
                var m               = _details._selection.Select(s => HelperX.IsFlagSet(s.Mark.Flags, 8192)).Distinct()
                    .ToList();
                _syncGeoJpg.SetFromBools(m);
            }
            else
            {
                _syncGeoJpg.Visible = false;
            }
        }

        public override void SaveChanges(ref WhatsChanging chg)
        {
            // The single value in each control is applied to every selected mark. chg is only ever
            // set to Table here and never reset, so the caller's earlier value survives when
            // nothing changes.
            for (var k = 0; k < _details._selection.Count; k++)
            {
	            var m    = _details._selection[k].Mark as IMarkPoint;

                if (_txtCoordinate.HasValue)
                {
                    Coordinate coo = null;
                    var c               = LanraVia.Geo.Coordinatesystems.TryParse(_txtCoordinate.Text, ref coo);
                    if (c)
                    {
                        // The point is updated only when the parsed value is not close to the
                        // current one. Re-saving the unchanged text therefore does not mark the
                        // table as changed.
                        if (!LanraVia.Geo.Coordinate.IsCoordinatesClose(coo, m.Coordinate, 1e-06, 1d))
                        {
                            m.Lat = coo.Latitude;
                            m.Lon = coo.Longitude;
                            chg = WhatsChanging.Table;
                        }
                    }
                    else if (string.IsNullOrEmpty(_txtCoordinate.Text))
                    {
                        m.Lat = 0d;
                        m.Lon = 0d;
                        chg = WhatsChanging.Table;
                    }
                }

                if (_txtAlt.HasValue)
                {
                    if (LanraVia.Geo.Units.ParseAlt(_txtAlt.Text, out double d))
                    {
                        // This uses an exact double comparison, so any parsed difference counts as
                        // a change.
                        if (m.Alt != d)
                        {
                            m.Alt = d;
                            chg = WhatsChanging.Table;
                        }
                    }
                    else if (string.IsNullOrEmpty(_txtAlt.Text))
                    {
                        // An empty altitude sets 0 and flags a change even when the altitude was
                        // already 0.
                        m.Alt = 0d;
                        chg = WhatsChanging.Table;
                    }
                }

                // The else-if mirrors the constructor, where only one of the two type-specific
                // checkboxes can exist.
                if (_fp != null && _fp.HasValue)
                {
	                var tp = _details._selection[k].Mark as Trackpoint;

                    if (tp.Fp != _fp.Value.Value)
                    {
                        tp.Fp = _fp.Value.Value;
                        chg  = WhatsChanging.Table;
                    }
                }
                else if (_garminShp != null && _garminShp.HasValue)
                {
	                var rw = _details._selection[k].Mark as RouteWaypoint;

                    if (rw.IsIntermediatePoint != _garminShp.Value.Value)
                    {
                        rw.IsIntermediatePoint = _garminShp.Value.Value;
                        chg = WhatsChanging.Table;
                    }
                }

                // Visible reflects the last Refresh, so the checkbox is not applied when it was
                // hidden for a selection without JPG links.
                if (_syncGeoJpg.Visible && _syncGeoJpg.HasValue)
                {
	                var i = _details._selection[k].Mark;
                    var flags = i.Flags;
                    var n = HelperX.IsFlagSet(flags, 8192);
                    if (n != _syncGeoJpg.Value.Value)
                    {
                        // FlagSet edits a local copy of Flags through ref, so the result has to be
                        // assigned back to the mark.
                        HelperX.FlagSet(ref flags, 8192, _syncGeoJpg.Value.Value);
                        i.Flags = flags;
                        chg = WhatsChanging.Table;
                    }
                }
            }
        }
    }
}
