/*
 * Runs route calculation and guidance on the GeoBase routing engine. CalcRouteAsync turns a
 * waypoint list and a profile into a GeoBase route with a strategy and a custom link cost
 * callback, keeps the resulting directions and fills the shared NaviStatus. ResultDirectons and
 * ResultTrack are built from those directions on first read and cached until the next calculation
 * clears them. ProcessNewLocation and NewLocation create a DirectionsOnroad tracker from these
 * results on first use and feed it positions. A stored route passed to the constructor supplies
 * its saved track and waypoints directly instead of a calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Telogis.GeoBase;
using Telogis.GeoBase.Internationalization;
using Telogis.GeoBase.Mapping;
using Telogis.GeoBase.Navigation;
using Telogis.GeoBase.Routing;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;

namespace Imaging
{
	/// <summary>
	///  Route calculation and guidance based on the GeoBase routing engine.
	/// </summary>
	public class GeoBaseNavi : INavi, IDisposable
	{
		Telogis.GeoBase.Routing.Route route;
		Directions directions;
		/// <summary>
		/// rwps holds the input waypoints of the last CalcRouteAsync call, and ResultDirectons
		/// reads them; resultDirectons is the cache behind that property.
		/// </summary>
		List<RouteWaypoint> rwps, resultDirectons;
		Segment resultTrack;
		IDirections tracker;
		/// <summary>
		/// Both flags are set by each calculation and read by CustomCostFun while the engine
		/// evaluates links.
		/// </summary>
		bool disableAutoPedest;
		bool showAlternative;
		readonly Segments alternativeSegments;
		public Action<NaviStatus> StatusAction { get; set; }
		/// <summary>
		/// One status instance is returned by every call and handed to the tracker, so the
		/// tracker's updates show up in it.
		/// </summary>
		NaviStatus _status = new NaviStatus();
		public NaviStatus Status { get { return _status; } }
		public OptionFlags Engine { get { return OptionFlags.EngineOnroadTelogis; } }

		/// <summary>
		/// The argument must be a LanraVia.Db.Route or null; any other type makes the cast throw
		/// InvalidCastException.
		/// </summary>
		public static GeoBaseNavi Create(object route, List<RouteWaypoint> rwps)
		{
			return new GeoBaseNavi((LanraVia.Db.Route)route, rwps);
		}

		public void Dispose()
		{

		}

		/// <summary>
		/// The status is marked OK only when the route and its Navitrack exist; otherwise it keeps
		/// its defaults and location updates do nothing.
		/// </summary>
		public GeoBaseNavi(LanraVia.Db.Route route, List<RouteWaypoint> rwps)
		{
			if (route != null && route.Navitrack != null)
			{
				_status.ResultOk = true;
				_status.ResultSummary = route.Summary;
				ResultDirectons = rwps;
				ResultTrack = new Segment(route.Navitrack);
			}
		}

		public List<MoreOptionFlags> GetSupportedOptions(Profile p)
		{
			return new List<MoreOptionFlags> {
				MoreOptionFlags.OptionAvoidFerries, MoreOptionFlags.OptionAvoidToll, MoreOptionFlags.OptionAvoidHighway, MoreOptionFlags.AlternativeRoutes
			};
		}

		public List<Profile> GetSupportedProfiles()
		{
			return new List<Profile> { new Profile(Engine|OptionFlags.VehicleCar|OptionFlags.VehicleFastest), new Profile(Engine|OptionFlags.VehicleCar|OptionFlags.VehicleShortest), new Profile(Engine|OptionFlags.VehicleWalking) };
		}

		/// <summary>
		/// The first call after a successful result builds the tracker from ResultTrack and
		/// ResultDirectons, which also triggers their lazy construction.
		/// </summary>
		public NaviStatus ProcessNewLocation(Coordinate location)
		{
			if (_status.ResultOk)
			{
				if (tracker == null)
					tracker = new DirectionsOnroad(ResultTrack, ResultDirectons, _status);
				tracker.NewLocation(location);
			}
			return _status;
		}

		/// <summary>
		/// Same as ProcessNewLocation, but the status goes to the callback, which is called even
		/// when there is no result.
		/// </summary>
		public void NewLocation(Coordinate location, Action<NaviStatus> callback)
		{
			if (_status.ResultOk)
			{
				if (tracker == null)
					tracker = new DirectionsOnroad(ResultTrack, ResultDirectons, _status);
				tracker.NewLocation(location);
			}
			callback(_status);
		}

		/// <summary>
		/// This navigator calculates only through CalcRouteAsync.
		/// </summary>
		public void CalcRoute(List<RouteWaypoint> rwps, Profile profile)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// IsBusy is set here and cleared in the finally block of CalcRouteInternal, so it drops
		/// back even when the calculation fails.
		/// </summary>
		public async Task<NaviStatus> CalcRouteAsync(List<RouteWaypoint> rwps, Profile profile, ReportProgressDelegate progress)
		{
			this.rwps = rwps;
			_status.IsBusy = true;
			await CalcRouteInternal(rwps, profile);
			// result
			if (_status.ResultOk)
			{
				// For a quick calculation the summary set by CalcRouteInternal is replaced with
				// the calculating text. Otherwise the count of regions of the profile's map list
				// is reported and added to the summary.
				if (profile.QuickCalc)
					_status.ResultSummary = AppResources.NaviCalculating;
				else
				{ // Get result summary
					// Check size of current DB
					string msg = null;
					// With three regions resolved for the router database, the summary becomes the
					// database name, a comma and the region text formatted with 3.
					int count = RepositoryLoader.ResolveRegionNames(profile.RouterDb).Count;
					if (count == 0)
						msg = AppResources.NaviNoCountry;
					else
						msg = string.Format(AppResources.NaviCountries, count);
					// report
					progress(msg, eReportStatus.Info, 0);
					_status.ResultSummary = profile.RouterDb + ", " + msg;
				}
			}
			return _status;
		}

		async Task CalcRouteInternal(List<RouteWaypoint> rwps, Profile profile)
		{
			try
			{
				// Setup stops
				route = new Telogis.GeoBase.Routing.Route();
				directions = null;
				// The first waypoint is the start, the last is the end and the rest are
				// intermediate stops; with a single waypoint only the start is set.
				for (int k = 0; k < rwps.Count; k++)
				{
					var rwp = rwps[k];
					var loc = new RouteStop(rwp.Lat, rwp.Lon);
					if (k == 0)
						route.Start = loc;
					else if (k == rwps.Count - 1)
						route.End = loc;
					else
						route.AddStop(loc);
				}
				// Strategy from profile
				RoutingStrategy strategy = null;
				// Walking takes precedence. Any other profile must be a car profile with
				// Fastest or Shortest, or the calculation fails and the exception is caught below.
				if (profile.IsWalking)
					strategy = new RoutingStrategyForPedestrian();
				else if (profile.HasFlag(OptionFlags.VehicleCar) && profile.HasFlag(OptionFlags.VehicleFastest))
					strategy = new RoutingStrategyFastest();
				else if (profile.HasFlag(OptionFlags.VehicleCar) && profile.HasFlag(OptionFlags.VehicleShortest))
					strategy = new RoutingStrategyShortest();
				else
					throw new Exception("Profile not supported");
				// Optionally avoid toll roads and ferries
				strategy.UseTollRoads = !profile.HasOption(MoreOptionFlags.OptionAvoidToll);
				strategy.UseFerries = !profile.HasOption(MoreOptionFlags.OptionAvoidFerries);
				// Highway avoidance has no strategy flag; it switches on the extra cost in
				// CustomCostFun.
				disableAutoPedest = profile.HasOption(MoreOptionFlags.OptionAvoidHighway);
				showAlternative = profile.HasOption(MoreOptionFlags.AlternativeRoutes);
				// The engine calls this back for each link it evaluates during ForceRecalculate,
				// reading the two flags set just above.
				strategy.CustomCostFunction = CustomCostFun;
				// Create route based on strategy
				route.Strategy = strategy;
				var vehicle = new VehicleSpec();
				vehicle.VehicleType = VehicleType.Car;
				route.VehicleSpec = vehicle;
				// Calculate complete directions
				route.ForceRecalculate();
				directions = route.GetDirections(UnitSystem.METRIC, AppResources.ResourceLanguage);
				directions.MessagesBundle = RepositoryLoader.LoadMessagesBundle();
				// reset generated results
				tracker = null;
				resultDirectons = null;
				resultTrack = null;
				// Result
				_status.ResultOk = true;
				_status.ResultSummary = Summary;
			}
			catch (Exception exc)
			{
				// Errors stay inside the status and do not reach the caller; StatusAction is
				// notified only in this failure path.
				_status.ResultOk = false;
				_status.Error = exc;
				if (StatusAction != null)
					StatusAction(_status);
			}
			finally
			{
				_status.IsBusy = false;
			}
		}

		/// <summary>
		/// Rules run in order: with highway avoidance, a non-pedestrian link of functional class 2
		/// or lower gets factor 4 and nothing else; with alternatives, an urban link gets factor 2
		/// and nothing else; a ferry of type 'B' gets 60000 added time and factor 2 and still
		/// reaches the unpaved check.
		/// </summary>
		void CustomCostFun(CustomRoutingInfo info, ref LinkCost cost)
		{
			if (disableAutoPedest && !info.Flags.AR_PEDEST && info.Flags.FUNC_CLASS <= 2)
			{ // major non pedestrian links
				OverrideLinkCost(ref cost, 4f);
				return;
			}
			if (showAlternative && info.Flags.URBAN)
			{
				OverrideLinkCost(ref cost, 2f);
				return;
			}
			if (info.Flags.FERRY_TYPE == 'B')
			{
				cost.addTime(60000);
				OverrideLinkCost(ref cost, 2f);
			}
			// For an unpaved link the time is raised by ten units per unit of length, so a
			// 100-long link gains 1000.
			if (!info.Flags.PAVED)
				cost.addTime((int)(info.Length * 10f));
		}

		/// <summary>
		/// For a cost of 1000 and factor 4, 4000 is passed to addCost.
		/// </summary>
		void OverrideLinkCost(ref LinkCost linkCost, float factor)
		{
			// The cost value must not exceed UInt32.MaxValue
			double dLinkCost = linkCost.Cost * factor;
			// Convert.ToUInt32 would throw OverflowException above the maximum, so such a link is
			// marked undesirable instead.
			if (dLinkCost >= UInt32.MaxValue)
				linkCost.UndesirableLink = true;
			else
				linkCost.addCost(Convert.ToUInt32(dLinkCost));
		}

		/// <summary>
		/// Reading this writes total length, duration and movement count into the status, so it
		/// needs directions to be set.
		/// </summary>
		string Summary
		{
			get
			{
				_status.LengthMeters = directions.GetTotalDistance(DistanceUnit.METERS);
				_status.DurationSeconds = directions.GetTotalTime().TotalSeconds;
				_status.CountPoints = directions.Count;
				return string.Format(AppResources.TextRouteSummary, _status.LengthMeters.ToStringDist(false, false, false, false), LanraVia.Geo.Units.ToStringDuration(_status.DurationSeconds, true), _status.CountPoints);
			}
		}

		/// <summary>
		/// A departure is used only as the first entry, so departures at intermediate stops are
		/// skipped. Each arrival before the last direction takes the next input waypoint, and the
		/// arrival at the last direction takes the last input waypoint. Other movements become new
		/// waypoints named "h" plus their index plus one. Input waypoint objects are updated in
		/// place with totals, text and maneuver.
		/// </summary>
		public List<RouteWaypoint> ResultDirectons
		{
			get
			{
				if (resultDirectons == null)
				{
					double distanceM = 0;
					double timeS = 0;
					int ci = 0;
					resultDirectons = new List<RouteWaypoint>();
					if (directions != null)
					{
						for (int ii = 0; ii < directions.Count; ii++)
						{
							var d = directions[ii] as Movement;
							if (d != null)
							{
								RouteWaypoint rwp = null;
								if (d.IsDeparture)
								{
									if (resultDirectons.Count > 0) continue;
									rwp = rwps.First(); // first waypoint
								}
								else if (d.IsArrival)
								{
									// With three waypoints, the arrival at the middle stop raises
									// ci to 1 and takes rwps[1].
									if (ii < directions.Count - 1)
									{
										ci++;
										rwp = rwps[ci]; // next waypoint
									}
									else
										rwp = rwps.Last(); // last waypoint
								}
								else
									rwp = new RouteWaypoint { Name = "h" + (ii + 1), Lat = d.Location.Lat, Lon = d.Location.Lon, Flags = (int)LanraVia.Db.MarkpointFlags.eInternatFlags.IsBingNaviDirection }; // Turn etc.
								// Totals are cumulative: movements of 200 m and 300 m give 200 and
								// then 500.
								distanceM += d.Distance.Value;
								timeS += d.Time.TotalSeconds;
								rwp.TotalMeters = distanceM;
								rwp.TotalSeconds = (int)timeS;
								rwp.Info = html2text(d.Instructions);
								rwp.ManeuverType = directionconvert(d.MovementType);
								resultDirectons.Add(rwp);
							}
						}
					}
					else if (rwps?.Count == 1)
					{
						resultDirectons.Add(rwps[0]);
					}
				}
				return resultDirectons;
			}
			set { resultDirectons = value; }
		}

		public Segment ResultTrack
		{
			get
			{
				// Without directions and without a set track, a new empty Segment is returned on
				// each read and nothing is cached.
				if (resultTrack == null && directions != null)
				{
					resultTrack = new Segment();
					for (int i = 0; i < directions.Points.Length; i++)
					{
						LatLon p = directions.Points[i];
						var tp = new Trackpoint();
						tp.Lat = p.Lat;
						tp.Lon = p.Lon;
						resultTrack.Add(tp);
					}
				}
				return resultTrack ?? new Segment();
			}
			set { resultTrack = value; }
		}

		/// <summary>
		/// A turn takes precedence over the other flags, and a turn with no slight, normal or sharp
		/// flag maps to Straight. Keep and Fork both map to Keep, while Ramp and Exit both map to
		/// Exit. The Right flag picks the side, and its absence means left.
		/// </summary>
		eManeuver directionconvert(MovementType dircode)
		{
			bool right = dircode.HasFlag(MovementType.Right);
			if (dircode.HasFlag(MovementType.Turn))
			{
				if (dircode.HasFlag(MovementType.SlightTurn))
					return right ? eManeuver.SlightRight : eManeuver.SlightLeft;
				if (dircode.HasFlag(MovementType.NormalTurn))
					return right ? eManeuver.Right : eManeuver.Left;
				if (dircode.HasFlag(MovementType.SharpTurn))
					return right ? eManeuver.SharpRight : eManeuver.SharpLeft;
				return eManeuver.Straight;
			}
			if (dircode.HasFlag(MovementType.Keep))
				return right ? eManeuver.KeepRight : eManeuver.KeepLeft;
			if (dircode.HasFlag(MovementType.Fork))
				return right ? eManeuver.KeepRight : eManeuver.KeepLeft;
			if (dircode.HasFlag(MovementType.Ramp))
				return right ? eManeuver.ExitRight : eManeuver.ExitLeft;
			if (dircode.HasFlag(MovementType.Exit))
				return right ? eManeuver.ExitRight : eManeuver.ExitLeft;
			if (dircode.HasFlag(MovementType.UTurn))
				return right ? eManeuver.UTurnRight : eManeuver.UTurnLeft;
			return eManeuver.None;
		}

		/// <summary>
		///  Convert the routing instructions to the text shown in this app
		/// </summary>
		string html2text(string instructions)
		{
			string plain = instructions.Replace("<.*?>", "");
			string text = plain;
			// The second expression list is used when the resource language is "xx", the first one
			// for any other language.
			var list = AppResources.ResourceLanguage == "xx" ? regexstrs2 : regexstrs;
			// The first expression that changes the text wins
			foreach (var ts in list)
			{
				// Each expression is applied to the same starting text, not to the result of the
				// one before, so only one replacement takes effect.
				text = Regex.Replace(plain, ts[0], ts[1], RegexOptions.IgnoreCase);
				if (text != plain)
					break;
			}
			// If no expression changes the text, the starting text is what goes to ToProperCase.
			return text.ToProperCase(false);
		}

		/// <summary>
		/// Runs sample regex calls and the patterns of the first list against a fixed sample and
		/// discards the results; an invalid pattern throws ArgumentException here, though patterns
		/// after the first one that changes the sample are not run.
		/// </summary>
		public static void CheckInstructionPatterns()
		{
			string instructions = "Drive";
			string pattern = @"\s";
			Regex.Match(instructions, pattern);
			Regex.Replace(instructions, pattern, "");
			string text = "Drive";
			foreach (var ts in regexstrs)
			{
				if (Regex.Replace(text, ts[0], ts[1], RegexOptions.IgnoreCase) != text)
					return;
			}
		}

		public void SetAlternativeRoute(int i)
		{
		}

		public Segments AlternativeSegments { get => alternativeSegments; }

		/// <summary>
		///  Regex pairs consisting of a regex to match text, and its replacement
		/// </summary>
		static List<string[]> regexstrs = new List<string[]>{
			new string[]{ @"^(.*?)(en|on)\s", "" },
			new string[]{ @"^(.*?)(di|at)\s", @"$1 " },
			new string[]{ @"(in|auf|an|in)\s(de[m|r]|[das]en|die)\s(Fahrtrichtung|senso\s di\s marcia|sul[l|s']|sind)\s((östlich|südlich|nördlich|westlichen)(en)?)\s(Fahrtbahn)?((Richtung)?)(:\s)?", @"$1 " },
			new string[]{ @"^(Pass.*?)(\s(, )?im|verbleibe auf)\s((direkt))\s", @"$1 " },
			new string[]{ @"(?:\[(\d)\])|([.,]0)(\d{0,2})", @"$1 " },
			new string[]{ @"(?:\[(\d)\])|([.,])(\d{0,1})", @"$1 " },
			new string[]{ @"(\w+(?:\[\w+\])?)(\.?)", @" $1$2 " },
		};
		/// <summary>
		/// Same structure as the first list, chosen by html2text when the resource language is
		/// "xx".
		/// </summary>
		static List<string[]> regexstrs2 = new List<string[]> {
			new string[]{ @"(!|№)\s", "" },
			new string[]{ @"^(Maintengazu|脳もせす|않我的|Отсвода|הראוהישר)\s(롯´שახᬪᤨلहरడáºÝမ)\b", "" },
			new string[]{ @"^(Maintenez|維歴となります|추가|Не|强制)", "" },
			new string[]{ @"^(Vesetsfused|原級|幾分維續坤貴政│の確斗|shut)\s", "" },
			new string[]{ @"((国的代替差半影雅梅在紧靠道路右手边)|以使转折部的非惯性区的左右转弯规定相反)", "" },
			new string[]{ @"(Displayright|Skřízezod|表谢を 右に|Svuotat'y|Variantan')\s", "" },
			new string[]{ @"(Z vertter|Tisten av höqueer|가 오릉을는를|Φ|Take a 将車線維持するために取)", @" " },
			new string[]{ @"exitshut the", @" exit" },
		};
	}
}
