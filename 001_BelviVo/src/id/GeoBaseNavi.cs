/*
 * Wraps a Telogis GeoBase route calculation behind the INavi interface and turns its directions
 * into this program's waypoints and track. CalcRouteAsync picks a routing strategy from the
 * profile, passes the waypoints in as start, stops and end, and stores the resulting directions.
 * ResultDirectons and ResultTrack then build their lists from those directions on first read and
 * cache them. A route restored through the constructor or Joe skips calculation and supplies its
 * waypoints and track directly. Location updates go to a DirectionsOnroad created on first use,
 * which is handed the same NaviStatus instance that the public methods return.
 */
using System;
using Telogis.GeoBase;
using System.Threading.Tasks;
using LanraVia.Navi;
using LanraVia.Db;
using Telogis.GeoBase.Routing;
using LanraVia.Navi.Profiles;
using System.Collections.Generic;
using System.Linq;
using LanraVia;
using LanraVia.Localization;
using System.IO;
using LanraVia.Geo;
using System.Text.RegularExpressions;

namespace id
{
	public class GeoBaseNavi : INavi, IDisposable
	{
		private Telogis.GeoBase.Routing.Route navRoute;
		private Telogis.GeoBase.Routing.Directions directions;
		/// <summary>
		/// Waypoints of the last CalcRouteAsync call; ResultDirectons maps departure and arrival
		/// movements back onto these objects.
		/// </summary>
		private List<RouteWaypoint> waypoints;
		private List<RouteWaypoint> resultDirections;
		private Segment resultTrack;
		private DirectionsOnroad onroad;
		private NaviStatus status;
		private Action<NaviStatus> statusAction;
		/// <summary>
		/// Set from the profile before each calculation and read by CustomCost while the route is
		/// computed.
		/// </summary>
		private bool avoidHighways;
		private bool calmingDevices;

		public Action<NaviStatus> StatusAction
		{
			get { return statusAction; }
			set { statusAction = value; }
		}

		public NaviStatus Status
		{
			get { return status; }
		}

		public OptionFlags Engine
		{
			get { return OptionFlags.NaviKsj; }
		}


		/// <summary>
		/// The explicit cast throws InvalidCastException for a non-null object that is not a
		/// LanraVia.Db.Route; null passes through and yields a status with no result.
		/// </summary>
		public static GeoBaseNavi Joe(object route, List<RouteWaypoint> rwp)
		{
			var rt = (LanraVia.Db.Route)route;

			return new GeoBaseNavi(rt, rwp);
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Only a stored route with a Navitrack sets ResultOk; otherwise the status keeps whatever
		/// NaviStatus starts with.
		/// </summary>
		public GeoBaseNavi(LanraVia.Db.Route route, List<RouteWaypoint> rwp)
		{
			status = new NaviStatus();
			if (route != null && route.Navitrack != null)
			{
				status.ResultOk = true;
				status.ResultSummary = route.Summary;
				ResultDirectons = rwp;
				resultTrack = new Segment(route.Navitrack);
			}
		}

		public List<MoreOptionFlags> GetSupportedOptions(Profile profile)
		{
			return new List<MoreOptionFlags>
			{
				MoreOptionFlags.NaviKsjAvoidFerries, MoreOptionFlags.NaviKsjAvoidTollRoads,
				MoreOptionFlags.NaviKsjAvoidHighways, MoreOptionFlags.NaviKsjCalmingDevices
			};
		}

		public List<Profile> GetSupportedProfiles()
		{
			return new List<Profile>
			{
				new Profile(Engine | OptionFlags.NaviKsj_ProfilCar|OptionFlags.NaviKsjFastestRoute),
				new Profile(Engine | OptionFlags.NaviKsj_ProfilCar|OptionFlags.NaviKsjShortestRoute),
				new Profile(Engine | OptionFlags.NaviKsj_ProfilWalk), 
			};
		}

		public NaviStatus ProcessNewLocation(Coordinate coo)
		{
			if (!status.ResultOk)
				return status;

			// Created lazily from the current track and directions; CalculateRoute sets onroad
			// back to null so a new route gets a new instance.
			if (onroad == null)
				onroad = new DirectionsOnroad(ResultTrack, ResultDirectons, status);

			onroad.NewLocation(coo);

			return status;
		}

		public void NewLocation(Coordinate coo, Action<NaviStatus> callback)
		{
			if (status.ResultOk)
			{
				if (onroad == null)
					onroad = new DirectionsOnroad(ResultTrack, ResultDirectons, status);

				onroad.NewLocation(coo);
			}

			// Unlike ProcessNewLocation's early return, the callback runs even without a valid
			// result and receives the unchanged status.
			callback(status);
		}

		public void CalcRoute(List<RouteWaypoint> rwp, Profile profile)
		{
			throw new NotSupportedException();
		}

		public async Task<NaviStatus> CalcRouteAsync(List<RouteWaypoint> rwps, Profile profile, ReportProgressDelegate progress)
		{
			// Stored before calculating because ResultDirectons reads these entries when it builds
			// the direction list.
			waypoints = rwps;
			await CalculateRoute(rwps, profile);

			// Progress is reported only after the calculation has finished.
			if (profile != null && profile.QuickCalc && progress != null)
				progress(string.Format(AppResources.NaviCalculating, Path.GetFileName(profile.RouterDb)), eReportStatus.Progress, (int)eReportStatusIcon.Information);

			return status;
		}

		private async Task CalculateRoute(List<RouteWaypoint> rwps, Profile profile)
		{
			try
			{
				navRoute = new Telogis.GeoBase.Routing.Route();
				directions = null;
				Telogis.GeoBase.Routing.RoutingStrategy strategy;
				// Each of the three profiles from GetSupportedProfiles maps to one strategy; any
				// other flag combination throws, and the catch block stores that exception in
				// status.Error.
				if (profile.IsWalking)
					strategy = new Telogis.GeoBase.Routing.RoutingStrategyForPedestrian();
				else if (profile.HasFlag(OptionFlags.NaviKsj_ProfilCar) && profile.HasFlag(OptionFlags.NaviKsjFastestRoute))
					strategy = new Telogis.GeoBase.Routing.RoutingStrategyFastest();
				else if (profile.HasFlag(OptionFlags.NaviKsj_ProfilCar) && profile.HasFlag(OptionFlags.NaviKsjShortestRoute))
					strategy = new Telogis.GeoBase.Routing.RoutingStrategyShortest();
				else
					throw new Exception("Kein Datenbankupgrade für ksj möglich.");

				// The avoid options are inverted into the strategy's Use flags. Highway avoidance
				// and calming devices have no strategy flag, so CustomCost handles them.
				strategy.UseFerries = profile.HasOption(MoreOptionFlags.NaviKsjAvoidFerries) == false;
				strategy.UseTollRoads = profile.HasOption(MoreOptionFlags.NaviKsjAvoidTollRoads) == false;
				avoidHighways = profile.HasOption(MoreOptionFlags.NaviKsjAvoidHighways);
				calmingDevices = profile.HasOption(MoreOptionFlags.NaviKsjCalmingDevices);
				strategy.CustomCostFunction = CustomCost;

				navRoute.Strategy = strategy;


				// With one waypoint only Start is set, and with two, Start and End. Every entry in
				// between becomes a stop in list order.
				for (var i = 0; i < rwps.Count; i++)
				{
					RouteWaypoint rp = rwps[i];
					var rwp = new RouteStop(rp.Lat, rp.Lon);

					if (i == 0)
						navRoute.Start = rwp;
					else if (i == rwps.Count - 1)
						navRoute.End = rwp;
					else
						navRoute.AddStop(rwp);
				}

				Telogis.GeoBase.Routing.VehicleSpec vs = new Telogis.GeoBase.Routing.VehicleSpec();
				vs.VehicleType = Telogis.GeoBase.Routing.VehicleType.Car;
				navRoute.VehicleSpec = vs;

				navRoute.ForceRecalculate();

				directions = navRoute.GetDirections(Telogis.GeoBase.Navigation.UnitSystem.Metric, AppResources.ResourceLanguage);
				directions.MessagesBundle = bSL.LoT();

				// Clearing the cached results makes ResultDirectons and ResultTrack rebuild from
				// the new directions on their next read.
				onroad = null;
				resultDirections = null;
				resultTrack = null;

				// Summary must run after directions is set, because it reads the totals from it
				// and writes them into status.
				status.ResultOk = true;
				status.ResultSummary = Summary;
			}
			catch (Exception dex)
			{
				// The error is stored and pushed to StatusAction if one is set; the finally block
				// clears IsBusy on both paths.
				status.Error = dex;
				if (StatusAction != null)
					StatusAction(status);
			}
			finally
			{
				status.IsBusy = false;
			}

		}

		/// <summary>
		/// The first two rules return early, so a highway link gets only factor 4 and none of the
		/// later adjustments. A ferry of type 'B' gets 60000 added to its time and factor 2, then
		/// still reaches the unpaved check.
		/// </summary>
		private void CustomCost(CustomRoutingInfo info, ref LinkCost cost)
		{
			if (avoidHighways
				&& info.Flags.AR_PEDEST == false
				&& info.Flags.FUNC_CLASS <= 2)
			{
				AddCostFactor(ref cost, 4f);
				return;
			}

			if (calmingDevices
				&& info.Flags.URBAN)
			{
				AddCostFactor(ref cost, 2f);
				return;
			}

			if (info.Flags.FERRY_TYPE == 'B')
			{
				cost.addTime(60000);
				AddCostFactor(ref cost, 2f);
			}

			if (info.Flags.PAVED)
				return;

			// Unpaved links get time added: Length 50 gives spd 500 and addTime(500). No cost
			// factor is applied here.
			float spd = info.Length * 10.0f;
			cost.addTime((int)spd);
		}

		/// <summary>
		/// Example: cost 1000 with factor 4 gives 4000, which is passed to addCost. A product at or
		/// above 4294967295, the largest UInt32, is not converted, and the link is marked
		/// undesirable instead.
		/// </summary>
		private void AddCostFactor(ref LinkCost cost, float factor)
		{
			double value = (float)cost.Cost * factor;
			if (value < 4294967295)
				cost.addCost(Convert.ToUInt32(value));
			else
				cost.UndesirableLink = true;
		}

		private string Summary
		{
			get
			{
				// The distance is requested in kilometers and scaled, so 12.5 km becomes 12500
				// meters.
				status.LengthMeters = directions.GetTotalDistance(Telogis.GeoBase.DistanceUnit.Kilometer) * 1000.0;
				status.DurationSeconds = directions.GetTotalTime().TotalSeconds;
				status.CountPoints = directions.Count;
				return string.Format(AppResources.TextRouteSummary, LanraVia.Geo.Units.ToStringDist(status.LengthMeters), LanraVia.Geo.Units.ToStringDuration(status.DurationSeconds), status.CountPoints);
			}
		}

		/// <summary>
		/// Built once from the directions and cached until CalculateRoute or the setter replaces
		/// it. Non-movement entries are skipped, and ordinary movements become new waypoints named
		/// by their position.
		/// </summary>
		public List<LanraVia.Db.RouteWaypoint> ResultDirectons
		{
			get
			{
				if (resultDirections == null)
				{
					double dist = 0.0;
					double time = 0.0d;
					int lastWp = 0;

					resultDirections = new List<LanraVia.Db.RouteWaypoint>();

					if (directions != null)
						for (int i = 0; i < directions.Count; i++)
						{
							var dir = directions[i] as Movement;
							if (dir == null)
								continue;

							LanraVia.Db.RouteWaypoint rp = null;

							// Only the first departure is kept; any later departure is skipped.
							if (dir.IsDeparture)
							{
								if (resultDirections.Count > 0)
									continue;
								rp = waypoints.First();
							}
							else if (dir.IsArrival)
							{
								// An arrival before the final entry is an intermediate stop. With
								// waypoints A, B and C, the first such arrival sets lastWp to 1
								// and takes B, and the closing arrival takes C through Last.
								if (i < directions.Count - 1)
								{
									lastWp++;
									rp = waypoints[lastWp];
								}
								else
									rp = waypoints.Last();
							}
							else
								rp = new LanraVia.Db.RouteWaypoint()
								{
									Name = "#" + (i + 1).ToString(),
									Lat = dir.Location.Lat,
									Lon = dir.Location.Lon,
									Flags = 262144
								};

							// Running totals: movements of 200 m and 300 m give the second entry
							// TotalMeters 500. Reused input waypoints are reference objects, so
							// these assignments also change the caller's entries.
							dist += dir.Distance.Value;
							time += dir.Time.TotalSeconds;
							rp.TotalMeters = dist;
							rp.TotalSeconds = (int)time;
							rp.Info = ReplaceKeywords(dir.Instructions);
							rp.Maneuver = (int)ConvertToNaviManeuver(dir.MovementType);

							resultDirections.Add(rp);
						}
					else if (waypoints?.Count == 1)
						resultDirections.Add(waypoints[0]);
				}
				return resultDirections;

			}
			set
			{
				resultDirections = value;
			}
		}

		public Segment ResultTrack
		{
			get
			{
				if (resultTrack == null)
				{
					if (directions != null)
					{
						resultTrack = new Segment();
						for (int i = 0; i < directions.Points.Length; i++)
						{
							var ll = directions.Points[i];
							var tp = new Trackpoint();
							tp.Lat = ll.Lat;
							tp.Lon = ll.Lon;
							resultTrack.Add(tp);
						}
					}
				}
				// Without directions, a fresh empty Segment is returned on each read and nothing
				// is cached.
				return resultTrack ?? new Segment();
			}
			set
			{
				resultTrack = value;
			}
		}

		private LanraVia.Navi.eManeuver ConvertToNaviManeuver(Telogis.GeoBase.Routing.MovementType type)
		{
			// The RouteEnd flag selects the first variant of each pair: left, right, arrival,
			// U-turn and roundabout.
			var isCesarean = type.HasFlag(MovementType.RouteEnd);

			// Flags are tested in this order, so a value that carries both Turn and Roundabout
			// maps as a turn.
			if (type.HasFlag(MovementType.Turn))
			{
				if (type.HasFlag(MovementType.Left))
				{
					if (isCesarean)
						return LanraVia.Navi.eManeuver.LeftL;
					return LanraVia.Navi.eManeuver.LeftR;
				}

				if (type.HasFlag(MovementType.Right))
				{
					if (isCesarean)
						return LanraVia.Navi.eManeuver.RightL;
					return LanraVia.Navi.eManeuver.RightR;
				}

				return LanraVia.Navi.eManeuver.Turn;
			}

			if (type.HasFlag(MovementType.Arrival))
			{
				if (isCesarean)
					return LanraVia.Navi.eManeuver.ArriveL;
				return LanraVia.Navi.eManeuver.Destination;
			}

			if (type.HasFlag(MovementType.ThroughWay))
			{
				return LanraVia.Navi.eManeuver.Straight;
			}

			if (type.HasFlag(MovementType.TurnAround))
			{
				if (isCesarean)
					return LanraVia.Navi.eManeuver.UTurnL;
				return LanraVia.Navi.eManeuver.UTurnR;
			}

			if (type.HasFlag(MovementType.UTurn))
			{
				if (isCesarean)
					return LanraVia.Navi.eManeuver.UTurnL;
				return LanraVia.Navi.eManeuver.UTurnR;
			}

			if (type.HasFlag(MovementType.Roundabout))
			{
				if (isCesarean)
					return LanraVia.Navi.eManeuver.RoundAboutEnter;
				return LanraVia.Navi.eManeuver.RoundAboutExit;
			}

			return LanraVia.Navi.eManeuver.Straight;
		}

		private string ReplaceKeywords(string i)
		{
			// Patterns are tried in list order on the text with '#' removed. The first pattern
			// that changes the text wins, and its output is proper-cased. If none changes it, the
			// result is the stripped text, proper-cased.
			var patterns = (AppResources.ResourceLanguage == "xx") ? replacePatternsLanguage : replacePatterns;
			var p1 = i.Replace("#", "");
			var result = p1;
			foreach (var t in patterns)
			{
				var replaced = Regex.Replace(p1, t[0], t[1], RegexOptions.IgnoreCase);
				result = replaced.ToProperCase(false);
				if (replaced != p1)
					break;
			}
			return result;
		}

		static List<string[]> replacePatterns;
		public static void zoR()
		{
			var text = "";
			var pattern = "";
			Regex.Match(text, pattern);
			Regex.Replace(text, pattern, "");

			var i = "";
			foreach (var t in replacePatterns)
			{
				if (Regex.Replace(i, t[0], t[1], RegexOptions.IgnoreCase) != i)
					break;
			}
		}

		static List<string[]> replacePatternsLanguage;
		/// <summary>
		/// Fills both pattern lists once, before any instance can call ReplaceKeywords.
		/// ReplaceKeywords uses the second list only when the resource language is "xx".
		/// </summary>
		static GeoBaseNavi()
		{
			replacePatterns = new List<string[]>();
			replacePatterns.Add(new string[] { "Prepare to take the slip road ", "" });
			replacePatterns.Add(new string[] { ",([^,/]+)/[^,]+.? ?sts:([^,/]+)/[A-Z]\\d+", ", $2" });
			replacePatterns.Add(new string[] { ",([^,/]+)/[A-Z]\\d+?.? ?sts:([^,/]+)/[A-Z]\\d+", ", $2" });
			replacePatterns.Add(new string[] { ",?(J\\. )?([^,/]+) Junction(?: (\\d+))?", ", $2" });
			replacePatterns.Add(new string[] { "Intersection of ()([^,]+), ([^,]+)", ", $2" });
			replacePatterns.Add(new string[] { ",([^,/]+)/[^,/]+?(-)?sts:([^,/]+)/[A-Z]\\d+", ", $2" });
			replacePatterns.Add(new string[] { "Intersection of , ([^,]+)", "$1" });

			replacePatternsLanguage = new List<string[]>();
			replacePatternsLanguage.Add(new string[] { "Fuel|Food|Commerce|Parking Area|Scenic Viewpoint|Place of Worship|Post|Discotheque", "" });
			replacePatternsLanguage.Add(new string[] { "(Bank/ATM|Government|Culture|Education|Building|Tourist Attraction|Library|Theater|Attraction|Cinema)", "" });
			replacePatternsLanguage.Add(new string[] { "Collect Arrived in | Arrived | Arrive in |Located at ", "" });
			replacePatternsLanguage.Add(new string[] { "(within | in | into) ", "" });
			replacePatternsLanguage.Add(new string[] { "Now on -", "" });
			replacePatternsLanguage.Add(new string[] { "You will arrive at your destination - Arrived in ", "" });
			replacePatternsLanguage.Add(new string[] { "and drive north", "North," });
			replacePatternsLanguage.Add(new string[] { "North,?sts:N", "North" });
		}
	}
}
