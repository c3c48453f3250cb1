/*
 * Builds the JSON body for a GraphHopper route request that favours unpaved roads. GetJson copies
 * the waypoints into a point array and fills a Rootobject with a fixed profile, elevation flag and
 * priority rules. It then serialises the object through HelperX. The nested classes serve only to
 * give the serialiser the key names the request needs. If the profile lacks the unpaved option, no
 * JSON is built and an empty string is returned, so callers must check for it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using LanraVia.Db;
using LanraVia.Navi.Profiles;

namespace LanraVia.Navi
{
    public partial class GraphhopperCustom
    {
        /// <summary>
        /// profile must be non-null because it is dereferenced first. rwps must be non-null once
        /// the option is set, since its Count is read straight away.
        /// </summary>
        public static string GetJson(List<RouteWaypoint> rwps, Profile profile)
        {
            if (profile.HasOption(MoreOptionFlags.OptionPrefereUnpaved))
            {
                // One row per waypoint with two columns; an empty list gives a 0×2 array and so no
                // points.
                double[,] points = new double[rwps.Count, 2];
                for (int i = 0; i < rwps.Count; i++)
                {
                    // Longitude goes before latitude. For example, Lat 47.1 and Lon 8.5 become the
                    // row [8.5, 47.1].
                    points[i, 0] = rwps[i].Lon;
                    points[i, 1] = rwps[i].Lat;
                }

                Rootobject root = new Rootobject();
                root.points = points;
                // points_encoded and elevation are nullable and default to null, so the false and
                // true set here are still written out under the Ignore setting used below.
                root.points_encoded = false;
                root.elevation = true;
                root.profile = MessNavUnpavedRoadBike;
                // chdisable is a plain bool that defaults to false, so only this true value makes
                // "ch.disable" appear in the output.
                root.chdisable = true;
                // The rules keep this order. Edges matching MessRoadClassPrim are multiplied by
                // 1.0 and so stay unchanged. The other three conditions scale matching edges to a
                // tenth, a fifth and three tenths.
                root.custom_model = new Custom_Model
                {
                    priority = new[]
                    {
                        new Priority { _if = MessRoadClassPrim, multiply_by = 1.0f },
                        new Priority { _if = MessRoadEnvR, multiply_by = 0.1f },
                        new Priority { _if = MessRoadClassOfst, multiply_by = 0.2f },
                        new Priority { _if = MessRoadClassServ, multiply_by = 0.3f }
                    }
                };

                // With DefaultValueHandling.Ignore, members left at their defaults are omitted
                // from the JSON. These include the null point_hints, snap_preventions, locale and
                // speed, and the zero distance_influence and limit_to.
                return HelperX.SerialiseJsonString(root, false, Formatting.Indented, DefaultValueHandling.Ignore);
            }

            // Returned when the unpaved option is absent; the result is empty, not null.
            return string.Empty;
        }

        public class Rootobject
        {
            private double[,] _points;
            public double[,] points
            {
                get { return _points; }
                set { _points = value; }
            }

            private string _profile;
            public string profile
            {
                get { return _profile; }
                set { _profile = value; }
            }

            private bool _chdisable;
            /// <summary>
            /// A dot cannot appear in a C# identifier, so the attribute supplies the key
            /// "ch.disable".
            /// </summary>
            [JsonProperty("ch.disable")]
            public bool chdisable
            {
                get { return _chdisable; }
                set { _chdisable = value; }
            }

            private string[] _point_hints;
            public string[] point_hints
            {
                get { return _point_hints; }
                set { _point_hints = value; }
            }

            private string[] _snap_preventions;
            public string[] snap_preventions
            {
                get { return _snap_preventions; }
                set { _snap_preventions = value; }
            }

            private string[] _details;
            public string[] details
            {
                get { return _details; }
                set { _details = value; }
            }

            public Rootobject()
            {
                // details starts as a one-element array holding MessEmpty. It is therefore
                // non-null and is serialised unless it is replaced.
                _details = new[] { MessEmpty };
            }

            private string _locale;
            public string locale
            {
                get { return _locale; }
                set { _locale = value; }
            }

            private bool? _elevation;
            public bool? elevation
            {
                get { return _elevation; }
                set { _elevation = value; }
            }

            private bool? _points_encoded;
            public bool? points_encoded
            {
                get { return _points_encoded; }
                set { _points_encoded = value; }
            }

            private Custom_Model _custom_model;
            public Custom_Model custom_model
            {
                get { return _custom_model; }
                set { _custom_model = value; }
            }
        }

        /// <summary>
        /// GetJson sets only priority here, leaving speed null and distance_influence at 0.
        /// </summary>
        public class Custom_Model
        {
            private Speed[] _speed;
            public Speed[] speed
            {
                get { return _speed; }
                set { _speed = value; }
            }

            private Priority[] _priority;
            public Priority[] priority
            {
                get { return _priority; }
                set { _priority = value; }
            }

            private int _distance_influence;
            public int distance_influence
            {
                get { return _distance_influence; }
                set { _distance_influence = value; }
            }
        }

        public class Priority
        {
            private string _ifCondition;
            /// <summary>
            /// "if" is a C# keyword, so the property is named _if and mapped back to "if" by the
            /// attribute; Speed does the same.
            /// </summary>
            [JsonProperty("if")]
            public string _if
            {
                get { return _ifCondition; }
                set { _ifCondition = value; }
            }

            private string _else_if;
            public string else_if
            {
                get { return _else_if; }
                set { _else_if = value; }
            }

            private float _multiply_by;
            public float multiply_by
            {
                get { return _multiply_by; }
                set { _multiply_by = value; }
            }

            private int _limit_to;
            public int limit_to
            {
                get { return _limit_to; }
                set { _limit_to = value; }
            }
        }

        public class Speed
        {
            private string _ifCondition;
            [JsonProperty("if")]
            public string _if
            {
                get { return _ifCondition; }
                set { _ifCondition = value; }
            }

            private float _multiply_by;
            public float multiply_by
            {
                get { return _multiply_by; }
                set { _multiply_by = value; }
            }

            private int _limit_to;
            public int limit_to
            {
                get { return _limit_to; }
                set { _limit_to = value; }
            }
        }
    }
}
