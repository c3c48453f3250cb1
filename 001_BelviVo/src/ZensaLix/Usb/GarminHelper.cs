/*
 * Adapts routes for export to Garmin devices. It maps colours to and from a 16-entry palette index
 * and derives route-point limits from a model description. It can resample a route's single track
 * segment into waypoints within those limits, building a renamed copy of the route. ConvertRoute
 * and ConvertRoute_oo both expect the route's waypoints and its first track segment to agree,
 * because each track-point index is mapped back to a waypoint index.
 */
using LanraVia.Db;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using LanraVia.Geo;
using LanraVia.Gps;
using LanraVia.Diagnose;
using BelviVo;
using System.Runtime.CompilerServices;

namespace ZensaLix.Usb
{
  public class GarminHelper
  {
    /// <summary>
    /// Palette position is the Garmin colour index. Entries 0 to 15 take part in nearest-colour
    /// matching; Transparent at index 16 can only be reached through TrackColorFromGarminIdx.
    /// </summary>
    static List<Color> _trackColors = new List<Color>
    {
      Color.Black,
      Color.DarkRed,
      Color.DarkGreen,
      Color.DarkOrange,
      Color.DarkBlue,
      Color.DarkMagenta,
      Color.DarkCyan,
      Color.LightGray,
      Color.DarkGray,
      Color.Red,
      Color.Green,
      Color.Yellow,
      Color.Blue,
      Color.Magenta,
      Color.Cyan,
      Color.White,
      Color.Transparent
    };

    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    static string LookupString(int id)
    {
      return Imaging.StringResources.aJl2(id);
    }

    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public static int TrackColorFromGarminIdx(int garmincoloridx)
    {
      // An index outside 0 to 16 makes the List indexer throw ArgumentOutOfRangeException.
      var color = _trackColors[garmincoloridx];
      return color.ToArgb();
    }
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public static int TrackColorToGarminIdx(IMarkStyle mark)
    {
      // Byte 2 is compared with red, byte 1 with green and byte 0 with blue.
      var argb = (byte[])LanraVia.HelperX.Color2Argb(mark.Color1);
      var mindistance = Int32.MaxValue;
      var gcolor = 0;

      // Picks the palette entry with the smallest sum of channel differences, and the first such
      // entry on ties. Pure red (255,0,0) gives 0 against Red (index 9) but 116 against DarkRed
      // (139,0,0), so it returns 9.
      for (var i = 0; i <= 15; i++)
      {
        var red = Math.Abs(argb[2] - _trackColors[i].R);
        var green = Math.Abs(argb[1] - _trackColors[i].G);
        var blue = Math.Abs(argb[0] - _trackColors[i].B);
        var distance = Math.Abs(red) + Math.Abs(green) + Math.Abs(blue);
        if (distance < mindistance)
        {
          mindistance = distance;
          gcolor = i;
        }
      }

      return gcolor;
    }

    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public static GpsDeviceLimits CreateFromModel(string modeldescription)
    {
      // The match ignores case, and a null description throws here.
      var dt = modeldescription.ToLower();
      GpsDeviceLimits gl = new GpsDeviceLimits();

      if (dt.Contains(LookupString(11724)) && (dt.Contains(LookupString(11736)) || dt.Contains(LookupString(11746)) || dt.Contains(LookupString(11756))))
      {
        gl.MaxRoutePts = 3403;
        gl.MaxShapingPtsBetweenVias = 125;
        return gl;
      }
      if (dt.Contains(LookupString(11766)) && (dt.Contains(LookupString(11776)) || dt.Contains(LookupString(11782))))
      {
        gl.MaxRoutePts = 3403;
        gl.MaxShapingPtsBetweenVias = 125;
        return gl;
      }

      // Unknown models are logged as an info event and get 50 route points with no shaping points.
      QvxApp.Diagnose.AddEvent(LookupString(9792), EventType.Info, LookupString(11790) + dt + LookupString(11852), false);

      gl.MaxRoutePts = 50;
      gl.MaxShapingPtsBetweenVias = 0;
      return gl;
    }
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public static IMarkEx ConvertRoute(RouteEx routex, bool filluproutepoints, GpsDeviceLimits limits)
    {
      // Both ends become stations, so even the unchanged route returned below carries this change.
      routex.RWPs.First().MakeStation();
      routex.RWPs.Last().MakeStation();

      if (!filluproutepoints)
        return routex;

      //check max just in case
      if ((limits == null) || limits.MaxRoutePts == 0)
        return routex;

      // The track is sampled below to place points, so a route that still needs recalculation
      // would give outdated positions.
      if (routex.NeedRecalc)
        throw new Exception("Route needs recalculation after export to Garmin device: " + routex.Mark.Name);

      List<RouteWaypoint> exportpts = routex.RWPs.Where(r => r.IsRelevant).ToList();
      var resultpts = new List<RouteWaypoint> { exportpts.First() };

      var segm = routex.Track.First(); //only one segment allowed

      var trpidx2rwpidx = segm.GetTrpIdx2RwpIdx(exportpts);

      //auffüllen mit punkten
      int maxpts = (limits.MaxShapingPtsBetweenVias != 0) ? (exportpts.Count - 1) * limits.MaxShapingPtsBetweenVias : limits.MaxRoutePts;

      int ptnr = 1;
      int addevery = segm.Count / (maxpts - 2);
      if (addevery < 5)
        addevery = 5;

      //now fill up
      int lastidx = 1;
      // Walks the track every addevery points, stopping before the last point so that segm[i + 1]
      // exists. The mapping gives 1-based waypoint numbers, and lastidx starts at 1 because the
      // first waypoint is already in resultpts. While the sample stays on the same leg, a shaping
      // point is added just ahead along the local course. When a new waypoint number shows up,
      // that original waypoint is added instead.
      for (int i = addevery; i < segm.Count - 1; i += addevery)
      {
        ptnr++;
        var trp = segm[i];
        var rtidx = trpidx2rwpidx[i];
        if (rtidx == lastidx)
        {
          var course = Calculations.CalcCourse(segm[i].Coordinate, segm[i + 1].Coordinate);
          var coord = Calculations.CalcPointDistCourse(trp.Coordinate, 12.0, course);
          resultpts.Add(new RouteWaypoint
          {
            Coordinate = coord,
            Symbol = LookupString(12012),
            Name = ptnr.ToString(),
            Info = "",
            IsIntermediatePoint = true
          });
        }
        else
        {
          resultpts.Add(exportpts[rtidx - 1]);
          lastidx = rtidx;
        }
      }
      resultpts.Add(exportpts.Last());

      var route = routex.Mark.Clone as LanraVia.Db.Route;
      // The copy drops its navigation track and is renamed with the limits it was built for.
      route.Navitrack = null;
      route.IdCat = routex.Mark.IdCat;
      route.Name = route.Name + LookupString(9778) + limits.MaxRoutePts.ToString() + LookupString(12044) + limits.MaxShapingPtsBetweenVias.ToString() + LookupString(9786);

      var resultant = new RouteEx(route, routex.Viewmodel) { RWPs = resultpts };
      // The resampled waypoints replace the original ones before the profile is recalculated.
      resultant.ApplyAndCalcOffroadProfile();
      return resultant;
    }
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public static IMarkEx ConvertRoute_oo(RouteEx routex, GpsDeviceLimits limits)
    {
      routex.RWPs.First().MakeStation();
      routex.RWPs.Last().MakeStation();

      if (limits == null)
        return routex;

      //check max just in case
      if (limits.MaxRoutePts == 0)
        return routex;

      List<RouteWaypoint> exportpts = routex.RWPs.Where(r => r.IsRelevant).ToList();
      var resultpts = new List<RouteWaypoint> { exportpts.First() };

      var segm = routex.Track.First(); //only one segment allowed
     
      var trpidx2rwpidx = segm.GetTrpIdx2RwpIdx(exportpts);

      //auffüllen mit punkten
      if (limits.MaxShapingPtsBetweenVias == 0)
      {
        int ptnr = 1;
        // The minimum step is 1 here, against 5 in ConvertRoute, and the offset below is 10.0
        // instead of 12.0.
        int addevery = segm.Count / (limits.MaxRoutePts - 2);
        if (addevery < 1)
          addevery = 1;

        //now fill up
        int lastidx = 1;
        for (int i = addevery; i < segm.Count - 1; i += addevery)
        {
          ptnr++;
          var trp = segm[i];
          var rtidx = trpidx2rwpidx[i];
          if (rtidx == lastidx)
          {
            var course = Calculations.CalcCourse(segm[i].Coordinate, segm[i + 1].Coordinate);
            var coord = Calculations.CalcPointDistCourse(trp.Coordinate, 10.0, course);
            resultpts.Add(new RouteWaypoint
            {
              Coordinate = coord,
              Symbol = LookupString(12012),
              Name = ptnr.ToString(),
              Info = "",
              IsIntermediatePoint = true
            });
          }
          else
          {
            resultpts.Add(exportpts[rtidx - 1]);
            lastidx = rtidx;
          }
        }
      }
      resultpts.Add(exportpts.Last());

      // Unlike ConvertRoute, the copy keeps its navigation track.
      var route = routex.Mark.Clone as LanraVia.Db.Route;
      route.IdCat = routex.Mark.IdCat;
      route.Name = route.Name + LookupString(9778) + limits.MaxRoutePts.ToString() + LookupString(6444) + limits.MaxShapingPtsBetweenVias.ToString() + LookupString(9786);

      var resultant = new RouteEx(route, routex.Viewmodel) { RWPs = resultpts };
      resultant.ApplyAndCalcOffroadProfile();
      return resultant;
    }

    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public static IMarkEx ConvertTrack(TrackEx trackex, GpsDeviceLimits limits)
    {
      // Tracks are passed through unchanged, and limits is not used.
      return trackex;
    }

    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public static IMarkEx ConvertWP(WaypointEx wpex, GpsDeviceLimits limits)
    {
      // Waypoints are passed through unchanged.
      return wpex;
    }
  }
}
