/*
 * A generic value pair of two struct values of the same type, compared component by component and
 * formatted with the same format string that Point and PointF use.
 */
using System;

namespace mp
{
    public struct Pair<T> where T : struct
    {
        public T First;
        public T Second;


        public Pair(T first, T second)
        {
            First = first;
            Second = second;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates", Justification = "These need to work with oher tpyes")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1", Justification = "<Pending>")]
        public override bool Equals(Object obj)
        {
            // Any object that is not a boxed Pair<T> of the same T is unequal, and that includes
            // null.
            if ((obj is Pair<T>) == false)
                return false;

            var cast = (Pair<T>)obj;
            if (First.Equals(cast.First) == false)
                return false;
            return Second.Equals(cast.Second) == true;
        }

        public override int GetHashCode()
        {
            // The two hashes are XORed, so Pair(a, b) and Pair(b, a) share a hash, while equal
            // pairs still hash alike.
            return First.GetHashCode() ^ Second.GetHashCode();
        }


        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "format", Justification = "string is C-appendix and unstable")]
        public override string ToString()
        {
            return string.Format(B6X.rmQz(41766), First, Second);
        }
    }
}
