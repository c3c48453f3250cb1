/*
 * Holds one stored route as an SQLite row, with a few values raising PropertyChanged when they
 * change. Style, statistics, links and the route profile are kept as XML string columns and
 * exposed as object properties built from that XML. The Profile getter can fill its XML column
 * from Flags and Qmr the first time it is read. Clone produces a copy that is ready to insert as a
 * new row.
 */
using System;
using System.Linq;

namespace LanraVia.Db
{
    public class Route : IMark, IMarkSync, IMarkStyle, System.ComponentModel.INotifyPropertyChanged, Statistic.IStatistic
    {
        public int Color1 { get; set; }
        public int Color2 { get; set; }
        public int Size1 { get; set; }
        public int Size2 { get; set; }
        public string Symbol { get; set; }
        public int Flagstyle { get; set; }

        /// <summary>
        /// Not a column itself; it is stored only through MarkStyleExXml.
        /// </summary>
        [SQLite.Ignore]
        public MarkStyleEx MarkStyleEx
        {
            get
            {
                DbHelper.GetFromDbXml(MarkStyleExXml, ref _markstyleex);
                return _markstyleex;
            }
            // One expression updates both the cached object and the stored XML column, so the two
            // stay in step.
            set => MarkStyleExXml = DbHelper.WriteToDbXml(_markstyleex = value);
        }
        public string MarkStyleExXml { get; set; }
        MarkStyleEx _markstyleex;

        [SQLite.AutoIncrement, SQLite.PrimaryKey]
        public int Id { get => _id; set => _id = value; } int _id; // privacy field to avoid messing with primary key name
        [SQLite.Indexed]
        public int IdCat { get; set; }
        public string Guid { get; set; }
        /// <summary>
        /// Kept out of both the database row and JSON output, so it exists only in memory.
        /// </summary>
        [SQLite.Ignore, Newtonsoft.Json.JsonIgnore]
        public bool KeepDates { get; set; }

        [SQLite.Indexed]
        public bool Deleted { get; set; }
        [SQLite.Indexed]
        public string Name
        {
            get => _name;
            set
            {
                // The equality check means assigning the same value raises no PropertyChanged
                // event. The other notifying setters use the same pattern.
                if (value != _name)
                {
                    _name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }
        string _name;
        public string Info
        {
            get => _info;
            set
            {
                if (value != _info)
                {
                    _info = value;
                    NotifyPropertyChanged("Info");
                }
            }
        }
        string _info;
        [SQLite.Indexed]
        public bool Visible
        {
            get => _visible;
            set
            {
                if (value != _visible)
                {
                    _visible = value;
                    NotifyPropertyChanged("Visible");
                }
            }
        }
        bool _visible;
        /// <summary>
        /// Only the UI selection state, since SQLite.Ignore keeps it out of the table.
        /// </summary>
        [SQLite.Ignore]
        public bool Selected
        {
            get => _selected;
            set
            {
                if (value != _selected)
                {
                    _selected = value;
                    NotifyPropertyChanged("Selected");
                }
            }
        } bool _selected;
        public string Summary
        {
            get => _summary;
            set
            {
                if (value != _summary)
                {
                    _summary = value;
                    NotifyPropertyChanged("Summary");
                }
            }
        } string _summary;
        public string Source { get; set; }
        public int Flags { get; set; } // RouteProfileEx.Flags
        public int Rating { get; set; }
        public int Layer { get; set; }
        public DateTime Datetime
        {
            get => _datetime;
            set
            {
                if (_datetime != value)
                {
                    _datetime = value;
                    NotifyPropertyChanged("Datetime");
                }
            }
        } DateTime _datetime;
        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }
        /// <summary>
        /// Always returns default(DateTime), whatever Datetime holds.
        /// </summary>
        [SQLite.Ignore]
        public DateTime DatetimeLocal => default(DateTime);

        [SQLite.Ignore]
        public IMark Clone
        {
            get
            {
                // MemberwiseClone is shallow, so the copy shares the Navitrack array, the cached
                // style and statistics objects, and the current PropertyChanged subscribers.
                var m = (IMark)MemberwiseClone();
                // Id 0 lets the auto-increment key assign a fresh Id on insert. The dates and Guid
                // are cleared so the copy does not look like the source row.
                m.Id = 0; m.IdCat = 0; 
                m.Modified = default(DateTime);
                m.Created = default(DateTime);
                (m as IMarkSync).Guid = string.Empty;
                return m;
            }
        }
        /// <summary>
        /// Has no cached field, so each get rebuilds from LinksXml. A change to the returned object
        /// is stored only if it is assigned back. Assigning null sets LinksXml to null.
        /// </summary>
        [SQLite.Ignore]
        public Links Links { get => Db.Links.Create(LinksXml); set => LinksXml = value?.ToXml(); }
        public string LinksXml { get; set; }
        public byte[] Navitrack { get; set; }
        [SQLite.Ignore]
        public string Qmr { get; set; }
        public string ProfileInfoXml { get; set; }
        [SQLite.Ignore]
        public Navi.Profiles.Profile Profile
        {
            get
            {
                Navi.Profiles.Profile profile = null;
                if (!string.IsNullOrEmpty(ProfileInfoXml))
                {
                    profile = ProfileInfoXml.DeserialiseXmlString<Navi.Profiles.Profile>(out var ex);
                }
                // Used only when there is no stored XML or it did not produce a profile. Example:
                // with ProfileInfoXml empty and Flags 5, a profile is built from Flags and Qmr,
                // and its XML is written back. The next read then takes the XML path.
                if (profile == null && Flags != 0)
                {
                    profile = new Navi.Profiles.Profile(Flags, Qmr, new Navi.Profiles.Truck());
                    // Writes the column even though this is a getter.
                    ProfileInfoXml = profile.SerialiseXmlString<Navi.Profiles.Profile>(out var ex);
                }
                // Reached with empty XML and Flags 0. A default profile is returned, but
                // ProfileInfoXml stays empty.
                if (profile == null)
                {
                    profile = new Navi.Profiles.Profile();
                }
                return profile;
            }
            set
            {
                var xml = value.SerialiseXmlString<Navi.Profiles.Profile>(out var ex);
                ProfileInfoXml = xml;
            }
        }
        public int DatetimeMode
        {
            get => _datetimeMode;
            set
            {
                if (_datetimeMode != value)
                {
                    _datetimeMode = value;
                    NotifyPropertyChanged("DatetimeMode");
                }
            }
        } int _datetimeMode;
        // values below comes from LanraVia.RouteWriter calc so to preserve it we will need to use same querystring in there as import
        public double LengthMeters { get; set; }
        public double DurationSeconds { get; set; }
        public DateTime StartTime { get; set; }
        public int CountPoints { get; set; }
        /// <summary>
        /// Same XML-backed pattern as MarkStyleEx, through StatisticsXml.
        /// </summary>
        [SQLite.Ignore]
        public Statistic.Statistics Statistics
        {
            get
            {
                DbHelper.GetFromDbXml(StatisticsXml, ref _moreStats);
                return _moreStats;
            }
            set => StatisticsXml = DbHelper.WriteToDbXml(_moreStats = value);
        }
        public string StatisticsXml { get; set; }
        Statistic.Statistics _moreStats;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        void NotifyPropertyChanged(string propertyName)
        {
            // Checks for subscribers, so raising an event with none attached does nothing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Returns null when Name has not been set.
        /// </summary>
        public override string ToString() => Name;

    } // Route    

}
