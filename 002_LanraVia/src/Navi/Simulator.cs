/*
 * Produces simulated positions, either by replaying a route whose trackpoints get timestamps from
 * a constant speed or by stepping from a start point along a set course. A threading timer calls
 * OneShot every interval while IsRunning is true. Each step advances a simulated clock by the
 * interval times SpeedFactor, clamps it to the start and stop times, works out the position, and
 * raises OnSimulatedLocation. Setting Position moves the clock to a chosen trackpoint; Start
 * resets the clock, and Dispose sends null and stops the timer.
 */
using System;
using System.Linq;
using System.Threading;

using LanraVia.Geo;

namespace LanraVia.Navi
{
    public class Simulator : IDisposable
    {
        public event SimulatedLocationDelegate OnSimulatedLocation;

        public Simulator(Db.RouteEx markex, Coordinate startpoint)
        {
                _interval_ms = 1000;

                SpeedFactor = 1;

                // Without a route, the track holds the start point twice, so First() and
                // CountPoints still work, and the stop time is DateTime.MaxValue, so the clock is
                // never clamped at the end.
                if (markex == null)
                {
                    Mode = SimulatorMode.CourseSpeed;
                    _track = new Segment();
                    _track.Add(new Db.Trackpoint { Coordinate = startpoint });
                    _track.Add(new Db.Trackpoint { Coordinate = startpoint });
                    _startTime = DateTime.UtcNow;
                    _stopTime = DateTime.MaxValue;
                    _currentTime = _startTime;
                }
                else
                {
                    Mode = SimulatorMode.FollowRoute;
                    _track = markex.Track.AllJoined();
                    // Constant simulation speed in km/h: 5 for walking profiles, 20 for bicycle
                    // profiles, and 50 for all others.
                    double speed = markex.Profile.IsWalking ? 5 : markex.Profile.IsBicycle ? 20 : 50;
                    // This has to run before the next two lines, because it is what fills in the
                    // trackpoint Datetime values they read.
                    CalcTimeForSimulation(_track, DateTime.UtcNow, speed);
                    _startTime = _track.First().Datetime;
                    _stopTime = _track.Last().Datetime;
                    _currentTime = _startTime;
                }

                // The timer starts at once, but TimerCallback does nothing until IsRunning is set
                // to true.
                _timer = new System.Threading.Timer(TimerCallback, null, _interval_ms, _interval_ms);
        }

        /// <summary>
        /// Gives each point a time that adds up the travel time of every leg so far. For example, a
        /// 100 m leg at 50 km/h (13.9 m/s) adds 7.2 s. Each point's course is stored on the earlier
        /// point of its leg, so the last point keeps whatever course it had. Assumes the segment
        /// has at least one point.
        /// </summary>
        private void CalcTimeForSimulation(Segment segment, DateTime start, double speed_kmh)
        {
            segment[0].Datetime = start;

            double timeelapsed = 0;

            for (int i = 1; i < segment.Count; i++)
            {
                double dist = LanraVia.Geo.Calculations.CalcDistanceMeter(segment[i].Coordinate, segment[i - 1].Coordinate);
                segment[i].Speed = speed_kmh;
                double course = LanraVia.Geo.Calculations.CalcCourse(segment[i - 1].Coordinate, segment[i].Coordinate);
                segment[i - 1].Course = course;
                timeelapsed += dist / (speed_kmh / 3.6);
                segment[i].Datetime = start.AddSeconds(timeelapsed);
            }
        }

        public SimulatorMode Mode { get; set; } // manual course entry or course from route

        public double SpeedFactor { get; set; }
        private int _interval_ms;

        public double Course { get; set; }

        private DateTime _startTime;
        private DateTime _stopTime;
        private DateTime _currentTime;

        public bool IsRunning { get; set; }

        public int CountPoints 
        {
            get
            {
                return (_track != null) ? _track.Count : 0;
            }
        }

        private void TimerCallback(Object data)
        {
            if (!IsRunning)
            {
                return;
            }
            this.OneShot();
        }

        private int _pos; //this is the report position for the cursor
        public int Position
        {
            get 
            { 
                return _pos; 
            }
            set 
            { 
                _pos = value;
                // The value must be a valid index into the track. OneShot then moves the clock one
                // more step, so the position it reports is one tick past the chosen trackpoint.
                _currentTime = _track[_pos].Datetime;
                this.OneShot();
            }
        }

        private LanraVia.Geo.Segment _track;

        //step function for simulation (clock is sped up)
        public void OneShot()
        {
            if (currentlocation == null)
            {
                currentlocation = _track.First().Coordinate;
            }

            // With the 1000 ms interval and a SpeedFactor of 10, each tick moves the simulated
            // clock forward by 10 s.
            _currentTime = _currentTime.AddMilliseconds(_interval_ms * this.SpeedFactor);
            if (_currentTime < _startTime)
            {
                _currentTime = _startTime;
            }
            else if (_currentTime > _stopTime)
            {
                _currentTime = _stopTime;
            }

            if (this.Mode == SimulatorMode.FollowRoute)
            {
                //where are we in time
                currentlocation = _track.PointInTimeOnSegment(_currentTime.ToUniversalTime());
            }
            else
            {
                // Each SpeedFactor unit adds 10 m/s. Because the interval is 1 s, the move below
                // comes out equal to this speed in metres.
                _speed_ms = SpeedFactor * 10; // ~36 km/h

                double interval_s = _interval_ms / 1000.0;
                double move = _speed_ms / interval_s;

                //where is the new point
                // we need the current location here...
                currentlocation = LanraVia.Geo.Calculations.CalcPointDistCourse(currentlocation, move, this.Course);
                currentlocation.Course = this.Course;
                currentlocation.Speed = _speed_ms;
                currentlocation.Datetime = _currentTime;
            }

            // If a handler is still running from an earlier call, the new position is stored but
            // not reported.
            if (_busy)
            {
                return;
            } 
            _busy = true;
            this.OnSimulatedLocation?.Invoke(currentlocation);

            _busy = false;

        }

        public string Speed
        {
            get 
            { 
                if(this.Mode==SimulatorMode.FollowRoute)
                {
                    return SpeedFactor.ToString();
                } else
                {
                    // Converts the stored m/s to km/h; in route mode the SpeedFactor multiplier is
                    // shown instead.
                    return LanraVia.Geo.Units.ToStringSpeed((_speed_ms * 3.6), false, false);
                }
            }

        }

        public void Start()
        {
            LanraVia.Geo.Coordinate ps = _track.First().Coordinate;
            // Start does not set IsRunning, so the timer stays idle until the caller sets it.
            _currentTime = _startTime;
            OnSimulatedLocation?.Invoke(ps);
        }

        private double _speed_ms;
        private LanraVia.Geo.Coordinate currentlocation;
        private System.Threading.Timer _timer;
        private bool _busy;
        
        public void Dispose()
        {
            // Subscribers get null to signal that the simulation has ended.
            OnSimulatedLocation?.Invoke(null);

            if (_timer != null) {
                    _timer.Dispose();
                }
            }
    }
}
