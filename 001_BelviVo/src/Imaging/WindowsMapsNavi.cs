/*
 * Computes road routes through an ordered list of stations with the platform's map route finder,
 * and turns the result into a track and a list of turn directions. CalcRoute or CalcRouteAsync
 * replace the shared status, keep only the stations, and start FindRoute. FindRoute turns the
 * profile into an optimization and restrictions, stores the found route and reports through
 * StatusAction. ResultTrack and ResultDirectons are built lazily from the stored route and cached
 * until a new route clears them. Location updates feed a DirectionsOnroad built from those cached
 * results, which works on the same status object.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Windows.Foundation.Collections;
using Windows.Services.Maps;

namespace Imaging
{
	public class WindowsMapsNavi: INavi, IDisposable
	{
		/// <summary>
		/// Markers searched for in a roundabout maneuver's instruction text to tell which exit it
		/// takes.
		/// </summary>
		const string RoundaboutExit1a = "EXIT1_A";
		const string RoundaboutExit1b = "EXIT1_B";
		const string RoundaboutExit2a = "EXIT2_A";
		const string RoundaboutExit2b = "EXIT2_B";
		const string RoundaboutExit3a = "EXIT3_A";
		const string RoundaboutExit3b = "EXIT3_B";

		public Action<NaviStatus> StatusAction { get; set; }

		public NaviStatus Status { get => status; }

		public OptionFlags Engine => OptionFlags.EngineOnroadMicrosoft;

		/// <summary>
		/// Wraps an already computed route, so no online search is needed before navigating.
		/// </summary>
		public static WindowsMapsNavi CreateFromRoute(Object route, List<RouteWaypoint> rwps)
		{
			Windows.Services.Maps.MapService.ServiceToken="YOUR_MAPS_SERVICE_TOKEN";

			return new WindowsMapsNavi((Route)route, rwps);
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// One status object per calculation; CalcRoute and CalcRouteAsync replace it, and
		/// FindRoute uses that replacement to detect a newer request.
		/// </summary>
		NaviStatus status = new NaviStatus();
		/// <summary>
		/// Route from the last successful search; ResultTrack and ResultDirectons derive their
		/// caches from it.
		/// </summary>
		MapRoute? mapRoute;
		Segment? track;
		readonly Segments alternativeSegments;
		IDirections? directionsOnroad;
		List<RouteWaypoint>? stations;
		List<RouteWaypoint>? directions;

		/// <summary>
		/// Results are marked ready only when the route carries a track; otherwise the status stays
		/// at its defaults.
		/// </summary>
		public WindowsMapsNavi(Route? route, List<RouteWaypoint> rwps)
		{
			if (route != null && route.Navitrack != null) {
				status.ResultOk = true;
				status.ResultSummary = route.Summary;
				ResultDirectons = rwps;
				track = new Segment(route.Navitrack);
			}
		}

		public List<MoreOptionFlags> GetSupportedOptions(Profile profile)
		{
			return new List<MoreOptionFlags>() { MoreOptionFlags.OptionAvoidFerries, MoreOptionFlags.OptionAvoidToll, MoreOptionFlags.OptionAvoidHighway };
		}

		/// <summary>
		/// Three profiles: fastest car, shortest car, and bicycle.
		/// </summary>
		public List<Profile> GetSupportedProfiles()
		{
			return new List<Profile>() {
				new(Engine | OptionFlags.VehicleCar | OptionFlags.VehicleFastest),
				new(Engine | OptionFlags.VehicleCar | OptionFlags.VehicleShortest),
				new(Engine | OptionFlags.VehicleBicycle)
			};
		}

		public NaviStatus ProcessNewLocation(Coordinate coordinate)
		{
			if (status.ResultOk) {
				// Created once on the first location after a result, so it binds to the track and
				// directions cached at that moment; a new search resets it to null.
				if (directionsOnroad == null) directionsOnroad = new DirectionsOnroad(ResultTrack, ResultDirectons, status);
				directionsOnroad.NewLocation(coordinate);
			}
			return status;
		}

		public void NewLocation(Coordinate coordinate, Action<NaviStatus> statusCallback)
		{
			if (status.ResultOk) {
				if (directionsOnroad == null) directionsOnroad = new DirectionsOnroad(ResultTrack, ResultDirectons, status);
				directionsOnroad.NewLocation(coordinate);
			}
			statusCallback(status);
		}

		/// <summary>
		/// Finishes synchronously for zero or one station and for too many stations; otherwise the
		/// search runs without being awaited and reports later through StatusAction.
		/// </summary>
		public void CalcRoute(List<RouteWaypoint> rwps, Profile profile)
		{
			status = new NaviStatus() { ResultOk = false };

			stations = RouteEx.JustStations(rwps);
			int cntmax = 250;
			if (stations.Count == 0) {
				mapRoute = null;
				directionsOnroad = null;
				ResultDirectons = null;
				track = null;
				status.ResultSummary = AppResources.TextEmpty;
				status.ResultOk = true;
				StatusAction(status);
				return;
			}
			else if (stations.Count == 1) {
				mapRoute = null;
				directionsOnroad = null;
				ResultDirectons = null;
				track = null;
				status.ResultSummary = DbHelper.CountRecords(EnumsConsts.eDatatypes.rwp, stations.Count);// $"1 stations";
				status.ResultOk = true;
				StatusAction(status);
				return;
			}
			else if (stations.Count > cntmax) {
				status.ResultSummary = string.Format(AppResources.TextTooMnyStations, cntmax);
				StatusAction(status);
				return;
			}

			status.IsBusy = true;
			status.ResultSummary = string.Format(AppResources.NaviCalculating, stations.Count.ToString(), "online");
			StatusAction(status);
			_ = FindRoute(stations, profile);
		}

	#region online routing

		/// <summary>
		/// Applies none of CalcRoute's station count checks and awaits the search directly.
		/// </summary>
		public async Task<NaviStatus> CalcRouteAsync(List<RouteWaypoint> rwps, Profile profile, ReportProgressDelegate? progress)
		{
			try
			{
				status = new NaviStatus() { ResultOk = false };
				stations = RouteEx.JustStations(rwps);
				status.IsBusy = true;
				await FindRoute(stations, profile);
			}
			catch (Exception ex)
			{
				status.Error = ex;

				StatusAction?.Invoke(status);
			}
			finally
			{
				status.IsBusy = false;
			}
			return status;
		}

		async Task FindRoute(List<RouteWaypoint> rwps, Profile profile)
		{
			MapRouteFinderResult result = null;
			// Captures this request's status; if another calculation replaces the field meanwhile,
			// this search drops its result instead of overwriting newer data.
			var current = status;
			try
			{
				var points = new List<Windows.Devices.Geolocation.Geopoint>();
				foreach (var rwp in rwps)
					points.Add(GeoConverter.ToGeopoint(rwp.Coordinate));

				// Bicycle profiles are sent as a walking route request, so the optimization and
				// avoidance options are not used.
				if (profile.HasFlag(OptionFlags.VehicleBicycle)) {
					result = await Windows.Services.Maps.MapRouteFinder.GetWalkingRouteFromWaypointsAsync(points);
				}
				else {
					MapRouteOptimization optimize = MapRouteOptimization.Time;
					if (profile.HasFlag(OptionFlags.VehicleShortest)) {
						optimize = MapRouteOptimization.Distance;
					}

					MapRouteRestrictions restrictions = MapRouteRestrictions.None;
					if (profile.HasOption(MoreOptionFlags.OptionAvoidToll)) {
						restrictions |= MapRouteRestrictions.TollRoads;
					}
					if (profile.HasOption(MoreOptionFlags.OptionAvoidFerries)) {
						restrictions |= MapRouteRestrictions.Ferries;
					}
					if (profile.HasOption(MoreOptionFlags.OptionAvoidHighway)) {
						restrictions |= MapRouteRestrictions.Highways;
					}

					result = null;
					result = await Windows.Services.Maps.MapRouteFinder.GetDrivingRouteFromWaypointsAsync(points, optimize, restrictions);
				}

				// A newer calculation has replaced the status; its own search reports instead.
				if (current != status) return;

				//this condition is for checking the status of the response is equal to 0 (or) success.
				//status =='0' then only we process the remaning data otherwise returns a message 
				//along with the status of actual response.
				if (result.Status == MapRouteFinderStatus.Success) {
					// Clears the caches of the previous route; the discarded reads below then
					// rebuild track and directions at once from the new route.
					mapRoute = result.Route;
					directionsOnroad = null;
					directions = null;
					track = null;
					status.ResultOk = true;
					status.ResultSummary = Summary;
					_ = ResultTrack;
					_ = ResultDirectons;
				}
				else {
					status.ResultSummary = result.Status.ToString();
				}

				status.IsBusy = false;
				StatusAction?.Invoke(status);
			}
			catch (Exception ex)
			{
				if (current != status) return;
				status.Error = ex;
				status.IsBusy = false;
				StatusAction?.Invoke(status);
			}
			finally
			{
				// Clears the busy flag on this request's own status even when a newer request has
				// replaced it.
				current.IsBusy = false;
			}
		}
		#endregion

		/// <summary>
		/// Also writes length, duration and point count into status as a side effect. Point count
		/// is legs plus one: three stations give two legs and report 3.
		/// </summary>
		string Summary {
			get
			{
				status.LengthMeters = mapRoute.LengthInMeters;
				status.DurationSeconds = mapRoute.EstimatedDuration.TotalSeconds;
				status.CountPoints = mapRoute.Legs.Count + 1;
				return string.Format(AppResources.TextRouteSummary, Units.ToStringDist(status.LengthMeters), Units.ToStringDuration(status.DurationSeconds, true), mapRoute.Legs.Count + 1);
			}
		}


		/// <summary>
		/// Built once per route from the maneuvers of every leg, with running totals of meters and
		/// seconds up to each maneuver.
		/// </summary>
		public List<RouteWaypoint> ResultDirectons {
			get
			{
				if (directions == null) {
					directions = new();

					if (mapRoute != null) {
						double lenall = 0;
						double secall = 0;
						RouteWaypoint rwp = null;
						// Polyline through the stations, used to match each stopover maneuver to
						// its nearest station.
						Segment segroute = new Segment(stations);
						double dremain = 0;
						foreach (var leg in mapRoute.Legs) {
							// Maneuvers carry no duration, so time is estimated from the leg's
							// average speed: a 10000 m leg taking 500 s gives 20 m/s, and a 400 m
							// maneuver adds 20 s.
							var avgSpeed = leg.LengthInMeters / leg.EstimatedDuration.TotalSeconds;
							foreach (var m in leg.Maneuvers) {
								var mt = ManType(m.Kind, m.InstructionText);
								if (mt == eManeuver.Start) {
									if (directions.Count == 0) {
										rwp = stations[0];
									}
									else {
										// A later leg's start maneuver is skipped, but its length
										// and time still enter the totals so later values stay
										// cumulative.
										lenall += m.LengthInMeters;
										secall += avgSpeed > 0 ? m.LengthInMeters / avgSpeed : 0;
										continue;   //skip Maneuver 'Origin' in any leg but first
									}
								}
								else if (mt == eManeuver.Destination)
									rwp = stations[stations.Count - 1];
								else if (mt == eManeuver.ViaPoint) {
									// Stopovers are mapped back to the station objects themselves,
									// so their totals and text are written onto the caller's
									// waypoints.
									int closest = segroute.ClosestPoint(new Coordinate(m.StartingPoint.Position.Latitude, m.StartingPoint.Position.Longitude), out dremain);
									rwp = stations[closest];
								}
								else {
									// Plain turns become new waypoints at the maneuver's starting
									// position.
									rwp = new RouteWaypoint();
									rwp.Lat = m.StartingPoint.Position.Latitude;
									rwp.Lon = m.StartingPoint.Position.Longitude;
									rwp.Flags = 262144;    //fake station
								}
								rwp.TotalMeters = lenall;
								rwp.TotalSeconds = secall;
								rwp.Info = (mt== eManeuver.Start? "From ": "")  + m.InstructionText;
								rwp.ManeuverType = mt;
								directions.Add(rwp);
								lenall += m.LengthInMeters;
								secall += avgSpeed > 0 ? m.LengthInMeters / avgSpeed : 0;
							}
						}
					}
					else
					{
						// Without a route, a single station is its own direction list; with zero
						// or several it stays empty.
						if (stations?.Count == 1)
							directions.Add(stations[0]);
					}
				}
				return directions;
			}
			set
			{
				directions = value;
			}
		}
		/// <summary>
		/// Built once per route from the route path's positions, altitude included; cleared
		/// together with the directions.
		/// </summary>
		public Segment? ResultTrack {
			get
			{
				if (track == null) {
					track = new Segment();

					if (mapRoute != null) {
						foreach (var pos in mapRoute.Path.Positions) {
							var tp = new Trackpoint() { Lat = pos.Latitude, Lon = pos.Longitude, Alt = pos.Altitude };
							track.Add(tp);
						}
					}
					else {
						// Without a route the track holds a single station or nothing.
						if (stations != null && stations.Count == 1) {
							track.Add(stations[0]);
						}
					}
				}

				return track;

			}
			set
			{
				track = value;
			}
		}

		/// <summary>
		/// Keep-left and keep-right map to plain turns, and both roundabout directions map to the
		/// same right-hand exit values.
		/// </summary>
		eManeuver ManType(MapRouteManeuverKind kind, string text)
		{
			switch (kind) {
				case MapRouteManeuverKind.Start:
					return eManeuver.Start;
				case MapRouteManeuverKind.Stopover:
					return eManeuver.ViaPoint;
				case MapRouteManeuverKind.End:
					return eManeuver.Destination;
				case MapRouteManeuverKind.UTurnLeft:
					return eManeuver.UTurnLeft;
				case MapRouteManeuverKind.UTurnRight:
					return eManeuver.UTurnRight;
				case MapRouteManeuverKind.TurnKeepLeft:
				case MapRouteManeuverKind.TurnLeft:
					return eManeuver.Left;
				case MapRouteManeuverKind.TurnKeepRight:
				case MapRouteManeuverKind.TurnRight:
					return eManeuver.Right;
				case MapRouteManeuverKind.TurnLightLeft:
					return eManeuver.SlightLeft;
				case MapRouteManeuverKind.TurnHardLeft:
					return eManeuver.SharpLeft;
				case MapRouteManeuverKind.TurnLightRight:
					return eManeuver.SlightRight;
				case MapRouteManeuverKind.TurnHardRight:
					return eManeuver.SharpRight;
				case MapRouteManeuverKind.FreewayLeaveLeft:
					return eManeuver.ExitLeft;
				case MapRouteManeuverKind.FreewayLeaveRight:
					return eManeuver.ExitRight;
				case MapRouteManeuverKind.TrafficCircleLeft:
				case MapRouteManeuverKind.TrafficCircleRight:
					// Exits are checked in order 1, 2, 3; text with no marker gives a plain
					// roundabout.
					if (text.Contains(RoundaboutExit1a) || text.Contains(RoundaboutExit1b))
						return eManeuver.RoundAboutRight1;
					else if (text.Contains(RoundaboutExit2a) || text.Contains(RoundaboutExit2b))
						return eManeuver.RoundAboutRight2;
					else if (text.Contains(RoundaboutExit3a) || text.Contains(RoundaboutExit3b))
						return eManeuver.RoundAboutRight3;
					else
						return eManeuver.RoundAbout;
			}
			// Kinds not listed, such as going straight, return None.
			return eManeuver.None;
		}

		public void SetAlternativeRoute(int index)
		{
		}

		public Segments? AlternativeSegments { get => alternativeSegments; }
	}
}
