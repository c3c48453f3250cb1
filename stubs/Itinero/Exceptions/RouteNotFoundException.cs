// Stand-in for Itinero.Exceptions.RouteNotFoundException (Itinero routing library).
using System;

namespace Itinero.Exceptions
{
    public class RouteNotFoundException : Exception
    {
        public RouteNotFoundException(string message) : base(message)
        {
        }
    }
}
