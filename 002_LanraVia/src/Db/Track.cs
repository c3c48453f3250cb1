/*
 * Track is a row type that sqlite-net maps to a table, and it is also serialized with
 * Newtonsoft.Json. Plain properties hold the track's style, identity, text, flags, dates and
 * summary figures such as length, duration, ascent and calories. Richer objects (extended style,
 * links, statistics) are stored as XML string columns and rebuilt from that text when they are
 * read. Name, Info, Visible, Selected and Summary raise PropertyChanged only when their value
 * actually changes. Clone gives a copy with its identity cleared.
 */
using System;
using System.ComponentModel;
using SQLite;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace LanraVia.Db
{
    public class Track : IMark, IMarkSync, IMarkStyle, INotifyPropertyChanged, Statistic.IStatistic
    {
        public Track() {
		 
        }

        public int Color1 { get; set; }
        public int Color2 { get; set; }
        public int Size1 { get; set; }
        public int Size2 { get; set; }
        public string Symbol { get; set; }
        public int Flagstyle { get; set; }

        MarkStyleEx _markstyleex;
        [Ignore]
        public MarkStyleEx MarkStyleEx
        {
            // The backing field is passed by ref so the helper can fill it from MarkStyleExXml.
            // The setter rewrites that XML at once, so the saved column matches the object.
            get { DbHelper.GetFromDbXml(this.MarkStyleExXml, ref _markstyleex); return _markstyleex; }
            set { _markstyleex = value; this.MarkStyleExXml = DbHelper.WriteToDbXml(_markstyleex); }
        }
        public string MarkStyleExXml { get; set; }




        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed]
        public int IdCat { get; set; }



        public string Guid { get; set; }


        /// <summary>
        /// This flag is left out of both the table and JSON, so it exists only in memory.
        /// </summary>
        [Ignore, JsonIgnore]
        public bool KeepDates { get; set; }


        [Indexed]
        public bool Deleted { get; set; }

		string _name;
		[Indexed]
        public string Name { get { return _name; } set { if (value != _name) { _name = value; NotifyPropertyChanged("Name"); } } }
        string _info;
		public string Info { get { return _info; } set { if (value != _info) { _info = value; NotifyPropertyChanged("Info"); } } }



        bool _visible, _selected;
		[Indexed]
		public bool Visible { get { return _visible; } set { if (value != _visible) { _visible = value; NotifyPropertyChanged("Visible"); } } }
		/// <summary>
		/// Selection is not stored in the table, but it still notifies listeners when it changes.
		/// </summary>
		[Ignore]
		public bool Selected { get { return _selected; } set { if (value != _selected) { _selected = value; NotifyPropertyChanged("Selected"); } } }


		string _summary;
        public string Summary { get { return _summary; } set { if (value != _summary) { _summary = value; NotifyPropertyChanged("Summary"); } } }
        public string Source { get; set; }
		
		public int Flags { get; set; }
		public int Rating { get; set; }
		public int Layer { get; set; }
		

		public DateTime Datetime { get; set; }
		public DateTime Created { get; set; }
		public DateTime Modified { get; set; }

		
		[Ignore]
		public DateTime DatetimeLocal
		{
			// ToLocalTime treats a value whose Kind is Unspecified as UTC, which covers dates read
			// back from the database.
			get { return Datetime.ToLocalTime(); }
		}

        [Ignore]
        public IMark Clone
        {

            get
            {
                // MemberwiseClone is shallow, so the copy shares the cached style and statistics
                // objects and any PropertyChanged subscribers with the source.
                var newItem = (IMark)MemberwiseClone();

                // Id, category, both timestamps (reset to DateTime.MinValue) and Guid are cleared
                // so the copy carries none of the source record's identity.
                newItem.Id = 0;
                newItem.IdCat = 0;
                newItem.Modified = new DateTime();
                newItem.Created = new DateTime();
                (newItem as IMarkSync).Guid = string.Empty;
                return newItem;
            }
        }



        [Ignore]
        public Links Links { get { return Db.Links.Create(LinksXml); } set { LinksXml = value?.ToXml(); } }

        public string LinksXml { get; set; }



        public event PropertyChangedEventHandler PropertyChanged;
		void NotifyPropertyChanged(string propertyName) { if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }




        public double LengthMeters { get; set; }
        public double DurationSeconds { get; set; }
        public DateTime StartTime  { get; set; }
		public int CountPoints { get; set; }


		Statistic.Statistics _moreStats;
		[Ignore] public Statistic.Statistics Statistics {
			get
			{
				DbHelper.GetFromDbXml(this.StatisticsXml, ref _moreStats);
				return _moreStats;
			}
			set
			{
				_moreStats = value;
				// As with MarkStyleEx, StatisticsXml is rewritten on every set, so the stored text
				// and the cached object stay in step.
				this.StatisticsXml = DbHelper.WriteToDbXml(_moreStats);
			}
		}
		public string StatisticsXml { get; set; }



        public int AscentMeters { get; set; }
        public int DescentMeters { get; set; }
        public int Calories { get; set; }
        public int AvgCadence { get; set; }


    }
}
