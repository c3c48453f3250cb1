// Stand-in for Telogis GeoBase routing (the engine is not served): a route of stops with its
// strategy and vehicle, and the directions a calculation gives. With no map data no route is
// ever found: ForceRecalculate fails.
using System;
using System.Collections.Generic;
using Telogis.GeoBase.Internationalization;
using Telogis.GeoBase.Navigation;

namespace Telogis.GeoBase.Routing
{
    public enum VehicleType
    {
        Car,
        Truck,
        PASSENGER_CAR = Car,
        VEHICLE_CAR = Car,
    }

    public struct VehicleSpec
    {
        public VehicleType VehicleType { get; set; }
    }

    /// <summary>The kind of a manoeuvre; the members combine.</summary>
    [Flags]
    public enum MovementType
    {
        Normal = 0,
        Left = 1,
        Right = 2,
        Straight = 4,
        Turn = 8,
        SharpTurn = 16,
        SlightTurn = 32,
        UTurn = 64,
        Ramp = 128,
        Exit = 256,
        Fork = 512,
        Keep = 1024,
        Merge = 2048,
        Roundabout = 4096,
        ThroughWay = 8192,
        Arrival = 16384,
        RouteEnd = 32768,
        SameRoad = 65536,
        NormalTurn = Turn,
        TurnAround = UTurn,
        MOVEMENT_NORMAL = Normal,
        MOVEMENT_LEFT = Left,
        MOVEMENT_RIGHT = Right,
        MOVEMENT_STRAIGHT = Straight,
        MOVEMENT_SEC_SHARP = SharpTurn,
        MOVEMENT_SEC_BEAR = SlightTurn,
        MOVEMENT_UTURN = UTurn,
        MOVEMENT_RAMP = Ramp,
        MOVEMENT_RAMP_EXIT = Exit,
        MOVEMENT_ROUNDABOUT = Roundabout,
        MOVEMENT_ROUNDABOUT_EXIT = Roundabout | Exit,
        MOVEMENT_THROUGH = ThroughWay,
        MOVEMENT_ARRIVAL = Arrival,
        MOVEMENT_END_OF_NAVIGATION = RouteEnd,
        MOVEMENT_SAME_ROAD = SameRoad,
        LEFT = Left,
        TURN = Turn,
        SHARP = SharpTurn,
        SLIGHT = SlightTurn,
        RAMP = Ramp,
        EXIT = Exit,
        FORK = Fork,
        KEEP = Keep,
        MERGE = Merge,
    }

    /// <summary>One entry of the directions.</summary>
    public class Direction
    {
        public LatLon Location { get; protected set; }

        public string Instructions { get; protected set; } = "";

        public MovementType MovementType { get; protected set; }

        public bool IsDeparture { get; protected set; }

        public bool IsArrival { get; protected set; }

        public Distance Distance { get; protected set; }

        public TimeSpan Time { get; protected set; }
    }

    public struct Distance
    {
        public double Value { get; set; }
    }

    /// <summary>A manoeuvre of the directions.</summary>
    public class Movement : Direction
    {
    }

    /// <summary>The directions of a calculated route.</summary>
    public class Directions
    {
        readonly List<Direction> _items = new List<Direction>();

        public MessagesBundle MessagesBundle { get; set; }

        public int Count => _items.Count;

        public Direction this[int index] => _items[index];

        public LatLon[] Points { get; } = new LatLon[0];

        public double GetTotalDistance(DistanceUnit unit) => 0;

        public TimeSpan GetTotalTime() => TimeSpan.Zero;
    }

    /// <summary>The road data the engine hands to a custom cost function.</summary>
    public struct RouteFlag
    {
        public bool AR_PEDEST { get; set; }

        public int FUNC_CLASS { get; set; }

        public bool URBAN { get; set; }

        public char FERRY_TYPE { get; set; }

        public bool PAVED { get; set; }
    }

    public class CustomRoutingInfo
    {
        public RouteFlag Flags { get; set; }

        public float Length { get; set; }
    }

    /// <summary>The cost of a road link, which a custom cost function may raise.</summary>
    public struct LinkCost
    {
        public uint Cost { get; private set; }

        public int Time { get; private set; }

        public bool UndesirableLink { get; set; }

        public void addCost(uint cost) => Cost += cost;

        public void addTime(int milliseconds) => Time += milliseconds;
    }

    public delegate void RouteCustomCostFunc(CustomRoutingInfo info, ref LinkCost cost);

    public abstract class RoutingStrategy
    {
        public bool UseTollRoads { get; set; } = true;

        public bool UseFerries { get; set; } = true;

        public RouteCustomCostFunc CustomCostFunction { get; set; }
    }

    public class RoutingStrategyFastest : RoutingStrategy
    {
    }

    public class RoutingStrategyShortest : RoutingStrategy
    {
    }

    public class RoutingStrategyForPedestrian : RoutingStrategy
    {
    }

    /// <summary>A route over the map data; with no map data it finds no way.</summary>
    public class Route
    {
        readonly List<RouteStop> _stops = new List<RouteStop>();

        public RouteStop Start { get; set; }

        public RouteStop End { get; set; }

        public RoutingStrategy Strategy { get; set; }

        public VehicleSpec VehicleSpec { get; set; }

        public void AddStop(RouteStop stop)
        {
            _stops.Add(stop ?? throw new ArgumentNullException(nameof(stop)));
        }

        public void ForceRecalculate()
        {
            if (Start == null || End == null)
                throw new InvalidOperationException("A route needs a start and an end");
            throw new InvalidOperationException("No route found: no GeoBase map data covers the stops");
        }

        public Directions GetDirections(UnitSystem units, string cultureId)
        {
            throw new InvalidOperationException("The route has not been calculated");
        }
    }
}
