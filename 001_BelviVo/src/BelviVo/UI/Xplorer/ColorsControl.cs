/*
 * Provides a colour editor panel for a selection of marks. It offers two colour pickers for style
 * slots 1 and 2 and, for data-bearing selections, a choice between those fixed colours and
 * data-driven segment colours. The constructor builds the widgets inside an expander exposed
 * through Control, and the panel's data-colour mode is fixed from the details control's selection
 * at that point. RefreshFromSelection loads the widgets from a given selection.
 * ApplyColorsToSelection writes the widget values back onto every mark of the details control's
 * selection. Every widget edit calls the action passed to the constructor so the caller can react.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Db;
using LanraVia.Db.Style;
using Eto.Forms;
using Eto.Drawing;
using LanraVia.Localization;
using LanraVia;
using static LanraVia.Db.EnumsConsts;

namespace BelviVo.UI.Xplorer
{
    public class ColorsControl
    {
        public Control Control { get; private set; }

        DetailsControl _details;
        LabelCheckboxColorpicker _color1;
        LabelCheckboxColorpicker _color2;
        /// <summary>
        /// Lists which quantity drives the segment colours; it is only created when the selection
        /// has data colours, otherwise it stays null.
        /// </summary>
        OptionPicker<LanraVia.Db.EnumsConsts.eFlagsStyle> _pickerSegmentColors;
        ImageView _segmentColorsLegend;

        /// <summary>
        /// Set once in the constructor and never recomputed, so later selections are handled in the
        /// mode chosen then.
        /// </summary>
        bool _hasDataColors;
        RadioButton _rbColors1;
        RadioButton _rbColors2;

        public ColorsControl(DetailsControl details,Action onnewvalueaction)
        {
            _details = details;

            const int labwidth = 80;

            _rbColors1 = new RadioButton() { Text = AppResources.AppBarSelect + AppResources.ColormodeData, Width = labwidth };
            // Passing _rbColors1 puts both buttons in one group, so checking one unchecks the
            // other.
            _rbColors2 = new RadioButton(_rbColors1) { Text = AppResources.ColormodeData + AppResources.ParameterColor, Width = labwidth };

            _color1 = new LabelCheckboxColorpicker(null, 0, true);
            _color1.OnNewValue +=(e)=> onnewvalueaction();
            _color2 = new LabelCheckboxColorpicker(AppResources.TextOutline, 0, true);
            _color2.OnNewValue +=(e)=> onnewvalueaction();

            // Speed-colour and transit-chart data always qualify; geometry qualifies unless its
            // first mark is a drawing POI icon.
            _hasDataColors = _details._selection.Datatype == eDatatypes.DRIVING_SPEEDCOLORS
                || _details._selection.Datatype == eDatatypes.TRANSITCHART
                || (_details._selection.Datatype == eDatatypes.GEOMETRY
                && (_details._selection.MarkFirstItem as LanraVia.Db.DrawingEntity).EntityType != LanraVia.Db.DrawingEntityType.DRAWINGPOIICON);

            var layout = new TableLayout { Spacing = new Size(3,3) };
            layout.Rows.Add(StandardLayouts.CreateHorizontalStack(_rbColors1, _color1, _color2));

            if (_hasDataColors)
            {
                List<string> names;
                List<eFlagsStyle> values;
                if (_details._selection.Datatype == eDatatypes.DRIVING_SPEEDCOLORS)
                {
                    names = new List<string> { AppResources.ParameterAlt, AppResources.ParameterSpeed, AppResources.TrafficVolume,
                              AppResources.Cadenz, AppResources.TextHeartbeats };
                    values = new List<eFlagsStyle> { eFlagsStyle.DisplayParameterColor, eFlagsStyle.DisplaySpeedColor, eFlagsStyle.DisplayTrafficVolumeColor,
                                                     eFlagsStyle.DisplayCadenzColor, eFlagsStyle.DisplayHRColor };
                }
                else
                {
                    names = new List<string> { AppResources.ParameterAlt, AppResources.ParameterSpeed };
                    values = new List<eFlagsStyle> { eFlagsStyle.DisplayParameterColor, eFlagsStyle.DisplaySpeedColor };
                }
                // The road-surface option is appended to both lists, so speed colours get six
                // choices and other data types get three.
                names.Add(AppResources.enum_PoiGroup_Road_Surface);
                values.AddRange(new List<eFlagsStyle> { eFlagsStyle.DisplayPoiGroupRoadSurfaced});

                _pickerSegmentColors = new OptionPicker<eFlagsStyle>(null, 0, 0, 0);
                _pickerSegmentColors.ValueLabels = names;
                _pickerSegmentColors.Values = values;
                _pickerSegmentColors.OnNewValue +=(v)=> onnewvalueaction();
                _segmentColorsLegend = new ImageView();

                // Only _rbColors1 is handled, but because the buttons are grouped, toggling either
                // one changes _rbColors1 and runs this. It enables the widgets for the active mode
                // and disables the other ones.
                _rbColors1.CheckedChanged += (s, e) =>
                {
                    _pickerSegmentColors.Enabled = _rbColors2.Checked;
                    _segmentColorsLegend.Enabled = _rbColors2.Checked;
                    _color1.Enabled = _rbColors1.Checked;
                    _color2.Enabled = _rbColors1.Checked;
                    onnewvalueaction();
                };

                layout.Rows.Add(StandardLayouts.CreateHorizontalStack(_rbColors2, _pickerSegmentColors,_segmentColorsLegend));
            }
            else
            {
                // Without data colours, fixed colours are the only mode, so the first button is
                // forced on and hidden.
                _rbColors1.Checked = true;
                _rbColors1.Visible = false;
            }
            layout.Rows.Add(null);
            var expander = new ExpanderEx(AppResources.TextOutline, true, true);
            expander.Header = new Label() { Text = AppResources.ParameterColor };
            expander.Content = layout;
            Control = expander;
        }

        /// <summary>
        /// The legend is drawn from the first selected item only.
        /// </summary>
        void UpdateSegmentColorsLegend()
        {
            if (!_hasDataColors)
                return;
            if (_segmentColorsLegend == null)
                return;
            _segmentColorsLegend.Image = _details._selection.MarkExFirstItem.CreateSegmentColorsLegend();
        }

        public void RefreshFromSelection(LanraVia.Db.Selection selection)
        {
            // Reads slot 1 from every mark; Distinct collapses equal results, so a uniform
            // selection yields a single-element list.
            var useselectcolor = selection.Select(s => s.Mark as LanraVia.Db.IMarkStyle)
                                          .Select(m => StyleExtensions.GetColorAndUse(m, 1)).Distinct().ToList();
            _color1.SetValues(useselectcolor);

            var usebordercolor = selection.Select(s => s.Mark as LanraVia.Db.IMarkStyle)
                                          .Select(m => StyleExtensions.GetColorAndUse(m, 2)).Distinct().ToList();
            _color2.SetValues(usebordercolor);

            if (!_hasDataColors)
                return;

            // Keeps only the display bits of each mark's Flagstyle. For example, a mark carrying
            // DisplaySpeedColor plus unrelated bits maps to DisplaySpeedColor alone.
            var flagstype = selection.Select(s => (eFlagsStyle)(((IMarkStyle)s.Mark).Flagstyle & (int)(eFlagsStyle.DisplayParameterColor
                | eFlagsStyle.DisplaySpeedColor | eFlagsStyle.DisplayTrafficVolumeColor
                | eFlagsStyle.DisplayCadenzColor | eFlagsStyle.DisplayHRColor | eFlagsStyle.DisplayPoiGroupRoadSurfaced))).Distinct().ToList();

            // If no mark has any display bit set, the picker shows DisplayParameterColor as the
            // default instead of an empty flag value.
            if (flagstype.Count == 1 && flagstype[0] == 0)
                flagstype = new List<eFlagsStyle> { eFlagsStyle.DisplayParameterColor };

            _pickerSegmentColors.SetSelectedValues(flagstype);
            // Cleared first; it is redrawn by UpdateSegmentColorsLegend at the end.
            _segmentColorsLegend.Image = null;

            var flagstypeselected = selection.Select(s => LanraVia.Db.Style.SegmentColors.UseSegmentColor(s.Mark)).Distinct().ToList();

            // A single distinct value means all marks agree on the mode. A mixed selection leaves
            // both radio buttons unchecked.
            if (flagstypeselected.Count == 1)
            {
                _rbColors1.Checked = !flagstypeselected.First();
                _rbColors2.Checked = flagstypeselected.First();
            }
            else
            {
                _rbColors1.Checked = false;
                _rbColors2.Checked = false;
            }

            UpdateSegmentColorsLegend();
        }

        public void ApplyColorsToSelection(ref WhatsChanging whatsChanging)
        {
            for (int i = 0; i < _details._selection.Count; i++)
            {
                var markStyle = _details._selection[i].Mark as IMarkStyle;

                // A slot is only overwritten when its picker holds a value, so untouched slots
                // keep each mark's own colour.
                if (_color1.HasValue)
                    markStyle.SetColorAndUSe(1, _color1.Value);

                if (_color2.HasValue)
                    markStyle.SetColorAndUSe(2, _color2.Value);

                if (!_hasDataColors)
                    continue;

                // This replaces only the display bits of Flagstyle; any other bits an item carried
                // are kept. The picked value is set, plus DisplaySegmentColor when the second
                // radio button is checked.
                int displayBits = (int)(eFlagsStyle.DisplayParameterColor
                    | eFlagsStyle.DisplaySpeedColor | eFlagsStyle.DisplayTrafficVolumeColor
                    | eFlagsStyle.DisplayCadenzColor | eFlagsStyle.DisplayHRColor | eFlagsStyle.DisplayPoiGroupRoadSurfaced
                    | eFlagsStyle.DisplaySegmentColor);
                // Example: a mark with an unrelated bit X and DisplaySpeedColor, where
                // DisplayHRColor is picked and the second button is checked, ends up as X |
                // DisplayHRColor | DisplaySegmentColor.
                markStyle.Flagstyle = (markStyle.Flagstyle & ~displayBits) | (int)_pickerSegmentColors.SelectedItem | (_rbColors2.Checked ? (int)eFlagsStyle.DisplaySegmentColor : 0);
            }

            // Redraws the legend so it matches the flags just written.
            UpdateSegmentColorsLegend();
        }
    }
}
