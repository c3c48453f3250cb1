// Stand-in for Itinero.Attributes.Attribute (Itinero routing library): one tag of a road.
namespace Itinero.Attributes
{
    public struct Attribute
    {
        public Attribute(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }
        public string Value { get; }

        public override string ToString() => Key + "=" + Value;
    }
}
