/*
 * Recognises SQLite map files and passes each one to a matching reader. HasValidHeader checks the
 * file's first bytes for the SQLite signature. LoadTestConnection lists the database tables and
 * tries the GeoPackage, MbTiles and Oruxmaps readers in that order. LoadMapItem uses it to read
 * map metadata, while OpenMapSource keeps the connection open for the returned layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using Eto.Forms;
using System.Security.Cryptography;
using LanraVia;
using LanraVia.Db;
using Imaging;

namespace SylaNor.Maps.Source.Sqlite
{
    /// <summary>
    /// Maps one XML calibration point in the calibration namespace: its corner, lon and lat
    /// attributes.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://oruxtracker.com/app/res/calibration")]
    public class OruxTrackerMapCalibrationOruxTrackerMapCalibrationCalibrationPoint {
        
        private string cornerField;
        
        private decimal lonField;
        
        private decimal latField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string corner {
            get {
                return this.cornerField;
            }
            set {
                this.cornerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("lon")]
        public decimal Longitude {
            get {
                return this.lonField;
            }
            set {
                this.lonField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("lat")]
        public decimal Latitude {
            get {
                return this.latField;
            }
            set {
                this.latField = value;
            }
        }
    }

    public class SqliteMapManager
    {
        public static MapItem LoadMapItem(string file, ReportProgressDelegate progress)
        {
            using (var connection = new SQLite.SQLiteConnectionEx(file, true, false))
            {
                var mapType = LoadTestConnection(connection);
                if (mapType != null)
                {
                    progress("MapType is:" + Path.GetFileName(file), eReportStatus.Progress, 0);
                    var sm = mapType as ISqliteMapType;
                    // Initialize runs while the connection is still open, and only MapInfo is kept
                    // after the using block closes it.
                    sm.Initialize();
                    progress("", eReportStatus.Completed, 0);
                    return sm.MapInfo;
                }
            }
            return null;
        }

        public static IMapLayer OpenMapSource(MapItem item)
        {
            // There is no using block here because the returned layer keeps this connection, so it
            // is disposed only when no reader matches.
            var connection = new SQLite.SQLiteConnectionEx(item.Url, true, false);
            connection.AutoClose = true;
            var mapType = LoadTestConnection(connection);
            if (mapType == null)
            {
                connection.Dispose();
                return null;
            }
            return mapType as IMapLayer;
        }


        static object LoadTestConnection(SQLite.SQLiteConnectionEx connection)
        {
            var tables = connection.GetTables().ToList();
            // Order matters because the first type whose TryLoadTables accepts the table list
            // wins, so earlier types take precedence when a file fits several.
            var types = new List<Type> { typeof(GeoPackageMapType), typeof(MbTilesMapType), typeof(OruxmapsTileReader) };
            foreach (var t in types)
            {
                var mapType = Activator.CreateInstance(t) as ISqliteMapType;
                if (mapType.TryLoadTables(tables))
                {
                    // Only the accepted instance gets the connection, and rejected instances are
                    // dropped.
                    mapType.Connection = connection;
                    return mapType;
                }
            }
            return null;
        }

        public static bool HasValidHeader(string filename)
        {
            using (var file = File.OpenRead(filename))
            {
                return TestIfSqlite(file);
            }
        }

        static bool TestIfSqlite(Stream stream)
        {
            // A SQLite file begins with the 16-byte header "SQLite format 3" plus a zero byte, and
            // only the first 15 bytes are compared.
            var x = new byte[15];
            stream.Read(x, 0, 15);
            return x.ByteArrayToString() == "SQLite format 3";
        }
    }
}
