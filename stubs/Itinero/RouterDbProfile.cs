// Stand-in for Itinero.RouterDbProfile (Itinero routing library): how a router database is read.
// This stand-in always reads the whole database into memory, so the profile only names the choice.
namespace Itinero
{
    public class RouterDbProfile
    {
        public static RouterDbProfile NoCache { get; } = new RouterDbProfile();
    }
}
