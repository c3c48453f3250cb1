// Stand-in for Itinero.Exceptions.ResolveFailedException (Itinero routing library).
using System;

namespace Itinero.Exceptions
{
    public class ResolveFailedException : Exception
    {
        public ResolveFailedException(string message) : base(message)
        {
        }
    }
}
