/*
 * Keeps a built-in table of countries, each with an English name, a German name, an ISO string and
 * a rectangular bounding box, and answers three lookups against it: continent by country code,
 * country by name, and countries by coordinate. Both the country list and the continent list are
 * static and built lazily on first use, then reused for the life of the process. FindName and
 * FindPoint both read the AllCountries property, so whichever is called first triggers
 * construction of the full country list. GetContinent uses its own separate list and never touches
 * AllCountries. Every name, code and continent-membership string comes from StringTable.Get or
 * AppResources rather than from literals here.
 */
using System;
using System.Collections.Generic;
using LanraVia.Geo;
using System.Linq;
using System.Runtime.CompilerServices;

namespace LanraVia.Geo
{
    public class Countries
    {
        /// <summary>
        /// Pairs of (continent display string, membership string), built once by GetContinent and
        /// null until its first call with a non-empty code; the AppResources values are read at
        /// that moment and are not re-read on later calls.
        /// </summary>
        private static List<Tuple<string, string>> _continents;
        /// <summary>
        /// Seven members, the same count as the pairs GetContinent builds in _continents.
        /// </summary>
        public enum Continents
        {
            eur, afr, nam, sam, asi, oci, ant
        }

        /// <summary>
        /// Returns the first continent string whose membership string passes ContainsCaseInvariant
        /// against the given code, or an empty string for a null or empty code or when no pair
        /// matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetContinent(string countrycode)
        {
            // Returning early here also means a null or empty code never causes _continents to be
            // built.
            if (string.IsNullOrEmpty(countrycode))
            {
                return string.Empty;
            }

            // Lazy one-time construction; after the first successful pass this branch is skipped
            // and the same list instance serves every later call.
            if (_continents == null)
            {
                // List order is significant: the loop below stops at the first pair that matches,
                // so if a code passes the test for two membership strings, only the earlier pair's
                // continent is returned.
                _continents = new List<Tuple<string, string>> {
                    new Tuple<string, string>(LanraVia.Localization.AppResources.ContinentEurope, StringTable.Get(159704)),
                    new Tuple<string, string>(LanraVia.Localization.AppResources.ContinentAfrica, StringTable.Get(160006)),
                    new Tuple<string, string>(LanraVia.Localization.AppResources.ContinentNorthamerica, StringTable.Get(160380)),
                    new Tuple<string, string>(LanraVia.Localization.AppResources.ContinentSouthamerica, StringTable.Get(160646)),
                    new Tuple<string, string>(LanraVia.Localization.AppResources.ContinenAsia, StringTable.Get(160738)),
                    new Tuple<string, string>(LanraVia.Localization.AppResources.ContinentOceania, StringTable.Get(161052)),
                    new Tuple<string, string>(LanraVia.Localization.AppResources.ContinentAntarctica, StringTable.Get(161228))
            };
            }

            // Linear scan over the seven pairs in the order they were added.
            foreach (var continent in _continents)
            {
                // Item2 is the string that is searched and Item1 is what the caller receives, so
                // the caller never sees the membership string itself.
                if (continent.Item2.ContainsCaseInvariant(countrycode))
                    return continent.Item1;
            }

            // Reached when no membership string matched; callers get an empty string rather than
            // null, the same as for empty input.
            return string.Empty;
        }


        /// <summary>
        /// Returns the first Country in AllCountries order whose English or German name passes
        /// ContainsCaseInvariant with the given text, or null when none does, since List.Find
        /// yields the default value on no match.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Country FindName(string name)
        {
            // The English name is tested before the German one, and the list is walked in
            // insertion order, so when several entries match the earliest one wins. For example,
            // two entries built from the same name indices, as further down the table, can never
            // both be returned here; only the earlier one is.
            return AllCountries.Find(c => c.EnglishName.ContainsCaseInvariant(name) || c.GermanName.ContainsCaseInvariant(name));
        }

        /// <summary>
        /// Returns every country whose bounding box reports the point as inside, passing 0d as the
        /// second argument of IsPointIn.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Country> FindPoint(Coordinate point)
        {
            // ToList builds a new list on each call, so callers can change the result without
            // touching AllCountries. Boxes in the table overlap, so the result can hold several
            // countries for one point, or be empty when no box contains it.
            return AllCountries.Where(c => c.BoundingBox.IsPointIn(point, 0d)).ToList();
        }

        /// <summary>
        /// Immutable record of one table entry: three strings plus a LocationArea built once in the
        /// constructor.
        /// </summary>
        public class Country
        {
            /// <summary>
            /// ISO string as passed in; it is exposed unchanged through Iso.
            /// </summary>
            private readonly string _iso;
            private readonly string _nameEn;
            private readonly string _nameDe;
            /// <summary>
            /// Created in the constructor from the four edge values and never replaced, since the
            /// field is readonly.
            /// </summary>
            private readonly LocationArea _boundingBox;

            /// <summary>
            /// The four properties only return their backing fields; none validates or transforms
            /// the value.
            /// </summary>
            public string Iso { [MethodImpl(MethodImplOptions.NoInlining)] get { return _iso; } }
            public string EnglishName { [MethodImpl(MethodImplOptions.NoInlining)] get { return _nameEn; } }
            public string GermanName { [MethodImpl(MethodImplOptions.NoInlining)] get { return _nameDe; } }
            public LocationArea BoundingBox { [MethodImpl(MethodImplOptions.NoInlining)] get { return _boundingBox; } }

            /// <summary>
            /// Edges arrive as west, south, east, north, but LocationArea receives them reordered
            /// as north, west, south, east. Trace for the first table entry: west -62.333333, south
            /// 16.916667, east -61.666667, north 17.733333 become LocationArea(17.733333,
            /// -62.333333, 16.916667, -61.666667).
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Country(string name_en, string name_de, string iso, double west, double south, double east, double north)
            {
                // Stored as given: no trimming, case change or null check on any of the three
                // strings.
                _iso = iso;
                _nameEn = name_en;
                _nameDe = name_de;
                // This is the only place the parameter order is translated, so a new caller of
                // this constructor must still pass west, south, east, north, not the LocationArea
                // order.
                _boundingBox = new LocationArea(north, west, south, east);
            }
        }



        /// <summary>
        /// Backing list for AllCountries; null until the first read of the property, after which it
        /// holds every entry added below.
        /// </summary>
        private static System.Collections.Generic.List<Country> allcbbs;
        /// <summary>
        /// Returns the shared list instance itself rather than a copy, so anything a caller adds,
        /// removes or reorders is seen by FindName, FindPoint and every later reader.
        /// </summary>
        public static List<Country> AllCountries
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // One-time build of the table on first access; FindName and FindPoint both come
                // through here.
                if (allcbbs == null)
                {
                    // Each Add below passes English name, German name and ISO as StringTable
                    // lookups, followed by west, south, east and north in degrees, in that order.
                    // Insertion order matters, because FindName returns the first match in this
                    // order.
                    allcbbs = new List<Country>();
                    // The first entry; its box spans -62.333333 to -61.666667 in longitude and
                    // 16.916667 to 17.733333 in latitude, so the east value is larger than the
                    // west value, as in most rows.
                    allcbbs.Add(new Country(StringTable.Get(161236), StringTable.Get(161278), StringTable.Get(161320), -62.333333, 16.916667, -61.666667, 17.733333));
                    // The same StringTable index is passed for the English and the German name, so
                    // both properties of this Country return the same string and FindName tests
                    // one text twice.
                    allcbbs.Add(new Country(StringTable.Get(161328), StringTable.Get(161328), StringTable.Get(161354), 60.566667, 29.383333, 74.8868713067265, 38.483611));
                    allcbbs.Add(new Country(StringTable.Get(161362), StringTable.Get(161380), StringTable.Get(161400), 19.266667, 39.65, 21.05, 42.659167));
                    // Whole-degree edges such as 19d and 13d sit beside fractional ones; the
                    // constructor treats both the same, since all four are plain doubles.
                    allcbbs.Add(new Country(StringTable.Get(161408), StringTable.Get(161426), StringTable.Get(161446), -8.666667, 19d, 13d, 37.116667));
                    allcbbs.Add(new Country(StringTable.Get(161454), StringTable.Get(161454), StringTable.Get(161472), 1.416667, 42.433333, 1.783333, 42.65));
                    allcbbs.Add(new Country(StringTable.Get(161480), StringTable.Get(161480), StringTable.Get(161496), 10d, -32d, 23.983333, -4.4));
                    allcbbs.Add(new Country(StringTable.Get(161504), StringTable.Get(161526), StringTable.Get(161552), -73.533333, -58.116667, -53.65, -21.783333));
                    allcbbs.Add(new Country(StringTable.Get(161560), StringTable.Get(161578), StringTable.Get(161598), 43.4425, 38.894167, 46.560556, 41.3));
                    // A box built entirely from whole degrees: west 110, south -55, east 170,
                    // north -9, giving LocationArea(-9, 110, -55, 170).
                    allcbbs.Add(new Country(StringTable.Get(161606), StringTable.Get(161628), StringTable.Get(161652), 110d, -55d, 170d, -9d));
                    allcbbs.Add(new Country(StringTable.Get(161660), StringTable.Get(161678), StringTable.Get(161702), 9d, 46.377222, 19d, 49.016667));
                    allcbbs.Add(new Country(StringTable.Get(161710), StringTable.Get(161734), StringTable.Get(161764), 44.876389, 38.416667, 50.858333, 41.910556));
                    allcbbs.Add(new Country(StringTable.Get(161772), StringTable.Get(161772), StringTable.Get(161790), -80.483333, 20d, -70d, 29.375));
                    allcbbs.Add(new Country(StringTable.Get(161798), StringTable.Get(161798), StringTable.Get(161816), 45d, 25d, 50.823333, 26.416667));
                    allcbbs.Add(new Country(StringTable.Get(161824), StringTable.Get(161848), StringTable.Get(161874), 84d, 20.6, 92.683333, 26.5));
                    allcbbs.Add(new Country(StringTable.Get(161882), StringTable.Get(161882), StringTable.Get(161902), -59.65, 13.033333, -59.416667, 13.333333));
                    allcbbs.Add(new Country(StringTable.Get(161910), StringTable.Get(161928), StringTable.Get(161956), 22.55, 50.716667, 32.708056, 56.066667));
                    allcbbs.Add(new Country(StringTable.Get(161964), StringTable.Get(161982), StringTable.Get(162000), 2.566667, 49.516667, 6.4, 51.683333));
                    allcbbs.Add(new Country(StringTable.Get(162008), StringTable.Get(162008), StringTable.Get(162024), -89.216944, 15.9, -87.483333, 18.483333));
                    allcbbs.Add(new Country(StringTable.Get(162032), StringTable.Get(162032), StringTable.Get(162046), -4d, 6.233333, 3.816667, 12.3614));
                    allcbbs.Add(new Country(StringTable.Get(162054), StringTable.Get(162054), StringTable.Get(162072), -64.882778, 32.246944, -64.633333, 32.390556));
                    allcbbs.Add(new Country(StringTable.Get(162080), StringTable.Get(162080), StringTable.Get(162096), 80d, 26.716667, 92.033333, 30d));
                    allcbbs.Add(new Country(StringTable.Get(162104), StringTable.Get(162122), StringTable.Get(162142), -69.6, -22.883333, -57.566667, -9.666667));
                    allcbbs.Add(new Country(StringTable.Get(162150), StringTable.Get(162198), StringTable.Get(162248), 15.747222, 42.558056, 19.618333, 45.268333));
                    allcbbs.Add(new Country(StringTable.Get(162256), StringTable.Get(162256), StringTable.Get(162276), 20d, -26.833333, 29.016667, -17.833333));
                    allcbbs.Add(new Country(StringTable.Get(162284), StringTable.Get(162300), StringTable.Get(162322), -73.75, -33.733333, -28.85, 5.266667));
                    allcbbs.Add(new Country(StringTable.Get(162330), StringTable.Get(162330), StringTable.Get(162346), 110d, -2d, 120d, 5.05));
                    allcbbs.Add(new Country(StringTable.Get(162354), StringTable.Get(162374), StringTable.Get(162396), 22.371389, 41d, 28.6, 44.193611));
                    allcbbs.Add(new Country(StringTable.Get(162404), StringTable.Get(162404), StringTable.Get(162432), -5.466667, 9.45, 2.2655, 14.983333));
                    allcbbs.Add(new Country(StringTable.Get(162440), StringTable.Get(162440), StringTable.Get(162458), 29.023889, -4.443333, 30.831389, -2.3425));
                    allcbbs.Add(new Country(StringTable.Get(162466), StringTable.Get(162486), StringTable.Get(162510), 102.358333, 9.916667, 107.566667, 17.483333));
                    allcbbs.Add(new Country(StringTable.Get(162518), StringTable.Get(162538), StringTable.Get(162556), 8.483333, 2.016667, 16d, 16d));
                    // This wide box, from -141.666667 to -52.666667 in longitude and 40 to 72 in
                    // latitude, overlaps other wide boxes in the table, so FindPoint can return
                    // more than one country for the same point.
                    allcbbs.Add(new Country(StringTable.Get(162564), StringTable.Get(162580), StringTable.Get(162596), -141.666667, 40d, -52.666667, 72d));
                    allcbbs.Add(new Country(StringTable.Get(162604), StringTable.Get(162628), StringTable.Get(162650), -25.366667, 14.8, -22.666667, 17.2));
                    allcbbs.Add(new Country(StringTable.Get(162658), StringTable.Get(162710), StringTable.Get(162770), 14.533333, 2.433333, 27.216667, 10.7));
                    allcbbs.Add(new Country(StringTable.Get(162778), StringTable.Get(162790), StringTable.Get(162806), 2d, 7.5, 24d, 26d));
                    allcbbs.Add(new Country(StringTable.Get(162814), StringTable.Get(162814), StringTable.Get(162828), -109.466667, -56.533333, -66.433333, -17.53));
                    // Longitude runs from 74.166667 to 134.672222 here, one of the widest spans in
                    // the table, so many points near it also fall inside neighbouring boxes and
                    // FindPoint lists all of them.
                    allcbbs.Add(new Country(StringTable.Get(162836), StringTable.Get(162836), StringTable.Get(162850), 74.166667, 18.163056, 134.672222, 53.5));
                    allcbbs.Add(new Country(StringTable.Get(162858), StringTable.Get(162878), StringTable.Get(162900), -81.85, -4.214722, -66.854722, 13.383333));
                    allcbbs.Add(new Country(StringTable.Get(162908), StringTable.Get(162926), StringTable.Get(162944), 43.226111, -13d, 45.316667, -11.35));
                    allcbbs.Add(new Country(StringTable.Get(162952), StringTable.Get(162966), StringTable.Get(162980), 11.166667, -4.995556, 20d, 3.866667));
                    allcbbs.Add(new Country(StringTable.Get(162988), StringTable.Get(163056), StringTable.Get(163116), 12.266667, -13.466667, 31.233333, 5.133333));
                    allcbbs.Add(new Country(StringTable.Get(163124), StringTable.Get(163124), StringTable.Get(163148), -87.1, 5.5, -82.05, 11.216667));
                    allcbbs.Add(new Country(StringTable.Get(163156), StringTable.Get(163174), StringTable.Get(163194), 13.493333, 42.380278, 19.383056, 46.526944));
                    allcbbs.Add(new Country(StringTable.Get(163202), StringTable.Get(163214), StringTable.Get(163226), -84.950833, 19.828056, -74.135, 23.265833));
                    allcbbs.Add(new Country(StringTable.Get(163234), StringTable.Get(163250), StringTable.Get(163266), 32.270833, 34.566667, 34.6, 35.7));
                    allcbbs.Add(new Country(StringTable.Get(163274), StringTable.Get(163306), StringTable.Get(163330), 12.116667, 40.65, 25.5, 59.65));
                    allcbbs.Add(new Country(StringTable.Get(163338), StringTable.Get(163356), StringTable.Get(163376), 4.516667, 53.583333, 18d, 64d));
                    allcbbs.Add(new Country(StringTable.Get(163384), StringTable.Get(163404), StringTable.Get(163426), 41d, 10.9825, 43.451944, 13d));
                    allcbbs.Add(new Country(StringTable.Get(163434), StringTable.Get(163434), StringTable.Get(163454), -61.483333, 15.2, -61.25, 15.633333));
                    allcbbs.Add(new Country(StringTable.Get(163462), StringTable.Get(163502), StringTable.Get(163552), -71.966667, 17.473056, -68.316667, 19.933333));
                    allcbbs.Add(new Country(StringTable.Get(163560), StringTable.Get(163560), StringTable.Get(163578), -92d, -4.95, -75.216667, 1.65));
                    allcbbs.Add(new Country(StringTable.Get(163586), StringTable.Get(163600), StringTable.Get(163618), 24.7, 20.383333, 36.333333, 31.916667));
                    allcbbs.Add(new Country(StringTable.Get(163626), StringTable.Get(163626), StringTable.Get(163652), -90.116389, 13.158611, -87.657222, 14.433333));
                    allcbbs.Add(new Country(StringTable.Get(163660), StringTable.Get(163698), StringTable.Get(163734), 5.05, -1.483333, 11.4, 3.783333));
                    allcbbs.Add(new Country(StringTable.Get(163742), StringTable.Get(163742), StringTable.Get(163760), 36.483333, 12.383333, 43.114722, 18.033333));
                    allcbbs.Add(new Country(StringTable.Get(163768), StringTable.Get(163786), StringTable.Get(163804), 21.795833, 57.521389, 28.883333, 59.983333));
                    allcbbs.Add(new Country(StringTable.Get(163812), StringTable.Get(163832), StringTable.Get(163854), 33.033333, 3.433333, 47.45, 14.698889));
                    // The west value (180) is numerically greater than the east value
                    // (-179.983333); the constructor passes them through unchanged, giving
                    // LocationArea(-12.466667, 180, -21.016667, -179.983333).
                    allcbbs.Add(new Country(StringTable.Get(163862), StringTable.Get(163874), StringTable.Get(163892), 180d, -21.016667, -179.983333, -12.466667));
                    allcbbs.Add(new Country(StringTable.Get(163900), StringTable.Get(163918), StringTable.Get(163938), 18d, 58.83, 32d, 70.083333));
                    allcbbs.Add(new Country(StringTable.Get(163946), StringTable.Get(163962), StringTable.Get(163986), -5.133333, 41.333333, 9.533333, 51.083333));
                    allcbbs.Add(new Country(StringTable.Get(163994), StringTable.Get(164008), StringTable.Get(164022), 8.7, -3.9, 14.483333, 2.283333));
                    allcbbs.Add(new Country(StringTable.Get(164030), StringTable.Get(164030), StringTable.Get(164046), -16.816944, 7d, -4d, 13.816667));
                    allcbbs.Add(new Country(StringTable.Get(164054), StringTable.Get(164054), StringTable.Get(164072), 40.013056, 41.15, 46.635556, 43.570556));
                    allcbbs.Add(new Country(StringTable.Get(164080), StringTable.Get(164098), StringTable.Get(164124), 5.9, 47.266667, 15.033333, 55.05));
                    allcbbs.Add(new Country(StringTable.Get(164132), StringTable.Get(164132), StringTable.Get(164146), -4d, 4.733333, 1.192778, 11.15));
                    // A very small box, 0.016667 degrees wide and 0.05 degrees tall; it still goes
                    // through the same IsPointIn test, with the same 0d second argument, as the
                    // large ones.
                    allcbbs.Add(new Country(StringTable.Get(164154), StringTable.Get(164154), StringTable.Get(164176), -5.35, 36.1, -5.333333, 36.15));
                    allcbbs.Add(new Country(StringTable.Get(164184), StringTable.Get(164200), StringTable.Get(164228), 19.381667, 34.8, 29.648056, 44d));
                    allcbbs.Add(new Country(StringTable.Get(164236), StringTable.Get(164258), StringTable.Get(164278), -73.05, 51.7, -12.133333, 83.666667));
                    allcbbs.Add(new Country(StringTable.Get(164286), StringTable.Get(164286), StringTable.Get(164304), -61.8, 11.983333, -61.25, 12.666667));
                    allcbbs.Add(new Country(StringTable.Get(164312), StringTable.Get(164312), StringTable.Get(164336), -63.15, 15d, -61d, 18.116667));
                    allcbbs.Add(new Country(StringTable.Get(164344), StringTable.Get(164344), StringTable.Get(164366), -92.583333, 13.751111, -87.05, 17.816667));
                    allcbbs.Add(new Country(StringTable.Get(164374), StringTable.Get(164374), StringTable.Get(164390), -15.366667, 7d, -4d, 12.633333));
                    allcbbs.Add(new Country(StringTable.Get(164398), StringTable.Get(164398), StringTable.Get(164428), -16.651944, 5d, -4d, 12.683333));
                    allcbbs.Add(new Country(StringTable.Get(164436), StringTable.Get(164436), StringTable.Get(164452), -61.233333, 1.316667, -56d, 8.433333));
                    allcbbs.Add(new Country(StringTable.Get(164460), StringTable.Get(164460), StringTable.Get(164474), -74.483333, 18.016667, -71.633333, 20.083333));
                    allcbbs.Add(new Country(StringTable.Get(164482), StringTable.Get(164482), StringTable.Get(164502), -89.333333, 13.016667, -82.5, 17.45));
                    allcbbs.Add(new Country(StringTable.Get(164510), StringTable.Get(164528), StringTable.Get(164544), 16.183333, 45.75, 22.866667, 48.983333));
                    allcbbs.Add(new Country(StringTable.Get(164552), StringTable.Get(164570), StringTable.Get(164586), -24.533333, 63.3, -13.2, 66.566667));
                    allcbbs.Add(new Country(StringTable.Get(164594), StringTable.Get(164608), StringTable.Get(164624), 67.016667, 6.755556, 97.35, 35.9558333333333));
                    allcbbs.Add(new Country(StringTable.Get(164632), StringTable.Get(164654), StringTable.Get(164678), 94.970278, -11d, 141.016667, 10.616667));
                    allcbbs.Add(new Country(StringTable.Get(164686), StringTable.Get(164686), StringTable.Get(164698), 27.4455, 25.05, 62d, 39.7754));
                    allcbbs.Add(new Country(StringTable.Get(164706), StringTable.Get(164718), StringTable.Get(164730), 38.800871, 28.866667, 48.833333, 37.352778));
                    allcbbs.Add(new Country(StringTable.Get(164738), StringTable.Get(164756), StringTable.Get(164772), -10.680833, 51.425556, -6.0025, 55.433333));
                    allcbbs.Add(new Country(StringTable.Get(164780), StringTable.Get(164780), StringTable.Get(164796), 34.283333, 29.516667, 35.666667, 33.286111));
                    allcbbs.Add(new Country(StringTable.Get(164804), StringTable.Get(164818), StringTable.Get(164836), 1.35, 35.483333, 20.433333, 48.533333));
                    allcbbs.Add(new Country(StringTable.Get(164844), StringTable.Get(164870), StringTable.Get(164902), -8.538889, 4.35, -2.566667, 10.652222));
                    allcbbs.Add(new Country(StringTable.Get(164910), StringTable.Get(164928), StringTable.Get(164946), -78.366667, 17d, -70d, 18.533333));
                    allcbbs.Add(new Country(StringTable.Get(164954), StringTable.Get(164954), StringTable.Get(164968), 122.933333, 20.416667, 154d, 45.520833));
                    allcbbs.Add(new Country(StringTable.Get(164976), StringTable.Get(164992), StringTable.Get(165014), 34.9875, 29d, 38.883333, 33.002222));
                    allcbbs.Add(new Country(StringTable.Get(165022), StringTable.Get(165046), StringTable.Get(165070), 46.589722, 40.416667, 90d, 55.330556));
                    allcbbs.Add(new Country(StringTable.Get(165078), StringTable.Get(165092), StringTable.Get(165106), 27.433333, -4.716667, 41.8583834826426, 4.883333));
                    // As with the earlier entry near 180 degrees, west 179.716667 is numerically
                    // greater than east -174.533333, and both are forwarded as given.
                    allcbbs.Add(new Country(StringTable.Get(165114), StringTable.Get(165114), StringTable.Get(165134), 179.716667, -10.3, -174.533333, 4.716667));
                    allcbbs.Add(new Country(StringTable.Get(165142), StringTable.Get(165142), StringTable.Get(165158), 45d, 25d, 49.410556, 30.069444));
                    allcbbs.Add(new Country(StringTable.Get(165166), StringTable.Get(165190), StringTable.Get(165216), 69.333333, 39.25, 80.115833, 43.016667));
                    allcbbs.Add(new Country(StringTable.Get(165224), StringTable.Get(165224), StringTable.Get(165236), 100.095833, 13.933333, 107.633333, 22.5));
                    allcbbs.Add(new Country(StringTable.Get(165244), StringTable.Get(165260), StringTable.Get(165280), 20.966667, 55.7, 28.2, 58.066667));
                    allcbbs.Add(new Country(StringTable.Get(165288), StringTable.Get(165306), StringTable.Get(165324), 35.103611, 33.078333, 36.592778, 34.69));
                    allcbbs.Add(new Country(StringTable.Get(165332), StringTable.Get(165332), StringTable.Get(165350), 24d, -30.666667, 29.316667, -28.616667));
                    allcbbs.Add(new Country(StringTable.Get(165358), StringTable.Get(165358), StringTable.Get(165376), -11.472222, 4.328333, -4d, 9.5));
                    allcbbs.Add(new Country(StringTable.Get(165384), StringTable.Get(165398), StringTable.Get(165414), 5d, 20.8, 25.5, 33.15));
                    // English and German names share one index here too, so a FindName search that
                    // matches this text matches through EnglishName first.
                    allcbbs.Add(new Country(StringTable.Get(165422), StringTable.Get(165422), StringTable.Get(165452), 9.5, 47.05, 9.75, 47.233333));
                    allcbbs.Add(new Country(StringTable.Get(165460), StringTable.Get(165482), StringTable.Get(165500), 21d, 53d, 27d, 56.441667));
                    allcbbs.Add(new Country(StringTable.Get(165508), StringTable.Get(165532), StringTable.Get(165554), 5.742778, 49.460833, 6.505833, 50.181667));
                    allcbbs.Add(new Country(StringTable.Get(165562), StringTable.Get(165562), StringTable.Get(165576), 113.531389, 22.1125, 113.592222, 22.216389));
                    allcbbs.Add(new Country(StringTable.Get(165584), StringTable.Get(165606), StringTable.Get(165630), 20.459167, 40.866667, 23.033333, 42.373056));
                    allcbbs.Add(new Country(StringTable.Get(165638), StringTable.Get(165662), StringTable.Get(165686), 43.183333, -25.6, 50.483333, -11.95));
                    allcbbs.Add(new Country(StringTable.Get(165694), StringTable.Get(165694), StringTable.Get(165710), 32.716667, -17.15, 37d, -5d));
                    allcbbs.Add(new Country(StringTable.Get(165718), StringTable.Get(165718), StringTable.Get(165738), 99.641277, 0.85, 120d, 7.383333));
                    allcbbs.Add(new Country(StringTable.Get(165746), StringTable.Get(165766), StringTable.Get(165788), 72.583333, -0.7, 73.7, 7.1));
                    allcbbs.Add(new Country(StringTable.Get(165796), StringTable.Get(165796), StringTable.Get(165808), -12.55, 10.15, 13d, 26d));
                    allcbbs.Add(new Country(StringTable.Get(165816), StringTable.Get(165816), StringTable.Get(165830), 14.185556, 35.783889, 14.575, 36.081944));
                    allcbbs.Add(new Country(StringTable.Get(165838), StringTable.Get(165838), StringTable.Get(165862), -61.966667, 14.383333, -60.816667, 14.866667));
                    allcbbs.Add(new Country(StringTable.Get(165870), StringTable.Get(165894), StringTable.Get(165920), -17.079444, 14.7382733887277, 13d, 26.9));
                    allcbbs.Add(new Country(StringTable.Get(165928), StringTable.Get(165928), StringTable.Get(165950), 56.6, -20.516667, 72.466667, -5.25));
                    allcbbs.Add(new Country(StringTable.Get(165958), StringTable.Get(165974), StringTable.Get(165990), -119.921667, 14.55, -86.716667, 32.983333));
                    allcbbs.Add(new Country(StringTable.Get(165998), StringTable.Get(166022), StringTable.Get(166048), 137.425, 1.026389, 163.034444, 10.093611));
                    allcbbs.Add(new Country(StringTable.Get(166056), StringTable.Get(166074), StringTable.Get(166096), 26.672222, 45.481667, 30.096111, 48.467222));
                    // Another box under a tenth of a degree on each side; FindPoint can still
                    // return it together with any larger box that also contains the point.
                    allcbbs.Add(new Country(StringTable.Get(166104), StringTable.Get(166104), StringTable.Get(166120), 7.4, 43.716667, 7.439444, 43.745833));
                    allcbbs.Add(new Country(StringTable.Get(166128), StringTable.Get(166148), StringTable.Get(166168), 87.783333, 41.55, 119.916667, 52.1));
                    allcbbs.Add(new Country(StringTable.Get(166176), StringTable.Get(166176), StringTable.Get(166200), 18.438056, 41.864167, 20.3425, 43.547778));
                    allcbbs.Add(new Country(StringTable.Get(166208), StringTable.Get(166226), StringTable.Get(166244), -13.1, 5.51, 2d, 36.21));
                    allcbbs.Add(new Country(StringTable.Get(166252), StringTable.Get(166276), StringTable.Get(166296), 30.231389, -26.857222, 40.845278, -10.033333));
                    allcbbs.Add(new Country(StringTable.Get(166304), StringTable.Get(166304), StringTable.Get(166322), 92.190833, 6d, 102d, 28.35));
                    allcbbs.Add(new Country(StringTable.Get(166330), StringTable.Get(166330), StringTable.Get(166348), 12.016667, -28.933333, 25.25, -16.983333));
                    allcbbs.Add(new Country(StringTable.Get(166356), StringTable.Get(166356), StringTable.Get(166370), 166.916667, -0.55, 166.95, -0.5));
                    allcbbs.Add(new Country(StringTable.Get(166378), StringTable.Get(166378), StringTable.Get(166392), 80d, 26.45, 88.183333, 30.45));
                    allcbbs.Add(new Country(StringTable.Get(166400), StringTable.Get(166426), StringTable.Get(166452), 3.133333, 50.75, 7.2, 53.583333));
                    allcbbs.Add(new Country(StringTable.Get(166460), StringTable.Get(166490), StringTable.Get(166522), 158.246667, -22.783333, 172.05, -18.016667));
                    // West 179.066667 is again numerically greater than east -178.9; the entry is
                    // stored exactly like the rest.
                    allcbbs.Add(new Country(StringTable.Get(166530), StringTable.Get(166556), StringTable.Get(159592), 179.066667, -52.616667, -178.9, -29.216667));
                    allcbbs.Add(new Country(StringTable.Get(166580), StringTable.Get(166580), StringTable.Get(166602), -87.684167, 10.716667, -82.566667, 15d));
                    allcbbs.Add(new Country(StringTable.Get(166610), StringTable.Get(166610), StringTable.Get(166624), 0.233333, 11.716667, 16d, 26d));
                    allcbbs.Add(new Country(StringTable.Get(166632), StringTable.Get(166632), StringTable.Get(166650), 2.716667, 4.266667, 14.65, 13.866667));
                    allcbbs.Add(new Country(StringTable.Get(166658), StringTable.Get(166684), StringTable.Get(166706), 124.1875, 37.6775, 130.672222, 43.003889));
                    allcbbs.Add(new Country(StringTable.Get(166714), StringTable.Get(166730), StringTable.Get(166750), 3.033333, 56.15, 31.166667, 71.181944));
                    allcbbs.Add(new Country(StringTable.Get(166758), StringTable.Get(166758), StringTable.Get(166770), 45d, 16.633333, 59.838056, 26.505));
                    allcbbs.Add(new Country(StringTable.Get(166778), StringTable.Get(166778), StringTable.Get(166798), 60.866667, 23.966667, 77.800014, 37.0837107040298));
                    allcbbs.Add(new Country(StringTable.Get(166806), StringTable.Get(166806), StringTable.Get(166820), 131.175, 2.898333, 134.716389, 8.166667));
                    allcbbs.Add(new Country(StringTable.Get(166828), StringTable.Get(166828), StringTable.Get(166844), -82.95, 7.213333, -77.283333, 9.65));
                    allcbbs.Add(new Country(StringTable.Get(166852), StringTable.Get(166888), StringTable.Get(166922), 120d, -11.65, 159.483333, -0.733333));
                    allcbbs.Add(new Country(StringTable.Get(166930), StringTable.Get(166930), StringTable.Get(166950), -62.633333, -27.533333, -54.35, -19.333333));
                    allcbbs.Add(new Country(StringTable.Get(166958), StringTable.Get(166958), StringTable.Get(166970), -81.358333, -18.333333, -68.833333, 4.626667));
                    allcbbs.Add(new Country(StringTable.Get(166978), StringTable.Get(167004), StringTable.Get(167030), 116.65, 4.588889, 126.604444, 21.113056));
                    allcbbs.Add(new Country(StringTable.Get(167038), StringTable.Get(167054), StringTable.Get(167068), 14d, 45.5, 26.5, 54.833333));
                    allcbbs.Add(new Country(StringTable.Get(167076), StringTable.Get(167076), StringTable.Get(167096), -31.266667, 30.033333, -5d, 42.15));
                    allcbbs.Add(new Country(StringTable.Get(167104), StringTable.Get(167118), StringTable.Get(167132), 50.680556, 24.284722, 52.75, 26.441111));
                    allcbbs.Add(new Country(StringTable.Get(167140), StringTable.Get(167158), StringTable.Get(167178), 19d, 43.666667, 29.65, 48.25));
                    // This box reaches from 19.655556 to 179 in longitude and up to 80 in
                    // latitude, so it overlaps many boxes to its south and west, and FindPoint
                    // results in that region include it.
                    allcbbs.Add(new Country(StringTable.Get(167186), StringTable.Get(167202), StringTable.Get(167222), 19.655556, 38.7, 179d, 80d));
                    allcbbs.Add(new Country(StringTable.Get(167230), StringTable.Get(167246), StringTable.Get(167262), 28.866667, -2.8, 37d, 5d));
                    allcbbs.Add(new Country(StringTable.Get(167270), StringTable.Get(167270), StringTable.Get(167284), -172.816667, -14.05, -171d, -13.433333));
                    allcbbs.Add(new Country(StringTable.Get(167292), StringTable.Get(167292), StringTable.Get(167316), 12.416667, 43.908333, 12.5, 43.966667));
                    allcbbs.Add(new Country(StringTable.Get(167324), StringTable.Get(167370), StringTable.Get(167416), 6.466667, -0.016667, 7.483333, 1.733333));
                    allcbbs.Add(new Country(StringTable.Get(167424), StringTable.Get(167452), StringTable.Get(167482), 34.566667, 13d, 55.166667, 32.2));
                    allcbbs.Add(new Country(StringTable.Get(167490), StringTable.Get(167490), StringTable.Get(167508), -17.682778, 12.336667, -11.3780213873722, 16.666667));
                    // This entry and the next one pass identical indices for both names but
                    // different ISO indices, so they share EnglishName and GermanName and differ
                    // only in Iso and bounding box.
                    allcbbs.Add(new Country(StringTable.Get(167516), StringTable.Get(167532), StringTable.Get(167550), 19.223056, 42.556111, 20.75, 43.75));
                    // Because it comes after the previous entry with the same names, FindName can
                    // never return this Country for a name search; FindPoint can still return it,
                    // alone or together with the previous one, when the point lies in its box.
                    allcbbs.Add(new Country(StringTable.Get(167516), StringTable.Get(167532), StringTable.Get(167558), 18.928889, 41.866667, 22.966667, 46.155556));
                    allcbbs.Add(new Country(StringTable.Get(167566), StringTable.Get(167590), StringTable.Get(167614), 46.216667, -10.216667, 56.266667, -3.716667));
                    allcbbs.Add(new Country(StringTable.Get(167622), StringTable.Get(167622), StringTable.Get(167650), -13.316667, 5d, -4d, 10d));
                    allcbbs.Add(new Country(StringTable.Get(167658), StringTable.Get(167680), StringTable.Get(167700), 102d, 1.159444, 104.4075, 4d));
                    allcbbs.Add(new Country(StringTable.Get(167708), StringTable.Get(167728), StringTable.Get(167748), 17d, 45.5, 26.5, 49.6));
                    allcbbs.Add(new Country(StringTable.Get(167756), StringTable.Get(167776), StringTable.Get(167798), 13.426667, 45.083333, 17.466667, 46.866667));
                    allcbbs.Add(new Country(StringTable.Get(167806), StringTable.Get(167840), StringTable.Get(167872), 155.516667, -12.883333, 170.2, -5.166667));
                    allcbbs.Add(new Country(StringTable.Get(167880), StringTable.Get(167898), StringTable.Get(167920), 41d, -1.65942969590957, 51.4, 11.983333));
                    allcbbs.Add(new Country(StringTable.Get(167928), StringTable.Get(167956), StringTable.Get(167978), 16.466667, -34.833333, 32.883333, -22.133333));
                    allcbbs.Add(new Country(StringTable.Get(167986), StringTable.Get(168012), StringTable.Get(168032), 124.612222, 33.1175, 131.866667, 38.586667));
                    allcbbs.Add(new Country(StringTable.Get(168040), StringTable.Get(168054), StringTable.Get(168072), -18.166667, 27.633333, 4.333333, 43.916667));
                    allcbbs.Add(new Country(StringTable.Get(168080), StringTable.Get(168080), StringTable.Get(168102), 79.516667, 5.916667, 81.866667, 9.833333));
                    allcbbs.Add(new Country(StringTable.Get(168110), StringTable.Get(168110), StringTable.Get(168124), 21.883333, 3.516667, 38.833333, 27.166667));
                    allcbbs.Add(new Country(StringTable.Get(168132), StringTable.Get(168132), StringTable.Get(168152), -60d, 2.1, -53.983333, 6d));
                    allcbbs.Add(new Country(StringTable.Get(168160), StringTable.Get(168182), StringTable.Get(168204), 30.783333, -27.316667, 32.133333, -25.783333));
                    allcbbs.Add(new Country(StringTable.Get(168212), StringTable.Get(168228), StringTable.Get(168248), 10.958333, 46.758333, 25d, 69.033333));
                    allcbbs.Add(new Country(StringTable.Get(168256), StringTable.Get(168282), StringTable.Get(168300), 6d, 45.366667, 10.5, 49.866667));
                    allcbbs.Add(new Country(StringTable.Get(168308), StringTable.Get(168322), StringTable.Get(168338), 35.6, 32d, 42.337778, 37.280278));
                    allcbbs.Add(new Country(StringTable.Get(168346), StringTable.Get(168346), StringTable.Get(168362), 118.115255566105, 21.733333, 122.107778, 26.389444));
                    allcbbs.Add(new Country(StringTable.Get(168370), StringTable.Get(168394), StringTable.Get(168424), 67.416667, 36.716667, 75d, 40.9));
                    allcbbs.Add(new Country(StringTable.Get(168432), StringTable.Get(168452), StringTable.Get(168472), 29.583333, -11.7, 40.433333, 0.833333));
                    allcbbs.Add(new Country(StringTable.Get(168480), StringTable.Get(168480), StringTable.Get(168500), 97.366667, 5.616667, 105.766667, 20.442778));
                    allcbbs.Add(new Country(StringTable.Get(168508), StringTable.Get(168508), StringTable.Get(168520), -4d, 6.131944, 1.816667, 11.103889));
                    allcbbs.Add(new Country(StringTable.Get(168528), StringTable.Get(168528), StringTable.Get(168542), -176.2, -22.333333, -150d, -15.566667));
                    allcbbs.Add(new Country(StringTable.Get(168550), StringTable.Get(168588), StringTable.Get(168630), -74d, 10.033333, -60.5, 20d));
                    allcbbs.Add(new Country(StringTable.Get(168638), StringTable.Get(168656), StringTable.Get(168676), 7d, 26d, 13d, 37.566667));
                    allcbbs.Add(new Country(StringTable.Get(168684), StringTable.Get(168700), StringTable.Get(168716), 25d, 35.819444, 44.8, 42.1));
                    allcbbs.Add(new Country(StringTable.Get(168724), StringTable.Get(168724), StringTable.Get(168752), 52.5, 35.216667, 66.65, 42.566667));
                    allcbbs.Add(new Country(StringTable.Get(168760), StringTable.Get(168760), StringTable.Get(168776), 176.116667, -10.75, 179.883333, -5.65));
                    allcbbs.Add(new Country(StringTable.Get(168784), StringTable.Get(168792), StringTable.Get(168824), -13.65, 49.866667, 2.866667, 61.5));
                    // A broad box from -179 to -40 in longitude and 20 to 72 in latitude; it
                    // overlaps the earlier box spanning -141.666667 to -52.666667, so points in
                    // the shared area yield both countries.
                    allcbbs.Add(new Country(StringTable.Get(168832), StringTable.Get(168832), StringTable.Get(168842), -179d, 20d, -40d, 72d));
                    allcbbs.Add(new Country(StringTable.Get(168850), StringTable.Get(168850), StringTable.Get(168866), 29.583333, -1.433333, 34.95, 4.166667));
                    // The eastern edge 68.85 and northern edge 63.4 make this one of the larger
                    // boxes; how many countries FindPoint returns depends on how many such boxes
                    // contain the point, not on list position.
                    allcbbs.Add(new Country(StringTable.Get(168874), StringTable.Get(168874), StringTable.Get(168892), 20.933333, 37.8, 68.85, 63.4));
                    allcbbs.Add(new Country(StringTable.Get(168900), StringTable.Get(168944), StringTable.Get(169004), 45d, 22.166667, 58d, 26.133333));
                    allcbbs.Add(new Country(StringTable.Get(169012), StringTable.Get(169012), StringTable.Get(169030), -58.5, -35.033333, -53.266667, -30.183333));
                    allcbbs.Add(new Country(StringTable.Get(169038), StringTable.Get(169062), StringTable.Get(169086), 56.083333, 35.266667, 80.383333, 48.583333));
                    allcbbs.Add(new Country(StringTable.Get(169094), StringTable.Get(169094), StringTable.Get(169112), 166.016667, -20.25, 170.216667, -13.066667));
                    allcbbs.Add(new Country(StringTable.Get(169120), StringTable.Get(169120), StringTable.Get(169142), -73.16, 0.766667, -59.966667, 15.7));
                    allcbbs.Add(new Country(StringTable.Get(169150), StringTable.Get(169150), StringTable.Get(169168), 102.216667, 8.383333, 109.466667, 23.666667));
                    allcbbs.Add(new Country(StringTable.Get(169176), StringTable.Get(169176), StringTable.Get(169208), -17.110556, 20.8, -8.666667, 27.666667));
                    allcbbs.Add(new Country(StringTable.Get(169216), StringTable.Get(169230), StringTable.Get(169244), 41.833333, 12.1, 54.533333, 27.695278));
                    allcbbs.Add(new Country(StringTable.Get(169252), StringTable.Get(169268), StringTable.Get(169284), 22d, -18.05, 39.283333, 5d));
                    // The last entry added; appending a row here places it after every existing
                    // entry, so it would win a FindName match only when no earlier entry also
                    // matches.
                    allcbbs.Add(new Country(StringTable.Get(169292), StringTable.Get(169312), StringTable.Get(169332), 25.333333, -22.316667, 33.05, -15.6));
                }
                // Returned on every call after construction as well; no later read rebuilds or
                // copies the list.
                return allcbbs;
            }
        }
    }
}
