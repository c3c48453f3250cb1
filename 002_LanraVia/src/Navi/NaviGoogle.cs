/*
 * Computes road, walking, bicycle or transit routes through a list of stations by building a
 * directions request URL, downloading the XML answer and deserializing it into the nested response
 * classes. Calculation goes through CalcRouteAsync or CalcRoute, which reset all cached state and
 * then run DoCalcRoute. Its result is kept in _googleResult and turned lazily into a point track
 * (ResultTrack) and a turn list (ResultDirectons) for the route selected by _alternativeRoute.
 * ProcessNewLocation and NewLocation feed positions to a DirectionsOnroad built from those two
 * results. All methods share one NaviStatus object that carries success, summary text, totals and
 * errors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Newtonsoft.Json;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi.Profiles;

namespace LanraVia.Navi
{
	/// <summary>
	/// https://developers.google.com/maps/documentation/directions/start
	/// </summary>
	public class NaviGoogle : INavi, IDisposable
	{
		#region Types

		/// <summary>
		/// https://developers.google.com/maps/documentation/directions/intro
		/// </summary>
		[XmlType(AnonymousType = true)]
		public class DirectionsResponse
		{
			/// <summary>
			/// Compared with "OK" after deserializing; any other value is copied into the status
			/// summary as the error text.
			/// </summary>
			public string status;

			/// <summary>
			/// Each repeated route element becomes one entry; index 0 is the main route and any
			/// further ones are alternatives.
			/// </summary>
			[XmlElement("route")]
			public gmRoute[] routes;
		}

		[XmlType(AnonymousType = true)]
		public class gmRoute
		{
			public string            summary;
			public string            copyrights;
			/// <summary>
			/// One leg per pair of consecutive stations, so a route through n stations has n - 1
			/// legs.
			/// </summary>
			[XmlElement("leg")]
			public gmLeg[] legs;
		}

		[XmlType(AnonymousType = true)]
		public class gmLeg
		{
			public string      start_address;
			public string      end_address;
			public gmLocation  start_location;
			public gmLocation  end_location;
			public gmDuration  duration;
			/// <summary>
			/// May be absent from the response, in which case it stays null and Summary falls back
			/// to duration.
			/// </summary>
			public gmDuration  duration_in_traffic;
			public gmDistance  distance;
			/// <summary>
			/// Each step carries an encoded polyline, its instruction HTML and an optional maneuver
			/// keyword.
			/// </summary>
			[XmlElement("step")]
			public gmStep[] steps;
		}

		[XmlType(AnonymousType = true)]
		public class gmStep
		{
			public string     travel_mode;
			public gmLocation start_location;
			public gmLocation end_location;
			public gmPolyline polyline;
			public gmDuration duration;
			public gmDistance distance;
			public string     html_instructions;
			/// <summary>
			/// Null when the response has no maneuver for the step; GetManeuverSymbol then guesses
			/// from the instruction text.
			/// </summary>
			public string     maneuver;
		}

		[XmlType(AnonymousType = true)]
		public class gmDistance
		{
			/// <summary>
			/// Maps the XML value element onto a field named meter.
			/// </summary>
			[XmlElement("value")]
			public int 
			meter;
		}

		[XmlType(AnonymousType = true)]
		public class gmDuration
		{
			/// <summary>
			/// Maps the XML value element onto a field named seconds.
			/// </summary>
			[XmlElement("value")]
			public int seconds;
		}

		[XmlType(AnonymousType = true)]
		public class gmLocation
		{
			public double lat;
			public double lng;
		}

		[XmlType(AnonymousType = true)]
		public class gmPolyline
		{
			public string points;
			public string levels;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Parsed response of the last successful download; the lazy getters read it, and
		/// SetAlternativeRoute keeps it.
		/// </summary>
		private          DirectionsResponse _googleResult;
		/// <summary>
		/// Stations from the last calculation; ResultDirectons writes instructions into these
		/// objects and indexes them by leg.
		/// </summary>
		private List<RouteWaypoint> _stations;
		private List<RouteWaypoint> _resultDirectons;
		private          Segment    _resultTrack;
		private          IDirections _directions;
		private          NaviStatus _status;
		/// <summary>
		/// Index into _googleResult.routes used by ResultTrack and ResultDirectons.
		/// </summary>
		private          int        _alternativeRoute;
		private          Segments   _alternativeSegments;
		public Action<NaviStatus> StatusAction { get; set; }
		public NaviStatus Status { get { return _status; } }

		public OptionFlags Engine { get { return OptionFlags.EngineOnroadGoogle; } } 

		#endregion

		#region Methods

		#region NaviGoogle: Ctor

		/// <summary>
		/// Restores an already calculated route without a download: the stored track and the given
		/// waypoints become the results, so ProcessNewLocation can start at once. With no route or
		/// track the status stays at its defaults and ResultOk is not set.
		/// </summary>
		public NaviGoogle(Db.Route route, List<RouteWaypoint> rwps)
		{
			_status = new NaviStatus();
			if (route != null && route.Navitrack != null)
			{
				_status.ResultOk = true;
				_status.ResultSummary = route.Summary;
				ResultDirectons = rwps;
				_resultTrack    = new Segment(route.Navitrack);
			} 
		}

		#endregion

		#region GetSupportedProfiles

		public List<Profile> GetSupportedProfiles()
		{
			return
				new List<Profile>
				{
					(new Profile(Engine | OptionFlags.VehicleCar | OptionFlags.VehicleFastest)),
					(new Profile(Engine | OptionFlags.VehicleWalking)),
					(new Profile(Engine | OptionFlags.VehicleBicycle)),
				};
		}

		#endregion

		#region GetSupportedOptions

		public List<MoreOptionFlags> GetSupportedOptions(Profile profile)
		{
			return new List<MoreOptionFlags>
				   {
					   MoreOptionFlags.OptionAvoidFerries,
					   MoreOptionFlags.OptionAvoidToll,
					   MoreOptionFlags.OptionAvoidHighway,
					   MoreOptionFlags.OptionAvoidTraffic,
				   };
		}
		#endregion

		#region ProcessNewLocation

		/// <summary>
		/// Creates the DirectionsOnroad guide on the first call after a calculation and passes it
		/// the same _status instance, then returns that status; when no result is ready the status
		/// is returned untouched.
		/// </summary>
		public NaviStatus ProcessNewLocation(Geo.Coordinate newlocation)
		{
			if (_status.ResultOk)
			{
				if (_directions == null)
				{
					_directions = new DirectionsOnroad(ResultTrack, ResultDirectons, _status);
				}
				_directions.NewLocation(newlocation);
			}
			return _status;
		}

		/// <summary>
		/// Same as ProcessNewLocation but hands the status to the callback, which is invoked even
		/// when no result is ready and so must not be null.
		/// </summary>
		public void NewLocation(Geo.Coordinate newlocation, Action<NaviStatus> locationaction)
		{
			if (_status.ResultOk)
			{
				if (_directions == null)
				{
					_directions = new DirectionsOnroad(ResultTrack, ResultDirectons, _status);
				}
				_directions.NewLocation(newlocation);
			}
			locationaction(_status);
		}
		#endregion

		#region CalcRouteAsync
		/// <summary>
		/// Clears every cached result before starting, so results from an earlier call are never
		/// mixed with the new one.
		/// </summary>
		public async Task<NaviStatus> CalcRouteAsync(List<RouteWaypoint> rwps, Profile profile, ReportProgressDelegate progress)
		{
			
			_resultDirectons = null;
			_resultTrack     = null;
			_directions      = null;
			_googleResult    = null;
			_alternativeRoute = 0;

			_status          = new NaviStatus { ResultOk = false };

			// Only the list returned by JustStations is routed; the other entries of rwps are not
			// sent.
			_stations  = RouteEx.JustStations(rwps);
			// 23 stations are the origin, the destination and up to 21 intermediate waypoints.
			const int MaxCalcPoints = 23;

			// No stations or a single station count as success without any request, because there
			// is nothing to route between.
			if (_stations.Count == 0)
			{
				_status.ResultSummary = AppResources.TextEmpty;
				_status.ResultOk      = true;
				return _status;
			}
			if (_stations.Count == 1)
			{
				_status.ResultSummary = DbHelper.CountRecords(eDatatypes.RouteWP, _stations.Count);
				_status.ResultOk      = true;
				_status.CountPoints = 1;
				return _status;
			}
			// Too many stations leaves ResultOk false and only sets the message.
			if (_stations.Count > MaxCalcPoints)
			{
				_status.ResultSummary = string.Format(
					"Max. {0} stations",
					MaxCalcPoints);
				return _status;
			}

			_status.IsBusy        = true;
			progress?.Invoke(string.Format(AppResources.NaviCalculating, _stations.Count.ToString(), "Google"), eReportStatus.Busy, 0);

			// QuickCalc skips the download and lets NaviOffroad fill the status, directions and
			// track through the ref fields.
			if (profile.QuickCalc)
			{
				NaviOffroad.QuickCalc(rwps, profile, progress, ref _status, ref _resultDirectons, ref _resultTrack);
				return _status;
			}

			await DoCalcRoute(_stations, profile);

			return _status;
		}
		#endregion
		#region CalcRoute
		/// <summary>
		/// Reports every outcome through StatusAction, which is called without a null check and
		/// must therefore be set before this method is used.
		/// </summary>
		public void CalcRoute(List<RouteWaypoint> rwps, Profile profile)
		{
			_resultDirectons = null;
			_resultTrack     = null;
			_directions      = null;
			_googleResult    = null;
			_alternativeRoute = 0;

			_status          = new NaviStatus { ResultOk = false };

			_stations  = RouteEx.JustStations(rwps);
			const int MaxCalcPoints = 23;

			if (_stations.Count == 0)
			{
				_status.ResultSummary = AppResources.TextEmpty;
				_status.ResultOk      = true;
				StatusAction(_status);
				return;
			}
			if (_stations.Count == 1)
			{
				_status.ResultSummary = DbHelper.CountRecords(eDatatypes.RouteWP, _stations.Count);
				_status.ResultOk      = true;
				_status.CountPoints = 1;
				StatusAction(_status);
				return;
			}
			if (_stations.Count > MaxCalcPoints)
			{
				_status.ResultSummary = string.Format(
					"Max. {0} stations",
					MaxCalcPoints);
				StatusAction(_status);
				return;
			}

			_status.IsBusy        = true;
			_status.ResultSummary = string.Format(Localization.AppResources.NaviCalculating, _stations.Count.ToString(), "Google");
			StatusAction(_status);
			// Not awaited; the caller learns of the result when DoCalcRoute invokes StatusAction
			// in its finally block.
			DoCalcRoute(_stations, profile);
		}
		#endregion

		#region DoCalcRoute

		private async Task DoCalcRoute(List<RouteWaypoint> rwps, Profile profile)
		{
			// reference https://developers.google.com/maps/documentation/directions/intro

			try
			{
				// The request starts as a fixed template; each Replace below must match these
				// exact literals, so changing one side without the other leaves that parameter as
				// written here.
				string url = @"http://maps.googleapis.com/maps/api/directions/xml";
				url += @"?language=xx";
				url += @"&origin=43.07493,-89.381988";
				url += @"&destination=43.07495,-89.381985";

				url += @"&mode=driving";

				url += @"&avoid=tolls|highways|ferries";

				url += @"&sensor=false";

				url += @"&waypoints=optimize:true|place_id:ChIJD5jJmvwVCIgRZXALAIs9frQ|place_id:ChIJ2eMAZE_aEmsRtc1--F5GNw4|place_id:ChIJvSk_xRmXvEAR19trz4EVgkQ|place_id:ChIJj2PIsGLaEmsRwhmHiEH2590|place_id:ChIJKz-VkCiXvEARtbxKB3z2VYA";

				url = url.Replace("xx", Localization.AppResources.ResourceLanguage); // eg https://developers.google.com/maps/faq#languagesupport

				int last = rwps.Count - 1;
				// The first and last stations become origin and destination, formatted with five
				// decimals and a dot separator.
				url = url.Replace("43.07493", rwps[0].Lat.FormatDouble5US());
				url = url.Replace("-89.381988", rwps[0].Lon.FormatDouble5US());

				url = url.Replace("43.07495", rwps[last].Lat.FormatDouble5US());
				url = url.Replace("-89.381985", rwps[last].Lon.FormatDouble5US());

				// Walking is tested first, so a profile that also carries the car flag still
				// requests walking; a profile with no known vehicle flag drops the mode parameter.
				if (profile.HasFlag(OptionFlags.VehicleWalking))
				{
					url = url.Replace(@"&mode=driving", @"&mode=walking");
				}
				else if (profile.HasFlag(OptionFlags.VehicleCar))
				{
					url = url.Replace(@"&mode=driving", @"&mode=driving"); // default is driving
				}
				else if (profile.HasFlag(OptionFlags.VehicleBicycle))
				{
					url = url.Replace(@"&mode=driving", @"&mode=bicycling");
				}
				else if (profile.HasFlag(OptionFlags.VehiclePublic))
				{
					url = url.Replace(@"&mode=driving", @"&mode=transit");
				}
				else
				{
					url = url.Replace(@"&mode=driving", @""); // default is driving
				}

				// Collects the chosen avoid items in the order tolls, ferries, highways with | as
				// separator; when none is chosen the avoid parameter is removed from the URL
				// entirely.
				string avoid = "";
				if (profile.HasOption(MoreOptionFlags.OptionAvoidToll))
				{
					HelperX.AddToString(ref avoid, @"|", "tolls");
				}
				if (profile.HasOption(MoreOptionFlags.OptionAvoidFerries))
				{
					HelperX.AddToString(ref avoid, @"|", "ferries");
				}
				if (profile.HasOption(MoreOptionFlags.OptionAvoidHighway))
				{
					HelperX.AddToString(ref avoid, @"|", "highways");
				}
				if (avoid != "")
				{
					avoid = @"&avoid=" + avoid;
				}
				url = url.Replace(@"&avoid=tolls|highways|ferries", avoid);

				string avoid2 = "";
				if (profile.HasOption(MoreOptionFlags.OptionAvoidTraffic))
				{
					avoid2 += @"//@changeNode=>Traffic//else===>Traffic~|";
				}

				if (profile.HasOption(MoreOptionFlags.AlternativeRoutes) && rwps.Count == 2) // together with wp does not work
				{
					avoid2 += "$RoutingOptions~RestoreAttribute~value=>AlternativeRoutes~NumberOfAlternatives=>5";
				}
				url = url.Replace(@"//@changeNode=>Road~else===>Highway~|", avoid2);

				// Intermediate stations 1 to last - 1 are listed in their given order with
				// optimize:false. With four stations this yields
				// "&waypoints=optimize:false|lat1,lon1|lat2,lon2"; with two the loop is empty and
				// the parameter is removed.
				string wps = "";
				for (int i = 1; i <= last - 1; i++)
				{
					string wp = rwps[i].Lat.FormatDouble5US() + "," + rwps[i].Lon.FormatDouble5US();
					if (string.IsNullOrEmpty(wps))
					{
						wps = @"&waypoints=optimize:false|" + wp;
					}
					else
					{
						wps = wps + @"|" + wp;
					}
				}
				url = url.Replace(@"&waypoints=optimize:true|place_id:ChIJD5jJmvwVCIgRZXALAIs9frQ|place_id:ChIJ2eMAZE_aEmsRtc1--F5GNw4|place_id:ChIJvSk_xRmXvEAR19trz4EVgkQ|place_id:ChIJj2PIsGLaEmsRwhmHiEH2590|place_id:ChIJKz-VkCiXvEARtbxKB3z2VYA", wps);

				HelperWeb.DownloadResult result   = await HelperWeb.DownloadAsyncResult(url, HelperWeb.eWhat.text);
				if (result.IsOk)
				{
					XmlSerializer serializer = new XmlSerializer(typeof(DirectionsResponse));
					StringReader  reader;

					reader         = new StringReader(result.ResultAsString);
					_googleResult  = (DirectionsResponse)serializer.Deserialize(reader);

					// A summary is built for every returned route; Summary(0) also fills the
					// length, duration and point totals of the status.
					if (_googleResult.status == "OK")
					{
						List<string> strings = new List<string>();
						for (int i = 0; i < _googleResult.routes.Count(); i++)
						{
							strings.Add(Summary(i));
						}
						_status.ResultSummaries = strings;
						_status.ResultOk = true;
					}
					else
					{
						_status.ResultSummary = _googleResult.status;
					}
				}
				else
				{
					_status.ResultSummary = result.ErrorMessage;
				}
			}
			catch (Exception e)
			{
				// Exceptions, including XML parse failures and index errors, end up in the status
				// instead of reaching the caller.
				_status.Error = e;

			} finally
			{
				// Runs on every path so IsBusy is always cleared and the listener is always told.
				_status.IsBusy = false;
				StatusAction?.Invoke(_status);
			}
		}

		#endregion

		#region SetAlternativeRoute
		/// <summary>
		/// Only clears the cached results; ResultTrack and ResultDirectons rebuild them for the new
		/// index from the kept _googleResult on next access.
		/// </summary>
		public void SetAlternativeRoute(int index)
		{
			_resultDirectons = null;
			_resultTrack     = null;
			_directions      = null;

			_alternativeRoute   = index;
			_alternativeSegments = null;
		}
		#endregion

		#region AlternativeSegments

		/// <summary>
		/// Builds a track for each route except the selected one by temporarily switching
		/// _alternativeRoute and clearing _resultTrack so the ResultTrack getter rebuilds. With
		/// three routes and index 1 selected, it holds the tracks of routes 0 and 2. Afterwards the
		/// index is restored and _resultTrack cleared, so the selected track is rebuilt on its next
		/// read. Needs a completed download, as _googleResult is read without a null check.
		/// </summary>
		public Segments AlternativeSegments
		{
			get
			{
				if (_alternativeSegments == null)
				{
					int temp = _alternativeRoute;
					_alternativeSegments = new Segments();
					_alternativeRoute    = 0;
					while (_alternativeRoute < _googleResult.routes.Count())
					{
						_resultTrack = null;
						if (_alternativeRoute != temp)
						{
							_alternativeSegments.Add(ResultTrack);
						}

						_alternativeRoute++;
					}
					_alternativeRoute    = temp;
					_resultTrack = null;
				}
				return _alternativeSegments;
			}
		}

		#endregion

		#region Summary

		/// <summary>
		/// The stop count shown is legs + 1, since every leg joins two stations: three legs give
		/// four stations.
		/// </summary>
		string Summary(int routeindex = 0)
		{
			gmRoute route = _googleResult.routes[routeindex];
			if (routeindex == 0) // only for main route
			{
				_status.LengthMeters     = route.legs.Sum(l => l.distance.meter);
				// Traffic-aware duration is preferred for each leg when present.
				_status.DurationSeconds  = route.legs.Sum(l => l.duration_in_traffic != null ? l.duration_in_traffic.seconds : l.duration.seconds);
				_status.CountPoints      = route.legs.Sum(l => l.steps.Length);
			}

			return string.Format(AppResources.TextRouteSummary + " {0} {1}; {2} {3}",
				route.legs.Sum(l => l.distance.meter).ToStringDist(),
				TimeSpan.FromSeconds(route.legs.Sum(l => l.duration_in_traffic != null ? l.duration_in_traffic.seconds : l.duration.seconds)).ToStringDuration(),
				route.legs.Length + 1,
				route.legs.Sum(l => l.steps.Length));
		}

		#endregion

		#region ResultTrack

		/// <summary>
		/// Decodes the polyline of every step of the selected route into points, stamping each with
		/// the step speed, the course from the previous kept point and running distance and time
		/// totals. Speed is meters per second times 3.6: 500 m in 60 s gives 30 km/h. Time is
		/// spread by distance share, so a 50 m segment of that step adds 6 s. Points within 1 m of
		/// the last kept point are dropped, and the first point keeps course 0. Without a response
		/// an empty Segment is returned and nothing is cached.
		/// </summary>
		public Segment ResultTrack
		{
			get
			{
				if (_resultTrack == null)
				{
					if (_googleResult?.routes != null)
					{
						_resultTrack = new Segment();

						StringBuilder instruction = new StringBuilder();

						double   speedkmh = 0;
						double   course   = 0;
						double   totaldist = 0;
						TimeSpan totalduration = new TimeSpan();
						IMarkPoint last = null;

						foreach (gmLeg leg in _googleResult.routes[_alternativeRoute].legs)
						{
							foreach (gmStep step in leg.steps)
							{
								// A step with zero duration keeps the speed of the preceding step.
								if (step.duration.seconds > 0)
								{
									speedkmh = ((double)step.distance.meter / step.duration.seconds) * 3.6;
								}

								instruction.Append(step.polyline.points + "|");

								foreach (IMarkPoint p in GooglePoly.DecodePolyline(step.polyline.points))
								{
									bool add = true;
									if (last != null)
									{
										double dist          = Calculations.CalcDistanceMeter(last.Coordinate, p.Coordinate);
										totaldist += dist;
										if (step.distance.meter > 0)
										{
											double portion = (dist / step.distance.meter) * step.duration.seconds;
											totalduration += TimeSpan.FromSeconds(portion);
										}
										course = Calculations.CalcCourse(last.Coordinate, p.Coordinate);
										add    = dist > 1;
									}

									if (add)
									{
										p.Speed         = speedkmh;
										p.Course        = course;
										p.TotalMeters   = totaldist;
										p.TotalSeconds  = totalduration.TotalSeconds;
										// Tags each point with the route index it came from.
										p.IdParent      = _alternativeRoute;
										_resultTrack.Add(p);
										last = p;
									}
								}
							}
						}
					}
				}
				return _resultTrack ?? new Segment();
			}
		}

		#endregion

		#region ResultDirectons

		/// <summary>
		/// Builds the turn list for the selected route. The first step of leg 0 fills in the first
		/// station, the first step of each later leg the next station as an intermediate
		/// destination, and every other step becomes a new "Turn n" waypoint at the step start.
		/// Totals on each entry count distance and time before its step. After the last step the
		/// final station is appended as Destination with the full totals. Legs 3 and 2 steps long
		/// give: station 0, Turn 2, Turn 3, station 1, Turn 5, station 2.
		/// </summary>
		public List<RouteWaypoint> ResultDirectons
		{
			get
			{
				if (_resultDirectons == null)
				{
					double totaldist = 0;
					int    totalseconds = 0;
					_resultDirectons = new List<RouteWaypoint>();
					RouteWaypoint wp = null;
					if (_googleResult != null && _googleResult.routes != null)
					{
						int legcount = _googleResult.routes[_alternativeRoute].legs.Length - 1;
						int loc      = 0;
						for (int l = 0; l <= legcount; l++)
						{
							int stepcount = _googleResult.routes[_alternativeRoute].legs[l].steps.Length - 1;
							for (int s = 0; s <= stepcount; s++)
							{
								gmStep step         = _googleResult.routes[_alternativeRoute].legs[l].steps[s];
								// Numbered by the list position it will take, so names skip the
								// numbers used by stations.
								int    wpnumber     = _resultDirectons.Count + 1;
								if (l == 0 && s == 0)
								{
									loc    = 0;
									wp     = _stations[loc];
									wp.Info           = GetInstruction(step.html_instructions);
									wp.ManeuverType   = GetManeuverSymbol(step.maneuver, "");
								}
								else if (s == 0)
								{
									loc++;
									wp     = _stations[loc];
									wp.Info           = GetInstruction(step.html_instructions);
									wp.ManeuverType   = eManeuver.IntermidiateDest;
								}
								else
								{
									wp = new RouteWaypoint
									{
										Name          = @"Turn " + wpnumber.ToString(),
										Lat           = step.start_location.lat,
										Lon           = step.start_location.lng,
										Flags         = (int) eAppWaypointFlag.FlagJustTurn,
									};
									wp.Info                   = GetInstruction(step.html_instructions);
									wp.ManeuverType           = GetManeuverSymbol(step.maneuver, wp.Info);
									wp.ManeuverRoundaboutExit = GetRoundaboutExit(step.maneuver, wp.Info);
								}
								wp.TotalMeters  = totaldist;
								wp.TotalSeconds = totalseconds;
								_resultDirectons.Add(wp);

								totaldist     += step.distance.meter;
								totalseconds  += step.duration.seconds;

								if (l == legcount & s == stepcount)
								{
									loc    = _stations.Count - 1;
									wp     = _stations[loc];
									wp.Info         = AppResources.NaviTextDest;
									wp.TotalMeters  = totaldist;
									wp.TotalSeconds = totalseconds;
									wp.ManeuverType = eManeuver.Destination;
									_resultDirectons.Add(wp);
	}
							}
						}
					}
					else if (_stations?.Count == 1)
					{
						_resultDirectons.Add(_stations[0]);
					}
				}
				return _resultDirectons;
			}
			// Lets the constructor inject stored waypoints so the getter does not try to rebuild
			// them.
			set { _resultDirectons = value; }

		}

		#endregion

		#region GetInstruction
		/// <summary>
		/// Removes HTML tags by dropping every character from '&lt;' up to and including '&gt;':
		/// "Turn &lt;b&gt;left&lt;/b&gt;" becomes "Turn left". The destination phrase is reworded
		/// first so it reads as a continuation of the step text.
		/// </summary>
		private string GetInstruction(string html_instruction)
		{
			if (html_instruction.Contains("destination will be on"))
			{
				html_instruction = html_instruction.Replace("destination will be on", "then arrive at destination on");
			}
			string  text = "";
			bool    htmltag = true;
			foreach (char c in html_instruction)
			{
				if (c == '<')
				{
					htmltag = false;
				}
				else if (c == '>')
				{
					htmltag = true;
				}
				else if (htmltag)
				{
					text += c;
				}
			}
			return text;
		}
		#endregion
		#region GetManeuverSymbol
		/// <summary>
		/// Maps the maneuver keyword to a symbol; when it is null, a "turn left" or "turn right" in
		/// the instruction is used instead. Roundabouts use the exit number from GetRoundaboutExit,
		/// or the straight-ahead variant when the text says so. Unknown or missing keywords give
		/// Straight, as does the first step, which is passed an empty instruction.
		/// </summary>
		private eManeuver GetManeuverSymbol(string maneuver, string instruction)
		{
			// https://developers.google.com/maps/documentation/directions/intro#StepDuration

			if (maneuver == null)
			{
				if (instruction.Contains("Turn left") || instruction.Contains("turn left"))
				{
					maneuver = "turn-left";
				}
				else if (instruction.Contains("Turn right") || instruction.Contains("turn right"))
				{
					maneuver = "turn-right";
				}
			}

			if (maneuver != null)
			{
				switch (maneuver)
				{
					case "turn-sharp-left":
						return eManeuver.SharpLeft;
					case "turn-left":
						return eManeuver.Left;
					case "turn-sharp-right":
						return eManeuver.SharpRight;
					case "turn-right":
						return eManeuver.Right;
					case "uturn-right":
						return eManeuver.UTurnRight;
					case "uturn-left":
						return eManeuver.UTurnLeft;
					case "turn-slight-right":
						return eManeuver.HalfRight;
					case "turn-slight-left":
						return eManeuver.HalfLeft;
					case "ramp-right":
						return eManeuver.RampRight;
					case "ramp-left":
						return eManeuver.RampLeft;

					case "roundabout-left":
						if (instruction.Contains("straight ahead") || instruction.Contains("continue straight"))
						{
							return eManeuver.RoundAboutLeft1200;
						}
						switch (GetRoundaboutExit(maneuver, instruction))
						{
							case 1:
								return eManeuver.RoundAboutLeft1;
							case 2:
								return eManeuver.RoundAboutLeft2;
							case 3:
								return eManeuver.RoundAboutLeft3;
							case 4:
								return eManeuver.RoundAboutLeft4;
							case 5:
								return eManeuver.RoundAboutLeft5;
						}
						return eManeuver.RoundAbout;
					case "roundabout-right":
						if (instruction.Contains("straight ahead") || instruction.Contains("continue straight"))
						{
							return eManeuver.RoundAboutRight1200;
						}
						switch (GetRoundaboutExit(maneuver, instruction))
						{
							case 1:
								return eManeuver.RoundAboutRight1;
							case 2:
								return eManeuver.RoundAboutRight2;
							case 3:
								return eManeuver.RoundAboutRight3;
							case 4:
								return eManeuver.RoundAboutRight4;
							case 5:
								return eManeuver.RoundAboutRight5;
						}
						return eManeuver.RoundAbout;

					case "fork-left":
						return eManeuver.ForkLeft;
					case "fork-right":
						return eManeuver.ForkRight;
					case "merge": // https://developers.google.com/maps/documentation/directions/intro#ImagesTransitOptions
						return eManeuver.Merge;

					case "ferry-train":
						return eManeuver.FerryTrain;
					case "ferry":
						return eManeuver.Ferry;

					case "keep-left":
						return eManeuver.KeepLeft;
					case "keep-right":
						return eManeuver.KeepRight;
				}
			}
			return eManeuver.Straight;
		}
		#endregion

		#region GetRoundaboutExit
		/// <summary>
		/// Reads the exit ordinal from the instruction text, accepting one or two spaces after
		/// "take the". "Enter the roundabout and take the 3rd exit" gives 3. Returns 0 for a null
		/// or non-roundabout maneuver or when no ordinal from 1st to 5th is found.
		/// </summary>
		private int GetRoundaboutExit(string maneuver, string instruction)
		{
			if (maneuver == null)
			{
				return 0;
			}

			if (maneuver == "roundabout-left" || maneuver == "roundabout-right")
			{
				// hint: instruction: "Enter the roundabout and take the  3rd  exit"
				if (instruction.Contains("take the  1st ") || instruction.Contains("take the 1st "))
				{
					return 1;
				}
				if (instruction.Contains("take the  2nd ") || instruction.Contains("take the 2nd "))
				{
					return 2;
				}
				if (instruction.Contains("take the  3rd ") || instruction.Contains("take the 3rd "))
				{
					return 3;
				}
				if (instruction.Contains("take the  4th ") || instruction.Contains("take the 4th "))
				{
					return 4;
				}
				if (instruction.Contains("take the  5th ") || instruction.Contains("take the 5th "))
				{
					return 5;
				}
			}

			return 0;
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Does nothing; no field of this class is disposed.
		/// </summary>
		public void Dispose()
		{
		}
		#endregion
		#endregion
	}
}
