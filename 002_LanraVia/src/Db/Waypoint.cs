/*
 * Holds one stored map point with its position, time, speed, course, running totals and display
 * style. It also moves that point between an SQLite row, JSON and other mark types. Saving and
 * loading go through the hand-written SQL text plus a positional argument array, which must stay
 * aligned column by column, while members marked Ignore or JsonIgnore live in memory only. Style
 * and web links are stored as XML strings and turned into objects on access. The Coordinate
 * property packs the scalar position fields into a fresh Coordinate and unpacks one back, and a
 * few setters raise PropertyChanged for listeners.
 */
namespace LanraVia.Db
{
    using LanraVia.Geo;
    using LanraVia.Db.Style;

    /// <summary>Track point that timestamped and with attributes of speed and course</summary>
    public class Waypoint : IMark, IMarkPoint, IMarkStyle, IMarkSync, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the properties below; only a handful of setters add logic, the rest
        /// store and return the value as given.
        /// </summary>
        private int _color1;
        private int _color2;
        private int _size1;
        private int _size2;
        private string _sym;
        private int _flagstyle;
        private string _markStyleExXml;
        /// <summary>
        /// Parsed form of _markStyleExXml; the MarkStyleEx getter hands it by reference to the XML
        /// reader and the setter rewrites the XML from it, so the XML string is the stored form.
        /// </summary>
        private MarkStyleEx _markstyleex;
        private int _id;
        private int _idCat;
        private string _guid;
        private bool _keepDates;
        private bool _deleted;
        private string _name;
        private string _info;
        private bool _visible;
        private bool _selected;
        private string _summary;
        private string _source;
        private int _flags;
        private int _rating;
        private int _layer;
        private System.DateTime _modified;
        private System.DateTime _created;
        private string _linksXml;
        private int _pos;
        private int _idParent;
        private double _lat;
        private double _lon;
        private double _alt;
        private double _depth;
        private double _course;
        private double _speed;
        private System.DateTime _datetime;
        private double _totalMeters;
        private double _totalSeconds;
        /// <summary>
        /// Extra coordinate values with no column of their own; only the Coordinate setter fills
        /// this field and only the Coordinate getter passes it on, so these values are kept in
        /// memory only.
        /// </summary>
        private LanraVia.Geo.Coordinate.MoreValues _more;
        private object _tag;
        private string _formattedAddress;
        private byte[] _sketch;
        /// <summary>
        /// Delegate list behind the PropertyChanged event; the add and remove accessors swap it
        /// atomically and NotifyPropertyChanged invokes it.
        /// </summary>
        private System.ComponentModel.PropertyChangedEventHandler _propertyChanged;

        /// <summary>No db-columns</summary>
        public static string SqlSelectAll
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Reads 28 columns, id first, in a fixed order that any row reader must follow by
                // position. Deleted, Depth and Layer have no column in this text, so a waypoint
                // loaded through it keeps their defaults (false, 0.0, 0), and its Coordinate then
                // reports a depth of 0.
                return "Select id,idCat,lat,lon,alt,datetime,speed,course,flags,totalMeters,totalSeconds,info,linksXml,nam" +
                    "e,color1,color2,size1,size2,symbol,flagstyle,visible,source,rating,modified,created" +
                    ",sketch,markStyleExXml,guid FROM Waypoint";
            }
        }

        /// <summary>No db-columns</summary>
        public static string SqlInsertInto
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // In SQLite, REPLACE is INSERT OR REPLACE: a row that clashes with an existing one
                // on a unique or primary key replaces it instead of failing. The id column is left
                // out, so the database assigns the key on insert. The 27 column names map one to
                // one onto the 27 placeholders and the 27 values of SqlInsertIntoArgs.
                return "REPLACE into Waypoint (idCat,lat,lon,alt,datetime,speed,course,flags,totalMeters,t" +
                    "otalSeconds,info,linksXml,name,color1,color2,size1,size2,symbol,flagstyle,visibl" +
                    "e,source,rating,modified,created,sketch,markStyleExXml,guid) Values (?,?,?,?,?,?" +
                    ",?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)";
            }
        }

        /// <summary>
        /// Values are bound by position to the placeholders of SqlInsertInto, so adding, removing
        /// or reordering a column means editing both members in the same order. For example,
        /// visible is the 20th column and Visible is the 20th value here. Id is absent, matching
        /// the column list. Each read builds a new array from the current property values, so take
        /// it only after all changes are made.
        /// </summary>
        public object[] SqlInsertIntoArgs
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return new object[] {
                        this.IdCat,
                        this.Lat,
                        this.Lon,
                        this.Alt,
                        this.Datetime,
                        this.Speed,
                        this.Course,
                        this.Flags,
                        this.TotalMeters,
                        this.TotalSeconds,
                        this.Info,
                        this.LinksXml,
                        this.Name,
                        this.Color1,
                        this.Color2,
                        this.Size1,
                        this.Size2,
                        this.Symbol,
                        this.Flagstyle,
                        this.Visible,
                        this.Source,
                        this.Rating,
                        this.Modified,
                        this.Created,
                        this.Sketch,
                        this.MarkStyleExXml,
                        this.Guid};
            }
        }

        /// <summary>Marker color info, used for display</summary>
        public int Color1
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._color1;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._color1 = value;
            }
        }

        /// <summary>Marker color info, used for display</summary>
        public int Color2
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._color2;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._color2 = value;
            }
        }

        /// <summary>Marker size info, used for display</summary>
        public int Size1
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._size1;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._size1 = value;
            }
        }

        /// <summary>Marker size info, describes height of symbol</summary>
        public int Size2
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._size2;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._size2 = value;
            }
        }

        /// <summary>Marker symbol info, used for display</summary>
        public string Symbol
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._sym;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._sym = value;
            }
        }

        /// <summary>Marker style info, like outline and fill, when bitmap is not specified</summary>
        public int Flagstyle
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._flagstyle;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._flagstyle = value;
            }
        }

        /// <summary>Marker style, _id not stored</summary>
        [Newtonsoft.Json.JsonIgnore]
        [SQLite.Ignore]
        public MarkStyleEx MarkStyleEx
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // The cached field is passed by ref so the helper can fill or replace it from
                // MarkStyleExXml. Because of the JsonIgnore and SQLite Ignore attributes above,
                // only that XML string is stored or serialized, and this object is derived from it
                // on read.
                DbHelper.GetFromDbXml<MarkStyleEx>(this.MarkStyleExXml, ref _markstyleex);
                return _markstyleex;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Stores the object and at once writes its XML back, so MarkStyleExXml, which
                // SqlInsertIntoArgs sends to the database, matches the style just set. Assigning
                // MarkStyleExXml directly does not touch the cached object here; that object is
                // only passed to the helper again on the next get.
                _markstyleex = value;
                this.MarkStyleExXml = DbHelper.WriteToDbXml(_markstyleex);
            }
        }

        /// <summary>Original unformatted Stream of XML. For faster filtering, display and sort</summary>
        public string MarkStyleExXml
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._markStyleExXml;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._markStyleExXml = value;
            }
        }

        /// <summary>SQLite Id</summary>
        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int Id
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._id;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Only Id, Name, Info, Visible, Selected and Coordinate notify listeners; the
                // other setters store silently, so a listener sees nothing when, for example, Lat
                // or Color1 changes. Id notifies only when the new key differs from the current
                // one.
                if ((value != this._id))
                {
                    this._id = value;
                    this.NotifyPropertyChanged("Id");
                }
            }
        }

        /// <summary>Category Id. For Json serialization not indexed and not primary key</summary>
        [SQLite.Indexed]
        public int IdCat
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._idCat;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._idCat = value;
            }
        }

        /// <summary>Guid &lt;guid&gt;    &lt;/guid&gt; persistent tag for for e.g. mark sync</summary>
        public string Guid
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._guid;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._guid = value;
            }
        }

        /// <summary>When false Modified, created will set to DateTime.UtcNow</summary>
        [SQLite.Ignore]
        [Newtonsoft.Json.JsonIgnore]
        public bool KeepDates
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._keepDates;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._keepDates = value;
            }
        }

        /// <summary>
        /// Indexed deletion mark; neither SqlSelectAll nor SqlInsertInto names this column, so it
        /// does not travel through those two SQL texts.
        /// </summary>
        [SQLite.Indexed]
        public bool Deleted
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._deleted;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._deleted = value;
            }
        }

        /// <summary>Short Name of Track, Route or Waypoint, For fast(indexed) retrieval in db. </summary>
        [SQLite.Indexed]
        public virtual string Name
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._name;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // String != compares content, not references, so assigning an equal name raises no
                // event; a change from null to an empty string does count as a change and
                // notifies.
                if ((value != this._name))
                {
                    this._name = value;
                    this.NotifyPropertyChanged("Name");
                }
            }
        }

        /// <summary>Description of Track, Route or Waypoint</summary>
        public virtual string Info
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._info;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if ((value != this._info))
                {
                    this._info = value;
                    this.NotifyPropertyChanged("Info");
                }
            }
        }

        /// <summary>Show on map as &quot;visible&quot;. Tracks are always visible</summary>
        [SQLite.Indexed]
        public bool Visible
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._visible;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if ((value != this._visible))
                {
                    this._visible = value;
                    this.NotifyPropertyChanged("Visible");
                }
            }
        }

        /// <summary>
        /// Not stored, yet it notifies on change like Visible, so listeners can follow the
        /// selection without it ever reaching the database.
        /// </summary>
        [SQLite.Ignore]
        public bool Selected
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._selected;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if ((value != this._selected))
                {
                    this._selected = value;
                    this.NotifyPropertyChanged("Selected");
                }
            }
        }

        /// <summary>Contains multiple lines of text, for display purposes-</summary>
        [SQLite.Ignore]
        public string Summary
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._summary;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._summary = value;
            }
        }

        /// <summary>Source of track or route, to reduce/save amount of waypoints, used for icon and description</summary>
        public string Source
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._source;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._source = value;
            }
        }

        /// <summary>Bit Variables for storage in db, set or get with SetFlag(..,true|false), IsFlagSet(...)  </summary>
        public int Flags
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._flags;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._flags = value;
            }
        }

        /// <summary>Personal rating</summary>
        public int Rating
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._rating;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._rating = value;
            }
        }

        /// <summary>Optional drawing Layer Z-value</summary>
        public int Layer
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._layer;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._layer = value;
            }
        }

        /// <summary>Datetime of last Modification (UTC)</summary>
        public System.DateTime Modified
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._modified;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._modified = value;
            }
        }

        /// <summary>Datetime of Creation (UTC)</summary>
        public System.DateTime Created
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._created;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._created = value;
            }
        }

        /// <summary>Optional WebLinks _id not stored</summary>
        [Newtonsoft.Json.JsonIgnore]
        [SQLite.Ignore]
        public Links Links
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // A new Links object is built from LinksXml on every read, so editing the returned
                // object changes nothing stored; assign it back through the setter to keep the
                // change.
                return Links.Create(this.LinksXml);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // The setter re-serializes the links to XML; assigning null sets LinksXml to null
                // through the ?. operator instead of throwing.
                this.LinksXml = value?.ToXml();
            }
        }

        public string LinksXml
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._linksXml;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._linksXml = value;
            }
        }

        /// <summary>Readonly local</summary>
        [SQLite.Ignore]
        public System.DateTime DatetimeLocal
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // ToLocalTime treats a Datetime whose Kind is Unspecified as UTC and converts it,
                // and returns a value of Kind Local unchanged. It uses the device's current time
                // zone rules, so the same stored point can show different local times on different
                // devices.
                return this.Datetime.ToLocalTime();
            }
        }

        /// <summary>@return 创建本对象的拷贝，（Id，IdCat Modified,Created都为空） (non layer)</summary>
        [SQLite.Ignore]
        [Newtonsoft.Json.JsonIgnore]
        public IMark Clone
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Each read of this property makes a new copy. MemberwiseClone copies every field
                // shallowly, so reference-typed values such as the Sketch byte array and the
                // cached style object are shared with this waypoint rather than duplicated.
                IMark mark = ((IMark)(this.MemberwiseClone()));
                // Key, category and both dates are cleared so the copy carries no database
                // identity; Modified and Created become DateTime.MinValue.
                mark.Id = 0;
                mark.IdCat = 0;
                mark.Modified = new System.DateTime();
                mark.Created = new System.DateTime();
                // IMarkSync
                ((IMarkSync)(mark)).Guid = string.Empty;
                return mark;
            }
        }

        /// <summary>@return 返回一个Copy的PoiMark，设置Db和Style</summary>
        public PoiMark ToPoiMark
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Each read builds a new PoiMark. Unlike ToPois, this copy also takes Id, IdCat
                // and Source, so the PoiMark carries the same key and category values as this
                // waypoint.
                PoiMark poiMark = new PoiMark();
                poiMark.Id = this.Id;
                poiMark.IdCat = this.IdCat;
                poiMark.Name = this.Name;
                poiMark.Info = this.Info;

                // The Coordinate getter already builds a fresh object from the fields, and Clone
                // is then called on that object. The position handed over includes the timestamp,
                // course, speed and depth, not only latitude, longitude and altitude.
                poiMark.Coordinate = this.Coordinate.Clone();
                poiMark.Flags = this.Flags;
                poiMark.Source = this.Source;
                // Copy IMarkStyle
                this.CopyStyleToStyle(poiMark);
                return poiMark;
            }
        }

        /// <summary>Index of this route waypoint as stored in db, to identify duplicates. Not stored</summary>
        [SQLite.Ignore]
        public int Pos
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._pos;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._pos = value;
            }
        }

        /// <summary>Not stored</summary>
        [SQLite.Ignore]
        public int IdParent
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._idParent;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._idParent = value;
            }
        }

        /// <summary>WGS84 Datum degrees. Positive = North</summary>
        public double Lat
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._lat;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._lat = value;
            }
        }

        /// <summary>WGS84 Datum degrees. Positive = East</summary>
        public double Lon
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._lon;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._lon = value;
            }
        }

        /// <summary>MSL meters</summary>
        public double Alt
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._alt;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._alt = value;
            }
        }

        /// <summary>MSL meters</summary>
        public double Depth
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._depth;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._depth = value;
            }
        }

        /// <summary>Compass bearing degrees</summary>
        public double Course
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._course;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._course = value;
            }
        }

        /// <summary>meters per second</summary>
        public double Speed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._speed;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._speed = value;
            }
        }

        /// <summary>UTC Date-Time</summary>
        public System.DateTime Datetime {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._datetime;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._datetime = value;
            }
        }

        /// <summary>meters</summary>
        public double TotalMeters
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._totalMeters;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._totalMeters = value;
            }
        }

        /// <summary>seconds</summary>
        public double TotalSeconds
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._totalSeconds;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._totalSeconds = value;
            }
        }

        /// <summary>Small data footprint to keep track of thousands of these in db objects in memory</summary>
        [SQLite.Ignore]
        public LanraVia.Geo.Coordinate Coordinate {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Builds a new Coordinate on every read from Lat, Lon, Alt, Course, Speed,
                // Datetime and Depth, with 0.0 for the two remaining arguments. Changing the
                // returned object's position fields therefore does not change this waypoint; write
                // it back through the setter. Note the constructor takes Course before Speed.
                LanraVia.Geo.Coordinate ret = new Coordinate(this.Lat, this.Lon, this.Alt, this.Course, this.Speed, this.Datetime, 0.0, 0.0, this.Depth);
                ret.More = this._more;
                return ret;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // A null value is ignored and raises nothing, leaving the current position as it
                // was.
                if ((value == null))
                {
                    return;
                }
                // Fields are set through the plain setters, which raise nothing, and then one
                // Coordinate notification is sent, even when every value equals the old one. More
                // goes straight to its backing field, since it has no property of its own.
                this.Lat = value.Latitude;
                this.Lon = value.Longitude;
                this.Alt = value.Altitude;
                this.Speed = value.Speed;
                this.Course = value.Course;
                this.Datetime = value.Datetime;
                this.Depth = value.Depth;
                this._more = value.More;
                this.NotifyPropertyChanged("Coordinate");
            }
        }

        /// <summary>Application use only not stored</summary>
        [SQLite.Ignore]
        public object Tag
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._tag;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._tag = value;
            }
        }

        /// <summary>Not stored</summary>
        [SQLite.Ignore]
        public string FormattedAddress
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._formattedAddress;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._formattedAddress = value;
            }
        }

        /// <summary>Png from specific camera position and/or orientation or screen and audio recording of a location</summary>
        public byte[] Sketch
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._sketch;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._sketch = value;
            }
        }

        public bool IsSharedLocation
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Both conditions are needed: the SharedLocation bit in Flags and a non-empty
                // Source. With the bit set but Source null or empty, the waypoint counts as not
                // shared and SharedStatus returns null.
                return (HelperX.IsFlagSet(this.Flags, ((int)(Flags_enum.SharedLocation))) && !(string.IsNullOrEmpty(this.Source)));
            }
        }

        /// <summary>@return 显示在地图上的分享信息</summary>
        public string SharedStatus
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Returns null rather than an empty string when the location is not shared, so
                // callers must check for null before showing or concatenating it.
                if (!(this.IsSharedLocation))
                {
                    return null;
                }
                // The localized template receives the local time and the age text computed from
                // the UTC Datetime as its two format arguments.
                string ret = string.Format(LanraVia.Localization.AppResources.TextLastPosition, this.DatetimeLocal, Units.ToStringAge(this.Datetime));
                // Lines are joined with CR LF in the order template text, Info, coordinate text,
                // Source. A null Info concatenates as an empty string, leaving a blank line
                // instead of throwing.
                ret = (ret + ("\r\n" + (this.Info + ("\r\n" + (Units.ToStringCoordinateForSend(this.Coordinate, "", "") + ("\r\n" + this.Source))))));
                return ret;
            }
        }

        /// <summary>Clones this to new RouteWaypoint, ignores Datetime and Modified and Created and IdCat</summary>
        [Newtonsoft.Json.JsonIgnore]
        public RouteWaypoint ToRwp
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Only Name, Info, the coordinate copy, Flags and the style are set on the
                // RouteWaypoint; Id, IdCat, Source and the dates are not set here, though the
                // copied coordinate still carries Datetime.
                RouteWaypoint dwp = new RouteWaypoint();

                dwp.Name = this.Name;
                dwp.Info = this.Info;
                dwp.Coordinate = this.Coordinate.Clone();
                dwp.Flags = this.Flags;

                // Copy IMarkStyle
                this.CopyStyleToStyle(dwp);

                return dwp;
            }
        }

        public Photo ToPhoto
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Copies Name, Info, the coordinate, Flags and Source. Unlike the PoiMark and
                // RouteWaypoint conversions, no style is copied. Id, IdCat and the dates are not
                // set here.
                Photo me = new Photo();

                me.Name = this.Name;
                me.Info = this.Info;

                me.Coordinate = this.Coordinate.Clone();
                me.Flags = this.Flags;
                me.Source = this.Source;
                return me;
            }
        }

        /// <summary>Clones this to new PoiMark, ignores Datetime and Modified and Created and IdCat</summary>
        [Newtonsoft.Json.JsonIgnore]
        public PoiMark ToPois
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Same as ToPoiMark without Id, IdCat and Source, so the result carries no key or
                // category of this waypoint's stored row.
                PoiMark me = new PoiMark();

                me.Name = this.Name;
                me.Info = this.Info;

                me.Coordinate = this.Coordinate.Clone();
                me.Flags = this.Flags;
                // Copy IMarkStyle
                this.CopyStyleToStyle(me);

                return me;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                // Lock-free subscribe: Combine returns a new delegate, and CompareExchange
                // installs it only if the field still holds the delegate read before. If another
                // thread changed the field in between, the returned value differs and the loop
                // retries with it. For example, if two threads adding A and B both read null, one
                // installs A; the other's exchange returns A instead of null, so it retries and
                // installs A+B.
                global::System.ComponentModel.PropertyChangedEventHandler current;
                global::System.ComponentModel.PropertyChangedEventHandler previous;
                current = this._propertyChanged;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, ((global::System.ComponentModel.PropertyChangedEventHandler)(global::System.Delegate.Combine(previous, value))), previous);
                }
                while ((current != previous));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                // Same retry loop using Delegate.Remove. Removing a handler that is not subscribed
                // leaves the list as it was, and removing the last handler sets the field back to
                // null.
                global::System.ComponentModel.PropertyChangedEventHandler current;
                global::System.ComponentModel.PropertyChangedEventHandler previous;
                current = this._propertyChanged;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, ((global::System.ComponentModel.PropertyChangedEventHandler)(global::System.Delegate.Remove(previous, value))), previous);
                }
                while ((current != previous));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the field is null and nothing is raised. The sender is this
            // waypoint and the argument carries the property name as a plain string, so renaming a
            // property means updating the literal in its setter too.
            if ((this._propertyChanged != null))
            {
                this._propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>@return Name</summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Returns Name unchanged, so a waypoint without a name yields null, which string
            // concatenation treats as empty.
            return this.Name;
        }
    }
}
