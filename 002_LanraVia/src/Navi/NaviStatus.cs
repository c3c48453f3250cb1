/*
 * Holds the state of one navigation step and of a computed route, and turns the traffic sections
 * attached to a route into display text, map styles and map hits. NaviStatus is a mutable record.
 * Assigning ResultSummaries also fills RoutesCount and ResultSummary, LostRoute needs two true
 * assignments in a row before it reports a lost route, and Clear resets the guidance flags between
 * runs. MoreData owns a list of Section objects and derives its summary, details, icon and hits
 * from that list, using one shared rule for whether any traffic exists. Each Section maps its type
 * and category strings to a style and to localized text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Db;
using LanraVia.Db.Statistic;
using System.Runtime.CompilerServices;
using LanraVia.Localization;
using LanraVia.Db.Style;

namespace LanraVia.Navi
{
    public class NaviStatus : IStatistic
    {
        private bool _ok;
        private bool _busy;
        private List<string> _resultSummaries;
        private int _routesCount;
        private MoreData _moreData;
        private string _resultSummary;
        public eManeuver Symbol;
        public double SymbolRotation;
        public string NextInfo1;
        public string NextInfo2;
        public string NextInfo3;
        public bool OffroadNavi;
        public int RoundaboutExit;
        private string _nextDistanceText;
        public string NextDirectionText;

        /// <summary>
        /// Builds a new instance on every read, so a caller that changes it does not affect other
        /// callers; ResultOk is false and the constructor defaults still apply.
        /// </summary>
        public static NaviStatus Empty { [MethodImpl(MethodImplOptions.NoInlining)] get => new NaviStatus{ResultOk = false}; }

        public bool ResultOk { [MethodImpl(MethodImplOptions.NoInlining)] get => _ok; [MethodImpl(MethodImplOptions.NoInlining)] set => _ok = value; }

        public bool IsBusy { [MethodImpl(MethodImplOptions.NoInlining)] get => _busy; [MethodImpl(MethodImplOptions.NoInlining)] set => _busy = value; }

        public List<string> ResultSummaries
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => _resultSummaries;
            // Keeps three values in step: RoutesCount becomes the list size and ResultSummary its
            // first entry. A null list throws on Count and an empty one throws from First, so at
            // least one summary must be assigned.
            [MethodImpl(MethodImplOptions.NoInlining)] set {
                _resultSummaries = value;
                RoutesCount = value.Count;
                ResultSummary = _resultSummaries.First();
            }
        }

        public int RoutesCount { [MethodImpl(MethodImplOptions.NoInlining)] get => _routesCount; [MethodImpl(MethodImplOptions.NoInlining)] set => _routesCount = value; }

        public MoreData MoreData { [MethodImpl(MethodImplOptions.NoInlining)] get => _moreData; [MethodImpl(MethodImplOptions.NoInlining)] set => _moreData = value; }

        public string ResultSummary { [MethodImpl(MethodImplOptions.NoInlining)] get => _resultSummary; [MethodImpl(MethodImplOptions.NoInlining)] set => _resultSummary = value; }

        public string DestDistanceText;
        public string DestArrivalText;
        public string DestArrivalTextShort;
        public Exception Error;
        public bool Arrived;
        /// <summary>
        /// Counts consecutive LostRoute = true assignments; only the LostRoute setter and Clear
        /// change it.
        /// </summary>
        private int _lostcount;
        public double LostBackDist;
        public double LostBackCourse;
        public bool NeedImmidiateRecalc;
        public int NextManeuverIndex;
        public int LastRwpPosPassed;
        public string NextDistanceText { [MethodImpl(MethodImplOptions.NoInlining)] get => _nextDistanceText; [MethodImpl(MethodImplOptions.NoInlining)] set => _nextDistanceText = value; }
        public string SpeechText;
        public bool SayitNow;
        public bool DontTalk;
        public double NextDistMeter;
        public double DestDistMeter;
        public double TotalDistMeter0;
        public double TotalDistMeter;
        public double DistanceTravelledRoadbookMeter;
        public double NextSeconds;
        public double DestSeconds;
        public double TotalSeconds;
        public double NextBearingDegree;
        public int NextTrpIndex;
        public int TrpPointsToGo;
        public float MinAutozoom;
        public float Autozoom;
        public double AutozoomAreaWidth;
        public bool NeedStartZoom;
        /// <summary>
        /// True whenever an exception is stored in Error, whatever ResultOk says.
        /// </summary>
        public bool IsError { [MethodImpl(MethodImplOptions.NoInlining)] get => Error != null; }

        public bool bs_jetzt;
        public bool bs_100;
        public bool bs_500;
        public bool bs_1000;
        public bool bs_2000;
        public bool bs_offroute;
        public bool bs_wrongdirection;
        public bool bs_closetodest;
        /// <summary>
        /// Reports true only from the second consecutive true assignment: one assignment gives a
        /// count of 1 and false, a second gives 2 and true. Assigning false resets the count and
        /// zeroes LostBackDist and LostBackCourse.
        /// </summary>
        public bool LostRoute
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => _lostcount > 1;
            [MethodImpl(MethodImplOptions.NoInlining)] set { if (value) { _lostcount++; } else { _lostcount = 0; LostBackDist = 0; LostBackCourse = 0; } }
        }

        public bool navi_wrongdirection;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitFromRoute(RouteEx route)
        {
        }
        private double _lengthMeters;

        public double LengthMeters { [MethodImpl(MethodImplOptions.NoInlining)] get => _lengthMeters; [MethodImpl(MethodImplOptions.NoInlining)] set => _lengthMeters = value; }

        private double _durationSeconds;

        public double DurationSeconds { [MethodImpl(MethodImplOptions.NoInlining)] get => _durationSeconds; [MethodImpl(MethodImplOptions.NoInlining)] set => _durationSeconds = value; }

        private DateTime _startTime;

        public DateTime StartTime { [MethodImpl(MethodImplOptions.NoInlining)] get => _startTime; [MethodImpl(MethodImplOptions.NoInlining)] set => _startTime = value; }

        private int _countPoints;

        public int CountPoints { [MethodImpl(MethodImplOptions.NoInlining)] get => _countPoints; [MethodImpl(MethodImplOptions.NoInlining)] set => _countPoints = value; }

        private Statistics _statistics;

        public Statistics Statistics { [MethodImpl(MethodImplOptions.NoInlining)] get => _statistics; [MethodImpl(MethodImplOptions.NoInlining)] set => _statistics = value; }

        private string _statisticsXml;

        public string StatisticsXml { [MethodImpl(MethodImplOptions.NoInlining)] get => _statisticsXml; [MethodImpl(MethodImplOptions.NoInlining)] set => _statisticsXml = value; }

        /// <summary>
        /// Resets the bs_ flags, the lost-route state, arrival and zoom; route results, texts,
        /// distances, SayitNow, DontTalk and bs_closetodest keep their values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            _lostcount = 0;
            bs_jetzt = false;
            bs_100 = false;
            bs_500 = false;
            bs_1000 = false;
            bs_2000 = false;
            bs_offroute = false;
            bs_wrongdirection = false;
            // Zeroing _lostcount alone would leave the lost-back values set; the false assignment
            // also clears LostBackDist and LostBackCourse.
            LostRoute = false;
            navi_wrongdirection = false;
            Arrived = false;
            // Autozoom returns to 15 and TrpPointsToGo to int.MaxValue, the same start value the
            // constructor sets.
            Autozoom = 15;
            TrpPointsToGo = int.MaxValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NaviStatus()
        {
            // SayitNow starts true, but Clear does not restore it.
            SayitNow = true;
            TrpPointsToGo = int.MaxValue;
        }
    }


    public class MoreData
    {
        private List<Section> _sections;
        public List<Section> Sections { [MethodImpl(MethodImplOptions.NoInlining)] get => _sections; [MethodImpl(MethodImplOptions.NoInlining)] set => _sections = value; }

        /// <summary>
        /// A section counts as traffic when it has any delay or its category is CLOSED; a null list
        /// gives false. Every getter and FindAtSection below checks this first.
        /// </summary>
        public bool HasTraffic { [MethodImpl(MethodImplOptions.NoInlining)] get => Sections != null && Sections.Any(s => s.DelaySeconds > 0 || s.SimpleCategorie == "CLOSED"); }

        public string TrafficSummary
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // With no traffic, a null list yields an empty string, while an existing list with
                // no traffic yields the no-messages text.
                if (HasTraffic == false) { return Sections == null ? string.Empty : AppResources.NoMessagesOnRoute; }

                // Both sums run over every section, including sections with no delay, such as
                // alternatives.
                double delay = Sections.Sum(s => s.DelaySeconds);
                double distance = Sections.Sum(s => s.LengthMeter);
                var trafCount = Sections.Count(s => s.DelaySeconds > 0);
                // The count prefix appears only for more than one delayed section. Both figures
                // round up by truncating and adding one: 2500 m gives 3 km and 130 s gives 3
                // minutes, and an exact 2000 m still gives 3 km.
                return string.Format(AppResources.TrafficSummary, trafCount > 1 ? string.Format(AppResources.Messages + ":" + " {0}", trafCount) : "", Math.Truncate(distance / 1000) + 1, Math.Truncate(delay / 60) + 1);
            }
        }

        public string TrafficDetails
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (HasTraffic == false) { return Sections == null ? string.Empty : AppResources.NoMessagesOnRoute; }

                // Only delayed sections that start after the route origin are listed; a delayed
                // section with BeginInRouteMeter 0 appears in neither list.
                var delayed = Sections.Where(s => s.DelaySeconds > 0 && s.BeginInRouteMeter > 0 ).ToList();
                var details = delayed.Count > 1 ? string.Format(AppResources.Messages + Environment.NewLine, delayed.Count) : "";
                foreach (var si in delayed) { HelperX.AddLine(ref details, si.TrafficInfo + Environment.NewLine); }

                // Sections with no delay that start at 0 are treated as detours.
                var detours = Sections.Where(s => s.DelaySeconds == 0 && s.BeginInRouteMeter == 0).ToList();
                var detourtext = detours.Count > 0 ? AppResources.TrafficDetour + ": " + Environment.NewLine : "";
                // Skips text already present. An empty TrafficInfo, as for non-incident sections,
                // is always contained, so it adds nothing.
                foreach (var si in detours) { if (!detourtext.Contains(si.TrafficInfo)) { HelperX.AddLine(ref detourtext, si.TrafficInfo + Environment.NewLine); } }

                // The detour block, header included, follows the delay lines.
                HelperX.AddLine(ref details, detourtext);
                return details;
            }
        }

        public string TrafficButtonIcon
        {
            // Picks the icon file from the same HasTraffic rule as the texts.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => HasTraffic == false ? "label_warnung_aus_border.png" : "label_warnung_border.png";
        }

        /// <summary>
        /// Adds matching sections to hits, which must be non-null. A Trackpoint matches at most one
        /// section by route distance, a coordinate can match several by line distance, and other
        /// parameter types add nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FindAtSection(object parameter, double delta, List<IMarkEx> hits)
        {
            if (HasTraffic == false) { return; }

            if (parameter is Trackpoint)
            {
                var d = (parameter as Trackpoint).TotalMeters;
                // A trackpoint at distance 0 or less is never matched.
                if (d > 0)
                {
                    // Takes the first section whose range from BeginInRouteMeter to
                    // BeginInRouteMeter + LengthMeter contains the trackpoint distance.
                    var s = Sections.FirstOrDefault(ss => HelperX.IsBetween(d, ss.BeginInRouteMeter, ss.BeginInRouteMeter + ss.LengthMeter));
                    if (s != null) { hits.Add(new InfoWaypointEx(null, s.TrafficInfoShort, s.TrafficInfo, s.Style)); }
                }
            }
            else if (parameter is Geo.Coordinate)
            {
                var c = parameter as Geo.Coordinate;
                foreach (var s in Sections)
                {
                    // Every section whose segment HitLine reports a hit within delta is added,
                    // alternatives included.
                    if (s.Segment.HitLine(c, delta, true) >= 0) { hits.Add(new InfoWaypointEx(null, s.TrafficInfoShort, s.TrafficInfo, s.Style)); }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearAlternatives()
        {
            // A null list is left as it is.
            Sections?.RemoveAll(s => s.SectionType == "Alternative");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MoreData()
        {
            // Starts with an empty list, so Sections is non-null unless a caller assigns null.
            _sections = new List<Section>();
        }

        public class Section
        {
            private Geo.Segment _segment;

            public Geo.Segment Segment { [MethodImpl(MethodImplOptions.NoInlining)] get => _segment; [MethodImpl(MethodImplOptions.NoInlining)] set => _segment = value; }

            private string _sectionType;

            public string SectionType { [MethodImpl(MethodImplOptions.NoInlining)] get => _sectionType; [MethodImpl(MethodImplOptions.NoInlining)] set => _sectionType = value; }

            private string _simpleCategorie;

            public string SimpleCategorie { [MethodImpl(MethodImplOptions.NoInlining)] get => _simpleCategorie; [MethodImpl(MethodImplOptions.NoInlining)] set => _simpleCategorie = value; }

            private double _beginInRouteMeter;

            public double BeginInRouteMeter { [MethodImpl(MethodImplOptions.NoInlining)] get => _beginInRouteMeter; [MethodImpl(MethodImplOptions.NoInlining)] set => _beginInRouteMeter = value; }

            private double _lengthMeter;

            public double LengthMeter { [MethodImpl(MethodImplOptions.NoInlining)] get => _lengthMeter; [MethodImpl(MethodImplOptions.NoInlining)] set => _lengthMeter = value; }

            private double _delaySeconds;

            public double DelaySeconds { [MethodImpl(MethodImplOptions.NoInlining)] get => _delaySeconds; [MethodImpl(MethodImplOptions.NoInlining)] set => _delaySeconds = value; }

            /// <summary>
            /// Each section gets its own new segment, so Segment is non-null until it is
            /// reassigned.
            /// </summary>
            public Section() => _segment = new Geo.Segment();

            public Qmv.SingleStyle Style
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    // An incident is styled by category, and any category other than the three
                    // checked below gets the warning style.
                    if (SectionType == "Incident")
                    {
                        if (SimpleCategorie == "CONGESTION") {
                            return StyleExtensions.StauStyle;
                        }
                        if (SimpleCategorie == "CONSTRUCTION") {
                            return StyleExtensions.BaustelleStyle;
                        }
                        if (SimpleCategorie == "CLOSED") {
                            return StyleExtensions.RoadClosedStyle;
                        }
                        return StyleExtensions.WarnungStyle;
                    }
                    else if (SectionType == "Alternative")
                    {
                        // An alternative uses the default alternative-route style converted to an
                        // inner line style with 1f.
                        return DefaultStyles.GetDefaultStyle(DefaultStyles.StyleTypes.AlternativeRoute).ToInnerLineStyle(1f);
                    }
                    // Any other section type has no style, so hits built from it carry a null
                    // style.
                    return null;
                }
            }

            public string TrafficInfo
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    if (SectionType == "Incident")
                    {
                        if (DelaySeconds > 0)
                        {
                            if (BeginInRouteMeter > 0)
                            {
                                string format = AppResources.TrafficInfo0;
                                string type = SimpleCategorie == "CONGESTION" ? AppResources.Congestion : (SimpleCategorie == "CONSTRUCTION" ? AppResources.TrafficConstruction : AppResources.Incident);
                                // Position is whole kilometres by the int cast, while delay and
                                // length round up: a start at 12,800 m, 130 s and 900 m give 12
                                // km, 3 minutes and 1 km.
                                return string.Format(format, type, (int)(BeginInRouteMeter / 1000), Math.Truncate(DelaySeconds / 60) + 1, Math.Truncate(LengthMeter / 1000) + 1);
                            }
                            else
                            {
                                // Without a position, the second format drops the kilometre
                                // argument.
                                string format = AppResources.TrafficInfo1;
                                string type = SimpleCategorie == "CONGESTION" ? AppResources.Congestion : (SimpleCategorie == "CONSTRUCTION" ? AppResources.TrafficConstruction : AppResources.Incident);
                                return string.Format(format, type, Math.Truncate(DelaySeconds / 60) + 1, Math.Truncate(LengthMeter / 1000) + 1);
                            }
                        }
                        // An incident with no delay shows the closed text for CLOSED; any other
                        // category shows the raw SectionType, which is "Incident".
                        if (SimpleCategorie == "CLOSED") { return AppResources.TrafficClosed; }
                        return SectionType;
                    }
                    // Non-incident sections give empty text.
                    return string.Empty;
                }
            }

            public string TrafficInfoShort
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    string s = "";
                    if (SectionType == "Incident")
                    {
                        // Incidents start with the traffic label, and other types with their
                        // SectionType in proper case.
                        HelperX.AddToString(ref s, " ", AppResources.TextTraffic);
                    }
                    else
                    {
                        HelperX.AddToString(ref s, " ", SectionType.ToProperCase(true));
                    }
                    // Any category other than CONGESTION and CONSTRUCTION, CLOSED included, gets
                    // the incident label.
                    HelperX.AddToString(ref s, " ", SimpleCategorie == "CONGESTION" ? AppResources.Congestion : (SimpleCategorie == "CONSTRUCTION" ? AppResources.TrafficConstruction : AppResources.Incident));
                    return s;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override bool Equals(object obj)
            {
                // obj must be a non-null Section: the direct cast throws for another type, and
                // null fails on the first member access.
                var s = (Section)obj;
                // Equality ignores SectionType and Segment, so two sections with the same
                // position, length, category and delay compare equal.
                return BeginInRouteMeter == s.BeginInRouteMeter && LengthMeter == s.LengthMeter && SimpleCategorie == s.SimpleCategorie && DelaySeconds == s.DelaySeconds;
            }

        }
    }
}
