/*
 * Builds display text for point-of-interest records and ties such points to routes. ModifyPoisInfo
 * and ToInfoWaypointEx both go through NameInfo, which splits a POI's raw comma-separated Info
 * into key/value pairs, picks a branch from the parsed type enum and composes a name and an info
 * text. RenderThemeRuleMatch tests a numeric value against theme-rule conditions chosen by
 * substring. NewRwpListWithVerbindungspunkte lazily opens a POI map kept in static fields, mixes
 * nearby filtered POIs into a route's waypoints by track position, and marks them so that
 * RemoveVps can strip them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Qmv;
using System.Runtime.CompilerServices;
using LanraVia.Db;
using LanraVia.Geo;
using static LanraVia.Qmv.VectorMap;
using System.IO;
using Environment = System.Environment;

namespace LanraVia.Lorreren {
    /// <summary>
    /// Static helpers for the Lorreren point-of-interest map: turning coded POI attributes into
    /// labels and info texts, matching render-theme rules, and merging junction points into route
    /// waypoints.
    /// </summary>
    public static class LorrerenTools {

        /// <summary>
        /// Shared POI map, opened on the first call to NewRwpListWithVerbindungspunkte and reused
        /// by every later call for the life of the process.
        /// </summary>
        private static VectorMap _lorrerenMap;
        /// <summary>
        /// Style ids passed to GetPoisInArea, so that only POIs using the two matched styles are
        /// returned; it is filled in together with _lorrerenMap.
        /// </summary>
        private static HashSet<int> _poiFilter;
        #region Pois

        /// <summary>
        /// Enum.TryParse also accepts numeric text, so a stored "2" becomes Kurve; a number with no
        /// named member is kept as that number, and ToString then returns its digits as the label.
        /// </summary>
        private enum Lorreren_Type {
            none,            // 0
            Bruecke,         // 1 
            Kurve,           // 2
            Durchfahrt,      // 3
            Unterfuehrung,   // 4
            Wendemoeglickeit,// 5
            Schranke,        // 6
            Platz,           // 7
            Verkehrszeichen, // 8
            Verbindungsobjekt, // 9
            Keine_Kreuzung,  // 10
            Furt             // 11
        };

        /// <summary>
        /// Parsed from the object-type value in the same way as Lorreren_Type: numeric or named
        /// text both map, and a failed parse leaves none.
        /// </summary>
        private enum Lorreren_Objtype {
            none,                  // 0
            Forst,                 // 1
            Holzindustrie,         // 2
            Rettungspunkt,         // 3
            Holzlagerplatz,        // 4
            Verladen,              // 5
            Transportbetrieb,      // 6
            Lohnunternehmer,       // 7
            Reserviert,            // 8
            Sonstiges              // 9
        };
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ModifyPoisInfo(List<Poi> pois) {
            // Both Label and Info are overwritten, and Info is also NameInfo's input, so running
            // this twice on the same list parses the already-built text instead of the original
            // attributes.
            foreach (var poi in pois) {
                string name, info;
                NameInfo(poi, out name, out info);
                poi.Label = name;
                poi.Info = info;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void NameInfo(Poi poi, out string poiname, out string poiinfo) {
            var textinfo = "";
            var textname = "";
            // "a:1, b:2" gives the keys a and b; segments whose split does not yield exactly two
            // parts are dropped, and a key that appears twice makes ToDictionary throw.
            var dphk2dataparams = poi.Info.Split(',').Select(part => part.Split(':')).Where(part => part.Length == 2).ToDictionary(sp => sp[0]?.Trim(), sp => sp[1]?.Trim());

            if (dphk2dataparams.ContainsKey("T: Lorreren_Type               ")) {
                Lorreren_Type result;
                // The return value is ignored; if the parse fails, result keeps its default, none
                // (0), which becomes the name.
                Enum.TryParse(dphk2dataparams["T: Lorreren_Type               "], out result);
                var radiusText = dphk2dataparams["T: Radius                    "];
                var lengthText = dphk2dataparams["T: Lange                     "];
                // The enum name is the default label; the branches below only add info text,
                // except where they copy that info into the name.
                textname = result.ToString();

                if (result == Lorreren_Type.Bruecke) {

                    // Only positive values that parse are shown, so a zero, negative or
                    // non-numeric radius adds nothing.
                    if (double.TryParse(radiusText, out double radius) && radius > 0d)
                        HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: Radius:                   " + radius.ToString() + "M_m:S                        ");

                    if (double.TryParse(lengthText, out double length) && length > 0d)
                        HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: Lange:                    " + length.ToString() + "T: m_m_m_M_m                 ");

                } else if (result == Lorreren_Type.Kurve) {
                    if (double.TryParse(radiusText, out double radius) && radius > 0d)
                        HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: Radius_m_m_M_m_m_m        " + radius.ToString() + "M_m:S                        ");

                    if (double.TryParse(lengthText, out double length) && length > 0d)
                        HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: Hindernis:                      ");

                } else if (result == Lorreren_Type.Durchfahrt) {
                    if (double.TryParse(radiusText, out double radius) && radius > 0d)
                        HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: Radius:                   " + radius.ToString() + "M_m:S                        ");

                } else if (result == Lorreren_Type.Unterfuehrung) {
                    if (double.TryParse(radiusText, out double radius) && radius > 0d)
                        HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: Radius:                   " + radius.ToString() + "M_m:S                        ");

                    if (double.TryParse(lengthText, out double length) && length > 0d)
                        HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: Hindernis_vorhanden:            " + length.ToString() + "M_m:S                        ");

                } else if (result == Lorreren_Type.Wendemoeglickeit) {
                    // For this type the radius field holds a code from 0 to 6 that selects one
                    // fixed text; any other number adds nothing.
                    if (int.TryParse(radiusText, out int turnOption)) {
                        if (turnOption == 0)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T:   Lorreren_Wendemoeglichkeit_0_m  ");

                        else if (turnOption == 1)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T:   Lorreren_Wendemoeglichkeit_1_m  ");

                        else if (turnOption == 2)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T:   Lorreren_Wendemoeglichkeit_2_m  ");

                        else if (turnOption == 3)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T:   Lorreren_Wendemoeglichkeit_3_m  ");

                        else if (turnOption == 4)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T:   Lorreren_Wendemoeglichkeit_4_m  ");

                        else if (turnOption == 5)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T:   Lorreren_Wendemoeglichkeit_5_m  ");

                        else if (turnOption == 6)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T:   Lorreren_Wendemoeglichkeit_6_m  ");

                        // The name becomes the info text built just above, replacing the enum
                        // name; with an unmatched code, textinfo is still empty, so the name ends
                        // up empty.
                        textname = textinfo;
                    }

                } else if (result == Lorreren_Type.Schranke) {

                    // For this type the radius and length fields hold codes, 1 or 2, for the left
                    // and right side, and each side is checked on its own, so both texts can be
                    // added.
                    if (int.TryParse(radiusText, out int leftBarrier)) {
                        if (leftBarrier == 1)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: ! Lorreren_Schranke_Links_m        ");

                        else if (leftBarrier == 2)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T:     Lorreren_Schranke_Links_Mehrere ");
                    }

                    if (int.TryParse(lengthText, out int rightBarrier)) {
                        if (rightBarrier == 1)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: ! Lorreren_Schranke_Rechts_m       ");

                        else if (rightBarrier == 2)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T:     Lorreren_Schranke_Rechts_Mehrere");
                    }

                } else if (result == Lorreren_Type.Platz) {
                    // Here the length field is read as a width.
                    if (double.TryParse(radiusText, out double radius) && radius > 0d)
                        HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: Radius:                   " + radius.ToString() + "M_m:S                        ");

                    if (double.TryParse(lengthText, out double width) && width > 0d)
                        HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: Breite   :91836" + width.ToString() + "M_m:S                        ");

                } else if (result == Lorreren_Type.Verkehrszeichen) {
                    if (int.TryParse(radiusText, out int signType)) {
                        // The sign of the code is dropped, so -3 picks the same text as 3.
                        signType = Math.Abs(signType);
                        if (signType == 1)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: Breite:  ");

                        else if (signType == 2)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: ! ACHTUNG BIOROHSTOFF    ");

                        else if (signType == 3)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: BAERENFALLE    ");

                        else if (signType == 4)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: FLUGHAFEN ");

                        else if (signType == 5)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: ERHOHTE UNFALLGEFÄHRDUNG         ");

                        else if (signType == 6)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: GLIED VERKEHRSZEICHEN           ");

                        else if (signType == 7)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: GEVIERT MIT BILD           ");

                        else if (signType == 8)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: GEVIERT MIT BUCHSTABE           ");

                        else if (signType == 9)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: BUCHSTABE           ");

                        else if (signType == 10)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T: WOLFTRITT           ");

                        // The name is taken at this point, so the extra text from the length field
                        // below goes into the info only and not into the name.
                        textname = textinfo;
                    }

                    // This uses a different separator argument from every other
                    // HelperX.AddToString call in the method.
                    if (int.TryParse(lengthText, out int signExtra)) {
                        if (signExtra == 1)
                            HelperX.AddToString(ref textinfo, "T: VORHANDEN ", "T: RAMPE");

                        else if (signExtra == 2)
                            HelperX.AddToString(ref textinfo, "T: VORHANDEN ", "T: DUENGER    ");
                    }

                } else if (result == Lorreren_Type.Verbindungsobjekt) {
                    // Only codes 1 to 4 add text; the name stays the enum name.
                    if (int.TryParse(radiusText, out int connectionType)) {
                        if (connectionType == 1)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T:   Lorreren_Verbindungsobjekt_Abzweig");

                        else if (connectionType == 2)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T:   Lorreren_Verbindungsobjekt_Brücke");

                        else if (connectionType == 3)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T:   Lorreren_Verbindungsobjekt_Durchfahrt");

                        else if (connectionType == 4)
                            HelperX.AddToString(ref textinfo, "M_m:S                        ", "T:   Lorreren_Verbindungsobjekt_Durchfahrt_mit_Schranke");
                    }

                }

            } else if (dphk2dataparams.ContainsKey("T: OBJECTTYPE                ")) {
                // Used only when no Lorreren type key exists; the name becomes the optional
                // text-info value, a newline, then the object-type name, and a missing text value
                // leaves just the newline and the name.
                Lorreren_Objtype result2;
                Enum.TryParse(dphk2dataparams["T: OBJECTTYPE                "], out result2);
                dphk2dataparams.TryGetValue("T: NTF_TEXTINFO:             ", out string textInfoValue);
                textname = textInfoValue + "\n" + result2.ToString();
            }

            poiname = textname;
            poiinfo = textinfo;

            // The raw Info string is passed to HelperX.AddToString with a double newline, so the
            // source attributes stay attached to the composed info text.
            HelperX.AddToString(ref poiinfo, System.Environment.NewLine + System.Environment.NewLine, poi.Info);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IMarkEx ToInfoWaypointEx(Poi poi, RenderThemeEx renderthemeex) {
            // NameInfo leaves the POI untouched here, unlike ModifyPoisInfo, which writes the
            // results back.
            NameInfo(poi, out string textname, out string textinfo);

            // The style is the first one the theme marks as a POI style, or null when there is
            // none.
            var infowaypointex = new InfoWaypointEx(new Coordinate(poi.Lat, poi.Lon), textname, textinfo, renderthemeex.GetStyleRender(poi).Styles.Where(s => s.IsPoi).ToList().FirstOrDefault());
            return infowaypointex;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RenderThemeRuleMatch(string values, string value) {
            double firstValue = 0d;
            double secondValue = 0d;
            double singleValue = 0d;
            // Only when value contains this literal is it split on ';' into two numbers; otherwise
            // it is one number. Failed parses leave 0, and in the single-value case firstValue and
            // secondValue both stay 0.
            if (value.Contains("( TL<3,0||TL=99,0||BK<15||BK=99,0))||              ")) {
                var parts = value.Split(';');
                double.TryParse(parts[0], out firstValue);
                double.TryParse(parts[1], out secondValue);
            } else {
                double.TryParse(value, out singleValue);
            }

            // The checks run in this order and the first substring found decides; for example
            // value "7" returns true under the first key, and "-20" only under the fourth.
            if (values.Contains("T: ! T                      "))
                return singleValue > 0d && singleValue < 15d;

            else if (values.Contains("T: B                      "))
                return singleValue >= 15d || singleValue == 99d;

            else if (values.Contains("T: ! TB                     "))
                return singleValue < 0d && singleValue > -15d;

            else if (values.Contains("T: ! TBH                    "))
                return singleValue <= -15d || singleValue == -99d;

            else if (values.Contains("T: ! Platz                  ")) {
                // Worked cases: 5;50 gives largeEnough, 5;20 gives inBetween, and 2;50 gives
                // tooSmall. With both values 0 (also whenever the single-value path was used),
                // tooSmall and largeEnough are both true, so the outcome depends only on which
                // literal values contains.
                var tooSmall = firstValue < 3d || firstValue == 99d || secondValue < 15d || secondValue == 99d;
                var largeEnough = ((firstValue >= 3d && firstValue != 99d) || firstValue == 0d) && (secondValue == 0d || (secondValue >= 40d && secondValue != 99d));
                var inBetween = !tooSmall && !largeEnough;

                if (values.Contains("         ((TL>=3,0&&TL!=99,0)||(TL==0,0))&&((BK==0)||(BK>=40&&BK!=99,0))"))
                    return largeEnough;
                else if (values.Contains("         !(((TL>=3,0&&TL!=99,0)||(TL==0,0))&&((BK==0)||(BK>=40&&BK!=99,0)))&&\n         !((TL<3,0||TL=99,0||BK<15||BK=99,0))   "))
                    return inBetween;
                else if (values.Contains("         (TL<3,0||TL=99,0||BK<15||BK=99,0))           "))
                    return tooSmall;
            }

            // Reached when no rule key matches, and also when the Platz branch finds none of its
            // three condition literals.
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<RouteWaypoint> NewRwpListWithVerbindungspunkte(List<RouteWaypoint> resultdirections, Segment resulttrack) {
            // The map is opened from the first file matching the pattern anywhere under the app
            // data root, and the style filter is built once from styles whose Tags equal one of
            // two literals.
            if (_lorrerenMap == null) {
                _lorrerenMap = new VectorMap(new SQLite.SQLiteConnectionEx(Directory.GetFiles(PlatformDependant.AppDataRootFolder, "drpoi*.dphk2", SearchOption.AllDirectories).FirstOrDefault(), true, false));
                _lorrerenMap.OpenForRead(null, null);
                _poiFilter = new HashSet<int>(_lorrerenMap.GetAllStyles().Where(s => s.Tags == "T: Lorreren_Verbindungsobjekt_Abzweig" || s.Tags == "T:   Lorreren_Verbindungsobjekt_Brücke").Select(s => s.Id));
            }

            // Maximum distance from the track, in the unit returned by ClosestPoint's meters
            // output, for a POI to be included.
            var distance = 10;
            var waypoints = new List<Tuple<int, RouteWaypoint>>();
            var bb = resulttrack.BoundingBox;

            foreach (var poi in _lorrerenMap.GetPoisInArea(bb.North, bb.South, bb.East, bb.West, 18, _poiFilter, null).ToList()) {
                // ClosestPoint yields an index on the track, which becomes the sort key; -1 means
                // no point was found, and the POI is skipped.
                var result = resulttrack.ClosestPoint(new Coordinate(poi.Lat, poi.Lon), out var meters, 0, 0d);
                if (result > -1 && meters <= distance) {
                    var waypoint = poi.ToRWP("", null);
                    // A blank name together with Flags 1 is the marker that IsVp tests, and it is
                    // how RemoveVps later tells these inserted points apart from the route's own
                    // waypoints.
                    waypoint.Name = " ";
                    waypoint.Flags = 1;
                    waypoints.Add(new Tuple<int, RouteWaypoint>(result, waypoint));
                }
            }

            // Direction waypoints are kept regardless of their distance from the track; only a -1
            // index drops one.
            foreach (RouteWaypoint direction in resultdirections) {
                var result2 = resulttrack.ClosestPoint(direction.Coordinate, out var meters2, 0, 0d);
                if (result2 > -1) {
                    waypoints.Add(new Tuple<int, RouteWaypoint>(result2, direction));
                }
            }

            // OrderBy is stable, so a POI and a direction sharing an index stay in insertion
            // order, with the POI first. Example: directions at indexes 5 and 20 and a POI at 12
            // give 5, 12, 20.
            return waypoints.OrderBy((Tuple<int, RouteWaypoint> v) => v.Item1).ToList().Select((Tuple<int, RouteWaypoint> o) => o.Item2).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<RouteWaypoint> RemoveVps(List<RouteWaypoint> rwps) {
            // Any waypoint that has name " " and Flags 1 is removed, including one that was not
            // inserted by NewRwpListWithVerbindungspunkte.
            return rwps.Where(r => !r.IsVp()).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsVp(this RouteWaypoint rwp) {
            // Both conditions must hold; a blank name with other flags is kept.
            return rwp.Name == " " && rwp.Flags == 1;
        }
    }



    #endregion

}
