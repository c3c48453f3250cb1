/*
 * Describes one selectable point-of-interest category by key, label and icon, with flags that mark
 * the keys of four special PoiGroup values. Those flags are set only by the two parameterised
 * constructors, so a Category built with the empty constructor or an object initializer keeps all
 * four false, even when its Key matches a group. Display falls back from Label to Key, and
 * equality depends on Key alone.
 */
using System;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Qmv;

namespace LanraVia.Portal
{
    public class Category
    {
        public string Key { get; set; }
        [Obsolete()]
        public string Hint { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public bool DefaultVisible { get; set; }

        public Category()
        {
        }
        public Category(string key, string label, string icon, bool defaultvisible = false)
        {
            Key = key;
            Label = label;
            Icon = icon;
            DefaultVisible = defaultvisible;
            // Each flag is a string compare of Key with the enum name; for example, new
            // Category("Petrol", ...) gets IsPetrol true and the other three false, because the
            // group name is its ToString text.
            IsPlace = Key == PoiGroup.Places.ToString();
            IsQVWP = Key == PoiGroup.QVWP.ToString();
            IsSurface = Key == PoiGroup.Road_Surface.ToString();
            IsPetrol = Key == PoiGroup.Petrol.ToString();
        }

        public bool IsPetrol { get; private set; }       = false;
        public bool IsPlace { get; private set; }        = false;
        public bool IsQVWP { get; private set; }         = false;
        public bool IsSurface { get; private set; }      = false;
        public Category(PoiGroup poigroup, string icon, bool defaultvisible = false)
        {
            // Key is the enum name and Label is its localized text, so all four flag checks below
            // compare against the same naming.
            Key = poigroup.ToString();
            Label = poigroup.LocalizeEnum();
            Icon = icon;
            DefaultVisible = defaultvisible;
            IsPlace = Key == PoiGroup.Places.ToString();
            IsQVWP = Key == PoiGroup.QVWP.ToString();
            IsSurface = Key == PoiGroup.Road_Surface.ToString();
            IsPetrol = Key == PoiGroup.Petrol.ToString();
        }

        public override string ToString()
        {
            // An empty or null Label falls back to the Key; a category created only with a Key
            // therefore shows its raw key.
            if (!string.IsNullOrEmpty(Label))
                return Label;
            return Key;
        }

        /// <summary>
        /// Vergleich nach Key
        /// </summary>
        public override bool Equals(object obj)
        {
            // A non-Category or null argument compares against a null Key, so two categories both
            // keyed null also count as equal.
            return Key == (obj as Category)?.Key;
        }

    }
}
