/*
 * Builds a collapsible style panel for the marks selected in a DetailsControl, with a
 * direction-arrows checkbox and, for track selections only, trackpoint-dots and mark-breaks
 * checkboxes. Each checkbox enables its own ExtraStyleControl and calls the caller's change
 * action. ApplySelection loads the checkboxes from bits 16, 32 and 128 of each mark's Flagstyle,
 * and WriteFlags writes them back to the marks before handing off to the extra controls.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.UI.Xplorer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelviVo.UI.Xplorer
{
    public class DotsArrowsStyleControl
    {
        /// <summary>
        /// Supplies the current selection; WriteFlags and the track checks read it rather than a
        /// passed-in selection.
        /// </summary>
        DetailsControl _details;
        LabelCheckbox _chkDirectionArrows;
        /// <summary>
        /// Stays null unless the selection is tracks, as does _chkTrpBreaks, _extraDots and
        /// _extraBreaks, so every use sits behind an IsTracks check.
        /// </summary>
        LabelCheckbox _chkTrpDots;
        LabelCheckbox _chkTrpBreaks;
        ExtraStyleControl _extraArrows;
        ExtraStyleControl _extraDots;
        ExtraStyleControl _extraBreaks;

        public Control Control { get; private set; }

        public DotsArrowsStyleControl(DetailsControl details, Action onnewvalueaction)
        {
            _details = details;
            _chkDirectionArrows = new LabelCheckbox(AppResources.DirectionArrows);
            _chkDirectionArrows.OnNewValue += (_) => onnewvalueaction();
            // This handler refers to _extraArrows before it is assigned further down; that works
            // because the handler runs only after construction has finished.
            _chkDirectionArrows.OnNewValue += (_) =>
            {
                _extraArrows.IsEnabledOrVisible = _chkDirectionArrows.Value.Value;
            };

            if(_details._selection.IsTracks)
            {
                _chkTrpDots = new LabelCheckbox(AppResources.TrackpointDots);
                _chkTrpDots.OnNewValue += (_) => onnewvalueaction();
                _chkTrpDots.OnNewValue += (_) =>
                {
                    _extraDots.IsEnabledOrVisible = _chkTrpDots.Value.Value;
                };
                _extraDots = new ExtraStyleControl(details, onnewvalueaction, MarkStyleEx.WhichExtra.Dots, 20);

                _chkTrpBreaks = new LabelCheckbox(AppResources.MarkBreaks);
                _chkTrpBreaks.OnNewValue += (_) => onnewvalueaction();
                _chkTrpBreaks.OnNewValue += (_) => 
                    {
                        _extraBreaks.IsEnabledOrVisible = _chkTrpBreaks.Value.Value;
                    };
                _extraBreaks = new ExtraStyleControl(details, onnewvalueaction, MarkStyleEx.WhichExtra.Breaks, 20);
            }
            _extraArrows = new ExtraStyleControl(details, onnewvalueaction, MarkStyleEx.WhichExtra.Arrows, 20);

            StackLayout layout;
            // Track selections show three checkbox/extra pairs, and other selections show only the
            // arrows pair.
            if (_details._selection.IsTracks)
                layout = StandardLayouts.CreateVerticalStack(new object[] { _chkTrpDots, _extraDots.Control, _chkDirectionArrows, _extraArrows.Control, _chkTrpBreaks, _extraBreaks.Control });
            else
                layout = StandardLayouts.CreateVerticalStack(new object[] { _chkDirectionArrows, _extraArrows.Control });

            ExpanderEx expander = new ExpanderEx((string)Imaging.StringResources.aJl2(35684), false, true);
            expander.Header = new Label { Text = AppResources.TextDotsArrows };
            expander.Content = layout;
            Control = expander;
        }

        public void ApplySelection(Selection selection)
        {
            // Distinct leaves one entry when all selected marks agree on bit 16, and both true and
            // false when they differ.
            List<bool> dirs = selection.Select(s => LanraVia.HelperX.IsFlagSet(((IMarkStyle)s.Mark).Flagstyle, 16)).Distinct().ToList();
            _chkDirectionArrows.SetFromBools(dirs);
            // A checkbox without a value leaves its extra control disabled.
            _extraArrows.ApplySelection(selection); _extraArrows.IsEnabledOrVisible = _chkDirectionArrows.Value ?? false;
            if (_details._selection.IsTracks)
            {
                List<bool> trpdots = selection.Select(s => LanraVia.HelperX.IsFlagSet(((IMarkStyle)s.Mark).Flagstyle, 32)).Distinct().ToList();
                _chkTrpDots.SetFromBools(trpdots);
                _extraDots.ApplySelection(selection); _extraDots.IsEnabledOrVisible = _chkTrpDots.Value ?? false;
                List<bool> trpbreaks = selection.Select(s => LanraVia.HelperX.IsFlagSet(((IMarkStyle)s.Mark).Flagstyle, 128)).Distinct().ToList();
                _chkTrpBreaks.SetFromBools(trpbreaks);
                _extraBreaks.ApplySelection(selection); _extraBreaks.IsEnabledOrVisible = _chkTrpBreaks.Value ?? false;
            }
        }

        /// <summary>
        /// Writes the marks of the stored selection, which may not be the selection last passed to
        /// ApplySelection.
        /// </summary>
        public void WriteFlags(ref WhatsChanging mask)
        {
            foreach (var mark in _details._selection)
            {
                IMarkStyle style = mark.Mark as IMarkStyle;
                int flags = style.Flagstyle;
                // When the checkbox has no value, each mark keeps its own bit 16, so an untouched
                // mixed selection keeps its per-mark arrows. For example, Flagstyle 48 with arrows
                // unchecked becomes 32.
                HelperX.FlagSet(ref flags, 16, _chkDirectionArrows.HasValue?_chkDirectionArrows.Value.Value : LanraVia.HelperX.IsFlagSet(style.Flagstyle, 16));
                style.Flagstyle = flags;
            }
            // The arrow extras are applied only after every mark's flags are written, and they add
            // to the caller's change mask.
            _extraArrows.ApplyChanges(ref mask);
            if (_details._selection.IsTracks)
            {
                foreach (var mark in _details._selection)
                {
                    IMarkStyle style = mark.Mark as IMarkStyle;
                    int flags = style.Flagstyle;
                    HelperX.FlagSet(ref flags, 32, _chkTrpDots.HasValue ? _chkTrpDots.Value.Value : LanraVia.HelperX.IsFlagSet(style.Flagstyle, 32));
                    // Bit 128 follows the same rule: a checkbox without a value keeps each mark's
                    // own setting.
                    HelperX.FlagSet(ref flags, 128, _chkTrpBreaks.HasValue ? _chkTrpBreaks.Value.Value : LanraVia.HelperX.IsFlagSet(style.Flagstyle, 128));
                    style.Flagstyle = flags;
                }
                _extraDots.ApplyChanges(ref mask);
                _extraBreaks.ApplyChanges(ref mask);
            }
        }
    }
}
