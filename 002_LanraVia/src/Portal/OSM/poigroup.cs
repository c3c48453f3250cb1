/*
 * Declares a class whose two constructors take strings but store none, so instances hold no state.
 */
namespace LanraVia.Portal.OSM
{
    public class poigroup
    {
        public poigroup(string group)
        {
        }
        public poigroup(string name, string description, string kv)
        {
        }
    }
}
