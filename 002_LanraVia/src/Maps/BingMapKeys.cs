/*
 * Declares an empty public class with no members in the maps namespace.
 */
namespace LanraVia.Maps
{
    public class BingMapKeys
    {
    }
}
