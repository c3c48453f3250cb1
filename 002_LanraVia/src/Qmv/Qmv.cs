/*
 * Turns a tag-mapping XML text into lookup lists that decide at which zoom levels styled map
 * features appear, disappear or are simplified. StyleTags is one style row: an id, a count, a zoom
 * range Z0 to Z1 and a string of key=value tags, searched by substring. TagMappingEx parses the
 * XML once in its constructor, filling minimum and maximum zoom lists for ways and pois and a list
 * of population thresholds. GetMinZoom, GetMaxZoom and CheckPopulation then match tag strings
 * against those lists. SetZoomAndSimplification copies a style's zoom range onto a Line and may
 * raise its start zoom and set a simplification flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Qmv.Xml.MapsForge; using LanraVia; 
using System.Xml;
using System.IO;
using Newtonsoft.Json;

namespace LanraVia.Qmv
{
    /// <summary>
    /// One row of the Styles table; the matching helpers below read the Tags string and do not
    /// parse it into a structure.
    /// </summary>
    public class StyleTags
    {
        /// <summary>The table of the styles in a vector map database (VectorMap).</summary>
        public const string StylesTablename = "Styles";

        int _id = 0;
        /// <summary>
        /// Maps the property to the "_id" column when the row is read through SQLite.
        /// </summary>
        [SQLite.Column("_id")]
        public int Id { get => _id; set => _id = value; }

        int _count = 0;
        public int Count { get => _count; set => _count = value; }

        float _z0 = 0f;
        public float Z0 { get => _z0; set => _z0 = value; }

        float _z1 = 0f;
        public float Z1 { get => _z1; set => _z1 = value; }

        string _tags=null;
        public string Tags { get => _tags; set => _tags = value; }

        /// <summary>
        /// True as soon as any key occurs anywhere in Tags, ignoring case under the current
        /// culture, so "ref" also matches inside "loc_ref=5"; with no keys it returns false.
        /// </summary>
        public bool Contains(params string[] keys)
        {
            foreach (string key in keys)
                if (this.Tags.IndexOf(key, 0, StringComparison.CurrentCultureIgnoreCase)>=0)
                    return true;
            return false;
        }

        /// <summary>
        /// Splits Tags on spaces and commas and keeps only pieces with exactly one '='; the first
        /// piece whose left part equals key (case-sensitive) gives the value. For "highway=primary
        /// ref=A1", GetValue("ref") returns "A1" and an absent key returns an empty string.
        /// </summary>
        public string GetValue(string key)
        {
            foreach (var pair in this.Tags.Split(' ', ','))
            {
                var tag_data_pair = pair.Split('=');
                if(tag_data_pair.Length==2)
                    if(tag_data_pair[0]==key)
                        return tag_data_pair[1];
            }
            return string.Empty;
        }

        public override string ToString()
        {
            // Numbers are formatted with the current culture, so the decimal separator of Z0 and
            // Z1 can vary.
            return string.Format("id={0} count={1} z0={2} z1={3} tags={4}", Id.ToString(), Count.ToString(), Z0.ToString(), Z1.ToString(), Tags);
        }

        public string ToStringShort()
        {
            return Id.ToString() + "\t" + Tags;
        }
    }


    /// <summary>
    /// One entry of the simplification table: Tag is searched as a substring, MinZoomFull is the
    /// zoom from which the feature is kept unsimplified, and Flag is written to the Line when the
    /// rule applies.
    /// </summary>
    public class SimplificationRule
    {
        string _tag = null;
        public string Tag { get => _tag; set => _tag = value; }

        float _minZoomFull = 0f;
        public float MinZoomFull { get => _minZoomFull; set => _minZoomFull = value; }

        float _minZoomSimple = 0f;
        public float MinZoomSimple { get => _minZoomSimple; set => _minZoomSimple = value; }

        float _resolution = 0f;
        public float Resolution { get => _resolution; set => _resolution = value; }

        int _flag = 0;
        public int Flag { get => _flag; set => _flag = value; }
    }

    public class TagMappingEx
    {
        tagmapping _tagMapping=null;
        /// <summary>
        /// Pairs of "key=value" and zoom, kept in the order found in the XML; the lookups return
        /// the first match.
        /// </summary>
        List<Tuple<string, float>> _minZoomsPois = null;
        List<Tuple<string, float>> _maxZoomsPois = null;
        List<Tuple<string, float>> _minZoomsWays = null;
        List<Tuple<string, float>> _maxZoomsWays = null;
        /// <summary>
        /// Pairs a poi's "key=value" with its appear zoom and the minimum population needed for
        /// that zoom.
        /// </summary>
        List<Tuple<string, float, int>> _minPopulation = null;
        public List<string> LabelKeys = new List<string>() { "ref", "highway", "railway", "ele", "natural", "peak", "feature"};

        /// <summary>
        /// Order matters, because SetZoomAndSimplification stops at the first rule whose Tag occurs
        /// in the tags. Each Tag is matched with a space appended, so an entry with two tags
        /// matches only when they stand next to each other in that order.
        /// </summary>
        List<SimplificationRule> _simplificationRules = new List<SimplificationRule>()
        {
            new SimplificationRule(){Flag=-1, MinZoomSimple=0f, MinZoomFull =12f, Resolution = 0.0005f, Tag="boundary=administrative" },
            new SimplificationRule(){Flag=-2, MinZoomSimple=0f, MinZoomFull =12f, Resolution = 0.0005f, Tag="natural=coastline" },
            new SimplificationRule(){Flag=-4, MinZoomSimple=0f, MinZoomFull =12f, Resolution = 0.0005f, Tag="area-height" },
            new SimplificationRule(){Flag=-3, MinZoomSimple=0f, MinZoomFull =12f, Resolution = 0.0005f, Tag="poly-height" },
            new SimplificationRule(){Flag=-5, MinZoomSimple=0f, MinZoomFull =12f, Resolution = 0.0005f, Tag="line-height" },
            new SimplificationRule(){Flag=-8, MinZoomSimple=0f, MinZoomFull =12f, Resolution = 0.0005f, Tag="boundary=political" },
            new SimplificationRule(){Flag=-9, MinZoomSimple=0f, MinZoomFull =12f, Resolution = 0.0005f, Tag="boundary=protected_area" },
            new SimplificationRule(){Flag=-11, MinZoomSimple = 0f, MinZoomFull = 12f, Resolution = 0.0001f, Tag = "highway=footway area=yes" },
            new SimplificationRule(){Flag=-12, MinZoomSimple = 0f, MinZoomFull = 12f, Resolution = 0.0001f, Tag = "highway=path area=yes" },
            new SimplificationRule(){Flag=-13, MinZoomSimple = 0f, MinZoomFull = 12f, Resolution = 0.0001f, Tag = "highway=pedestrian area=yes" },
            new SimplificationRule(){Flag=-14, MinZoomSimple = 0f, MinZoomFull = 12f, Resolution = 0.0001f, Tag = "highway=living_street area=yes" },
            new SimplificationRule(){Flag=-15, MinZoomSimple = 0f, MinZoomFull = 12f, Resolution = 0.0001f, Tag = "railway area=yes" },
            new SimplificationRule(){Flag=-16, MinZoomSimple = 0f, MinZoomFull = 12f, Resolution = 0.005f, Tag = ":label=" },
            new SimplificationRule(){Flag=-18, MinZoomSimple = 0f, MinZoomFull = 12f, Resolution = 0.005f, Tag = "addr:housenumber=" },
            new SimplificationRule(){Flag=-20, MinZoomSimple = 0f, MinZoomFull = 12f, Resolution = 0.005f, Tag = "building=" },
        };
        public List<SimplificationRule> SimplificationRules => _simplificationRules;
        Dictionary<string, bool> _useKeys = null;

        /// <summary>
        /// Expects the whole XML text and a non-null string.
        /// </summary>
        public TagMappingEx(string file_content_xml )
        {
            try
            {
                // The lists are created only inside this branch, so for text without this marker
                // they stay null.
                if (file_content_xml.ContainsCaseInvariant("<tagmapping version"))
                {
                    _tagMapping = HelperX.DeserialiseXmlString<tagmapping>(file_content_xml, out Exception ee);
                    _minZoomsPois = new List<Tuple<string, float>>();
                    _maxZoomsPois = new List<Tuple<string, float>>();
                    _minZoomsWays = new List<Tuple<string, float>>();
                    _maxZoomsWays = new List<Tuple<string, float>>();
                    _minPopulation = new List<Tuple<string, float, int>>();
                    if (!(_tagMapping.ways == null || _tagMapping.ways.Length == 0))
                    {
                        foreach (var way in _tagMapping.ways)
                        {
                            // Every way key is recorded in UseKeys before the enabled and
                            // renderable checks, so disabled ways still add their keys; poi keys
                            // are never added.
                            if (!UseKeys.ContainsKey(way.key)) UseKeys.Add(way.key, true);
                            // A flag that is not specified counts as true, so only an explicit
                            // false skips the entry.
                            if (way.enabledSpecified && !way.enabled) continue;
                            if (way.renderableSpecified && !way.renderable) continue;
                            if (way.zoomappearSpecified)
                            {
                                _minZoomsWays.Add(Tuple.Create(way.key + "=" + way.value, (float)way.zoomappear));
                                // A disappear zoom is stored only for entries that also have an
                                // appear zoom.
                                if (way.zoomdisappearSpecified)
                                    _maxZoomsWays.Add(Tuple.Create(way.key + "=" + way.value, (float)way.zoomdisappear));
                            }
                        }
                    }
                    if (!(_tagMapping.pois == null || _tagMapping.pois.Length == 0))
                    {
                        foreach (var poi in _tagMapping.pois)
                        {
                            if (poi.renderableSpecified && !poi.renderable) continue;
                            if (poi.zoomappearSpecified)
                            {
                                _minZoomsPois.Add(Tuple.Create(poi.key + "=" + poi.value, (float)poi.zoomappear));
                                if (poi.zoomdisappearSpecified)
                                    _maxZoomsPois.Add(Tuple.Create(poi.key + "=" + poi.value, (float)poi.zoomdisappear));
                                if (poi.populationSpecified)
                                    _minPopulation.Add(Tuple.Create(poi.key + "=" + poi.value, (float)poi.zoomappear, poi.population));
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows the original exception unchanged.
                throw;
            }
        }

        /// <summary>
        /// Mutates both arguments: styletag.Tags gets a trailing space and the first matching
        /// rule's MinZoomSimple is overwritten. For a "boundary=administrative" style with Z0=4,
        /// the line gets Flags=-1 and Z0=12; with Z0=13 the loop stops, Flags stays 0 and Z0 stays
        /// 13.
        /// </summary>
        public void SetZoomAndSimplification(StyleTags styletag, Line line)
        {
            // The trailing space lets the last tag in the string match rule.Tag + " ".
            if (!styletag.Tags.EndsWith(" "))
                styletag.Tags += " ";
            line.Flags = 0;
            line.LatLons.Boundingbox.Z0 = styletag.Z0;
            line.LatLons.Boundingbox.Z1 = styletag.Z1;
            foreach(var rule in _simplificationRules)
            {
                if (styletag.Tags.Contains(rule.Tag+" "))
                {
                    rule.MinZoomSimple = styletag.Z0;
                    if (rule.MinZoomSimple >= rule.MinZoomFull)
                        break;
                    else
                    {
                        line.Flags = rule.Flag;
                        line.LatLons.Boundingbox.Z0 = rule.MinZoomFull;
                        return;
                    }
                }
            }
        }

        #region minzooms
        /// <summary>
        /// "pois" selects the poi list and any other value the way list. An entry matches when
        /// "key=value " occurs ignoring case, or, for keys with ':', when the form with '_' instead
        /// of ':' occurs. With an entry ("place=city", 5), tags "place=city name=X " give 5; no
        /// match gives null.
        /// </summary>
        public float? GetMinZoom(string tags, string pois_or_ways)
        {
            var minzooms = pois_or_ways == "pois" ? _minZoomsPois : _minZoomsWays;
            foreach (var minzoom in minzooms)
            {
                if (tags.ContainsCaseInvariant(minzoom.Item1 + " ") || (minzoom.Item1.ContainsCaseInvariant(":") && tags.ContainsCaseInvariant(minzoom.Item1.Replace(":", "_"))))
                {
                    return minzoom.Item2;
                }
            }
            return null;
        }

        /// <summary>
        /// Acts only when population parses as an integer, otherwise minzoom is left as it was. It
        /// then resets minzoom to null and lets every matching entry whose threshold is reached
        /// overwrite it, so the last such entry in list order wins. For entries (town, 8, 10000)
        /// and (town, 6, 100000), population 50000 gives 8.
        /// </summary>
        public void CheckPopulation(string tags, string population, ref float? minzoom)
        {
            int population_value;
            if (!(string.IsNullOrEmpty(population) || !int.TryParse(population, out population_value)))
            {
                minzoom = null;
                foreach (var populations in _minPopulation)
                {
                    if (tags.ContainsCaseInvariant(populations.Item1 + " "))
                        if (population_value >= populations.Item3)
                        {
                            minzoom = populations.Item2;
                        }
                }
            }
        }

        /// <summary>
        /// Unlike GetMinZoom, matching here is case-sensitive and replaces ':' with '='. The result
        /// sits just below the stored disappear zoom, so 14 gives 13.9999, and 32 is returned when
        /// nothing matches.
        /// </summary>
        public float GetMaxZoom(string tags, string pois_or_ways)
        {
            var maxzooms = pois_or_ways == "pois" ? _maxZoomsPois : _maxZoomsWays;
            foreach (var maxzoom in maxzooms)
            {
                if (tags.Contains(maxzoom.Item1 + " ") || (maxzoom.Item1.Contains(":") && tags.Contains(maxzoom.Item1.Replace(":", "="))))
                {
                    return maxzoom.Item2 - 0.0001f;
                }
            }
            return 32f;
        }
        #endregion

        /// <summary>
        /// False for null or empty tags or for tags containing "first_layer" or "landcover" in any
        /// case, and true otherwise.
        /// </summary>
        public static bool CheckTagShowInPopup(string tags)
        {
            if (string.IsNullOrEmpty(tags)) return false;
            var layers = new List<string>();
            layers.Add("first_layer");
            layers.Add("landcover");
            foreach (var layer in layers)
            {
                if (tags.ContainsCaseInvariant(layer)) return false;
            }
            return true;
        }

        /// <summary>
        /// Built lazily on first access with a fixed set of keys all set to true. The constructor
        /// adds way keys to this same dictionary, so the defaults are created first.
        /// </summary>
        public Dictionary<string, bool> UseKeys
        {
            get
            {
                if (_useKeys == null)
                {
                    _useKeys = new Dictionary<string, bool>();
                    _useKeys.Add("name", true);
                    _useKeys.Add("ref", true);
                    _useKeys.Add("amenity", true);
                    _useKeys.Add("disused", true);
                    _useKeys.Add("railway", true);
                    _useKeys.Add("subway", true);
                    _useKeys.Add("highway", true);
                    _useKeys.Add("public_transport", true);
                    _useKeys.Add("aerialway", true);
                    _useKeys.Add("waterway", true);
                    _useKeys.Add("route", true);
                    _useKeys.Add("natural", true);
                    _useKeys.Add("boundary", true);
                    _useKeys.Add("place", true);
                    _useKeys.Add("aeroway", true);
                    _useKeys.Add("tourism", true);
                    _useKeys.Add("landcover", true);
                    _useKeys.Add("historic", true);
                    _useKeys.Add("leisure", true);
                    _useKeys.Add("man_made", true);
                    _useKeys.Add("barrier", true);
                    _useKeys.Add("landuse", true);
                    _useKeys.Add("building", true);
                    _useKeys.Add("geological", true);
                    _useKeys.Add("military", true);
                    _useKeys.Add("shop", true);
                    _useKeys.Add("sport", true);
                    _useKeys.Add("craft", true);
                    _useKeys.Add("healthcare", true);
                    _useKeys.Add("entrance", true);
                    _useKeys.Add("loc_ref", true);
                    _useKeys.Add("emergency", true);
                    _useKeys.Add("information", true);
                    _useKeys.Add("gnis:feature_id", true);
                    _useKeys.Add("power", true);
                    _useKeys.Add("addr:housenumber", true);
                    _useKeys.Add("ele", true);
                    _useKeys.Add("iata", true);
                    _useKeys.Add("icao", true);
                    _useKeys.Add("uic_ref", true);
                    _useKeys.Add("height", true);
                }
                return _useKeys;
            }
        }
        /// <summary>
        /// A key counts only if it is present and its value is true, so an entry set to false
        /// through the returned dictionary is treated as unused.
        /// </summary>
        public bool UseKey(string key)
        {
            return UseKeys.ContainsKey(key) && UseKeys[key] == true;
        }
    }
}
