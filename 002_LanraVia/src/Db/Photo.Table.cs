using System;
using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// A photo file (Drive, Path, Filename) with where and when it was taken, its thumbnails and address.
    /// </summary>
    public class Photo : IMark, IMarkStyle, IMarkPoint
    {
        /// <summary>The stored columns, for SQLiteConnectionEx's fast queries.</summary>
        /// <summary>
        /// Search condition over the photo's own texts (tags, place, file name) for a search text
        /// already escaped for LIKE with '#'.
        /// </summary>
        public const string SqlExtraSearch = "(Tags LIKE '%{0}%' ESCAPE '#' OR City LIKE '%{0}%' ESCAPE '#' OR Country LIKE '%{0}%' ESCAPE '#' OR Filename LIKE '%{0}%' ESCAPE '#')";

        public static string SqlSelectAll => "Select Id,IdCat,Deleted,Name,Info,Visible,Summary,Source,Flags,Rating,Layer,Datetime,Created,Modified,Color1,Color2,Size1,Size2,Symbol,Flagstyle,MarkStyleExXml,LinksXml,Drive,Path,Filename,Lat,Lon,Alt,SizeBytes,Exif,Tags,Continent,CountryCode,Country,City,Thumb32,Thumb128,Thumb512,PhotoDataExXml FROM Photo";

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed]
        public int IdCat { get; set; }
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
        public int Color1 { get; set; }
        public int Color2 { get; set; }
        public int Size1 { get; set; }
        public int Size2 { get; set; }
        public string Symbol { get; set; }
        public int Flagstyle { get; set; }
        [Ignore]
        public MarkStyleEx MarkStyleEx
        {
            get { DbHelper.GetFromDbXml(MarkStyleExXml, ref _markstyleex); return _markstyleex; }
            set => MarkStyleExXml = DbHelper.WriteToDbXml(_markstyleex = value);
        }
        public string MarkStyleExXml { get; set; }
        MarkStyleEx _markstyleex;

        /// <summary>The copy has no Id, so saving it adds a new record.</summary>
        [Ignore]
        public IMark Clone
        {
            get
            {
                var m = (Photo)MemberwiseClone();
                m.Id = 0;
                return m;
            }
        }

        [Ignore]
        public Links Links { get => Links.Create(LinksXml); set => LinksXml = value?.ToXml(); }
        public string LinksXml { get; set; }

        public string Drive { get; set; }
        public string Path { get; set; }
        public string Filename { get; set; }
        [Ignore]
        public string PathFile => System.IO.Path.Combine(Path ?? "", Filename ?? "");
        /// <summary>The file on the device (a phone) that the photo was listed from; not stored.</summary>
        [Ignore]
        public object DeviceSource { get; set; }
        [Indexed]
        public double Lat { get; set; }
        [Indexed]
        public double Lon { get; set; }
        public double Alt { get; set; }

        // As a point (placing photos on a track by their times): the values a photo has no column for.
        [Ignore]
        public int Pos { get; set; }
        [Ignore]
        public int IdParent { get; set; }
        [Ignore]
        public double Depth { get; set; }
        [Ignore]
        public double Course { get; set; }
        [Ignore]
        public double Speed { get; set; }
        [Ignore]
        public double TotalMeters { get; set; }
        [Ignore]
        public double TotalSeconds { get; set; }
        [Ignore]
        public Geo.Coordinate Coordinate { get => new Geo.Coordinate(Lat, Lon, Alt); set { Lat = value.Latitude; Lon = value.Longitude; Alt = value.Altitude; } }
        public long SizeBytes { get; set; }
        public string Exif { get; set; }
        public string Tags { get; set; }
        public string Continent { get; set; }
        public string CountryCode { get; set; }
        public string Country { get; set; }
        public string City { get; set; }
        public byte[] Thumb32 { get; set; }
        public byte[] Thumb128 { get; set; }
        public byte[] Thumb512 { get; set; }
        public string PhotoDataExXml { get; set; }
        [Ignore]
        public PhotoDataExType PhotoDataEx
        {
            get { DbHelper.GetFromDbXml(PhotoDataExXml, ref _photoDataEx); return _photoDataEx ?? (_photoDataEx = new PhotoDataExType()); }
            set => PhotoDataExXml = DbHelper.WriteToDbXml(_photoDataEx = value);
        }
        PhotoDataExType _photoDataEx;

        public override string ToString() => Name;
    }
}
