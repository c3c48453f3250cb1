/*
 * Builds a download-server entry whose XML download list is turned into the app's file list. The
 * static constructor creates the server descriptor once and attaches OpenAndroMapsDeserialise as
 * its parse callback. When the callback runs, HelperX reads the XML into the nested FileList and
 * download classes. Each download is then copied into a QvFiles.File with a fixed four-level
 * category path, and a localized donation link is appended to the list text. A fixed rendertheme
 * entry is placed at the head of the list. If parsing fails, the callback passes the helper's
 * exception out and returns null.
 */
using LanraVia.Localization;
using System;
using System.Collections.Generic;

namespace LanraVia.Packages
{
    public class MapsForge
    {
        /// <summary>
        /// Holds the server descriptor that other code registers or queries. It is filled in by the
        /// static constructor, so it is set before any MapsForge member is first used. It is a
        /// plain public static field, so any code can replace it afterwards.
        /// </summary>
        public static QvFiles.Server OpenAndroMapsServer;
        /// <summary>
        /// Runs once per app domain, before first use of the class. Setting DeserialiseFunc here
        /// means the server object carries its own parser, and callers never name
        /// OpenAndroMapsDeserialise directly.
        /// </summary>
        static MapsForge()
        {
            OpenAndroMapsServer = new QvFiles.Server()
            {
                Name = nameof(OpenAndroMapsServer),
                Type = QvFiles.Server.Types.Normal,
                Url = "http://www.openandromaps.org/downloads.html",
                DeserialiseFunc = OpenAndroMapsDeserialise
            };
        }

        /// <summary>
        /// Rebuilt on every read, so it follows the current HelperX.IsGerman value rather than the
        /// language active at start-up. It returns an HTML anchor because it is appended to list
        /// Info, which is assembled with br tags.
        /// </summary>
        static private string DonateText
        {
            get
            {
                if (HelperX.IsGerman)
                    return "<a style=\"color: blue; text-decoration: underline;\" href=\"https://www.paypal.me/examplemapper/10\">Der Autor macht sich große Mühe die Karten zu erstellen und bittet um eine kleine Spende auf Paypal von etwa 10€.</a>";
                else
                    return "<a style=\"color: blue; text-decoration: underline;\" href=\"https://www.paypal.me/examplemapper/10\">The author makes a great effort to create these maps and I would like you to consider donating â‚¬10 on Paypal.</a>";
            }
        }

        /// <summary>
        /// Turns the provider's XML download list into the app's file list. If deserialisation
        /// fails, ex is set and null is returned.
        /// </summary>
        private static QvFiles.FileList OpenAndroMapsDeserialise(string xml, out Exception ex)
        {
            // Parses into the nested FileList class below, not QvFiles.FileList. The two shapes
            // differ, and the mapping that follows bridges them.
            var raw = HelperX.DeserialiseXmlString<FileList>(xml, out ex);
            // A null result stops here, before any list is built, so the caller gets either a
            // complete list or null with ex from the helper.
            if (raw == null)
                return null;
            // String concatenation treats a null raw.Info as empty. With no Info in the XML, the
            // list text therefore starts with two line breaks followed by the donation link.
            var list = new QvFiles.FileList
            {
                Name = raw.Name,
                Info = raw.Info + "<br/><br/>" + DonateText,
                Files = new List<QvFiles.File>(),
                OriginalUrl = "ORIGINAL_URL"
            };

            // Iterates raw.downloads directly, so that list must be non-null when parsing
            // succeeds; foreach over null throws. The files are added in the same order as the XML
            // entries.
            foreach (var dl in raw.downloads)
            {
                // Each entry's Info joins the coverage note and the misc note with a single br
                // tag. Thumbnail takes the coverage value and Url takes MapLink. Categories always
                // form the path Maps, Regional, main category, subcategory, with the last two
                // passed through ToProperCase(true) so their case is normalised. The integer
                // SizeMB widens to the file's size type.
                var file = new QvFiles.File
                {
                    Name = dl.MapName,
                    Info = dl.NotesCoverage + "<br/>" + dl.NotesMiscV4,
                    SizeMB = dl.SizeMB,
                    Thumbnail = dl.coverage,
                    Url = dl.MapLink,
                    Date = dl.MapDate,
                    Categories = new List<string> {
                        "Maps",
                        "Regional",
                        dl.MapMainCat.ToProperCase(true),
                        dl.MapSubCat.ToProperCase(true)
                    }
                };
                // Only download entries are added inside the loop; the theme entry is added once
                // afterwards.
                list.Files.Add(file);
            }

            // Inserting at index 0 after the loop puts the theme first and shifts every map entry
            // up by one. For example, three downloads yield four files, with the theme at position
            // 0 and the maps at 1 to 3.
            list.Files.Insert(0, AndromapsRendertheme());
            return list;
        }

        /// <summary>
        /// Returns a new object on each call, so changes to one returned entry do not affect
        /// another. Its category comes from AppResources and follows the UI language. SizeMB is a
        /// fixed half megabyte, not a measured size.
        /// </summary>
        private static QvFiles.File AndromapsRendertheme()
        {
            return new QvFiles.File
            {
                Name = "Xml Rendertheme from Andromaps",
                Info = @"Additional icons and colors for openmaps. Create xml-Datei (Xml Rendertheme) for use in app QMapShack and Locus map. Marker will be displayed if a place is selected. Place may be included in report, too. In Locus Maps activate theme called 'Freizeitkarte OSM'. Download by Locus plus icon, the warning ""File without principal info"" will disappear. 
MarkerZwang - die Karte vibriert, wenn man sie diesem Marker dreht, aus dem Weitwinkel kommend
Google Suche - dito für Google. Änderung von Google macht das zuschalten bei neuen Kartenversionen leider schwieriger
Voreinstellung des Weitwinkels ist bei manchen Funktionen abhängig von den verwendeten Programmen. Hier meine Einstellungen:
Karte drehen: MarkerZwang verwenden, Autozentrieren ist nicht per Menü einstellbar, also Kompass berühren
Im Wanderkarte-Programm von Locus Maps selber kann man Karte mit Google Suche in eine volle Kartenansicht umschalten. Zurück geht (weil es keinen Rück-Pfeil gibt) leider nur über das Hauptmenü. https://support.google.com/a/answer/1631883?hl=de

Im Folgenden drei Ref-Tags eingefügt, so dass die SAC-Skala dargestellt wird. Theme-Datei aus dem Misc-Ordner, sac_3.0.4.xml. V3.1 from [24-06]
V3.2 from [24-06] - Update to SAC with Maps version 5, sac_3.0.5.xml, including MapperA render-Neuerung für type=ravine aus 2004 in ""waysVirtualLayer Z34"" (dieser Layer war neu in der Themedatei 2004 - MapperA)
V3.3 from [04-07] - requires map v5 (uses ""is_in"") 
V3.4 from [17-10] removal of problematic mandatory file access rights s-x
8.yy from [26-03-18] extended for sac_8.10.1 14-19-01 with digits with if 13-03-18 (by MapperA)
8.12600 from [26-03-18] With RulePunish for M3 (flag in RuleTemplate) and correct oneway rendering 23-40- by MapperD.
8.12700 from [25-07-18] add generated file picol, picol_dep, picol_combo, vibra and setting.xml
8.12800 from 10-08-18] New tables and partial re-design + vibration from SimilarThemeX
8.12900 from [20-08-18] RulePunish + MapperE's Rules-2018.xml added
8.13100 from [20-08-18] picol-generator added
8.13200 from [08-09-18] [non-Locus] removes Android QMapShack from optional mapStyles
8.13300 from [30-09-18] new: partially use matching (AMTF)
8.13500 from [05-10-18] new partially selective export MapperB AndroMaps generator script
8.138xx from [25-10-18] modifying scripts' call structure
8.139xx from [01-11-18] more modifications to scripts
8.13900 from [01-11-18] improvement
8.14000 from [02-11-18] AMTF matching for pois, caves, glaciers, alpine ways, routes; new tables for wilderness litter (see FreizeitKarte 2018), old opium api file tables kept, refinement in area and plateau, 
8.14300 from [06-11-18] add Rules-2018-byMapperF-8-14.xml and Rules-2018-byMapperF-Extra-8-14.xml chmod
8.14400 from [10-11-18] add useOsmosis var to use Osmosis from jdk instead of osmconvert
8.14600 from [30-11-18] add postgis_8-13-xx.sql and postgis_custom_8-14-xx.sql
8.14700-01 from [04-12-18] add execBounds.exe MapperC-13 for new picol tag compatibility (b3658db609)
8.14700-02 from [06-12-18] add instructions to use refreshPgdb.bat
8.14701-03 from [10-12-18] removed 99 lines in Rules
8.14xxx-04 from [13-12-18] colours adapted for MapperG
8.14xxx-05 from [22-12-18] new picol tag {highway + bus_stop + bus_stop_op_until}
8.14xxx-06 from [08-01-19] new map style to better display vending machines
8.14xxx-07 from [09-01-19] vending machine style improvement
8.14xxx-08 from [12-01-19] new tag in postgis: information=oeffis_intm - MapperE
8.149xx-01 from [18-01-19] additions for MTB-IDS
8.149xx-02 from [22-01-19] add armature for MTF's future improvements
8.149xx-03 from [23-01-19] modify TerraX, set effect=7, menu title
8.14xxxx-02 from [17-03-19] new text halo radius for ele.peak
8.14xxxx-02 from [19-03-19] add Rule for cycleway regular
The following rendering tags are affected by zoom-override: 
# Bicycle paths are brown (instead of orange): cycleway, cycleway.
# Show some addidional wayTypes later, width decreasing for region-boundary, address.streetname, address.housenumber.
# Dutch Route Network Nodes got own 2-digit  HEX colours and symbols on white, numbers in black (MapperH parseFloat rounding, MapperH use visibles)
# TST+AMTF MTF additions as followup from MTB-IDS tags, kind of experimental and subject to improvements
# prepare rendering garden/allotment_garden with access-gate, check conditional access gates, add conditional access gates
# new symbol 'mapcase' menu_tourist
# minimum_tyre_inflation_pressure
8.14xxxx-02 from [21-03-19] Fix for #119; waypoints_poi_<italian language>.svg merged from FreizeitKarte-2015
8.14xxxx-02 from [22-03-19] changed definition of Haus.Hoehe...
8.14xxxx-02 from [25-03-19] new h:p variable to display abandoned paths (option bikeMTB)
8.14xxxx-02 from [26-03-19] better display for OeffentlicheToiletten and general wayMarker - MapperE
8.14xxxx-02 from [17-04-19] added bench icon, fixed bicycle parking rendering
8.14xxxx-02 from [10-06-19] added designations and anti-twisting (cmmt.)",
                Url = "http://themes.example/andromaps/",
                Categories = new List<string> { LanraVia.Localization.AppResources.TextRendertheme },
                SizeMB = 0.5f,
                Date = new DateTime(2018, 10, 8)
            };

        }

        #region Deserialisation 

        /// <summary>
        /// Receives the parsed XML. OpenAndroMapsDeserialise reads only Name, Info and downloads
        /// from it.
        /// </summary>
        public class FileList
        {
            public string Name { get; set; }
            public string Info { get; set; }
            public List<download> downloads { get; set; }
        }

        /// <summary>
        /// Holds one downloadable map as read from the XML. Only the members below are copied into
        /// QvFiles.File.
        /// </summary>
        public class download
        {
            public string MapName { get; set; }
            public string MapMainCat { get; set; }
            public string MapSubCat { get; set; }
            public DateTime MapDate { get; set; }
            /// <summary>
            /// A whole number, so fractional sizes cannot be carried through to the file entry.
            /// </summary>
            public int SizeMB { get; set; }
            /// <summary>
            /// Used as the file's Thumbnail.
            /// </summary>
            public string coverage { get; set; }
            public string MapLink { get; set; }
            /// <summary>
            /// Combined with NotesMiscV4 into the file's Info, separated by one line break.
            /// </summary>
            public string NotesCoverage { get; set; }
            public string NotesMiscV4 { get; set; }
        }

        #endregion
    }
}
