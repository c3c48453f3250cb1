/*
 * Wraps the AppResources resource class: it switches the resource culture, exposes the resources
 * as an instance property, looks up localized text for enum values, and builds the supported
 * culture codes, flag image paths and display names from the AllCultures resource string. The
 * three lists are built on first read and cached in static fields, so AllCulturesAdmin only
 * changes their length if it is set before each list is first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Resources;
using System.Globalization;

namespace LanraVia.Localization
{
    public class LocalizedStrings
    {
        private static  AppResources _localizedResources = new AppResources();
        private static bool _allCulturesAdmin;
        public static bool IsGerman => AppResources.ResourceLanguage == "de";

        public static void SetLanguage(string culture)
        {
            // Only "de" and "en-us" (in any letter case) change the culture; any other value
            // leaves the current culture in place.
            switch (culture.ToLower())
            {
                case "de": AppResources.Culture = new System.Globalization.CultureInfo("de"); break;
                case "en-us": AppResources.Culture = new System.Globalization.CultureInfo("en-us"); break;
            }
        }
        public AppResources LocalizedResources { get { return _localizedResources; } }

        public static string LocalizeEnum(Enum value)
        {
            var et = value.GetType();
            if (et.Name == "String") return value.ToString();
            // For an enum type Mode with member Fast the resource key is "E_Mode_Fast".
            var idx = "E_" + et.Name + "_" + value.ToString();
            var bs = AppResources.ResourceManager.GetString(idx, AppResources.Culture);
            // A missing or empty entry returns the member name with "???" appended.
            return string.IsNullOrEmpty(bs) ? value.ToString() + "???" : bs;
        }
        public static bool AllCulturesAdmin { get => _allCulturesAdmin; set => _allCulturesAdmin = value; }
        static List<string> _allCultures;
        /// <summary>
        /// Entries are split on ';' and the code is the first comma field; only the first 2 entries
        /// are kept unless AllCulturesAdmin allows up to 99.
        /// </summary>
        public static List<string> AllSupportedCultures => _allCultures ?? (_allCultures = AppResources.AllCultures.Split(';').Select(f=> f.Split(',').First()).Take(AllCulturesAdmin?99:2).ToList());
        static List<string> _allCultureFlags;
        /// <summary>
        /// The culture code "de" maps to "Images.Cultures.icon_de.png".
        /// </summary>
        public static List<string> AllSupportedCultureFlagResources => _allCultureFlags ?? (_allCultureFlags = AllSupportedCultures.Select(f => string.Format("Images.Cultures.icon_{0}.png",f)).ToList());
        static List<string> _allCultureNames;
        /// <summary>
        /// The display name is the last comma field of each entry, taken under the same 2-or-99
        /// limit as the codes.
        /// </summary>
        public static List<string> AllSupportedCulturesNames => _allCultureNames ?? ( _allCultureNames = AppResources.AllCultures.Split(';').Select(f => f.Split(',').Last()).Take(AllCulturesAdmin?99:2).ToList());


    }
}
