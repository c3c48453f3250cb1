// Stand-in for Itinero.Osm.Vehicles.Vehicle (Itinero routing library): the default OSM vehicles,
// car, bicycle and pedestrian, with speeds in km/h by highway tag.
using System.Collections.Generic;

namespace Itinero.Osm.Vehicles
{
    public static class Vehicle
    {
        public static Profiles.Vehicle Car { get; } = new Profiles.Vehicle("car", new Dictionary<string, float>
        {
            ["motorway"] = 120, ["motorway_link"] = 60, ["trunk"] = 90, ["trunk_link"] = 50,
            ["primary"] = 70, ["primary_link"] = 40, ["secondary"] = 60, ["secondary_link"] = 40,
            ["tertiary"] = 50, ["tertiary_link"] = 30, ["unclassified"] = 40, ["residential"] = 30,
            ["road"] = 30, ["living_street"] = 10, ["service"] = 15,
        }, true, "bollard", "block", "jersey_barrier");

        public static Profiles.Vehicle Bicycle { get; } = new Profiles.Vehicle("bicycle", new Dictionary<string, float>
        {
            ["primary"] = 15, ["primary_link"] = 15, ["secondary"] = 15, ["secondary_link"] = 15,
            ["tertiary"] = 15, ["tertiary_link"] = 15, ["unclassified"] = 15, ["residential"] = 15,
            ["road"] = 15, ["living_street"] = 12, ["service"] = 12, ["track"] = 12, ["path"] = 12,
            ["cycleway"] = 18,
        }, true);

        public static Profiles.Vehicle Pedestrian { get; } = new Profiles.Vehicle("pedestrian", new Dictionary<string, float>
        {
            ["primary"] = 5, ["primary_link"] = 5, ["secondary"] = 5, ["secondary_link"] = 5,
            ["tertiary"] = 5, ["tertiary_link"] = 5, ["unclassified"] = 5, ["residential"] = 5,
            ["road"] = 5, ["living_street"] = 5, ["service"] = 5, ["track"] = 5, ["path"] = 5,
            ["cycleway"] = 5, ["footway"] = 5, ["pedestrian"] = 5, ["steps"] = 4, ["bridleway"] = 5,
        }, false);
    }
}
