using System.Collections.Generic;
using Newtonsoft.Json;
using LanraVia.Db;
using LanraVia.Navi.Profiles;

namespace LanraVia.Navi
{
    public partial class GraphhopperCustom
    {
        /// <summary>
        /// Builds the routing request body only for profiles with OptionPrefereUnpaved. Otherwise
        /// it returns an empty string, which callers must treat as having no custom body.
        /// </summary>
        public static string GetJson(List<RouteWaypoint> rwps, Profile profile)
        {
            if (profile.HasOption(MoreOptionFlags.OptionPrefereUnpaved))
            {
                // One row per waypoint, in list order. An empty list yields a 0x2 array and the
                // body is still built.
                double[,] points = new double[rwps.Count, 2];
                for (int i = 0; i < rwps.Count; i++)
                {
                    // Longitude comes first, then latitude, which is the order GraphHopper expects
                    // in point arrays.
                    points[i, 0] = rwps[i].Lon;
                    points[i, 1] = rwps[i].Lat;
                }

                Rootobject root = new Rootobject();
                root.points = points;
                // Stays false so the response carries plain coordinate arrays rather than an
                // encoded polyline.
                root.points_encoded = false;
                root.elevation = true;
                root.profile = MessNavUnpavedRoadBike;
                // Per-request custom models need contraction hierarchies switched off.
                root.chdisable = true;
                // Each rule is its own "if", so the factors multiply for an edge that matches
                // several rules. For example, 0.1 × 0.2 gives 0.02. A lower factor makes an edge
                // less preferred, and 1.0 leaves it unchanged.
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

                // DefaultValueHandling.Ignore leaves out members equal to their type default:
                // null, false and 0. This includes a multiply_by of 0, so fields that are not set
                // are never sent.
                return HelperX.SerialiseJsonString(root, false, Formatting.Indented, DefaultValueHandling.Ignore);
            }

            return string.Empty;
        }

        /// <summary>
        /// Property names are the JSON field names, so renaming one changes the request.
        /// </summary>
        public class Rootobject
        {
            private double[,] fds;
            public double[,] points
            {
                get { return fds; }
                set { fds = value; }
            }

            private string fdt;
            public string profile
            {
                get { return fdt; }
                set { fdt = value; }
            }

            private bool fdu;
            /// <summary>
            /// A dot cannot appear in a C# identifier, so the wire name is mapped here.
            /// </summary>
            [JsonProperty("ch.disable")]
            public bool chdisable
            {
                get { return fdu; }
                set { fdu = value; }
            }

            private string[] fdv;
            public string[] point_hints
            {
                get { return fdv; }
                set { fdv = value; }
            }

            private string[] fdw;
            public string[] snap_preventions
            {
                get { return fdw; }
                set { fdw = value; }
            }

            private string[] fdx;
            public string[] details
            {
                get { return fdx; }
                set { fdx = value; }
            }

            /// <summary>
            /// details starts as a one-element array, so it is sent unless it is set to null.
            /// </summary>
            public Rootobject()
            {
                fdx = new[] { MessEmpty };
            }

            private string fdy;
            public string locale
            {
                get { return fdy; }
                set { fdy = value; }
            }

            /// <summary>
            /// elevation and points_encoded are nullable so that an explicit false is still written
            /// when defaults are ignored, while null is left out.
            /// </summary>
            private bool? fdz;
            public bool? elevation
            {
                get { return fdz; }
                set { fdz = value; }
            }

            private bool? fea;
            public bool? points_encoded
            {
                get { return fea; }
                set { fea = value; }
            }

            private Custom_Model feb;
            public Custom_Model custom_model
            {
                get { return feb; }
                set { feb = value; }
            }
        }

        public class Custom_Model
        {
            private Speed[] fec;
            public Speed[] speed
            {
                get { return fec; }
                set { fec = value; }
            }

            private Priority[] fed;
            public Priority[] priority
            {
                get { return fed; }
                set { fed = value; }
            }

            /// <summary>
            /// A value of 0 is not sent, which leaves the service's own default in effect.
            /// </summary>
            private int fef;
            public int distance_influence
            {
                get { return fef; }
                set { fef = value; }
            }
        }

        public class Priority
        {
            private string feg;
            /// <summary>
            /// "if" is a C# keyword, so the property uses another name and maps back to it.
            /// </summary>
            [JsonProperty("if")]
            public string _if
            {
                get { return feg; }
                set { feg = value; }
            }

            private string feh;
            public string else_if
            {
                get { return feh; }
                set { feh = value; }
            }

            private float fei;
            public float multiply_by
            {
                get { return fei; }
                set { fei = value; }
            }

            private int fej;
            public int limit_to
            {
                get { return fej; }
                set { fej = value; }
            }
        }

        public class Speed
        {
            private string fek;
            [JsonProperty("if")]
            public string _if
            {
                get { return fek; }
                set { fek = value; }
            }

            private float fel;
            public float multiply_by
            {
                get { return fel; }
                set { fel = value; }
            }

            private int fem;
            public int limit_to
            {
                get { return fem; }
                set { fem = value; }
            }
        }
    }
}
