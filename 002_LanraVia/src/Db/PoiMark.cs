/*
 * A point of interest stored as a row in a SQLite table, built on Waypoint with a unique
 * OriginalId and a TileKey. Name and PoiCategory are computed on first read from Info and Source,
 * then cached in private fields. Raw SQL strings with matching argument arrays support bulk reads
 * and inserts, and ToWp or Clone produce copies.
 */
using LanraVia.Db.Style;
using LanraVia.Qmv;
using SQLite;
using System;
using System.Xml.Serialization;

namespace LanraVia.Db
{
    public class PoiMark : Waypoint
    {
        private string _name;
        private string _poicat;

        [Unique]
        public long OriginalId { get; set; } // maps to osm id
        /// <summary>
        /// This Indexed attribute applies to TileKey; the blank line below does not separate it.
        /// </summary>
        [Indexed]

        public string TileKey { get; set; }  // compactchunk like: Li1-Ce1-S11

        [Ignore]
        public int StyleId { get; set; } // for use in map-app, valid only for the assigned mapstyle file

        [Ignore]
        public string Tags { get; set; }


        [Indexed]
        public override string Name
        {
            get
            {
                // Computed only once, so later changes to Info do not refresh a name already
                // cached; if Info has no "na:" label or it yields an empty string, "<POI>" is
                // used.
                if (_name == null)
                {
                    if (Info.Contains("na:"))
                    {
                        _name = QmvHelper.GetLabelK(Info, "na:").Ellipse(40, false, true);
                    }

                    if (string.IsNullOrEmpty(_name))
                    {
                        _name = "<POI>";
                    }
                }
                return _name;
            }
            set
            {
                // A value carrying a "na:" label is reduced to that label, the same way the getter
                // does it.
                if (value != null && value.Contains("na:"))
                {
                    _name = QmvHelper.GetLabelK(value, "na:").Ellipse(40, false, true);
                }
                else
                {
                    _name = value;
                }
            }
        }

        public override string ToString()
        {
            return Name;
        }

        public PoiMark()
        {
        }

        public static string SqlSelectAllPoi => "SELECT OriginalId,Id,TileKey, XMin,YMin,Alt,Name,Source,Flags,Info FROM PoiMark";



        [Ignore]
        public string PoiCategory
        {
            get
            {
                if (_poicat == null)
                {
                    if (!string.IsNullOrEmpty(Source) && Source.Contains("/"))
                    {
                        var comps = Source.Split('/');
                        // Indexing comps[1] is only reached when Source contains '/'; for example
                        // "A/B" gives "B" when HelperX.IsGerman holds, otherwise "A".
                        _poicat = HelperX.IsGerman ? comps[1] : comps[0];

                    }
                    else
                    {
                        _poicat = Source;
                    }
                }
                return _poicat;
            }
        }



        /// <summary>
        /// The nine columns here must stay in the same order as the nine values in
        /// SqlInsertIntoArgsPoi.
        /// </summary>
        public static string SqlInsertIntoPoi => "INSERT INTO PoiMark (IdCat,OriginalId,TileKey,Lat,Lon,Alt,Info,Name,Symbol) VALUES (?,?,?,?,?,?,?,?,?) ";
        public object[] SqlInsertIntoArgsPoi => new object[] { IdCat, OriginalId,TileKey, Lat, Lon, Alt, Info, Name, Symbol };


        [Ignore]
        public string LinksXml { get; set; }
        [Ignore]
        public byte[] Sketch { get; set; }


        public Waypoint ToWp
        {
            get
            {
                var wp = new Waypoint()
                {
                    Id = this.Id,
                    IdCat = this.IdCat,
                    Name = this.Name,
                    Info = this.Info,
                    Coordinate = Coordinate.Clone(),
                    Flags = this.Flags,
                    Source = this.Source
                };
                this.CopyStyleToStyle(wp);
                return wp;

            }
        }




        /// <summary>
        /// MemberwiseClone is shallow, so the cached name and category and the Sketch array are
        /// shared with the copy.
        /// </summary>
        public IMark Clone => MemberwiseClone() as Waypoint;
    }
}
