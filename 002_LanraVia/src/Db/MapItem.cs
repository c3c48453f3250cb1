/*
 * Models one map entry as a row of the MapItem SQLite table, with plain stored fields plus
 * [Ignore] properties worked out from them. The Flags bit field drives several true/false views,
 * such as encryption, online activation and the server and cache modes. The Url decides what kind
 * of map this is, by its prefix, its extension or a content match. Calibration and vector map
 * settings are kept both as XML text columns and as objects built lazily: the first read parses
 * the XML, and assigning an object writes the XML back. The static constructor fills the raw
 * create-table and insert SQL, and the insert's parameter order must match SqlInsertArgs.
 */
namespace LanraVia.Db
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using ICSharpCode.SharpZipLib.Zip;
    using LanraVia.Crypt.Blowfish;
    using LanraVia.Files;
    using LanraVia.Geo;
    using LanraVia.Maps;
    using LanraVia.Maps.Projection;
    using LanraVia.Qmv;
    using SQLite;

    /// <summary>
    /// Only the Name, Info, Visible and Selected setters raise PropertyChanged, and only when the
    /// new value differs from the stored one; all other setters change silently.
    /// </summary>
    public class MapItem : IMark, INotifyPropertyChanged
    {
        /// <summary>The table holding the map's own record in a vector map database (VectorMap).</summary>
        public const string MapInfoTablename = "MapItem";

        int _id;
        int _idCat;
        bool _deleted;
        string _name;
        string _info;
        bool _visible;
        bool _selected;
        string _summary;
        string _source;
        int _flags;
        int _rating;
        int _layer;
        DateTime _datetime;
        DateTime _created;
        DateTime _modified;
        string _linksXml;
        byte[] _moduleId;
        string _url;
        string _params;
        int _minZoomLevel;
        /// <summary>
        /// These defaults cover the whole globe and an open zoom range. IsGlobal tests for all four
        /// bounds being zero, not for these defaults, so a fresh item takes the margin path of
        /// Area.
        /// </summary>
        int _maxZoomLevel = 32;
        double _areaNorth = 90;
        double _areaSouth = -90;
        double _areaWest = -180;
        double _areaEast = 180;
        int _scale;
        string _cachefile;
        int _tempFlags;
        string _imageExt;
        string _calibrationInfoXml;
        /// <summary>
        /// Object form of CalibrationInfoXml, null until Calibration is first read or assigned.
        /// </summary>
        CalibrationInfo _cali;
        string _settingsXml;
        /// <summary>
        /// Object form of SettingsXml, null until Vecmapsettings is first read or assigned.
        /// </summary>
        VecmapSettings _vecmapsettings;
        PropertyChangedEventHandler _propertyChanged;
        static string _sqlInsert;

        /// <summary>
        /// Clone resets this to 0, so a copy does not carry this row's key.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [Indexed]
        public int IdCat
        {
            get { return _idCat; }
            set { _idCat = value; }
        }

        [Indexed]
        public bool Deleted
        {
            get { return _deleted; }
            set { _deleted = value; }
        }

        [Indexed]
        public string Name
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    _name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }

        public string Info
        {
            get { return _info; }
            set
            {
                if (value != _info)
                {
                    _info = value;
                    NotifyPropertyChanged("Info");
                }
            }
        }

        [Indexed]
        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (value != _visible)
                {
                    _visible = value;
                    NotifyPropertyChanged("Visible");
                }
            }
        }

        /// <summary>
        /// Not a table column; it exists only in memory and still notifies listeners.
        /// </summary>
        [Ignore]
        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (value != _selected)
                {
                    _selected = value;
                    NotifyPropertyChanged("Selected");
                }
            }
        }

        [Ignore]
        public string Summary
        {
            get { return _summary; }
            set { _summary = value; }
        }

        public string Source
        {
            get { return _source; }
            set { _source = value; }
        }

        public int Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        public int Rating
        {
            get { return _rating; }
            set { _rating = value; }
        }

        public int Layer
        {
            get { return _layer; }
            set { _layer = value; }
        }

        public DateTime Datetime
        {
            get { return _datetime; }
            set { _datetime = value; }
        }

        public DateTime Created
        {
            get { return _created; }
            set { _created = value; }
        }

        public DateTime Modified
        {
            get { return _modified; }
            set { _modified = value; }
        }

        [Ignore]
        public DateTime DatetimeLocal
        {
            get { return default(DateTime); }
        }

        [Ignore]
        public IMark Clone
        {
            get
            {
                // MemberwiseClone is shallow, so the ModuleId array, the cached calibration and
                // settings objects, and the PropertyChanged delegate are shared with the original
                // rather than copied.
                IMark imark = (IMark)MemberwiseClone();
                imark.Id = 0;
                imark.IdCat = 0;
                imark.Modified = default(DateTime);
                imark.Created = default(DateTime);
                return imark;
            }
        }

        [Ignore]
        public Links Links
        {
            // A new Links object is parsed from LinksXml on every read, so changes made to the
            // returned object are only stored when it is assigned back; assigning null stores null
            // XML.
            get { return Links.Create(LinksXml); }
            set { LinksXml = value?.ToXml(); }
        }

        public string LinksXml
        {
            get { return _linksXml; }
            set { _linksXml = value; }
        }
            
        [Ignore]
        public bool Crypted_1
        {
            get { return HelperX.IsFlagSet(Flags, Mapitemflags.Crypted_1); }
            set
            {
                // Reads Flags, changes the one bit, then writes the whole value back, leaving all
                // other flag bits as they were.
                int num = Flags;
                HelperX.FlagSet(ref num, Mapitemflags.Crypted_1, value);
                Flags = num;
            }
        }

        [Ignore]
        public bool NeedOnlineActivation
        {
            get { return HelperX.IsFlagSet(Flags, Mapitemflags.NeedOnlineActivation); }
            set
            {
                int num = Flags;
                HelperX.FlagSet(ref num, Mapitemflags.NeedOnlineActivation, value);
                Flags = num;
            }
        }
        public byte[] ModuleId
        {
            get { return _moduleId; }
            set { _moduleId = value; }
        }

        public string GetModuleId()
        {
            // The key comes from ModuleIdPassword, which depends on the Url's file name, so the
            // same ModuleId bytes only decrypt correctly while Url names the same file as when
            // SetModuleId ran.
            string text = BlowfishECB.DecryptQuickToString(ModuleIdPassword, ModuleId);
            if (text.Like("????IZ40A????008????"))
            {
                // For a decrypted text matching the pattern, the result joins the 2 characters at
                // indexes 4–5 with the 4 characters at indexes 7–10, giving a 6-character id.
                string s = text.Substring(4, 2);
                string s2 = text.Substring(7, 4);
                text = s + s2;
            }
            return text;
        }

        public void SetModuleId(string moduleid_uncrypted)
        {
            // Null or empty clears the stored bytes and the activation flag together, so the two
            // stay in step.
            if (string.IsNullOrEmpty(moduleid_uncrypted))
            {
                NeedOnlineActivation = false;
                ModuleId = null;
            }
            else
            {
                // Encryption uses the key derived from Url, so Url must be set before this call.
                ModuleId = BlowfishECB.EncryptQuick(ModuleIdPassword, moduleid_uncrypted);
                NeedOnlineActivation = true;
            }
        }

        [Ignore]
        string ModuleIdPassword
        {
            get
            {
                if (string.IsNullOrEmpty(Url))
                {
                    return string.Empty;
                }
                // Only the lower-cased file name feeds the hash, so the folder part of Url and the
                // case of the name do not affect the key.
                return HelperX.GetHash8(Path.GetFileName(Url).ToLower());
            }
        }

        public string CacheFileVersionSuffix
        {
            get
            {
                // The name check comes first, so that one item gets its own suffix even when it is
                // also an offline map.
                if (Name == "|Satellite")
                {
                    return "2024-nw";
                }
                if (IsOfflineMap)
                {
                    return "tf";
                }
                return "";
            }
        }
        public static MapItem NewMapNotCalibrated(string path)
        {
            // Initializers run in the order written: assigning Calibration = null calls
            // RefrehCaliXml, which rebuilds _cali through the getter and stores its XML before Url
            // and Name are set.
            return new MapItem
            {
                Calibration = null,
                Url = path,
                Name = Path.GetFileNameWithoutExtension(path)
            };
        }

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        public string UrlLocal
        {
            // Resolved through Rootfolder on every read; nothing is cached.
            get { return Rootfolder.FindLocalFile(Url); }
        }

        /// <summary>The real path of the map's file; null, with the reason, when the file is not there.</summary>
        public string ValidateOfflineFile(out string error)
        {
            // Existence is checked at call time, so the result can differ between calls if the
            // file is moved.
            var path = Rootfolder.ToRealPath(Url);
            error = System.IO.File.Exists(path) ? null : "File not found: " + path;
            return error == null ? path : null;
        }

        public string Params
        {
            get { return _params; }
            set { _params = value; }
        }

        public int MinZoomLevel
        {
            get { return _minZoomLevel; }
            set { _minZoomLevel = value; }
        }

        public int MaxZoomLevel
        {
            get { return _maxZoomLevel; }
            set { _maxZoomLevel = value; }
        }

        public double AreaNorth
        {
            get { return _areaNorth; }
            set { _areaNorth = value; }
        }

        public double AreaSouth
        {
            get { return _areaSouth; }
            set { _areaSouth = value; }
        }

        public double AreaWest
        {
            get { return _areaWest; }
            set { _areaWest = value; }
        }

        public double AreaEast
        {
            get { return _areaEast; }
            set { _areaEast = value; }
        }

        public int Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        /// <summary>
        /// expand_percent only applies to the last case. Example: north 50, south 40, west 10, east
        /// 30 with 10 percent gives margins of 1 and 2, so the area becomes north 51, west 8, south
        /// 39, east 32.
        /// </summary>
        public LocationArea Area(double expand_percent = 0)
        {
            // An image without calibration is measured in pixels instead: a 1000 wide, 800 high
            // image gives north 800, west 0, south 0, east 1000. Reading Calibration here may also
            // build it lazily.
            if (!Calibration.IsCalibrated && Calibration.PixelHeight > 0 && Calibration.PixelWidth > 0)
            {
                return new LocationArea(Calibration.PixelHeight, 0, 0, Calibration.PixelWidth);
            }
            if (IsGlobal)
            {
                // Kept just inside the poles and the date line rather than on the exact ±90/±180
                // limits.
                return new LocationArea(89.9999, -179.9999, -89.9999, 179.9999);
            }
            double latMargin = (AreaNorth - AreaSouth) * expand_percent / 100;
            double lonMargin = (AreaEast - AreaWest) * expand_percent / 100;
            return new LocationArea(AreaNorth + latMargin, AreaWest - lonMargin, AreaSouth - latMargin, AreaEast + lonMargin);
        }

        public void SetArea(LocationArea area)
        {
            // Setting all four bounds to 0 makes IsGlobal true from then on.
            AreaNorth = area.North;
            AreaSouth = area.South;
            AreaWest = area.West;
            AreaEast = area.East;
        }
        public bool IsDem
        {
            // IsDem, IsOfflinePoiLayer and IsVectormap decide by the content type that Filetypes
            // matches for the Url, not by the Url's own prefix.
            get { return Filetypes.MatchContent(Url, Subtype.Dem); }
        }

        public bool IsOnlinePoiLayer
        {
            get { return HelperX.IsFlagSet(Flags, Mapitemflags.Poi_online); }
        }

        public bool IsOfflinePoiLayer
        {
            get { return Filetypes.MatchContent(Url, Subtype.Poi); }
        }

        public bool IsPoiLayer
        {
            get { return IsOfflinePoiLayer || IsOnlinePoiLayer; }
        }

        public bool IsVectormap
        {
            get { return Filetypes.MatchContent(Url, Subtype.Vectormap); }
        }

        public bool IsUrlFolder
        {
            get { return HelperX.IsFlagSet(Flags, Mapitemflags.Url_is_folder_tiles); }
        }

        public bool IsPredefined
        {
            get { return HelperX.IsFlagSet(Flags, Mapitemflags.Predefined); }
        }

        public bool IsQmv
        {
            // A .qmv Url that carries the online POI flag does not count as a Qmv map.
            get { return Url.EndsWithCaseInvariant(".qmv") && !IsOnlinePoiLayer; }
        }

        public bool IsQmz
        {
            get { return Url.EndsWithCaseInvariant(".qmz"); }
        }

        public bool IsMapsforgeMap
        {
            get { return Url.EndsWithCaseInvariant(".map"); }
        }

        public bool IsMapsforgePoi
        {
            get { return Url.EndsWithCaseInvariant(".poi"); }
        }

        public bool IsTelogis
        {
            get { return Url.EndsWithCaseInvariant(".res"); }
        }

        public bool IsT4a
        {
            // Calls GetModuleId, and so decrypts, on every read; the comparison uses the shortened
            // form when the pattern matched.
            get { return GetModuleId() == "MYP8J_1Z7K"; }
        }

        public bool IsMicrosoft
        {
            get { return Source != null && Source.StartsWith("Microsoft Bing"); }
        }

        public bool IsGlobal
        {
            // Needs all four bounds to be exactly zero; any other value, even a tiny one, takes
            // the normal area path.
            get { return AreaNorth == 0 && AreaEast == 0 && AreaSouth == 0 && AreaWest == 0; }
        }

        public bool IsOfflineMap
        {
            // Any non-empty Url that is not online counts as offline, whatever its extension.
            get { return !IsOnlineMap && !string.IsNullOrEmpty(Url); }
        }

        public bool IsInternalMap
        {
            get { return HelperX.IsFlagSet(Flags, Mapitemflags.internal_overlay); }
        }

        public bool IsOnlineMap
        {
            // Lower-casing first means upper-case scheme names match too, and https also starts
            // with http.
            get { return Url != null && Url.ToLower().StartsWith("http"); }
        }

        public bool UseServerAuto
        {
            get
            {
                return IsOnlineMap && HelperX.IsFlagSet(Flags, Mapitemflags.Server_auto);
            }
        }

        public bool UseServer
        {
            // True unless the Server_false bit is set, so a new item with Flags 0 uses the server.
            get { return HelperX.IsFlagNotSet(Flags, Mapitemflags.Server_false); }
        }

        public bool UseCache
        {
            get
            {
                // An explicit Cache_true bit always wins. Otherwise only online maps cache by
                // default, and then only while neither Cache_false nor Server_auto is set.
                return HelperX.IsFlagSet(Flags, Mapitemflags.Cache_true) || (IsOnlineMap && HelperX.IsFlagNotSet(Flags, Mapitemflags.Cache_false) && HelperX.IsFlagNotSet(Flags, Mapitemflags.Server_auto));
            }
        }

        [Ignore]
        public string Cachefile
        {
            get { return _cachefile; }
            set { _cachefile = value; }
        }

        [Ignore]
        public int TempFlags
        {
            get { return _tempFlags; }
            set { _tempFlags = value; }
        }

        [Ignore]
        public string ImageExt
        {
            get { return _imageExt; }
            set { _imageExt = value; }
        }

        public override string ToString()
        {
            return Name;
        }

        public bool Qv7CantUse
        {
            get
            {
                // Online maps are checked first and never fall under these rules, whatever their
                // Url ends with.
                if (IsOnlineMap)
                {
                    return false;
                }
                // This read of Calibration can happen inside the Calibration getter; there _cali
                // is already assigned, so it returns that object rather than starting the build
                // again.
                if (Calibration.Qv7ProjMode == "Internal" && string.IsNullOrEmpty(Url))
                {
                    return true;
                }
                string extension = Url.Extension();
                if (extension == ".qmv" || extension == ".qmz" || extension == ".map" || extension == ".poi" || extension == ".svm" || extension == ".res" || extension == ".r")
                {
                    return true;
                }
                return false;
            }
        }

        public string CalibrationInfoXml
        {
            get { return _calibrationInfoXml; }
            set { _calibrationInfoXml = value; }
        }

        [Ignore]
        public CalibrationInfo Calibration
        {
            get
            {
                // The object is built at most once, then reused until Calibration is assigned
                // again.
                if (_cali == null)
                {
                    if (!string.IsNullOrEmpty(CalibrationInfoXml))
                    {
                        // Stored XML comes first, and Clean runs on the parsed object before it is
                        // used.
                        _cali = HelperX.DeserialiseXmlString<CalibrationInfo>(CalibrationInfoXml, out _);
                        _cali.Clean();
                    }
                    else if (IsOnlineMap || IsVectormap || IsDem || IsPoiLayer || IsUrlFolder)
                    {
                        // Kinds that do not need a calibration get a placeholder object instead of
                        // an empty one.
                        _cali = CalibrationInfo.CreateDontNeedThis();
                    }
                    if (_cali == null)
                    {
                        _cali = new CalibrationInfo();
                    }
                    else if (Qv7CantUse)
                    {
                        _cali = CalibrationInfo.CreateUseless();
                    }
                }
                return _cali;
            }
            set
            {
                // Assigning null does not clear the XML: RefrehCaliXml goes through the getter,
                // which rebuilds from whatever CalibrationInfoXml holds at that moment, and that
                // result is written back.
                _cali = value;
                RefrehCaliXml();
            }
        }

        /// <summary>
        /// Call this after changing the Calibration object in place, so the stored column text
        /// matches the object; reading through the getter builds a calibration first if there is
        /// none.
        /// </summary>
        public void RefrehCaliXml()
        {
            CalibrationInfoXml = HelperX.SerialiseXmlString(Calibration, out _);
        }

        public string SettingsXml
        {
            get { return _settingsXml; }
            set
            {
                _settingsXml = value;
            }
        }

        [Ignore]
        public VecmapSettings Vecmapsettings
        {
            get
            {
                if (_vecmapsettings != null)
                {
                    return _vecmapsettings;
                }
                // Empty XML, or a parse that returns null, falls back to default settings below.
                if (!string.IsNullOrEmpty(SettingsXml))
                {

                    _vecmapsettings = HelperX.DeserialiseXmlString<VecmapSettings>(SettingsXml, out _);
                }
                if (_vecmapsettings == null)
                {
                    _vecmapsettings = new VecmapSettings();
                }
                // The value is read and thrown away only so that this property's getter runs
                // before the object is handed out.
                _ = _vecmapsettings.VisiblePoiCategories;
                return _vecmapsettings;
            }
            set
            {
                _vecmapsettings = value;
                SettingsXml = HelperX.SerialiseXmlString(value, out _);
                // An unencrypted .qmz map has its Params cleared whenever new settings are
                // assigned.
                if (IsQmz && !Crypted_1)
                {
                    Params = string.Empty;
                }
            }
        }

        [Ignore]
        public byte OverlayAlpha
        {
            // A transparency of 0 gives 255, and 1 gives 0. A value of 0.25 gives 0.75 × 255 =
            // 191.25, which the cast cuts down to 191.
            get { return (byte)((1f - Vecmapsettings.AreaTransparency) * 255f); }
        }

        [Ignore]
        public int CacheModeOptionPicker
        {
            get
            {
                // The order matters: auto mode is reported first, even if other bits are also set.
                // 0 means neither server nor cache is in use.
                if (UseServerAuto)
                {
                    return 1;
                }
                if (UseServer && !UseCache)
                {
                    return 2;
                }
                if (UseServer && UseCache)
                {
                    return 3;
                }
                if (!UseServer && UseCache)
                {
                    return 4;
                }
                return 0;
            }
            set
            {
                int flags = Flags;
                // All three mode bits are cleared first, so choosing a mode never leaves an
                // earlier one behind; values 0 and 3 set none of them.
                HelperX.FlagClear(ref flags, Mapitemflags.Server_auto);
                HelperX.FlagClear(ref flags, Mapitemflags.Cache_false);
                HelperX.FlagClear(ref flags, Mapitemflags.Server_false);
                if (value == 1)
                {
                    HelperX.FlagSet(ref flags, Mapitemflags.Server_auto);
                }
                else if (value == 2)
                {
                    HelperX.FlagSet(ref flags, Mapitemflags.Cache_false);
                }
                else if (value != 3)
                {
                    if (value == 4)
                    {
                        HelperX.FlagSet(ref flags, Mapitemflags.Server_false);
                    }
                }
                // Cache_true is never changed here, and for an offline map UseCache needs that
                // bit. So reading the value back can give a different number than the one just
                // set, depending on the map kind.
                Flags = flags;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Adding and removing handlers uses a compare-and-swap loop with no lock: if
                // another thread changed the delegate between the read and the swap, the loop
                // combines again with the newer value.
                PropertyChangedEventHandler propertyChangedEventHandler = _propertyChanged;
                PropertyChangedEventHandler propertyChangedEventHandler2;
                do
                {
                    propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
                    propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, value2, propertyChangedEventHandler2);
                }
                while (propertyChangedEventHandler != propertyChangedEventHandler2);
            }
            remove
            {
                PropertyChangedEventHandler propertyChangedEventHandler = _propertyChanged;
                PropertyChangedEventHandler propertyChangedEventHandler2;
                do
                {
                    propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
                    propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, value2, propertyChangedEventHandler2);
                }
                while (propertyChangedEventHandler != propertyChangedEventHandler2);
            }
        }

        void NotifyPropertyChanged(string propertyName)
        {
            // The null-conditional call reads the field once, so a handler removed at the same
            // moment cannot leave a null in its place.
            _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Put before the names of the maps that go through the program's own gateway.
        /// </summary>
        public const string ServicePrefixForQvgp = "";

        /// <summary>
        /// Every statement uses IF NOT EXISTS, so running this against an existing database leaves
        /// the table and its indexes as they are.
        /// </summary>
        public static string SqlCreateTableCmd
        {
            get { return _sqlCreateTable; }
        }

        static string _sqlCreateTable;

        public static string SqlInsertCmd
        {
            get { return _sqlInsert; }
        }

        /// <summary>
        /// Positions must match the ?1–?20 placeholders in the insert SQL. Id, Deleted, Created,
        /// LinksXml, CalibrationInfoXml and SettingsXml are not passed, so those columns get the
        /// table's defaults or the auto-increment value. A null Name breaks the NOT NULL constraint
        /// on Name.
        /// </summary>
        public object[] SqlInsertArgs
        {
            get
            {
                return new object[]
                {
                    IdCat,
                    Name,
                    Info,
                    Visible,
                    Source,
                    Flags,
                    Rating,
                    Layer,
                    Datetime,
                    Modified,
                    Url,
                    Params,
                    MinZoomLevel,
                    MaxZoomLevel,
                    AreaNorth,
                    AreaSouth,
                    AreaWest,
                    AreaEast,
                    ModuleId,   //binary blob not text
                    Scale
                };
            }
        }
        /// <summary>
        /// Runs once, before the first instance is created or any static member is used, so both
        /// SQL strings are set before they can be read.
        /// </summary>
        static MapItem()
        {
            _sqlInsert = "INSERT INTO MapItem (IdCat, Name, Info, Visible, Source, Flags, Rating, Layer, Datetime, Modified, Url, Params,MinZoomLevel,MaxZoomLevel, AreaNorth, AreaSouth,AreaWest,AreaEast, ModuleId, Scale ) VALUES (?1,?2,?3,?4,?5,?6,?7,?8,?9,?10,?11,?12,?13,?14,?15,?16,?17,?18,?19,?20)";
            _sqlCreateTable = "CREATE TABLE IF NOT EXISTS 'MapItem' ('Id' INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,'IdCat' INTEGER NOT NULL,'Deleted' INTEGER DEFAULT (0) NOT NULL,'Name' TEXT NOT NULL,'Info' TEXT,'Visible' INTEGER NOT NULL,'Source' TEXT,'Flags' INTEGER NOT NULL,'Rating' INTEGER NOT NULL,'Layer' INTEGER NOT NULL,'Datetime' DATETIME NOT NULL,'Created' DATETIME DEFAULT (0) NOT NULL,'Modified' DATETIME NOT NULL,'LinksXml' DEFAULT ('') NOT NULL,'ModuleId' BLOB,'Url' TEXT,'Params' TEXT,'MinZoomLevel' INTEGER NOT NULL,'MaxZoomLevel' INTEGER NOT NULL,'AreaNorth' REAL NOT NULL,'AreaSouth' REAL NOT NULL,'AreaWest' REAL NOT NULL,'AreaEast' REAL NOT NULL,'CalibrationInfoXml' DEFAULT ('') NOT NULL,'SettingsXml' DEFAULT ('') NOT NULL,'Scale' INTEGER NOT NULL);\r\n\r\nCREATE INDEX IF NOT EXISTS  'MapItem_IdCat' ON MapItem ('IdCat');\r\nCREATE INDEX IF NOT EXISTS  'MapItem_Deleted' ON MapItem ('Deleted');\r\nCREATE INDEX IF NOT EXISTS  'MapItem_Name' ON MapItem ('Name');\r\nCREATE INDEX IF NOT EXISTS  'MapItem_Visible' ON MapItem ('Visible');";
        }
    }
}
