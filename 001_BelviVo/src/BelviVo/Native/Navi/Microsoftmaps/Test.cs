/*
 * Requests a driving route optimised for travel time between two hard-coded waypoints through the
 * Windows map service.
 */
using System;
using System.Threading.Tasks;
using Windows.Devices.Geolocation;
using Windows.Services.Maps;
using System.Collections.Generic;


namespace BelviVo.Native.Navi.Microsoftmaps
{
    
    public class Test
    {
        public static async Task GetDrivingRouteAsync()
        {
            // The service token is set before the route request so that the MapRouteFinder call
            // below can run.
            MapService.ServiceToken = "Mhj4(166570)";

            
                    // Two waypoints on the same latitude, one degree of longitude apart, give the
                    // start and the end of the route.
                    List<Geopoint> GPS = new List<Geopoint>();
                    GPS.Add(new Geopoint(new BasicGeoposition { Latitude = 51.0, Longitude = 07.0 }));
                    GPS.Add(new Geopoint(new BasicGeoposition { Latitude = 51.0, Longitude = 08.0 }));
                    MapRouteFinderResult routeResult =
                    await MapRouteFinder.GetDrivingRouteFromWaypointsAsync(GPS, MapRouteOptimization.Time, MapRouteRestrictions.None);
        }
        
        public Test()
        {
        }
    }
}
