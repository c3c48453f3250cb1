using System.Collections.Generic;
using System.IO;
using LanraVia.Db;
using LanraVia.Db.Statistic;
using LanraVia.Xml.Sources;
using LanraVia.Xml.Tcx;
using LanraVia.Xml.Tcx.v2;

namespace LanraVia.Xml
{
    /// <summary>
    /// Reads a TCX file: each activity and each course becomes a track, each course point a
    /// waypoint. The stream stays open.
    /// </summary>
    public class TcxManager
    {
        private List<IMarkEx> _marks = new List<IMarkEx>();

        public List<IMarkEx> Marks
        {
            get { return _marks; }
        }

        public TcxManager(Stream filestream)
        {
            var source = new XmlStreamSource(filestream);
            var tcxDoc = new TcxDocument(source);
            var tcx = tcxDoc.Tcx as TrainingCenterDatabase_t;

            if (tcx.Activities?.Activity != null)
            {
                foreach (var activity in tcx.Activities.Activity)
                {
                    // The laps of an activity are joined into one track; each Track element of a
                    // lap starts a new segment.
                    var parts = new List<Track_t>();
                    if (activity.Lap != null)
                    {
                        foreach (var lap in activity.Lap)
                        {
                            if (lap.Track != null) { parts.AddRange(lap.Track); }
                        }
                    }
                    AddTrack(activity.Id.ToString("yyyy-MM-dd HH:mm:ss"), activity.Notes, parts);
                }
            }
            if (tcx.Courses != null)
            {
                foreach (var course in tcx.Courses)
                {
                    AddTrack(course.Name, null, course.Track ?? new Track_t[0]);
                    if (course.CoursePoint != null)
                    {
                        foreach (var cpt in course.CoursePoint)
                        {
                            var wp = new Waypoint
                            {
                                Name = cpt.Name,
                                Info = cpt.Notes ?? "",
                                Lat = cpt.Position.LatitudeDegrees,
                                Lon = cpt.Position.LongitudeDegrees,
                                Datetime = cpt.Time.ToUniversalTime()
                            };
                            if (cpt.AltitudeMetersSpecified) { wp.Alt = cpt.AltitudeMeters; }
                            _marks.Add(new WaypointEx(wp));
                        }
                    }
                }
            }
            tcxDoc.Close();
            source.Close();
        }

        private void AddTrack(string name, string info, IEnumerable<Track_t> parts)
        {
            Track tr = new Track { Name = name, Info = info ?? "" };
            var trex = new TrackEx(tr, null);
            foreach (var part in parts)
            {
                if (part.Trackpoint == null) { continue; }
                bool isFirstPoint = true;
                foreach (var trkpt in part.Trackpoint)
                {
                    // A point without a position holds only sensor data (a pause of the GPS).
                    if (trkpt.Position == null) { continue; }
                    var pr = new Trackpoint
                    {
                        Info = "",
                        Lat = trkpt.Position.LatitudeDegrees,
                        Lon = trkpt.Position.LongitudeDegrees,
                        Datetime = trkpt.Time.ToUniversalTime(),
                        Fp = isFirstPoint
                    };
                    if (trkpt.AltitudeMetersSpecified) { pr.Alt = trkpt.AltitudeMeters; }
                    if (trkpt.HeartRateBpm != null) { pr.HeartBeatsPerMinute = trkpt.HeartRateBpm.Value; }
                    if (trkpt.CadenceSpecified) { pr.StepsPerMinute = trkpt.Cadence; }
                    isFirstPoint = false;
                    trex.Track.AddPoint(pr);
                }
            }
            StatsManager.UpdateTrackStatistic(tr, trex.Track);
            _marks.Add(trex);
        }
    }
}
