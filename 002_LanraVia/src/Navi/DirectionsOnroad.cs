/*
 * Gives turn-by-turn guidance along a road track. The constructor prepares the Segment and takes
 * totals from the last maneuver. Each fix passed to NewLocation runs NextCalc, which calls
 * dist2track_nav to snap the fix to a track segment and then resolves the maneuver ahead of that
 * trackpoint. NewLocation then derives speech (SetAnweisungSpeech and Translate), the
 * recalculation flag, zoom levels, display texts and the symbol. Results and announcement flags
 * live in the shared NaviStatus; the recalculation time and point are static and shared by every
 * instance.
 */
using System;
using LanraVia.Geo;
using LanraVia.Db;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Tiles;
using LanraVia.Localization;
using System.Runtime.CompilerServices;
namespace LanraVia.Navi
{
	public class DirectionsOnroad : IDirections
	{
		/// <summary>
		/// Road trackpoints; NaviStatus.NextTrpIndex indexes into this list.
		/// </summary>
		Segment _track;
		List<RouteWaypoint> _maneuvers;
		NaviStatus _status;
		/// <summary>
		/// True when the last trackpoint has a positive cumulative time, letting NextCalc take the
		/// remaining time from the track instead of leaving it 0.
		/// </summary>
		bool _hasTime;
        int _minLevel;
		/// <summary>
		/// Maneuver currently announced; null until NextCalc first assigns it.
		/// </summary>
		RouteWaypoint _currentManeuver;
		/// <summary>
		/// Tolerance in metres (30), used both to call a trackpoint near and to declare the route
		/// lost.
		/// </summary>
		float _offRouteMeter;
		/// <summary>
		/// Maneuver index for which AutozoomAreaWidth was last set; the width is only cleared after
		/// a later maneuver becomes next.
		/// </summary>
		int autozoommanoeverindex;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DirectionsOnroad(Segment track, List<RouteWaypoint> maneuvers, NaviStatus status)
		{
            _offRouteMeter = 30;
            _maneuvers = maneuvers;
            _track = track;
            // Prepares the track once; NextCalc and dist2track_nav later read its cumulative
            // metres and seconds, per-point courses and GetNextRwpIdx.
            _track.RecalcDistanceCourse();
            _track.RecalcTimes(_maneuvers);
            _track.RecalcTrpIdx2RwpIdx(_maneuvers);
            _status = status;
            _status.OffroadNavi = false;
            _hasTime = (_track.LastOrDefault()?.TotalSeconds ?? 0) > 0;

            // Totals come from the last maneuver's cumulative values; with no maneuvers the status
            // keeps what it had.
            if (_maneuvers?.Count > 0)
            {
                _status.TotalDistMeter = _maneuvers[_maneuvers.Count - 1].TotalMeters;
                _status.TotalSeconds = _maneuvers[_maneuvers.Count - 1].TotalSeconds;
            }
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
        public void NewLocation(Coordinate newlocation)
        {
                if (_track.Count == 0) { return; }
                NextCalc(newlocation);

                // The snapped trackpoint index is written back into the fix's More data.
                newlocation.More.Pos = _status.NextTrpIndex;

                if (!_status.DontTalk) { SetAnweisungSpeech((float)newlocation.Speed); }
				CheckNeedImmidiateAutoRecalc(newlocation);

                // Lower zoom bound from the remaining distance, capped at 18; the speed-based zoom
                // below is raised to it if needed.
                _status.MinAutozoom = TileLevel.GetTileLevelMeter(_status.DestDistMeter);
                if (_status.MinAutozoom > 18) _status.MinAutozoom = 18;
                double speed = newlocation.Speed;
                // Near a maneuver or still at the track start the zoom is tight; otherwise faster
                // travel zooms out, e.g. 80 km/h gives 15 and 200 km/h gives 13.
                if (_status.NextSeconds < 10 || _status.NextTrpIndex == 0)
                {
                    _status.Autozoom = (speed < 50 ? 18 : 17);
                }
                else
                {
                    _status.Autozoom = (speed < 10 ? 18 :
                                        speed < 30 ? 17 :
                                        speed < 60 ? 16 :
                                        speed < 110 ? 15 :
                                        speed < 190 ? 14 : 13);
                }
                if (_status.Autozoom < _status.MinAutozoom)
                {
                    _status.Autozoom = _status.MinAutozoom;
                }
                // Within 10 s of a maneuver the width is fixed once at twice the distance but at
                // least 150 m, e.g. 40 m gives 150, 100 m gives 200; it is cleared when moving
                // over 5 km/h past that maneuver or when lost.
                if (_status.NextSeconds < 10)
                {
                    if (_status.AutozoomAreaWidth == 0)
                    {
                        _status.AutozoomAreaWidth = Math.Max(_status.NextDistMeter * 2, 150);
                        autozoommanoeverindex = _status.NextManeuverIndex;
                    }
                }
                else if ((newlocation.Speed > 5 && _status.NextManeuverIndex > autozoommanoeverindex) || _status.LostRoute)
                {
                    _status.AutozoomAreaWidth = 0;
                }
				_status.RoundaboutExit = _maneuvers[_status.NextManeuverIndex].ManeuverRoundaboutExit;

				_status.NextDirectionText = _currentManeuver.Info;
                _status.NextInfo1 = Units.ToStringSpeed(newlocation.Speed, false, false);
                _status.NextInfo2 = Units.ToStringDuration(_status.NextSeconds, true);
                _status.NextInfo3 = Units.ToStringDist(_status.NextDistMeter, false);

                if (_status.DestDistMeter > _status.NextDistMeter)
                {
                    _status.DestDistanceText = Units.ToStringDist(_status.DestDistMeter, false);
                }
                else
                {
                    _status.DestDistanceText = string.Empty;
                }
                if (_status.DestSeconds > 0)
                {
                    DateTime arrivaltime = DateTime.Now + TimeSpan.FromSeconds(_status.DestSeconds);
                    // Unlike the off-road text, ":1" in the resource format is changed to ":0"
                    // before formatting.
                    _status.DestArrivalText = string.Format(
					AppResources.NaviTextArrival.Replace(":1", ":0"), Units.ToStringDuration(_status.DestSeconds, true), arrivaltime.ToString("HH:mm"));
                }
                else
                {
                    _status.DestArrivalText = string.Empty;
                }
                _status.DestArrivalTextShort = Units.ToStringDist(_status.DestDistMeter)
                                      + " " + Units.ToStringDuration(_status.DestSeconds, true);

                // Before the first maneuver is reached, a grey compass points from the fix toward
                // it; afterwards the maneuver's own symbol is shown unrotated.
                if (_status.NextManeuverIndex == 0)
                {
                    _status.Symbol = eManeuver.CompassGrey;
                    _status.SymbolRotation = Calculations.CalcCourse(newlocation, _maneuvers[0].Coordinate)
                                            - newlocation.Course;
                }
                else
                {
                    _status.Symbol = _currentManeuver.ManeuverType;
                    _status.SymbolRotation = 0;
                }
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
		void CheckNeedImmidiateAutoRecalc(Coordinate pos)
		{
			// Cleared on every fix, so a request lasts only the fix that raised it.
			_status.NeedImmidiateRecalc = false;
			try
			{
				if (!_status.LostRoute) { return; }
				// movespeed is in km/h: 60 m in 10 s gives 21.6.
				double secsdelta = (DateTime.Now - _lastRecalcTime).TotalSeconds;
				double distdelta = Calculations.CalcDistanceMeter(pos, _lastRecalcPoint);
				double movespeed = secsdelta == 0 ? 0 : (distdelta / secsdelta * 3.6);

				//bei Bewegung am Start wird nicht recalc. Fahrer fängt Richtung des Start anzufahren.
				// außer bei 2 Minuten Stillstand
				if (movespeed < 3 && secsdelta < 120) { return; }

				// Nur nach 6 Sekunden prüfen
				if (secsdelta < 6) { return; }
				// nicht weit, es tippt gerade hin und her.
				if (distdelta < _offRouteMeter) { return; }
				// Reached only when lost, at least 6 s after the last request, at least 30 m from
				// its point, and moving at 3 km/h or more unless 2 minutes have passed; time and
				// point are then reset so the next request waits again.
				_status.NeedImmidiateRecalc = true;
				_lastRecalcTime = DateTime.Now;
				_lastRecalcPoint = pos;
			}
			catch (Exception)
			{
			}
		}
        /// <summary>
        /// Static, so the time and point outlive instances and routes; the default time lets the
        /// first lost-route check pass both time conditions.
        /// </summary>
        static DateTime _lastRecalcTime = default(DateTime);
		static Coordinate _lastRecalcPoint = new Coordinate();
		[MethodImpl(MethodImplOptions.NoInlining)]
        void NextCalc(Coordinate mposcoo)
        {
			bool isveryfirst = false;
            // After arrival the fix is no longer snapped, so NextTrpIndex keeps its last value.
            if (!_status.Arrived)
			{
				dist2track_nav(mposcoo, ref isveryfirst);
			}

			// tries lets the loop look up to 3 trackpoints further ahead while the distance to the
			// maneuver comes out negative.
			int tries = 0;
			double poscoodist;
            while (true)
            {
                int nextrwpidx = _track.GetNextRwpIdx(_status.NextTrpIndex + tries);
                HelperX.Clip(ref nextrwpidx, 0, _maneuvers.Count - 1);

				// At the very start the first maneuver is the target regardless of the trackpoint
				// mapping.
				if (isveryfirst)
				{
					_status.Clear();
					_status.NextManeuverIndex = 0;
					_status.LastRwpPosPassed = 0;
					_currentManeuver = _maneuvers[0];
				}
				else if ((_status.NextManeuverIndex != nextrwpidx) || (_currentManeuver == null))
                {
					// On a maneuver change, the Pos of the one just left is kept as last passed
					// before the status is cleared.
					if (_currentManeuver != null && _currentManeuver.Pos > 0)
					{
						_status.LastRwpPosPassed = _currentManeuver.Pos;
					}
                    _status.Clear();
                    _status.NextManeuverIndex = nextrwpidx;
                    _currentManeuver = _maneuvers[nextrwpidx];
                }

                poscoodist = Calculations.CalcDistanceMeter(new Coordinate(_track[_status.NextTrpIndex].Lat, _track[_status.NextTrpIndex].Lon), mposcoo);
                // Maneuver's cumulative metres minus those of the snapped trackpoint plus the
                // straight gap to it; e.g. 1000 - 1020 + 5 = -15, which triggers a retry.
                _status.NextDistMeter = _currentManeuver.TotalMeters 
                                       - _track[_status.NextTrpIndex].TotalMeters
                                       + poscoodist;

                if (_status.NextDistMeter < 0 && tries < 3)
                {
                    tries++; // sometimes required, sometimes harmful: next maneuver is too close
                }
                else
                {
                    break;
                }
            }
            _status.DestDistMeter = _status.TotalDistMeter 
                                  - _track[_status.NextTrpIndex].TotalMeters
                                  + poscoodist;
			// Speed is km/h; slow travel or a snapped point at cumulative 0 gives a fixed 60 s,
			// which keeps the time-based speech thresholds from firing.
			if (mposcoo.Speed > 1 && _track[_status.NextTrpIndex].TotalMeters > 0) 
			//prevent that nexttime becomes 0 (when the track is shorter than the distance to the transponder)
			{
				_status.NextSeconds = (int)(_status.NextDistMeter / (mposcoo.Speed / 3.6));
			}
			else
			{
				_status.NextSeconds = 60;
			}

            if (_hasTime)
            {
                // Remaining time from the track's cumulative seconds; if TimeSpan rejects the
                // value, 0 is used.
                _status.DestSeconds = (_status.TotalSeconds
                                      - _track[_status.NextTrpIndex].TotalSeconds);
				try
				{
					TimeSpan.FromSeconds(_status.DestSeconds);
				}   
				catch (Exception){
					_status.DestSeconds = 0;
				}
            }
            else
            {
                _status.DestSeconds = 0;
            }

            // Arrival needs the destination maneuver to be current and less than 100 m of route
            // left.
            if ((_currentManeuver.ManeuverType == eManeuver.Destination) &&
                (_status.DestDistMeter < 100))
            {
                _status.Arrived = true;
            }
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
		void dist2track_nav(Coordinate curpos, ref bool isveryfirst)
        {
            try
            {
                if (_track.Count == 0) { return; }

                int maxidx = _track.Count - 1;
                // First a window of 11 trackpoints from one before the current index; if none is
                // within 30 m, the search widens once to the whole track.
                int fromidx = _status.NextTrpIndex - 1;
                HelperX.Clip(ref fromidx, 0, maxidx);
                int toidx = fromidx + 10;
                HelperX.Clip(ref toidx, 0, maxidx);

                int gpsidx;
                double mindistance;
                bool closebyfound;
                while (true)
                {
                    gpsidx = -1;
                    closebyfound = false;
                    mindistance = double.MaxValue;
                    double d = 0;

                    // find closest point within from/to
                    for (int idx = fromidx; idx <= toidx; idx++)
                    {
						d = Calculations.CalcDistanceMeter(new Coordinate(_track[idx].Lat, _track[idx].Lon), curpos);
						if (d < mindistance)
                        {
                            mindistance = d;
                            gpsidx = idx;
                        }
                        if (d < _offRouteMeter) { closebyfound = true; }
                        if (closebyfound & d > 2000) { break; }
                    }
                    if (!closebyfound)
                    {
                        if (toidx >= maxidx) { break; }
                        fromidx = 0;
                        toidx = maxidx;
                        continue;
                    }
                    break;
                }

                // Nearest to the first trackpoint means the trip has not started; NextCalc then
                // resets the status to the first maneuver.
                if (closebyfound && gpsidx == 0) //first point is nearest
                {
  					_status.NextTrpIndex = 0;
					_status.TrpPointsToGo = _track.Count;
					isveryfirst = true;
                    return;
                }

                // Segments run from two before the lower of nearest and current index to two after
                // the higher; idxmin is at least 1 because each segment starts at idx-1.
                int idxmin = Math.Min(gpsidx, _status.NextTrpIndex) - 2;
                if (idxmin < 1) { idxmin = 1; }
                int idxmax = Math.Max(gpsidx, _status.NextTrpIndex) + 2;
                if (idxmax > maxidx) { idxmax = maxidx; }

                // A range of one index holds no segment to check, so the fix counts as off route.
                if (idxmin == idxmax)
                {
                    _status.LostRoute = true;
                    return;
                }

                int bestpointidx = -1;
                mindistance = double.MaxValue;
                double trackd = 0;
                Coordinate foot = null;
                for (int idx = idxmin; idx <= idxmax; idx++)
                {
					int twooron = 0;//bei der Berechnung des Abstand auch closestpoint2on berechnen. 0=ok, 2= ein hinter 1= ein vor
					trackd = Calculations.CalcDistancePointLine(_track[idx-1].Coordinate, _track[idx].Coordinate, curpos, ref twooron, ref foot);
                    // Only segments the fix projects onto (flag 0) count; the best one's end index
                    // becomes the next trackpoint.
                    if (twooron == 0 && trackd < mindistance)
                    {
                        bestpointidx = idx;
                        mindistance = trackd;
                    }
                }

				// falls jede Position am Anfang auf der Linie liegt --> Problem; den Index vom nächstgelegenen Punkt nehmen
				if (mindistance==double.MaxValue) // keinen Punkt auf der Linie gefunden
				{
					// If the fix projects onto no segment, the nearest trackpoint in the same
					// range is used.
					for (int idx = idxmin; idx <= idxmax; idx++)
					{
						trackd = Calculations.CalcDistanceMeter(_track[idx].Coordinate, curpos);
						if (trackd < mindistance)
						{
							bestpointidx = idx;
							mindistance = trackd;
						}
					}
				}

				// Off route when nothing was found or the best distance exceeds 30 m; the back
				// course uses the foot point left by the last segment computation.
				if (bestpointidx == -1 || mindistance > _offRouteMeter)
                {
                    _status.LostBackCourse = Calculations.CalcCourse(curpos, foot);
                    _status.LostBackDist = mindistance;
                    _status.LostRoute = true;
                    return;
                }

                _status.LostRoute = false;
                _status.NextTrpIndex = bestpointidx;
                _status.TrpPointsToGo = _track.Count - _status.NextTrpIndex;
                (_track[_status.NextTrpIndex] as Trackpoint).Passed = true;
                // Driving against the track means more than 170 degrees off the point's course
                // while faster than 3 km/h.
                var diff = Calculations.CalcAngleBetween(_track[_status.NextTrpIndex].Course, curpos.Course);
                _status.navi_wrongdirection = diff > 170 && curpos.Speed > 3;
            }
            catch (Exception)
            {
            }
        }


        //--------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetAnweisungSpeech(float speed_kmh)
		{
			string speech = "";
			bool saysomething = false;
			double factor = 1;
			double secs = _status.NextSeconds * factor;

			// Branches are in priority order and only the first match applies; each bs_ flag makes
			// its announcement one-shot, while SayitNow repeats it.
			if (_currentManeuver != null)
			{
				if (_currentManeuver.ManeuverType == eManeuver.Start)
				{
					speech = _currentManeuver.Info;
					saysomething = true;
				}
				else if (_status.Arrived)
				{
					speech = _currentManeuver.Info;
					saysomething = true;
				}
                else if (_status.LostRoute)
                {
                    saysomething = !_status.bs_offroute || _status.SayitNow;
                    _status.bs_offroute = true;
                    _status.bs_wrongdirection = true;
                }
                else if (_status.navi_wrongdirection)
                {
					speech = AppResources.NaviMessWrongDirection;
                    saysomething = !_status.bs_wrongdirection || _status.SayitNow;
                    _status.bs_wrongdirection = true;
                }
                else if (secs < 4 || _status.NextDistMeter < 25)
				{
					speech = AppResources.VoiceNow + " " + _currentManeuver.Info;
					saysomething = !_status.bs_jetzt || _status.SayitNow;
					_status.bs_jetzt = true;
					if (!_status.bs_closetodest && _status.NextManeuverIndex == _maneuvers.Count - 1) { _status.bs_closetodest = true; }
				}
                else if (secs < 15)
				{
					speech = AppResources.VoiceIn + " " + Units.ToStringDistSpeech(_status.NextDistMeter,false) + " " + _currentManeuver.Info;
					saysomething = !_status.bs_100 || _status.SayitNow;
					_status.bs_100 = true;
					if (!_status.bs_closetodest && _status.NextManeuverIndex == _maneuvers.Count - 1) { _status.bs_closetodest = true; }
				}

                else if (secs < 60 && speed_kmh > 100)
				{
					speech = AppResources.VoiceIn + " " + Units.ToStringDistSpeech(_status.NextDistMeter, false) + " " + _currentManeuver.Info;
					saysomething = !_status.bs_2000 || _status.SayitNow;
					_status.bs_2000 = true;
				}
				else if (_status.SayitNow)
				{
					speech = AppResources.VoiceIn + " " + Units.ToStringDistSpeech(_status.NextDistMeter, false) + " " + _currentManeuver.Info;
					saysomething = true;
				}
			}

            if (saysomething && !string.IsNullOrEmpty(speech))
            {
                string ending = null;
				ending = "ßtraße";
                if (speech.Contains(ending)) speech = speech.Replace(ending, " ");
                ending = "ßweg";
                if (speech.Contains(ending)) speech = speech.Replace(ending, " ");
                _status.SpeechText = Translate(speech);
            }
        }

		/// <summary>
		/// Road words split from a '|' separated resource on first use; entries 0 to 3 are read.
		/// </summary>
		string[] _translate;
		[MethodImpl(MethodImplOptions.NoInlining)]
		string Translate(string speech)
		{
			if (_translate == null)
			{
				_translate = AppResources.TextRoads.Split('|');
			}

			// A trailing space is appended before the substitutions.
			speech = speech + " ";

            // Straßen (inkl. Wörter im Text) aussprechen
            string pattern = @"(?<!\w)Str ?|(?<!\w)Str\.|(?<=[a-zßäöü]|^)str|ßtr\.|Str$";
            // Each pattern swaps an abbreviation, ignoring case, for a spoken word padded with
            // spaces; the second pattern works on the first one's output.
            speech = Regex.Replace(speech, pattern, " " + _translate[0] + " ", RegexOptions.IgnoreCase);
            pattern = @"(?<!\w)Strass|(?<=[a-zßäöü]|^)strass|straße|Str\."; //sollte nur aufruf wenn vorher der obere schon gemacht wurde
            speech = Regex.Replace(speech, pattern, " " + _translate[1] + " ", RegexOptions.IgnoreCase);
            pattern = @"(?<!\w)ASt(\.|$)|(?<!\w)ASt(?!\w)";
            speech = Regex.Replace(speech, pattern, " " + _translate[2] + " ", RegexOptions.IgnoreCase);
            pattern = @"(?<!\w)Pl(\.|$)|(?<!\w)Pl(?!\w)";
            speech = Regex.Replace(speech, pattern, " " + _translate[3] + " ", RegexOptions.IgnoreCase);

            // Straßen1 oder Straßen-1
            if (Regex.IsMatch(speech, @"B\s*[-0-9]"))
            {
                speech = speech.Replace(" ", " ") + AppResources.VoiceStreet;
            }

            return speech;
		}
	}
}
