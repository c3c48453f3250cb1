/*
 * Guides toward a list of route waypoints without a road graph. Each GPS fix passed to NewLocation
 * runs NextCalc. NextCalc first lets the delegate chosen in the constructor move
 * NaviStatus.NextManeuverIndex: Dist2Track when following a recorded track, Dist2Route otherwise.
 * It then derives distance, bearing and times from that index. NewLocation turns the result into a
 * compass symbol and display texts. State lives in the shared NaviStatus plus _lastDistMeter,
 * which Dist2Route uses to tell whether the target is getting closer.
 */
using LanraVia.Db;
using LanraVia.Geo;
using System;
using System.Collections.Generic;
using LanraVia.Localization;
using System.Runtime.CompilerServices;

namespace LanraVia.Navi
{
	public class DirectionsOffroad : IDirections
	{
		List<RouteWaypoint> _maneuvers;
		NaviStatus _status;
		DistCalcDelegate _distCalcProc;
		/// <summary>
		/// Radius in metres (50) inside which a point counts as reached; Dist2Track uses it only on
		/// the last point.
		/// </summary>
		float _arrivalRadiusMeter;
		bool _mustReachRwp;
		/// <summary>
		/// Distance to the current target at the previous fix; reset to double.MaxValue on every
		/// target change so the next fix counts as approaching.
		/// </summary>
		double _lastDistMeter;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DirectionsOffroad(List<RouteWaypoint> maneuvers, bool followtrack, double totaldistmeter, NaviStatus status) 
		{
            _arrivalRadiusMeter = 50;
            _lastDistMeter = double.MaxValue;
            _maneuvers = maneuvers;
            _status = status;
            _status.OffroadNavi = true;
            _status.TotalDistMeter = totaldistmeter;
            if (followtrack)
            {
                _distCalcProc = Dist2Track;
            }
            else
            {
                _distCalcProc = Dist2Route;
            }
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void NewLocation(Coordinate newlocation)
		{
			// With no points there is nothing to guide to, and the index accesses in NextCalc
			// would fail.
			if ((_maneuvers?.Count ?? 0) == 0) { return; }

			NextCalc(newlocation);

            _status.Autozoom = 15;

			if (_status.Arrived)
			{
				_status.Symbol = eManeuver.Destination;
				_status.SymbolRotation = 0;
			}
			else
			{
				_status.SymbolRotation = _status.NextBearingDegree - newlocation.Course;

				// The colour grades how far the course deviates from the bearing to the next
				// point: under 20 degrees green, under 80 yellow, otherwise red; e.g. bearing 90
				// with course 150 gives 60, yellow.
				double angledif = Calculations.CalcAngleBetween(_status.NextBearingDegree, newlocation.Course);

				if (angledif < 20)
				{
					_status.Symbol = eManeuver.CompassGreen;
				}
				else if (angledif < 80)
				{
					_status.Symbol = eManeuver.CompassYellow;
				}
				else
				{
                    _status.Symbol = eManeuver.CompassRed;
				}
			}

            _status.NextInfo1 = Units.ToStringSpeed(newlocation.Speed, false, false);
            _status.NextInfo2 = Units.ToStringDuration(_status.NextSeconds, true);
            _status.NextInfo3 = Units.ToStringDist(_status.NextDistMeter, false);
            // The remaining distance is only shown while it exceeds the distance to the next
            // point, i.e. while more than one leg remains.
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
                _status.DestArrivalText =
                    string.Format(AppResources.NaviTextArrival,
					Units.ToStringDuration(_status.DestSeconds, true), arrivaltime.ToString("HH:mm"));
            }
            else
            {
                _status.DestArrivalText = string.Empty;
            }

            _status.DestArrivalTextShort = Units.ToStringDist(_status.DestDistMeter)
                                  + " " + Units.ToStringDuration(_status.DestSeconds, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        void NextCalc(Coordinate position)
		{
			int lastnextidx = _status.NextManeuverIndex;
            _distCalcProc(position, ref _status.NextManeuverIndex);

			_status.NextDistMeter = Calculations.CalcDistanceMeter(position, _maneuvers[_status.NextManeuverIndex].Coordinate);
			_status.NextBearingDegree = Calculations.CalcCourse(position, _maneuvers[_status.NextManeuverIndex].Coordinate);

			// Total length minus the cumulative metres up to the target point, plus the straight
			// gap to it; e.g. 5000 - 1200 + 80 = 3880 m.
			_status.DestDistMeter = _status.TotalDistMeter
									- _maneuvers[_status.NextManeuverIndex].TotalMeters
									+ _status.NextDistMeter;
			// Speed is in km/h, so dividing by 3.6 gives m/s: 100 m at 36 km/h is 10 s. At 1 km/h
			// or less both times are 0, which NewLocation shows as no arrival estimate.
			if (position.Speed > 1)
			{
				_status.NextSeconds = (int)(_status.NextDistMeter / (position.Speed / 3.6));
				_status.DestSeconds = (int)(_status.DestDistMeter / (position.Speed / 3.6));
			}
			else
			{
				_status.NextSeconds = 0;
				_status.DestSeconds = 0;
			}
			// Only a forward step records a passed point, taken from the maneuver just before the
			// new target; a backward jump leaves it unchanged.
			if (lastnextidx < _status.NextManeuverIndex)
			{
				_status.LastRwpPosPassed = _maneuvers[_status.NextManeuverIndex-1].Pos;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        void Dist2Track(Coordinate curpos, ref int next_point)
		{
			int lastpoint = _maneuvers.Count - 1;
			// On the last point the search is skipped and arrival uses NextDistMeter from the
			// previous NextCalc, so it lags by one fix.
			if (next_point == lastpoint)
			{
				_status.Arrived = _status.NextDistMeter < _arrivalRadiusMeter;
				return;
			}

			// Searches a window of 11 points starting 3 before the current target, e.g. next 5
			// gives 2..12.
			int fromidx = next_point - 3;
			HelperX.Clip(ref fromidx, 0, lastpoint);
			int toidx = fromidx + 10;
			HelperX.Clip(ref toidx, 0, lastpoint);
			int gpsidx;
			while (true)
			{
				gpsidx = -1;
				bool closebyfound = false;
				double mindistance = double.MaxValue;
				double d = 0;
				for (int idx = fromidx; idx <= toidx; idx++)
				{
					d = Calculations.CalcDistanceMeter(_maneuvers[idx].Coordinate, curpos);
					if (d < mindistance)
					{
						mindistance = d;
						gpsidx = idx;
					}
					// A point within 150 m marks the fix as near the track; once one is found, a
					// point over 2000 m away stops the scan early.
					if (d < 150) { closebyfound = true; }
					if (closebyfound & d > 2000) { break; }
				}
				// If nothing in the window is near, the search runs once more over the whole list;
				// if the window already reached the last point, the nearest point found is kept.
				if (!closebyfound)
				{
					if (toidx >= lastpoint) { break; }
					fromidx = 0;
					toidx = lastpoint;
				}
				else
				{
					break;
				}
			}
			// Targets two points past the nearest one, e.g. nearest 7 gives 9, clipped to the last
			// index.
			next_point = gpsidx + 2;
			HelperX.Clip(ref next_point, 0, lastpoint);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Dist2Route(Coordinate curpos, ref int next_point)
        {
            // Distance from current position to next point to reach
            double distmeter = Calculations.CalcDistanceMeter(_maneuvers[next_point].Coordinate, curpos);
            bool bClose = distmeter < _arrivalRadiusMeter;
            bool bLast = next_point == (_maneuvers.Count - 1);

            // Entfernung wird grad kleiner
            if (distmeter <= _lastDistMeter)
            {
                _lastDistMeter = distmeter;
                if (bClose && bLast)
                {
                    // am Ziel, Navi ist zu Ende
                    _status.Arrived = true;
                }
                else if (distmeter < 5)
                {
					// so nah, zum nächsten Zielpunkt wechseln
					next_point += 1;
					_lastDistMeter = double.MaxValue;
                }
                return;
            }

            // Entfernung wird grad groß
            if (bClose)
            {
                // wurde der Punkt erreicht? Müssen wir in die Mitte fahren?
                if (!bLast)
                {
					// So nah und weiter weg --> Zum nächsten Punkt wechseln
					next_point += 1;
					_lastDistMeter = double.MaxValue;
				}
                return;
            }
            if (!bLast && !_mustReachRwp) 
			{
				// eine Linie beschreiben.      
				int bBeyond1 = 0;
				//Xt ist der aktuelle Punkt
                double foot1X = 0, foot1Y = 0;
                double distToTrack = Calculations.CalcDistancePointLine(_maneuvers[next_point].Coordinate.Latitude, _maneuvers[next_point].Coordinate.Longitude,
                                                                        _maneuvers[next_point+1].Coordinate.Latitude, _maneuvers[next_point+1].Coordinate.Longitude,
                                                                        curpos.Latitude, curpos.Longitude, ref bBeyond1, ref foot1X, ref foot1Y);
                // If the fix projects inside the leg from the target to the following point and
                // lies nearer that leg than half its distance to the target, the vehicle is
                // already on the next leg; e.g. 40 m from the target and 15 m from the leg
                // advances.
                if ((bBeyond1 == 0) && (distToTrack < (distmeter / 2)))
                {
					//Der Punkt ist auf der Linie --> Pattern gefunden
                    next_point += 1;
                    _lastDistMeter = double.MaxValue;
                    return;
                }
            }

            // Punkt liegt von letztem auf dem Weg zum nächsten, also nichts berücksichtigen und erst den bestmögliche Punkt heraussuchen
            // Find next maneuver point			
            double mindistance = double.MaxValue;
            // Otherwise the target becomes the nearest point of the whole list, which can move it
            // backwards.
            for (int idx = 0; idx < _maneuvers.Count; idx++)
			{
				double d = Calculations.CalcDistanceMeter(_maneuvers[idx].Coordinate, curpos);
				if (d < mindistance)
				{
					mindistance = d;
					next_point = idx;
				}
			}
            _lastDistMeter = double.MaxValue;
        }

        // Delegates
        delegate void DistCalcDelegate(Coordinate curpos, ref int next_point);
    }
}
