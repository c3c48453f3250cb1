/*
 * Builds Eto grid columns that show per-item statistics for the explorer's grid: moving and paused
 * time, sport, heartbeat and step minimum, maximum and average, and area. Each static property
 * getter creates a new PresenterGridColumn on every read. It sets a localized header, a
 * TextBoxCell bound to one field of the item's statistics, and a SortColumn text that matches that
 * field's name. Every binding reads IGridItemMark.Mark cast with `as` to IStatistic, so rows shown
 * with these columns need marks that implement IStatistic; otherwise the cast yields null and
 * reading Statistics throws.
 */
using System;
using Eto.Forms;
using Eto.Drawing;
using LanraVia.Db;
using LanraVia.Db.Statistic;
using LanraVia.Localization;

namespace BelviVo.UI.Xplorer
{
    public static partial class PresenterExtensions
    {
        /// <summary>
        /// Moving-time column; the raw double is passed through TimeExtension.FormatTimeHMS, so the
        /// cell shows formatted text rather than the bare number.
        /// </summary>
        public static GridColumn TimeMovingColumn {
            get {
                var mc = new PresenterGridColumn
                {
                    HeaderText = AppResources.TimeMovingColName
                };
                // Binding.Property reads the double, then Convert maps it one way to a string, so
                // the displayed text is derived from the statistic each time the binding is
                // evaluated.
                mc.DataCell = new TextBoxCell()
                {
                    Binding = Binding.Property<IGridItemMark, double>(i => (i.Mark as IStatistic).Statistics.TimeMoving).Convert(x => TimeExtension.FormatTimeHMS(x)),                    
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                // SortColumn holds the statistics property name as plain text, so renaming that
                // property means updating this string by hand, since the compiler does not check
                // it.
                mc.SortColumn = "TimeMoving";
                return mc;
            }
        }

        /// <summary>
        /// Same shape as TimeMovingColumn, but it reads TimePaused and sorts under "TimePaused".
        /// </summary>
        public static GridColumn TimePausedColumn {
            get {
                var mc = new PresenterGridColumn();
                mc.HeaderText = AppResources.TimePausedColName;
                mc.DataCell = new TextBoxCell()
                {
                    Binding = Binding.Property<IGridItemMark, double>(i => (i.Mark as IStatistic).Statistics.TimePaused).Convert(x => TimeExtension.FormatTimeHMS(x)),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                mc.SortColumn = "TimePaused";
                return mc;
            }
        }

        /// <summary>
        /// Sport is already a string, so it binds with no conversion, and it is the only column
        /// here that is left-aligned.
        /// </summary>
        public static GridColumn SportColumn {
            get {
                var mc = new PresenterGridColumn();
                mc.HeaderText = AppResources.SportColName;
                mc.SortColumn = "Sport";
                mc.DataCell = new TextBoxCell()
                {
                    Binding = Binding.Property<IGridItemMark, string>(i => (i.Mark as IStatistic).Statistics.Sport),
                    TextAlignment = TextAlignment.Left, VerticalAlignment = VerticalAlignment.Stretch
                };
                return mc;
            }
        }
        /// <summary>
        /// The header joins the localized heartbeat text with the fixed suffix " Min", and that
        /// suffix is not taken from AppResources.
        /// </summary>
        public static GridColumn HeartbeatsMinColumn
        {
            get
            {
                var mc = new PresenterGridColumn();
                mc.HeaderText = AppResources.TextHeartbeats + " Min";
                mc.SortColumn = "HeartbeatsMin";
                // ToString runs inside the property lambda, so the bound value is already text in
                // the current culture's number format. The numeric field is reached only through
                // the "HeartbeatsMin" SortColumn name.
                mc.DataCell = new TextBoxCell()
                {
                    Binding = Binding.Property<IGridItemMark, string>(i => (i.Mark as IStatistic).Statistics.HeartbeatsMin.ToString()),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                return mc;
            }
        }
        /// <summary>
        /// Maximum heartbeat column, built the same way as HeartbeatsMinColumn but reading
        /// HeartbeatsMax.
        /// </summary>
        public static GridColumn HeartbeatsMaxColumn {
            get {
                var mc = new PresenterGridColumn();
                mc.HeaderText = AppResources.TextHeartbeats + " Max";
                mc.SortColumn = "HeartbeatsMax";
                mc.DataCell = new TextBoxCell()
                {
                    Binding = Binding.Property<IGridItemMark, string>(i => (i.Mark as IStatistic).Statistics.HeartbeatsMax.ToString()),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                return mc;
            }
        }

        /// <summary>
        /// Average heartbeat column; the value's own ToString decides how it is shown, with no
        /// rounding step here.
        /// </summary>
        public static GridColumn HeartbeatsAvgColumn {
            get {
                var mc = new PresenterGridColumn();
                mc.HeaderText = AppResources.TextHeartbeats + " Avg";
                mc.DataCell = new TextBoxCell()
                {
                    Binding = Binding.Property<IGridItemMark, string>(i => (i.Mark as IStatistic).Statistics.HeartbeatsAvg.ToString()),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                mc.SortColumn = "HeartbeatsAvg";
                return mc;
            }
        }
        /// <summary>
        /// The step columns mirror the heartbeat trio, reading StepsMin, StepsMax and StepsAvg with
        /// a localized steps header plus a fixed suffix.
        /// </summary>
        public static GridColumn StepsMinColumn
        {
            get
            {
                var mc = new PresenterGridColumn();
                mc.HeaderText = AppResources.TextSteps + " Min";
                mc.SortColumn = "StepsMin";
                mc.DataCell = new TextBoxCell()
                {
                    Binding = Binding.Property<IGridItemMark, string>(i => (i.Mark as IStatistic).Statistics.StepsMin.ToString()),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                return mc;
            }
        }
        public static GridColumn StepsMaxColumn {
            get {
                var mc = new PresenterGridColumn();
                mc.HeaderText = AppResources.TextSteps + " Max";
                mc.SortColumn = "StepsMax";
                mc.DataCell = new TextBoxCell()
                {
                    Binding = Binding.Property<IGridItemMark, string>(i => (i.Mark as IStatistic).Statistics.StepsMax.ToString()),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                return mc;
            }
        }
        public static GridColumn StepsAvgColumn {
            get {
                var mc = new PresenterGridColumn();
                mc.HeaderText = AppResources.TextSteps + " Avg";
                mc.DataCell = new TextBoxCell()
                {
                    Binding = Binding.Property<IGridItemMark, string>(i => (i.Mark as IStatistic).Statistics.StepsAvg.ToString()),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                mc.SortColumn = "StepsAvg";
                return mc;
            }
        }
        /// <summary>
        /// Area converts the double with parameterless ToString, so its text follows the current
        /// culture. For example, 12.5 shows as "12.5" where the decimal separator is a point and as
        /// "12,5" where it is a comma.
        /// </summary>
        public static GridColumn AreaColumn {
            get {
                var mc = new PresenterGridColumn();
                mc.HeaderText = AppResources.TextArea;
                mc.SortColumn = "Area";
                mc.DataCell = new TextBoxCell()
                {
                    Binding = Binding.Property<IGridItemMark, double>(i => (i.Mark as IStatistic).Statistics.Area).Convert(x => x.ToString()),
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                return mc;
            }
        }
     }
}
