/*
 * Reads elevations from one grid file, which it opens read-only and wraps in a
 * GlobalMapperGridOverlay, and exposes the file's header as a bounding box, grid size and cell
 * scales. The constructor must load the header before any query can run. After that, the point
 * lookup and the batch lookup share one lock, so only one thread reads the overlay at a time.
 * Lookups that fail, or that cannot get the lock, give the NO_ELEVATION_VALUE sentinel. Dispose
 * releases the overlay and sets it to null, so later point lookups also give the sentinel, and
 * then raises Disposed.
 */
#region Using directives

using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

using LanraVia.Db;
using LanraVia.Geo;
using SylaNor.Maps.Dems.Gmg;


#endregion

namespace LanraVia.Dems.Gmg
    {
    public class DemGMG : IDemReader, IDisposable
        {
        GlobalMapperGridOverlay _gmg;
        private MapsInfo _info;

        private string _filename;
        /// <summary>
        /// Sentinel returned, or written into the batch array, whenever no elevation could be read
        /// for a point.
        /// </summary>
        private readonly float _noElevationValue = -99999f;

        public float NO_ELEVATION_VALUE
            {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _noElevationValue; }
            }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DemGMG(string filename)
            {
            try
                {
                // The existence check runs first, so a missing file fails with
                // FileNotFoundException carrying the path.
                if (!File.Exists(filename))
                    {
                    throw new FileNotFoundException(filename);
                    }

                FileStream stream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
                _gmg = new GlobalMapperGridOverlay(stream);
                bool loaded = _gmg.Load();

                // When Load fails, the overlay is released before the exception, so the caller
                // gets no half-built reader.
                if (!loaded)
                    {
                    Dispose();
                    throw new Exception("Could not load map header: " + filename);
                    }

                _filename = filename;
                _info = _gmg.GetMapsInfo();
                // LocationArea takes its corners in the order north, west, south, east, which
                // matches the header fields passed here.
                this.Boundingbox = new LocationArea(_info.north, _info.west, _info.south, _info.east);
                }
            catch (Exception)
                {
                throw;
                }
            }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SpeedTest(int count)
            {
            Random r = new Random();

            for (int n = 0; n < count; n++)
                {
                double l = r.NextDouble();
                double lat = Boundingbox.South + l * Boundingbox.Height;
                double lon = Boundingbox.West + l * Boundingbox.Width;

                GetAlt(lat, lon);
                }

            }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Test(String file)
            {
            if (file.EndsWith("USA_Sierra_Nevada.gmg"))
                {
                GetAlt(40.26644, 0.26727);
                GetAlt(51, 7);
                GetAlt(48, 10);
                GetAlt(46.01, 10.02);
                }
            else if (file.EndsWith("Namib_Desert.gmg"))
                {
                GetAlt(-21.125, 14.5);
                }
            }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
            {
            _gmg?.Dispose();
            _gmg = null;

            // Subscribers are told after the overlay is gone, and they get null event args.
            this.Disposed?.Invoke(this, null);
            }

        public event EventHandler Disposed;

        private LocationArea _boundingbox;

        public LocationArea Boundingbox
            {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _boundingbox;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _boundingbox = value;
            }

        public int Columns
            {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _info.iWidthPixels;
            }

        public int Rows
            {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _info.iHeightPixels;
            }

        public double ColumnWidth
            {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _info.fTmScaleX;
            }

        public double RowHeight
            {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _info.fTmScaleY;
            }

        private readonly int _minLevel = 6;

        /// <summary>
        /// The level range is fixed for every file and does not depend on the header; MapInfo
        /// reports its own zoom range, 1 to 19.
        /// </summary>
        public int MinLevel
            {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this._minLevel;
            }

        private readonly int _maxLevel = 18;

        public int MaxLevel
            {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this._maxLevel;
            }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private float GetAltLatLon(double lat, double lon)
            {
            float output = 0;
            // After Dispose, _gmg is null, so the null-conditional gives null, the comparison with
            // Ok is false, and the sentinel is returned.
            if (_gmg?.GetElevationAtPoint(lat, lon, ref output) == ElevationResult.Ok)
                {
                return output;
                }
            return this.NO_ELEVATION_VALUE;
            }

        readonly object _altLock = new object();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetAlt(double lat, double lon)
            {
            // TryEnter with no timeout does not wait: if another thread is inside a lookup, this
            // call gives the sentinel at once.
            if (Monitor.TryEnter(this._altLock))
                {
                try
                    {
                    return this.GetAltLatLon(lat, lon);
                    }
                finally
                    {
                    Monitor.Exit(this._altLock);
                    }
                }

            return this.NO_ELEVATION_VALUE;
            }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetAlt(float[] lat, float[] lon, ref float[] alt)
            {
            // Waits up to 500 ms for the lock; if it does not get it, the method returns and
            // leaves every entry of alt as it was.
            if (Monitor.TryEnter(this._altLock, 500))
                {
                // The loop length comes from lat, so lon and alt must each be at least that long,
                // or indexing throws IndexOutOfRangeException.
                int len = lat.Length;
                try
                    {
                    for (int n = 0; n < len; n++)
                        {
                        // Entries that already hold the sentinel are skipped, so a caller can mark
                        // points to leave out. For example, with alt = {0, -99999} only index 0 is
                        // looked up. A looked-up entry that fails is set to the sentinel.
                        if (alt[n] != this.NO_ELEVATION_VALUE)
                            {
                            alt[n] = this.GetAltLatLon(lat[n], lon[n]);
                            }
                        }
                    }
                finally
                    {
                    Monitor.Exit(this._altLock);
                    }
                }
            }

        public MapItem MapInfo
            {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
                {
                // The name is the file name without its folder or extension, so
                // "maps/Ammersee.gmg" gives "Ammersee".
                MapItem z = new MapItem()
                    {
                    Url = _filename,
                    Name = Path.GetFileNameWithoutExtension(_filename),
                    AreaEast = Boundingbox.East,
                    AreaNorth = Boundingbox.North,
                    AreaSouth = Boundingbox.South,
                    AreaWest = Boundingbox.West,
                    MaxZoomLevel = 19,
                    MinZoomLevel = 1
                    };

                // A module id is set only when the overlay reports that activation is needed; in
                // every other case the item has no module id set here.
                if (_gmg.NeedActivation)
                    {
                    switch (z.Name)
                        {
                        case "OneMouk_64m": z.SetModuleId("OM64"); break;
                        case "OneMouk_128m": z.SetModuleId("OM128"); break;
                        case "OneMouk_256m": z.SetModuleId("OM256"); break;
                        case "DesertStorm_256m": z.SetModuleId("DS256"); break;
                        case "Ammersee": z.SetModuleId("Ammersee"); break;
                        case "Aater": z.SetModuleId("Aater"); break;
                        case "Ossiach": z.SetModuleId("Ossiach"); break;
                        // A name not in the list still gets a generic marker id, so such files are
                        // flagged too.
                        default: z.SetModuleId("activation_needed"); break;
                        }
                    }
                return z;
                }
            }

        private string _lastError;

        public String LastError { get => this._lastError; private set => this._lastError = value; }
        }
    }
