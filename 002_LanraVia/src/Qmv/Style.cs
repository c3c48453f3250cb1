/*
 * Describes how one tagged map element is drawn: it holds the element's tags and an ordered list
 * of single styles, with flags for whether way, node or tile rules contributed. Population reads
 * the population tag once and caches it in thousands. FixQvWp adjusts single-style highways, and
 * Reset drops the styles so they can be added again.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.Linq;

namespace LanraVia.Qmv
{
    public class Style
    {
        /// <summary>
        /// Static, so one value is shared by every Style instance.
        /// </summary>
        public static int DRAWORDER_ACTIVEROUTE { get; set; } = 12000;
        public StyleTags Tags { get; set; }
        public bool Unknown { get; set; }
        public bool HasWayStyles { get; set; }
        public bool HasNodeStyles { get; set; }
        public bool HasTileStyles { get; set; }
        /// <summary>
        /// A null style list yields false rather than throwing.
        /// </summary>
        public bool HasAreas => Styles?.FirstOrDefault(s => s.IsArea) != null;
        public bool HasLineText => Styles?.FirstOrDefault(s => s.IsPolylineText) != null;

        private int _population = -1;
        public int Population
        {
            get
            {
                // -1 marks the value as not yet computed. Example: "25400" gives 25400 / 1000 =
                // 25, while a value that does not parse leaves 0.
                if (_population == -1)
                {
                    _population = 0;
                    if (Tags.Tags.Contains("population"))
                    {
                        int.TryParse(Tags.GetValue("population"), out _population);
                    }
                    _population /= 1000;
                }
                return _population;
            }
        }

        /// <summary>
        /// Debería estar ordenados ya por ZOrder: Asumimos que los carriles son inferiores a las carreteras y
        /// las carreteras inferiores a las vias férreas
        /// </summary>
        public List<SingleStyle> Styles { get; set; }

        public void AddStyle(SingleStyle style, string way_or_node_or_tile)
        {
            // The list is created before the null check, so passing a null style still leaves
            // Styles non-null.
            if (Styles == null)
                Styles = new List<SingleStyle>();

            if (style == null)
                return;

            Styles.Add(style);
            Unknown = false;
            // Any other kind string still adds the style but sets no Has flag.
            switch (way_or_node_or_tile)
            {
                case "way":
                    HasWayStyles = true;
                    break;
                case "node":
                    HasNodeStyles = true;
                    break;
                case "tile":
                    HasTileStyles = true;
                    break;
            }
        }

        public void FixQvWp()
        {
            if (Styles == null)
                return;

            // Only a highway with exactly one style is changed. A zero MinZoom is raised to 1, and
            // a copy with Flagstyle 3 is appended. After that the style count is two, so a second
            // call makes no further changes.
            if (Tags.Tags.Contains("highway") && Styles != null && Styles.Count == 1)
            {
                var style = Styles.First();
                if (style.MinZoom == 0)
                    style.MinZoom = 1;

                if (style.Flagstyle != 3)
                {
                    var style2 = style.Clone();
                    style2.Flagstyle = 3;
                    Styles.Add(style2);
                }
            }
        }

        /// <summary>
        /// Unknown, Tags and the cached population are left as they are.
        /// </summary>
        public void Reset()
        {
            Styles = null;
            HasWayStyles = false;
            HasNodeStyles = false;
            HasTileStyles = false;
        }
    }
}
