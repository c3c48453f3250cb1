/*
 * Builds a collapsible panel for the label options of the marks in the details view's selection,
 * and writes the chosen options back to each mark. The constructor fixes the layout once. A name
 * checkbox and an extra-font control are always present, and a statistics checkbox with a flags
 * picker is added only when the selection is tracks or routes. LoadSelectionState fills the
 * controls from the distinct values across the selection. ApplyChanges writes back only the
 * controls that hold a value. Every control change calls the action passed to the constructor.
 */
using Eto.Forms;
using LanraVia.Db;
using System;
using System.Linq;
using LanraVia.Db.Statistic;
using LanraVia.Localization;
using LanraVia;

namespace BelviVo.UI.Xplorer
{
    public class LabelStyleControl
    {
        LabelCheckbox _chkShowName;
        LabelCheckbox _chkShowStatistics;
        DetailsControl _details;
        FlagsPicker<LanraVia.Db.EnumsConsts.eStatisticFlags> _statFlags;
        ExtraStyleControl _extraFont;
        bool _hasStats;

        public LabelStyleControl(DetailsControl details, Action onnewvalueaction)
        {
            _details = details;
            // Extra font
            _extraFont = new ExtraStyleControl(details, onnewvalueaction, MarkStyleEx.WhichExtra.Font, 0);
            // Name
            _chkShowName = new LabelCheckbox(AppResources.TextName);
            _chkShowName.OnNewValue += (e) => { onnewvalueaction(); };
            // This flag is fixed at construction. LoadSelectionState and ApplyChanges check it
            // before touching _chkShowStatistics and _statFlags, which stay null when it is false.
            _hasStats = _details._selection.IsTracks || _details._selection.IsRoutes;
            if (_hasStats)
            {
                // StatsFlags
                _statFlags = new FlagsPicker<LanraVia.Db.EnumsConsts.eStatisticFlags>("", 40, 0)
                {
                    ValueLabels = _details._selection.IsTracks ? Statistics.TrackStatFlagsLabels : Statistics.RouteStatFlagsLabels
                };
                _statFlags.OnNewValue += (e) => { onnewvalueaction(); };
                // Stats checkbox
                _chkShowStatistics = new LabelCheckbox(AppResources.TextStatistics);
                _chkShowStatistics.OnNewValue += (e) => { onnewvalueaction(); };
                // expander
                var expander = new ExpanderEx("<LabelStyle>", false, true)
                {
                    Header = new Label { Text = AppResources.TextLabel },
                    Content = StandardLayouts.CreateVerticalStack(new object[] { _chkShowName, StandardLayouts.CreateHorizontalStack(new object[] { _chkShowStatistics, _statFlags }), _extraFont.Control }),
                };
                Control = expander;
            }
            else
            {
                // Expander
                var expander = new ExpanderEx("<LabelStyle>", false, true)
                {
                    Header = new Label { Text = AppResources.Label },
                    Content = StandardLayouts.CreateVerticalStack(new object[] { _chkShowName, _extraFont.Control }),
                };
                Control = expander;
            }
        }

        public Eto.Forms.Control Control { get; private set; }

        public void LoadSelectionState(Selection selection)
        {
            // Bit 2 of Flagstyle set means the name is hidden, so the checkbox holds the inverse.
            // For example, a selection with one shown and one hidden name yields two distinct
            // values, true and false.
            var names = selection.Select(s => HelperX.IsFlagNotSet((s.Mark as IMarkStyle).Flagstyle, 2)).Distinct().ToList(); // distinct element labels
            _chkShowName.SetFromBools(names);
            _extraFont.ApplySelection(selection);

            if (_hasStats)
            {
                var stats = selection.Select(s => ((IMarkStyle)s.Mark).MarkStyleEx.LabelStatsShow).Distinct().ToList(); // distinct statistics show
                _chkShowStatistics.SetFromBools(stats);
                var statflags = selection.Select(s => ((IMarkStyle)(s.Mark)).MarkStyleEx.LabelStatsFlags).Distinct().ToList(); // distinct statistics labels
                _statFlags.ApplyValues(statflags);
            }
        }

        public void ApplyChanges(ref WhatsChanging wc)
        {
            for (int i = 0; i < _details._selection.Count; i++)
            {
                var style = _details._selection[i].Mark as IMarkStyle;

                int flagstyle = style.Flagstyle;
                // When the name checkbox has a value, bit 2 becomes its negation, so checked
                // clears the bit. Without a value, each mark keeps its own bit.
                HelperX.FlagSet(ref flagstyle, 2, _chkShowName.HasValue ? !_chkShowName.Value.Value : HelperX.IsFlagSet(style.Flagstyle, 2));
                style.Flagstyle = flagstyle;

                if (_hasStats)
                {
                    var m = (MarkStyleEx)style.MarkStyleEx;

                    if (_chkShowStatistics.HasValue)
                    {
                        // A checkbox that has a value but a null Value is written as false.
                        m.LabelStatsShow = _chkShowStatistics.Value ?? false;
                    }
                    if (_statFlags.HasValue)
                    {
                        m.LabelStatsFlags = _statFlags.Value;
                    }

                    // Assigns m back through the property so the mark receives the changes whether
                    // m is the same object or a copy.
                    style.MarkStyleEx = m;
                }
            }
            // The extra font is applied once, after all marks, and wc is passed through by
            // reference for it to update.
            _extraFont.ApplyChanges(ref wc);
        }
    }
}
