/*
 * Builds the explorer grid columns that show the speed, pace, ascent, descent and altitude figures
 * for each row's Mark. Each static property getter creates a new PresenterGridColumn on every
 * call, with a right- and top-aligned text cell whose binding reads one value from the row. Speed
 * and pace read IMarkPoint.Speed, and the other columns read the IStatistic.Statistics summary.
 * Speed figures are formatted through float with decimals, and altitude figures are cut to whole
 * numbers through int. Only the speed column has a back conversion; every other column passes null
 * for it, so edits are not written back.
 */
using Eto.Forms;
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using LanraVia.Db.Statistic;
using LanraVia.Db;
using QvWpd;
using Eto.Drawing;

using LanraVia.Localization;

namespace BelviVo.UI.Xplorer
{
    public static partial class PresenterExtensions
    {
        public static GridColumn SpeedColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A new column and cell are built on every get, so each grid that reads this
                // property gets its own instance rather than a shared one.
                var result = new PresenterGridColumn();
                result.HeaderText = AppResources.ParameterSpeed;
                var c1 = new TextBoxCell();
                // This is the only column that converts both ways. As in the altitude column, a
                // decimal comma in the edited text becomes a dot and the text is parsed with the
                // invariant culture; text that is not a number leaves the speed unchanged. Both
                // directions pass through float, so the value keeps only float precision, and "f2"
                // rounds it to two decimals, for example 3.14159 becomes "3.14".
                c1.Binding = Binding.Property((IGridItemMark s) => ((s.Mark as IMarkPoint).Speed)).Convert(ss => ((float)ss).ToString("f2"), ss => (double)float.Parse(ss.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture)).CatchException<FormatException>();
                c1.TextAlignment = TextAlignment.Right;
                c1.VerticalAlignment = VerticalAlignment.Top;
                result.DataCell = c1;
                return result;
            }
        }
        public static GridColumn PaceColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn result = new PresenterGridColumn();
                // This column uses the same header text as the speed column and sets no UnitName.
                // It is told apart from the speed column only by how the value is formatted.
                result.HeaderText = AppResources.ParameterSpeed;
                TextBoxCell c1 = new TextBoxCell();
                c1.Binding = Binding.Property((IGridItemMark s) => (s.Mark as IMarkPoint).Speed).Convert(delegate (double ss)
                {
                    // Pace is the time for one unit of distance, 1/speed hours; for example, 12
                    // gives 1/12 h, which shows as 00:05:00. Adding the span to today's date and
                    // taking TimeOfDay drops whole days, so a speed of 0.04 (25 h) shows as 1 h. A
                    // negative speed lands on the previous day's clock time. A speed of zero has
                    // no finite pace, so it shows as empty text.
                    if (ss == 0)
                        return string.Empty;
                    return ((DateTime.Now.Date + TimeSpan.FromHours(1.0 / ss)).TimeOfDay.SpeedPaceFormat());
                }, (Func<string, double>)null);
                c1.TextAlignment = TextAlignment.Right;
                c1.VerticalAlignment = VerticalAlignment.Top;
                result.DataCell = c1;
                return result;
            }
        }
        public static GridColumn SpeedMaxColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn result = new PresenterGridColumn();
                result.HeaderText = AppResources.ParameterMaxSpeed;
                // The unit text comes from AppGlobal.SpeedUnits when the column is built, so a
                // later change to that setting only shows in newly built columns. The trailing
                // space matches the other unit names in this file.
                result.UnitName = AppGlobal.SpeedUnits + " ";
                TextBoxCell c1 = new TextBoxCell();
                // The binding reads Statistics through an "as" cast to IStatistic, so rows in this
                // column need a Mark that implements IStatistic. Unlike the min, average and
                // moving-average speed columns, this one sets no SortColumn.
                c1.Binding = Binding.Property((IGridItemMark s) => ((s.Mark) as IStatistic).Statistics.SpeedMax).Convert(delegate (double ss)
                {
                    // "##0.0" always shows one decimal and at least one integer digit, and more
                    // integer digits appear when needed. For example, 12.345 gives "12.3", 0.04
                    // gives "0.0" and 1234.56 gives "1234.6".
                    return ((float)ss).ToString("##0.0");
                }, (Func<string, double>)null);
                c1.TextAlignment = TextAlignment.Right;
                c1.VerticalAlignment = VerticalAlignment.Top;
                result.DataCell = c1;
                return result;
            }
        }
        public static GridColumn SpeedMinColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn result = new PresenterGridColumn();
                result.HeaderText = AppResources.ParameterMinSpeed;
                result.UnitName = AppGlobal.SpeedUnits + " ";
                // The sort key is a plain string, so the compiler does not check it against any
                // member. Changing it changes what the grid's sorting code is asked to look up.
                result.SortColumn = "SortSpeedMin";
                TextBoxCell c1 = new TextBoxCell();
                c1.Binding = Binding.Property((IGridItemMark s) => ((s.Mark) as IStatistic).Statistics.SpeedMin).Convert(delegate (double ss)
                {
                    // This uses the same float cast and one-decimal format as the maximum column,
                    // so the two columns line up. For example, 7.25 shows as "7.3" or "7.2"
                    // depending on float rounding.
                    return ((float)ss).ToString("##0.0");
                }, (Func<string, double>)null);
                c1.TextAlignment = TextAlignment.Right;
                c1.VerticalAlignment = VerticalAlignment.Top;
                result.DataCell = c1;
                return result;
            }
        }
        public static GridColumn SpeedAvgColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn result = new PresenterGridColumn();
                // The header also gets a trailing space here and in the moving-average column,
                // unlike the min and max speed headers.
                result.HeaderText = AppResources.ParameterAverageSpeed + " ";
                result.UnitName = AppGlobal.SpeedUnits + " ";
                result.SortColumn = "SortSpeedAvg";
                TextBoxCell c1 = new TextBoxCell();
                c1.Binding = Binding.Property((IGridItemMark s) => ((s.Mark) as IStatistic).Statistics.SpeedAvg).Convert(delegate (double ss)
                {
                    return ((float)ss).ToString("##0.0");
                }, (Func<string, double>)null);
                c1.TextAlignment = TextAlignment.Right;
                c1.VerticalAlignment = VerticalAlignment.Top;
                result.DataCell = c1;
                return result;
            }
        }
        public static GridColumn SpeedAvgMovingColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var result = new PresenterGridColumn();
                result.HeaderText = AppResources.ParameterAverageSpeedMoving + " ";
                result.UnitName = AppGlobal.SpeedUnits + " ";
                result.SortColumn = "SortSpeedAvgMoving";
                TextBoxCell c1 = new TextBoxCell();
                // The value shown here is read from SpeedAvgMoving, a separate statistic from
                // SpeedAvg above. Its formatting is the same, so two columns can show different
                // numbers for one row.
                c1.Binding = Binding.Property((IGridItemMark s) => ((s.Mark) as IStatistic).Statistics.SpeedAvgMoving).Convert(delegate (double ss)
                {
                    return ((float)ss).ToString("##0.0");
                }, (Func<string, double>)null);
                c1.TextAlignment = TextAlignment.Right;
                c1.VerticalAlignment = VerticalAlignment.Top;
                result.DataCell = c1;
                return result;
            }
        }
        public static GridColumn AltSumUpColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn result = new PresenterGridColumn();
                result.HeaderText = AppResources.ParameterAscent;
                // Altitude columns take their unit from AppGlobal.AltUnits instead of the speed
                // unit, again with a trailing space.
                result.UnitName = AppGlobal.AltUnits + " ";
                result.SortColumn = "SpeedAltSumUp";
                TextBoxCell c1 = new TextBoxCell();
                c1.Binding = Binding.Property((IGridItemMark s) => ((s.Mark) as IStatistic).Statistics.AltSumUp).Convert(delegate (double ss)
                {
                    // Casting to int truncates toward zero rather than rounding, so an ascent of
                    // 123.9 shows as "123". "###0" prints at least one digit without group
                    // separators, so 0 gives "0" and 12345 gives "12345".
                    return ((int)ss).ToString("###0");
                }, (Func<string, double>)null);
                c1.TextAlignment = TextAlignment.Right;
                c1.VerticalAlignment = VerticalAlignment.Top;
                result.DataCell = c1;
                return result;
            }
        }
        public static GridColumn AltSumDownColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn result = new PresenterGridColumn();
                result.HeaderText = AppResources.ParameterDescent;
                result.UnitName = AppGlobal.AltUnits + " ";
                result.SortColumn = "SpeedAltSumDown";
                TextBoxCell c1 = new TextBoxCell();
                // Descent is read from AltSumDown and formatted exactly like ascent, so any sign
                // the statistic carries shows unchanged.
                c1.Binding = Binding.Property((IGridItemMark s) => ((s.Mark) as IStatistic).Statistics.AltSumDown).Convert(delegate (double ss)
                {
                    return ((int)ss).ToString("###0");
                }, (Func<string, double>)null);
                c1.TextAlignment = TextAlignment.Right;
                c1.VerticalAlignment = VerticalAlignment.Top;
                result.DataCell = c1;
                return result;
            }
        }
        public static GridColumn AltMinColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn result = new PresenterGridColumn();
                result.HeaderText = AppResources.ParameterAltitudeMin;
                result.UnitName = AppGlobal.AltUnits + " ";
                result.SortColumn = "SortAltMin";
                TextBoxCell c1 = new TextBoxCell();
                c1.Binding = Binding.Property((IGridItemMark s) => ((s.Mark) as IStatistic).Statistics.AltMin).Convert(delegate (double ss)
                {
                    // Truncation toward zero also applies to negative values, so a minimum
                    // altitude of -12.7 shows as "-12", not "-13".
                    return ((int)ss).ToString("###0");
                }, (Func<string, double>)null);
                c1.TextAlignment = TextAlignment.Right;
                c1.VerticalAlignment = VerticalAlignment.Top;
                result.DataCell = c1;
                return result;
            }
        }
        public static GridColumn AltMaxColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn result = new PresenterGridColumn();
                result.HeaderText = AppResources.ParameterAltitudeMax;
                result.UnitName = AppGlobal.AltUnits + " ";
                result.SortColumn = "SortAltMax";
                TextBoxCell c1 = new TextBoxCell();
                // The maximum altitude follows the same binding, int truncation and format as the
                // minimum. A row's two altitude cells therefore differ only in which statistic
                // they read.
                c1.Binding = Binding.Property((IGridItemMark s) => ((s.Mark) as IStatistic).Statistics.AltMax).Convert(delegate (double ss)
                {
                    return ((int)ss).ToString("###0");
                }, (Func<string, double>)null);
                c1.TextAlignment = TextAlignment.Right;
                c1.VerticalAlignment = VerticalAlignment.Top;
                result.DataCell = c1;
                return result;
            }
        }
    }
}
