/*
 * Holds one route waypoint as an SQLite row that also acts as a mark with point and style data.
 * Complex values are exposed through [Ignore] properties that read and write plain persisted
 * columns: XML strings for style and links, Flags bits, and the packed Maneuver int. Coordinate
 * maps onto the separate Lat, Lon and related columns. Only Info, TotalMeters and PauseSeconds
 * raise PropertyChanged, so bound views miss changes made through other setters.
 */
using System;
using System.ComponentModel;
using SQLite;
using LanraVia.Geo;
using LanraVia.Navi;

namespace LanraVia.Db
{
    public class RouteWaypoint : IMark, IMarkPoint, IMarkStyle, INotifyPropertyChanged
    {
        public int Color1 { get; set; }
        public int Color2 { get; set; }
        public int Size1 { get; set; }
        public int Size2 { get; set; }
        public string Symbol { get; set; }
        public int Flagstyle { get; set; }
        [Ignore] public MarkStyleEx MarkStyleEx
        {
            get
            {
                DbHelper.GetFromDbXml(MarkStyleExXml, ref _markstyleex);
                return _markstyleex;
            }
            set
            {
                // MarkStyleExXml is the persisted column, so the setter serializes at once; the
                // getter re-reads that XML into the cached field on every access.
                _markstyleex = value;
                MarkStyleExXml = DbHelper.WriteToDbXml(_markstyleex);
            }
        }
        private MarkStyleEx _markstyleex;
        public string MarkStyleExXml { get; set; }
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        /// <summary>
        /// IdCat is not stored, so it is lost on every reload from the table.
        /// </summary>
        [Ignore] public int IdCat { get; set; }
        [Indexed] public bool Deleted { get; set; }


        [Indexed] public string Name { get; set; }

        public string Info
        {
            get => _info;
            set { if (value != _info) { _info = value; NotifyPropertyChanged("Info"); } }
        }
        private string _info;


        [Ignore] public string Summary
        {
            get
            {
                // Summary is empty only when both totals are exactly zero, e.g. 0 m and 30 s still
                // yields a distance and duration text; assignments to it are discarded.
                if (TotalMeters != 0 || TotalSeconds != 0)
                    return Units.ToStringDist(TotalMeters) + ", "
                                                           + Units.ToStringDuration(TotalSeconds);
                else
                    return "";
            }
            set { }
        }

        public string Source { get; set; }
        public bool Visible { get; set; }
        public int Flags { get; set; }
        public int Rating { get; set; }
        public int Layer { get; set; }

        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }
        [Ignore] public DateTime DatetimeLocal { get { return Datetime.ToLocalTime(); } }
        /// <summary>
        /// MemberwiseClone is shallow, so the byte arrays are shared with the source; the ids are
        /// zeroed so the copy belongs to no row, category or parent, and an insert with Id 0 gets a
        /// new auto-increment key.
        /// </summary>
        [Ignore] public IMark Clone { get { var m = (RouteWaypoint)MemberwiseClone(); m.Id = 0; m.IdCat = 0; m.IdParent = 0; return m; } }
        [Ignore] public bool Selected { get; set; }
        [Indexed] public int Pos { get; set; }
        [Indexed] public int IdParent { get; set; }
        [Indexed] public double Lat { get; set; }
        [Indexed] public double Lon { get; set; }
        public double Alt { get; set; }
        public double Depth { get; set; }
        public double Course { get; set; }
        public double Speed { get; set; }
        public DateTime Datetime { get; set; }

        public double TotalMeters
        {
            get => _totalMeters;
            // Changes of 0.1 m or less are ignored: at 100.0, setting 100.05 keeps 100.0 and
            // raises nothing, while 100.2 is stored and notified.
            set { if (Math.Abs(value - _totalMeters) > 0.1) { _totalMeters = value; NotifyPropertyChanged("TotalMeters"); } }
        }
        private double _totalMeters;

        /// <summary>
        /// TotalSeconds raises no change notification.
        /// </summary>
        public double TotalSeconds { get; set; }

        [Ignore] public Coordinate Coordinate { get => new Coordinate(Lat, Lon, Alt, Course, Speed, Datetime, 0, 0, Depth); set { Lat = value.Latitude; Lon = value.Longitude; Alt = value.Altitude; Speed = value.Speed; Course = value.Course; Datetime = value.Datetime; Depth = value.Depth; } }



        public byte[] RbImage { get; set; }
        public byte[] RbData { get; set; }

        public byte[] Sketch { get; set; }

        /// <summary>
        /// Maneuver packs the maneuver type into byte 0 and the roundabout exit into byte 1 of
        /// BitConverter's byte order; each setter rewrites only its own byte. On a little-endian
        /// system, type 3 with exit 2 gives 0x0203 = 515. Values above 255 are truncated by the
        /// byte cast.
        /// </summary>
        [Ignore] public eManeuver ManeuverType { get => (eManeuver)BitConverter.GetBytes(Maneuver)[IndexManeuver]; set { var bytes = BitConverter.GetBytes(Maneuver); bytes[IndexManeuver] = (byte)value; Maneuver = BitConverter.ToInt32(bytes, 0); } }
        [Ignore] public int ManeuverRoundaboutExit { get => BitConverter.GetBytes(Maneuver)[IndexRoundaboutExit]; set { var bytes = BitConverter.GetBytes(Maneuver); bytes[IndexRoundaboutExit] = (byte)value; Maneuver = BitConverter.ToInt32(bytes, 0); } }
        public int Maneuver { get; set; }
        private readonly int IndexManeuver = 0, IndexRoundaboutExit = 1;


        public bool IsRelevant => HelperX.IsFlagNotSet(Flags, ePointFlags.IsRelevant);


        [Ignore]
        public bool IsIntermediatePoint
        {
            get => HelperX.IsFlagSet(Flags, ePointFlags.IsIntermediatePoint);
            // Flags is copied to a local because a property cannot be passed by ref.
            set { var f = Flags; HelperX.FlagSet(ref f, ePointFlags.IsIntermediatePoint, value); Flags = f; }
        }

        [Ignore]
        public bool IsStartpointRoundtrip
        {
            get => HelperX.IsFlagSet(Flags, ePointFlags.IsStartpointRoundtrip);
            set
            {
                var f = Flags; HelperX.FlagSet(ref f, ePointFlags.IsStartpointRoundtrip, value); Flags = f;
                // Turning the roundtrip start off also resets TotalMeters, notifying if it
                // exceeded 0.1, and Course.
                if (!value) { TotalMeters = 0; Course = 0; }
            }
        }

        /// <summary>
        /// Afterwards IsIntermediatePoint reads false and IsRelevant reads true, because both flag
        /// bits are cleared.
        /// </summary>
        public void MakeStation()
        {
            var f = Flags;
            HelperX.FlagClear(ref f, ePointFlags.IsIntermediatePoint);
            HelperX.FlagClear(ref f, ePointFlags.IsRelevant);
            Flags = f;
        }

        public int PauseSeconds
        {
            get { return _pause; }
            set
            {
                if (_pause != value)
                {
                    _pause = value;
                    NotifyPropertyChanged("PauseSeconds");
                }
            }
        }

        int _pause = 0;


        [Ignore]
        public Links Links
        {
            // A new Links is built from LinksXml on each get, so edits must be assigned back to be
            // stored; assigning null stores null XML.
            get => Links.Create(LinksXml);
            set => LinksXml = value?.ToXml();
        }

        public string LinksXml { get; set; }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers the null-conditional makes this a no-op.
        /// </summary>
        void NotifyPropertyChanged(String propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public override string ToString()
        {
            return Name + ", " + Units.ToStringDist(TotalMeters) + ", " + Units.ToStringDuration(TotalSeconds) + ", " + Info;
        }

    }
}
