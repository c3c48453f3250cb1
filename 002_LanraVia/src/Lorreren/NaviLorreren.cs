/*
 * Route calculation is delegated to a navigation engine built by a supplied factory delegate. This
 * class adds a second pass that inserts Verbindungspunkte derived from the first result. Status
 * and Engine are answered locally, while profiles, options, track and directions are read from the
 * created engine, so those members need the four-argument constructor. Live guidance and the
 * alternative-route members are not supported and throw.
 */
using LanraVia.Db;
using LanraVia.Diagnose;
using LanraVia.Geo;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static LanraVia.Geo.Units;

namespace LanraVia.Lorreren
{
    public class NaviLorreren
        : INavi, IDisposable
    {
        /// <summary>
        /// Both constructors assign this, so the Status getter's null-forgiving access does not
        /// return null.
        /// </summary>
        private NaviStatus? _status;

        public Action<NaviStatus>? StatusAction { get; set; }

        public NaviStatus Status
        {
            get { return _status!; }
        }

        public OptionFlags Engine
        {
            get { return OptionFlags.EngineOnroadQMR; }
        }

        private Segment _resultTrack = null!;


        private List<RouteWaypoint> _resultDirectons = null!;


        private List<INavi> _segmentNavi;

        private INavi? _naviQmr;
        private INavi? _naviTomtom;
        private IDirections? _directions;

        public NaviLorreren()
        {
            _status = new NaviStatus();
            _segmentNavi = new List<INavi>();
        }

        /// <summary>
        /// Builds the delegated engine from the route, the waypoints and the QMR file path given
        /// here; a NaviTomTom instance is also created from the same route and waypoints.
        /// </summary>
        public NaviLorreren(PlatformDependant.NaviQmrCreateDelegate createqmrnaviproc, Route route,
                          List<RouteWaypoint> rwps, string qmrfile)
        {
            _status = new NaviStatus();
            _segmentNavi = new List<INavi>();

            _naviQmr = createqmrnaviproc.Invoke(route, rwps, qmrfile);
            _naviTomtom = new NaviTomTom(route, rwps);
        }

        public void Dispose()
        {
        }

        //
        // return all avaliable options for the given profile
        //
        public List<MoreOptionFlags> GetSupportedOptions(Profile profile)
        {
            return _naviQmr!.GetSupportedOptions(profile);
        }

        //
        // return a list of profile format db.profiles
        //
        public List<Profile> GetSupportedProfiles()
        {
            return _naviQmr!.GetSupportedProfiles();
        }

        public Segment ResultTrack
        {
            get { return _naviQmr!.ResultTrack; }
            // Assignments are ignored; the track is always read from the delegated engine.
            set { }
        }

        public List<RouteWaypoint> ResultDirectons
        {
            get { return _naviQmr!.ResultDirectons; }

            set { _naviQmr!.ResultDirectons = value; }
        }

        public async Task<NaviStatus> CalcRouteAsync(List<RouteWaypoint> rwps,
                                                     Profile profile,
                                                     ReportProgressDelegate? progress)
        {
            // The delegated engine first sees only the waypoints that remain after
            // LorrerenTools.RemoveVps; the Verbindungspunkte are derived afterwards from its
            // result.
            var rwpsNoVps = LorrerenTools.RemoveVps(rwps);

            var res = await _naviQmr!.CalcRouteAsync(rwpsNoVps, profile, progress);
            if (res.ResultOk)
            {
                // ResultDirectons and ResultTrack here return the first pass result from the
                // delegated engine. A second pass runs only when the derived list has more entries
                // than the input, for example 5 against 3, and its status then replaces the first
                // one.
                var rwpsWithVps = LorrerenTools.NewRwpListWithVerbindungspunkte(ResultDirectons, ResultTrack);
                if (rwpsWithVps.Count > rwpsNoVps.Count)
                {
                    // recalc with all vps
                    res = await _naviQmr!.CalcRouteAsync(rwpsWithVps, profile, progress);
                }
            }

            return res;
        }


        /// <summary>
        /// Position-driven guidance and alternative routes are not offered by this class; this
        /// member and the ones below throw NotSupportedException when called.
        /// </summary>
        public NaviStatus ProcessNewLocation(Coordinate newlocation)
        {
            throw new NotSupportedException();
        }
        
        public void CalcRoute(List<RouteWaypoint> rwps, Profile profile)
        {
            throw new NotSupportedException();
        }

        public void NewLocation(Coordinate newlocation, Action<NaviStatus> locationaction)
        {
            throw new NotSupportedException();
        }

        public Geo.Segments AlternativeSegments
        {
            get { throw new NotSupportedException(); }
        }

        public void SetAlternativeRoute(int index)
        {
            throw new NotSupportedException();
        }
    }
}
