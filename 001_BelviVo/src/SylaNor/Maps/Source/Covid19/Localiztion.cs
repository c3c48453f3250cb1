/*
 * Keeps a small bilingual text table and a map waypoint type that holds case counts for one
 * country or province. Localiztion reads a language flag once in its static constructor, fills a
 * list of key/German/other triples, and Text returns the variant that matches that flag. CovidData
 * stores counts plus a dated history list. Its Name and Info getters build display strings on
 * demand. Info takes its multi-line format template from Localiztion.Text, and its first-case and
 * percentage values come from the first and last History entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SylaNor.Maps.Source.Covid19
{
    class Localiztion
    {
        /// <summary>
        /// Read once in the static constructor, so a later change to LanraVia.HelperX.IsGerman does
        /// not affect Text.
        /// </summary>
        private static bool _isGerman;
        /// <summary>
        /// Each tuple is (key, German text, other text). Lookup is a linear scan where the first
        /// match wins, so a duplicate key added later is never returned.
        /// </summary>
        private static List<Tuple<string, string, string>> _table;

        static Localiztion()
        {
            _isGerman = LanraVia.HelperX.IsGerman;
            _table = new List<Tuple<string, string, string>>();
            // The key passed here is the same resource index that Info passes to Text, so this
            // entry supplies Info's template. Its placeholders must line up with the nine
            // arguments Info formats. Both variants are joined with Environment.NewLine and end
            // with the same resource string.
            Add(Imaging.StringResources.aJl2(25414),
                string.Concat(new string[]
                {
                    Imaging.StringResources.aJl2(157252), Environment.NewLine, Environment.NewLine,
                    Imaging.StringResources.aJl2(157296), Environment.NewLine,
                    Imaging.StringResources.aJl2(157340), Environment.NewLine,
                    Imaging.StringResources.aJl2(157384), Environment.NewLine,
                    Imaging.StringResources.aJl2(157428), Environment.NewLine,
                    Imaging.StringResources.aJl2(157472), Environment.NewLine,
                    Imaging.StringResources.aJl2(157516), Environment.NewLine,
                    Imaging.StringResources.aJl2(157560), Environment.NewLine, Environment.NewLine,
                    Imaging.StringResources.aJl2(157604)
                }),
                string.Concat(new string[]
                {
                    Imaging.StringResources.aJl2(157614), Environment.NewLine, Environment.NewLine,
                    Imaging.StringResources.aJl2(157658), Environment.NewLine,
                    Imaging.StringResources.aJl2(157702), Environment.NewLine,
                    Imaging.StringResources.aJl2(157746), Environment.NewLine,
                    Imaging.StringResources.aJl2(157790), Environment.NewLine,
                    Imaging.StringResources.aJl2(157834), Environment.NewLine,
                    Imaging.StringResources.aJl2(157878), Environment.NewLine,
                    Imaging.StringResources.aJl2(157922), Environment.NewLine, Environment.NewLine,
                    Imaging.StringResources.aJl2(157604)
                }));
            Add(Imaging.StringResources.aJl2(157966),
                Imaging.StringResources.aJl2(157984) + Environment.NewLine + Imaging.StringResources.aJl2(158094),
                Imaging.StringResources.aJl2(158210) + Environment.NewLine + Imaging.StringResources.aJl2(158280));
            Add(Imaging.StringResources.aJl2(158402), Imaging.StringResources.aJl2(158426), Imaging.StringResources.aJl2(158480));
            Add(Imaging.StringResources.aJl2(158534), Imaging.StringResources.aJl2(158548), Imaging.StringResources.aJl2(158584));
            Add(Imaging.StringResources.aJl2(158618), Imaging.StringResources.aJl2(158640), Imaging.StringResources.aJl2(158658));
            Add(Imaging.StringResources.aJl2(158680), Imaging.StringResources.aJl2(158696), Imaging.StringResources.aJl2(158720));
            Add(Imaging.StringResources.aJl2(158736), Imaging.StringResources.aJl2(158752), Imaging.StringResources.aJl2(158784));
        }

        /// <summary>
        /// Appends without checking for an existing key, so entries keep insertion order.
        /// </summary>
        private static void Add(string key, string first, string second)
        {
            _table.Add(new Tuple<string, string, string>(key, first, second));
        }

        /// <summary>
        /// The key is cast to string, so a non-string argument throws InvalidCastException. A key
        /// with no entry comes back unchanged, which lets callers pass plain text through.
        /// </summary>
        internal static string Text(object key)
        {
            string lookupKey = (string)key;
            Tuple<string, string, string> entry = _table.Find(t => LanraVia.Extensions.EqualCaseInvariant(t.Item1, lookupKey));
            if (entry == null)
                return lookupKey;
            // Item2 is chosen when the German flag is set, otherwise Item3.
            return _isGerman ? entry.Item2 : entry.Item3;
        }
    }

    public class CovidData : LanraVia.Db.Waypoint
    {
        private string _countryRegions;
        private string _provinceState;
        private int _confirmed;
        private int _recovered;
        private int _deaths;
        private double _daysDouble;
        /// <summary>
        /// FirstCase reads Item1 of the first entry, and the three PrevDayPercent getters read
        /// Items 5 to 7 of the last entry. The list's order therefore decides what they report. The
        /// list must be assigned before those getters run, because each of them reads
        /// History.Count.
        /// </summary>
        private List<Tuple<DateTime, int, int, int, double, double, double>> _history;

        public string CountryRegions
        {
            get => _countryRegions;
            set => _countryRegions = value;
        }

        public string ProvinceState
        {
            get => _provinceState;
            set => _provinceState = value;
        }

        /// <summary>
        /// ProvinceState is prefixed with the resource 1176 string only when it is non-empty. The
        /// count, percentage and label come from GlobalCasesLayer for the current mode. Percentages
        /// use the resource 158850 format and suffix.
        /// </summary>
        public override string Name
        {
            get => string.Format(Imaging.StringResources.aJl2(158806), new object[]
            {
                CountryRegions,
                string.IsNullOrEmpty(ProvinceState) ? "" : Imaging.StringResources.aJl2(1176) + ProvinceState,
                LanraVia.Geo.Units.FormatInt1000(GlobalCasesLayer.GetModeCount(this)),
                GlobalCasesLayer.GetModePercent(this).ToString(Imaging.StringResources.aJl2(158850)) + Imaging.StringResources.aJl2(158860),
                GlobalCasesLayer.GetModeLabel()
            });
            // Assignments are discarded, so the name is always recomputed from the current fields.
            set
            {
            }
        }

        public override string Info
        {
            // Formats nine values into the localized template. Each percentage gets the same
            // format and suffix as in Name, and the date uses ToShortDateString, so the output
            // follows the current culture.
            get => string.Format(Localiztion.Text(Imaging.StringResources.aJl2(25414)), new object[]
            {
                FirstCase,
                LanraVia.Geo.Units.FormatInt1000(Confirmed),
                CasesPrevDayPercent.ToString(Imaging.StringResources.aJl2(158850)) + Imaging.StringResources.aJl2(158860),
                LanraVia.Geo.Units.FormatInt1000(Recovered),
                RecoveredPrevDayPercent.ToString(Imaging.StringResources.aJl2(158850)) + Imaging.StringResources.aJl2(158860),
                LanraVia.Geo.Units.FormatInt1000(Deaths),
                DeathPrevDayPercent.ToString(Imaging.StringResources.aJl2(158850)) + Imaging.StringResources.aJl2(158860),
                Datetime.ToShortDateString(),
                Imaging.StringResources.aJl2(158866) + Environment.NewLine + Imaging.StringResources.aJl2(159092)
            });
            // Assignments are discarded, just as for Name.
            set
            {
            }
        }

        /// <summary>
        /// The two parts are joined with no separator. A null or empty ProvinceState adds nothing,
        /// so a record without a province is keyed by its country text alone.
        /// </summary>
        public string Key => CountryRegions + ProvinceState;

        public int Confirmed
        {
            get => _confirmed;
            set => _confirmed = value;
        }

        public int Recovered
        {
            get => _recovered;
            set => _recovered = value;
        }

        public int Deaths
        {
            get => _deaths;
            set => _deaths = value;
        }

        public double DaysDouble
        {
            get => _daysDouble;
            set => _daysDouble = value;
        }

        public string FirstCase
        {
            get
            {
                // An empty history yields the resource 1176 string instead of a date, which avoids
                // an exception from First().
                if (History.Count <= 0)
                    return Imaging.StringResources.aJl2(1176);
                return History.First().Item1.ToShortDateString();
            }
        }

        public double CasesPrevDayPercent
        {
            get
            {
                // Returns 0.0 for an empty history, because Last() would throw.
                if (History.Count <= 0)
                    return 0.0;
                return History.Last().Item5;
            }
        }

        public double RecoveredPrevDayPercent
        {
            get
            {
                // Same empty-history rule as CasesPrevDayPercent, reading Item6.
                if (History.Count <= 0)
                    return 0.0;
                return History.Last().Item6;
            }
        }

        public double DeathPrevDayPercent
        {
            get
            {
                // Same empty-history rule, reading Item7.
                if (History.Count <= 0)
                    return 0.0;
                return History.Last().Item7;
            }
        }

        public List<Tuple<DateTime, int, int, int, double, double, double>> History
        {
            get => _history;
            set => _history = value;
        }
    }
}
