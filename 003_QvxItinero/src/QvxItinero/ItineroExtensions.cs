/*
 * Finds a vehicle supported by a router database by exact name, returning null when none matches.
 */
using System.Linq;
using Itinero;
using Itinero.Profiles;

namespace QvxItinero
{
    public static class ItineroExtensions
    {
        public static Vehicle GetVehicle(this RouterDb routerdb, string vehiclename)
        {
            return routerdb.GetSupportedVehicles().FirstOrDefault(x => x.Name == vehiclename);
        }
    }
}
