using System;
using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// An entry of a project: a map or mark (RelativeUid) in one map window (MapwindowIndex) at MapPos.
    /// </summary>
    public class ProjectItem : IMarkPoint
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Ignore]
        public int IdCat { get; set; }
        [Indexed]
        public int IdParent { get; set; }
        [Indexed]
        public int Pos { get; set; }
        [Indexed]
        public bool Deleted { get; set; }
        [Indexed]
        public string Name { get; set; }
        public string Info { get; set; }
        public bool Visible { get; set; } = true;
        [Ignore]
        public bool Selected { get; set; }
        public string Summary { get; set; }
        public string Source { get; set; }
        public int Flags { get; set; }
        public int Rating { get; set; }
        public int Layer { get; set; }
        public DateTime Datetime { get; set; }
        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }
        [Ignore]
        public DateTime DatetimeLocal => Datetime.ToLocalTime();

        /// <summary>The copy has no Id, so saving it adds a new record.</summary>
        [Ignore]
        public IMark Clone
        {
            get
            {
                var m = (ProjectItem)MemberwiseClone();
                m.Id = 0;
                return m;
            }
        }

        [Ignore]
        public Links Links { get => Links.Create(LinksXml); set => LinksXml = value?.ToXml(); }
        public string LinksXml { get; set; }

        /// <summary>The condition that finds a project's items in a query, with the project's Id for {0}.</summary>
        public const string CursorWhere = "where IdParent = {0}";

        /// <summary>A project's items are listed in their own order.</summary>
        public const string CursorOrder = "Pos";

        public string RelativeUid { get; set; }
        public int MapwindowIndex { get; set; }
        public int MapPos { get; set; }
        [Indexed]
        public double Lat { get; set; }
        [Indexed]
        public double Lon { get; set; }
        public double Alt { get; set; }
        public double Depth { get; set; }
        public double Course { get; set; }
        public double Speed { get; set; }
        public double TotalMeters { get; set; }
        public double TotalSeconds { get; set; }
        [Ignore]
        public Geo.Coordinate Coordinate { get => new Geo.Coordinate(Lat, Lon, Alt); set { Lat = value.Latitude; Lon = value.Longitude; Alt = value.Altitude; } }

        /// <summary>How the window of this item shows the world (kept on a window's main map).</summary>
        public Maps.Worldmodes Worldmode { get; set; }

        /// <summary>
        /// The cursor of a window, kept in the position of the item that names no mark; null where
        /// the window had no cursor.
        /// </summary>
        [Ignore]
        public Geo.Coordinate Cursor
        {
            get => string.IsNullOrEmpty(RelativeUid) && (Lat != 0 || Lon != 0) ? Coordinate : null;
            set { if (value != null) Coordinate = value; }
        }

        public override string ToString() => Name;
    }
}
