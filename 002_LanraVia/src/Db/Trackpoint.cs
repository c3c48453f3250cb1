/*
 * Holds one stored GPS track point as a SQLite-net entity. Properties without [Ignore] become
 * table columns, and [Ignore] ones live only in memory. The two raw SQL strings and
 * SqlInsertIntoArgs give a bulk path beside the ORM mapping. For that path, the argument array
 * must follow the insert column order exactly. Coordinate, Links, Name and the ListInfo texts are
 * computed from the stored columns each time they are read, so they are never out of date with
 * them.
 */
using System;
using System.IO;
using System.Linq;
using SQLite;
using LanraVia.Geo;

namespace LanraVia.Db
{
    /// <summary>
    /// Serves as a map mark through IMarkPoint, taking its display name from Pos and its position
    /// from Lat and Lon.
    /// </summary>
    public class Trackpoint : IMarkPoint
    {
        /// <summary>
        /// Flags of the points a routing engine makes.
        /// </summary>
        public enum eFlags
        {
            /// <summary>A turn of a calculated route, not a station the user set.</summary>
            IsNotProfileRes = ePointFlags.IsRelevant,
        }

        /// <summary>
        /// The column order here differs from the insert statement: id and deleted are read, and
        /// totalmeters and totalseconds come earlier.
        /// </summary>
        public static string SqlSelectAll => @"SELECT id, pos, idparent, deleted, lat, lon, alt, depth, course, speed, datetime, totalmeters, totalseconds, info, linksxml, flags, fp, heartbeatsperminute, stepsperminute, temperature, pressure FROM Trackpoint";

        /// <summary>
        /// Lists nineteen columns with nineteen placeholders, paired by position with
        /// SqlInsertIntoArgs; id and deleted are not written by this statement.
        /// </summary>
        public static string SqlInsertInto => @"INSERT OR REPLACE INTO Trackpoint (pos, idparent, lat, lon, alt, depth, course, speed, datetime, info, linksxml, flags, fp, heartbeatsperminute, stepsperminute, temperature, pressure, totalmeters, totalseconds) 
				VALUES (?,  ?,        ?,   ?,   ?,   ?,     ?,      ?,     ?,        ?,    ?,        ?,    ?,  ?, ?, ?,   ?,    ?, ?)";

        /// <summary>
        /// Any column added to SqlInsertInto must be added here at the same index, because the
        /// values bind to the placeholders only by order; TotalMeters and TotalSeconds come last to
        /// match.
        /// </summary>
        public object[] SqlInsertIntoArgs
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return new object[]
                {
                    this.Pos, this.IdParent, this.Lat, this.Lon, this.Alt, this.Depth, this.Course, this.Speed, this.Datetime, this.Info, this.LinksXml, this.Flags, this.Fp, 
                    this.HeartBeatsPerMinute, this.StepsPerMinute, this.Temperature, this.Pressure, this.TotalMeters, this.TotalSeconds
                };
            }
        }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// Orders the point within its parent track, and it also feeds Name, ToString and the list
        /// texts.
        /// </summary>
        [Indexed]
        public int Pos { get; set; }
        [Indexed]
        public int IdParent { get; set; }
        [Indexed]
        public bool Deleted { get; set; }

        #region loaded from trackpiints table

        /// <summary>
        /// Lat and Lon are indexed so the table can be searched by position.
        /// </summary>
        [Indexed]
        public double Lat { get; set; }
        [Indexed]
        public double Lon { get; set; }
        public double Alt { get; set; }
        public double Depth { get; set; }
        public double Course { get; set; }
        public double Speed { get; set; }
        public DateTime Datetime { get; set; }
        public double TotalMeters { get; set; }
        public double TotalSeconds { get; set; }

        #endregion

        #region load and save 
        /// <summary>
        /// Ignored by the ORM because it only repackages the stored columns.
        /// </summary>
        [Ignore]
        public Coordinate Coordinate
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Builds a new Coordinate on every read, so changing the returned object does not
                // update this point; assign it back through the setter instead.
                return new Coordinate(Lat, Lon, Alt, Course, Speed, Datetime, 0, 0
                    , Depth);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                Lat = value.Latitude;
                Lon = value.Longitude;
                Alt = value.Altitude;
                Speed = value.Speed;
                Course = value.Course;
                Datetime = value.Datetime;
                Depth = value.Depth;
            }
        }

        [Ignore]
        public string Name
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return "Tp" + Pos.ToString();
            }
            // Any value assigned here is discarded, so Name always stays "Tp" followed by Pos.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                //Read-Only
            }
        }

        public string Info { get; set; }
        public int Flags { get; set; }
        /// <summary>
        /// From UTC to Local-Time
        /// </summary>
        [Ignore]
        public DateTime DatetimeLocal
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // DateTime.ToLocalTime treats a value of unspecified kind as UTC, so Datetime is
                // taken to be stored in UTC.
                return Datetime.ToLocalTime();
            }
        }

        [Ignore]
        public IMark Clone
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // MemberwiseClone is shallow, but every field here is a value type or an immutable
                // string, so the copy shares nothing that can change.
                Trackpoint tp = (Trackpoint)MemberwiseClone();
                // Clearing Id and IdParent leaves the copy with no row key and no parent, so it
                // can be inserted as a new point under another track.
                tp.Id = 0;
                tp.IdParent = 0;
                return tp;
            }
        }
        #endregion

        #region LINKS

        [Ignore]
        public Links Links
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // The Links object is rebuilt from XML on each read, so changes to it are kept
                // only when it is assigned back.
                return Links.Create(this.LinksXml);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Assigning null clears LinksXml to null.
                LinksXml = value?.ToXml();
            }
        }
 
        /// <summary>
        /// Links is an embedded complex document, so it is safed in XML Format in the DB
        /// </summary>
        public string LinksXml { get; set; }


        #endregion

        #region Extremsports 
        /// <summary>
        /// When set, the list texts put "#" before the position number, so Pos 7 shows as "#7".
        /// </summary>
        public bool Fp { get; set; }

        public ushort HeartBeatsPerMinute { get; set; }

        public ushort StepsPerMinute { get; set; }

        public float Temperature { get; set; }

        public float Pressure { get; set; }
        #endregion

        /// <summary>
        /// Kept only in memory and starts false on every loaded point.
        /// </summary>
        [Ignore]
        public bool Passed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        } = false;

        [Ignore]
        public string ListInfo
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Placeholder {5} comes first, so the output reads coordinate = position - local
                // time - speed - course - altitude.
                return string.Format("{5} = {0} - {1} - {2} - {3} - {4}", (Fp ? "#" : "") + Pos.ToString(), this.Datetime.ToLocalTime().ToString(), Units.ToStringSpeed(this.Speed), Units.ToStringCourse(this.Course), Units.ToStringAlt(this.Alt), Coordinatesystems.ToStringCoo(this.Coordinate));

            }

        }

        [Ignore]
        public string ListInfo2
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // The same layout as ListInfo without the coordinate, using the placeholders in
                // order.
                return string.Format("{0} = {1} - {2} - {3} - {4}", (Fp ? "#" : "") + Pos.ToString(), this.Datetime.ToLocalTime().ToString(), Units.ToStringSpeed(this.Speed), Units.ToStringCourse(this.Course), Units.ToStringAlt(this.Alt));

            }

        }

        /// <summary>
        /// Mapped as a column by the ORM, but it is not in the column lists of either SQL string
        /// above.
        /// </summary>
        public string Surface { get; set; }

        public override string ToString()
        {
            var s = "Tp" + Pos.ToString();

            // The year check skips an unset time such as DateTime.MinValue, which is year 1.
            if (DatetimeLocal.Year > 1900)
                HelperX.AddToString(ref s, Geo.Units.InfoSeperator, DatetimeLocal.ToString());
            if (Speed > 0)
                HelperX.AddToString(ref s, Geo.Units.InfoSeperator, Units.ToStringSpeed(Speed));
            // Only positive values are appended, so zero or negative altitudes, speeds and totals
            // are left out; Pos 3 with Alt 120 and all else zero gives "Tp3", the separator, then
            // the formatted altitude.
            if (Alt > 0)
                HelperX.AddToString(ref s, Geo.Units.InfoSeperator, Units.ToStringAlt(Alt));
            if (TotalMeters > 0)
                HelperX.AddToString(ref s, Geo.Units.InfoSeperator, Units.ToStringDist(TotalMeters));
            if (TotalSeconds > 0)
                HelperX.AddToString(ref s, Geo.Units.InfoSeperator, Units.ToStringDuration(TotalSeconds));

            return s;
        }       

        /// <summary>
        /// These IMark members are ignored by the ORM, so their values are lost when the point is
        /// saved and reloaded.
        /// </summary>
        [Ignore]
        public string Source { get; set; }

        [Ignore]
        public string Summary { get; set; }

        [Ignore]
        public int IdCat { get; set; }

        [Ignore]
        public bool Visible { get; set; }

        [Ignore]
        public bool Selected { get; set; }

        [Ignore]
        public int Rating { get; set; }

        [Ignore]
        public int Layer { get; set; }

        [Ignore]
        public DateTime Modified { get; set; }

        [Ignore]
        public DateTime Created { get; set; }
    }
}
