// Stand-in for Itinero.Profiles.Profile (Itinero routing library): a vehicle with a metric, either
// fastest (weight = travel time) or shortest (weight = length).
namespace Itinero.Profiles
{
    public class Profile
    {
        internal Profile(Vehicle vehicle, string fullName, bool shortest)
        {
            Vehicle = vehicle;
            FullName = fullName;
            Shortest = shortest;
        }

        public string FullName { get; }

        internal Vehicle Vehicle { get; }
        internal bool Shortest { get; }

        /// <summary>Weight of a piece of road of the given length, or null where the profile may not pass.</summary>
        internal float? Weight(Attributes.Attribute[] tags, bool forward, float meters)
        {
            if (!Vehicle.CanGo(tags, forward))
                return null;
            return Shortest ? meters : Seconds(tags, meters);
        }

        internal float Seconds(Attributes.Attribute[] tags, float meters)
        {
            var speed = Vehicle.Speed(tags);
            return speed > 0 ? meters / (speed / 3.6f) : 0;
        }

        public override string ToString() => FullName;
    }
}
