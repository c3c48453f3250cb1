// Stand-in for Itinero.Profiles.Vehicle (Itinero routing library): which roads a vehicle may use,
// how fast it goes on each (by the OSM highway tag), whether it keeps to one-way streets, and which
// barriers stop it. Each vehicle has a fastest profile (named like the vehicle) and a shortest one.
using System;
using System.Collections.Generic;
using System.Linq;
using Attribute = Itinero.Attributes.Attribute;

namespace Itinero.Profiles
{
    public class Vehicle
    {
        private readonly Dictionary<string, float> _speeds;
        private readonly HashSet<string> _barriers;

        public Vehicle(string name, IDictionary<string, float> speedsKmh, bool followsOneway, params string[] barriers)
        {
            Name = name;
            _speeds = new Dictionary<string, float>(speedsKmh);
            FollowsOneway = followsOneway;
            _barriers = new HashSet<string>(barriers ?? new string[0]);
            Profiles = new[] { new Profile(this, name, false), new Profile(this, name + ".shortest", true) };
        }

        public string Name { get; }

        internal bool FollowsOneway { get; }
        internal IReadOnlyDictionary<string, float> Speeds => _speeds;
        internal IEnumerable<string> Barriers => _barriers;
        internal Profile[] Profiles { get; }

        internal bool StoppedBy(string barrier) => barrier != null && _barriers.Contains(barrier);

        /// <summary>Speed in km/h on a road with these tags; 0 where the vehicle may not go.</summary>
        internal float Speed(Attribute[] tags)
        {
            var highway = Tag(tags, "highway");
            if (highway == null || !_speeds.TryGetValue(highway, out var speed))
                return 0;
            return Tag(tags, "access") == "no" ? 0 : speed;
        }

        /// <summary>Whether the vehicle may drive the road in its drawing direction (forward) or against it.</summary>
        internal bool CanGo(Attribute[] tags, bool forward)
        {
            if (Speed(tags) <= 0)
                return false;
            if (!FollowsOneway)
                return true;
            var oneway = Tag(tags, "oneway");
            if (oneway == "yes" || oneway == "true" || oneway == "1" || Tag(tags, "junction") == "roundabout")
                return forward;
            if (oneway == "-1" || oneway == "reverse")
                return !forward;
            return true;
        }

        internal static string Tag(Attribute[] tags, string key)
        {
            return tags.FirstOrDefault(t => t.Key == key).Value;
        }
    }
}
