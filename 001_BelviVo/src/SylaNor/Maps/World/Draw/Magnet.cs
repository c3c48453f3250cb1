/*
 * Snaps a dragged position to a nearby map object and shows a highlight mark where it lands.
 * SnapToNearest clears the previous snap and, only when active, first tries the first point mark
 * in the list, then the hit segment of a track, and moves the highlight to the result.
 * CopySnappedPointTo and CopySnappedCoordinate read the point kept by the last SnapToNearest call,
 * so they do something only after a snap to a point mark.
 */
using System;
using System.Collections.Generic;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Maps;
using Waypoint = LanraVia.Db.WaypointEx;

namespace SylaNor.Maps.World.Draw
{
    public class Magnet
    {
        /// <summary>
        /// Its Mark must be an IMarkPoint, or magnetCoord and ShowHighlightAt throw.
        /// </summary>
        Waypoint _highlightMark;
        IMark _snappedPoint = null;
        bool _isActive = false;
        public Magnet(Waypoint highlightMark)
        {
            _highlightMark = highlightMark;
        }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                _isActive = value;
            }
        }

        /// <summary>Where the highlight shows: the point snapped to last.</summary>
        public Coordinate magnetCoord => (_highlightMark.Mark as IMarkPoint).Coordinate;

        public void HideHighlight()
        {
            _highlightMark.Hidden = true;
        }

        /// <summary>
        /// Unhides the highlight and moves it; SnapToNearest calls this on each successful snap.
        /// </summary>
        public void ShowHighlightAt(Coordinate newPosition)
        {
            _highlightMark.Hidden = false;
            (_highlightMark.Mark as IMarkPoint).Coordinate = newPosition;
        }

        public void CopySnappedPointTo(IMark target)
        {
            if (_snappedPoint != null)
            {
                // The coordinate is cloned so the target does not share one object with the
                // snapped point; a target that is not an IMarkPoint makes that step throw.
                target.Name = _snappedPoint.Name;
                target.Info = _snappedPoint.Info;
                target.Flags = _snappedPoint.Flags;
                target.Links = _snappedPoint.Links;

                (target as IMarkPoint).Coordinate = (Coordinate)(_snappedPoint as IMarkPoint).Coordinate.Clone();

                if (_snappedPoint is IMarkStyle s) s.CopyStyleToStyle(target as IMarkStyle);
            }
        }

        public void CopySnappedCoordinate(Coordinate newPosition)
        {
            // Writes into the caller's object; nothing changes when the last snap found no point
            // mark.
            if (_snappedPoint == null) return;
            newPosition.Latitude = (_snappedPoint as IMarkPoint).Coordinate.Latitude;
            newPosition.Longitude = (_snappedPoint as IMarkPoint).Coordinate.Longitude;
            newPosition.Altitude = (_snappedPoint as IMarkPoint).Coordinate.Altitude;
        }

        public Coordinate SnapToNearest(Coordinate newPosition, List<IMarkEx> nearbyMarks)
        {
            // Cleared first so a failed or track snap leaves nothing for the copy methods.
            _snappedPoint = null;
            if (!_isActive) return newPosition;
            if (nearbyMarks == null || nearbyMarks.Count == 0) return newPosition;
            new Selection(nearbyMarks);
            // Point marks win over tracks, in list order.
            var snappedPoint = nearbyMarks.Find((o) => o.Mark is IMarkPoint);
            if (snappedPoint != null)
            {
                _snappedPoint = snappedPoint.Mark;
                var c = (_snappedPoint as IMarkPoint).Coordinate;
                ShowHighlightAt(c);
                return c;
            }

            var s = nearbyMarks.Find((o) => o is TrackEx && MouseHit.HasLineIdx(o.MouseHit));
            if (s != null)
            {
                // Segment LineIdx runs from track point LineIdx to LineIdx + 1; the position is
                // moved to the closest point on it.
                var lineIdx = s.MouseHit.LineIdx.Value;
                var pStart = s.Track.GetPoint(lineIdx).Coordinate;
                var pEnd = s.Track.GetPoint(lineIdx + 1).Coordinate;
                int __;
                var closestPoint = Calculations.FindClosestPoint(newPosition, out __, pStart, pEnd);
                ShowHighlightAt(closestPoint);
                return closestPoint;
            }
            return newPosition;
        }
    }
}
