/*
 * Holds one geocoded place as separate address parts plus a latitude and longitude, and builds
 * display text from those parts. Long joins the parts in a fixed order through the private Add
 * helper and caches the result in _long. Short is rebuilt on every read from the first two
 * comma-separated pieces of Default. Continent is filled on first read from CountryCode through
 * Countries.GetContinent. ApplyToMark copies Short and Long onto an IMark as its Name and Info, so
 * the parts should be set before Long is first read, because a cached non-blank Long is never
 * rebuilt.
 */
namespace LanraVia.Geo
{
    using LanraVia.Db;
    using System;
    using System.Runtime.CompilerServices;
    using x4jrga7SRdRrpH5Nnd;

    public class Address
    {
        /// <summary>Google geocoding request: address, language, key.</summary>
        public const string GoogleGeocodeUrl = "https://maps.googleapis.com/maps/api/geocode/json?address={0}&language={1}&key={2}";

        /// <summary>Area to prefer in a geocoding request: south, west, north, east.</summary>
        public const string GoogleGeocodeBounds = "&bounds={0},{1}|{2},{3}";

        /// <summary>Google places request: type or keyword, latitude, longitude, radius in meters, language, key.</summary>
        public const string GooglePlacesUrl = "https://maps.googleapis.com/maps/api/place/nearbysearch/json?{0}&location={1},{2}&radius={3}&language={4}&key={5}";

        /// <summary>
        /// Not used by any text property here; the constructor starts both Lat and Lon at 0.0, so
        /// an unset position looks the same as the point 0,0.
        /// </summary>
        public double Lat;

        public double Lon;

        private string _building;

        /// <summary>
        /// Cache for Continent, refilled from CountryCode on each read while it is null or empty.
        /// </summary>
        private string _continent;

        private string _country;

        private string _countryCode;

        private string _county;

        /// <summary>
        /// Fallback text: Long returns it when no part produced visible text, and Short is cut from
        /// it.
        /// </summary>
        private string _default;

        /// <summary>
        /// Starts as an empty string in the constructor and changes only through AddToExtra, since
        /// Extra has no setter.
        /// </summary>
        private string _extra;

        private string _locality;

        /// <summary>
        /// Cache for Long, assigned only inside the Long getter, so once it holds non-blank text,
        /// later changes to the parts are not reflected in Long.
        /// </summary>
        private string _long;

        private long _id;

        private string _postcode;

        private string _region;

        private string _residential;

        private string _road;

        /// <summary>
        /// Overwritten on every read of Short, so it holds only the most recent result.
        /// </summary>
        private string _short;

        private string _streetNumber;

        private string _suburb;

        private string _surface;

        private string _town;

        private string _city;

        public string Building
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _building;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _building = value;
            }
        }

        public string Road
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _road;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _road = value;
            }
        }

        public string StreetNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _streetNumber;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _streetNumber = value;
            }
        }

        public string Residential
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _residential;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _residential = value;
            }
        }

        public string Suburb
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _suburb;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _suburb = value;
            }
        }

        public string County
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _county;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _county = value;
            }
        }

        public string Locality
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _locality;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _locality = value;
            }
        }

        public string City
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _city;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _city = value;
            }
        }

        public string Town
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _town;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _town = value;
            }
        }

        public string Region
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _region;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _region = value;
            }
        }

        public string Postcode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _postcode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _postcode = value;
            }
        }

        public string Country
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _country;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _country = value;
            }
        }

        public string CountryCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _countryCode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _countryCode = value;
            }
        }

        public string Surface
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _surface;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _surface = value;
            }
        }

        public string Default
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _default;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _default = value;
            }
        }

        public string Continent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The lookup happens on read, not when CountryCode is set, so changing CountryCode
                // after a non-empty Continent was read keeps the old continent; an empty lookup
                // result is retried on the next read.
                if (string.IsNullOrEmpty(_continent))
                {
                    _continent = Countries.GetContinent(CountryCode);
                }
                return _continent;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _continent = value;
            }
        }

        public string Extra
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _extra;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddToExtra(string value)
        {
            // Uses the same call with 8126 as the private Add helper, so Extra is built with the
            // same string argument as Long and Short.
            HelperX.AddToString(ref _extra, MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(8126), value);
        }

        public long Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _id;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _id = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Address()
        {
            // Extra starts as an empty string rather than null, so it reads as "" before any
            // AddToExtra call.
            _extra = "";
            Lat = 0.0;
            Lon = 0.0;
        }

        public string Long
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Rebuilds only when the cache is null, empty or whitespace; the order of the Add
                // calls below fixes the order of the parts in the text.
                if (string.IsNullOrWhiteSpace(_long))
                {
                    _long = "";
                    Add(ref _long, Building);
                    Add(ref _long, RoadAndNumber);
                    // The ?? operator falls through only on null, so an empty Residential is
                    // chosen over a filled Suburb; the same holds for Town over City below.
                    Add(ref _long, Residential ?? Suburb);
                    Add(ref _long, Locality);
                    Add(ref _long, Town ?? City);
                    // The postcode is added only if something other than whitespace remains after
                    // every occurrence of the string from call 2814 is removed, so a postcode made
                    // only of that string and spaces is left out.
                    if (!string.IsNullOrWhiteSpace(Postcode) && !string.IsNullOrWhiteSpace(Postcode.Replace(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(2814), "")))
                    {
                        Add(ref _long, Postcode);
                    }
                    // CountryCode is lowercased before the comparison, so its case does not
                    // matter; for the matching code the text ends with County and Region instead
                    // of the country.
                    if (!string.IsNullOrWhiteSpace(CountryCode) && CountryCode.ToLower() == MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(159012))
                    {
                        Add(ref _long, County);
                        Add(ref _long, Region);
                    }
                    else
                    {
                        // The country name is preferred, and CountryCode is used only when Country
                        // is null.
                        Add(ref _long, (Country != null) ? Country : CountryCode);
                    }
                    // If no part produced visible text, Default becomes the result; if Default is
                    // also null, Long returns null and the build is repeated on the next read.
                    if (string.IsNullOrWhiteSpace(_long))
                    {
                        _long = Default;
                    }
                }
                return _long;
            }
        }

        private string RoadAndNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Example: Road "Elm St" and StreetNumber "12" give "Elm St" plus the string from
                // call 11110 plus "12". With a null Road, the result starts with that string,
                // because C# concatenation treats null as empty. Without a StreetNumber, Road is
                // returned as it is, possibly null.
                string roadAndNumber = Road;
                if (!string.IsNullOrEmpty(StreetNumber))
                {
                    roadAndNumber += MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(11110) + StreetNumber;
                }
                return roadAndNumber;
            }
        }

        public string Short
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Cleared first so each read starts fresh; the result is "" and never null when
                // Default is null or empty.
                _short = "";
                if (!string.IsNullOrEmpty(Default))
                {
                    // Example: Default "12 Elm St, Springfield, Ohio" splits into three pieces.
                    // Indexes 0 and 1 give "12 Elm St" and "Springfield" after Trim, and the third
                    // piece is dropped.
                    string[] parts = Default.Split(new char[]
                    {
                        ','
                    });
                    int[] partIndexes = new int[]
                    {
                        0,
                        1
                    };
                    foreach (int index in partIndexes)
                    {
                        // Guards index 1 when Default contains no comma, in which case only the
                        // whole trimmed Default is added.
                        if (parts.Length > index)
                        {
                            Add(ref _short, parts[index].Trim());
                        }
                    }
                }
                return _short;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyToMark(IMark waypoint)
        {
            // Short always returns a string, so Name is always overwritten. Info is set only when
            // Long is non-null, which fails only when no part produced text and Default is null.
            // Reading Long here also fills its cache.
            if (Short != null)
            {
                waypoint.Name = Short;
            }
            if (Long != null)
            {
                waypoint.Info = Long;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Add(ref string s, string value)
        {
            // Only null values are skipped; empty or whitespace strings still reach
            // HelperX.AddToString together with the string from call 8126.
            if (value != null)
            {
                HelperX.AddToString(ref s, MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(8126), value);
            }
        }
    }
}
