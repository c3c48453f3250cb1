/*
 * Keeps the extra options of a mark style: label placement and statistics, whether each of the two
 * colors is hidden, and up to four lazily created ExtraStyle entries for arrows, dots, font and
 * breaks. GetExtraStyle(WhichExtra) returns an entry and creates a default one on first request.
 * The overload that takes a parent style uses OverrideStyle to pick between that entry's MarkStyle
 * and the parent. BreaksStyle adds a duration range with a unit and converts it to minutes.
 */
using Newtonsoft.Json;
using static LanraVia.Db.EnumsConsts;

namespace LanraVia.Db
{
    public class MarkStyleEx
    {
        public class ExtraStyle
        {
            public bool OverrideStyle { get; set; }
            public MarkStyle MarkStyle { get; set; }
        }

        public class BreaksStyle : ExtraStyle
        {
            /// <summary>
            /// Converts Duration to minutes according to Unit. For example, Unit 1 with Duration 6
            /// gives 360, and any Unit outside 0 to 2 gives 0.
            /// </summary>
            public int DurationMinutesMin => Unit == 0 ? Duration : Unit == 1 ? Duration * 60 : Unit == 2 ? Duration * 60 * 24 : 0;
            public int DurationMinutesMax => Unit == 0 ? DurationMax : Unit == 1 ? DurationMax * 60 : Unit == 2 ? DurationMax * 60 * 24 : 0;

            public int Unit { get; set; }           // 0-minutes, 1-hours, 2-days
            public int Duration { get; set; }
            public int DurationMax { get; set; }

            public override int GetHashCode()
            {
                // Addition binds tighter than ^, so this is Unit ^ (Duration + DurationMax). Unit
                // 1, Duration 6 and DurationMax 0 give 1 ^ 6 = 7. Objects that are equal under
                // Equals share all three values and so get the same hash.
                return Unit^Duration+DurationMax;
            }

            /// <summary>
            /// Equality compares Unit, Duration and DurationMax with another BreaksStyle. A null obj
            /// or an object of another type never matches.
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as BreaksStyle;
                return other != null && Unit == other.Unit && Duration == other.Duration && DurationMax == other.DurationMax;
            }

            /// <summary>
            /// Shallow copy: the inherited MarkStyle reference is shared with the source.
            /// </summary>
            public BreaksStyle Clone()
            {
                return MemberwiseClone() as BreaksStyle;
            }
        }
        
        public int LabelAnchor { get; set; }
        public int LabelOffsetX { get; set; }
        public int LabelOffsetY { get; set; }
        public bool HideColor1 { get; set; }
        public bool HideColor2 { get; set; }
        public eStatisticFlags LabelStatsFlags { get; set; }
        public bool LabelStatsShow { get; set; }

        public enum WhichExtra { Arrows, Dots, Font, Breaks }

        public ExtraStyle ArrowsStyle { get; set; }
        public ExtraStyle DotsStyle { get; set; }
        public ExtraStyle FontStyle { get; set; }
        public BreaksStyle BreakStyle { get; set; }

        /// <summary>
        /// Creates the requested entry on first access and stores it, so later calls return the
        /// same object. The breaks default overrides with DefaultBreaks and spans 6 hours (360
        /// minutes), with DurationMax left at 0. A value outside the four enum members returns
        /// null.
        /// </summary>
        public ExtraStyle GetExtraStyle(WhichExtra whichextra)
        {
            if (whichextra == WhichExtra.Breaks)
            {
                if (BreakStyle == null)
                {
                    BreakStyle = new BreaksStyle()
                    {
                        OverrideStyle = true,
                        MarkStyle = MarkStyle.DefaultBreaks,
                        Duration = 6,
                        Unit = 1,
                    };
                }

                return BreakStyle;
            }
            if (whichextra == WhichExtra.Arrows)
            {
                if (ArrowsStyle == null)
                {
                    ArrowsStyle = new ExtraStyle()
                    {
                        OverrideStyle = true,
                        MarkStyle = MarkStyle.Default,
                    };
                }

                return ArrowsStyle;
            }
            if (whichextra == WhichExtra.Dots)
            {
                if (DotsStyle == null)
                {
                    DotsStyle = new ExtraStyle()
                    {
                        OverrideStyle = true,
                        MarkStyle = MarkStyle.Default,
                    };
                }

                return DotsStyle;
            }
            if (whichextra == WhichExtra.Font)
            {
                if (FontStyle == null)
                {
                    FontStyle = new ExtraStyle()
                    {
                        OverrideStyle = true,
                        MarkStyle = MarkStyle.Default,
                    };
                }

                return FontStyle;
            }
            return null;
        }

        public IMarkStyle GetExtraStyle(IMarkStyle parentstyle, WhichExtra whichextra)
        {
            var es = GetExtraStyle(whichextra);
            // Relies on the first overload returning an entry, which holds for the four enum
            // members. Calling this also creates the entry if it is absent.
            if (!es.OverrideStyle)
                return parentstyle;
            return es.MarkStyle;
        }

        /// <summary>
        /// Clone yields a new MarkStyleEx on every read, so without this attribute Json.NET would
        /// write a copy nested inside each serialized object, level after level.
        /// </summary>
        [JsonIgnore]
        public MarkStyleEx Clone => MemberwiseClone() as MarkStyleEx;
    }
}
