/*
 * Stores two values of one struct type as a mutable pair. Equality compares First, then Second,
 * each through object Equals. The hash XORs both hashes.
 */
using System;

namespace Galtevio
{
    /// <summary>
    /// Par de valores
    /// </summary>
    public struct Pair<T> where T : struct
    {
        public T First;
        public T Second;

        public Pair(T first, T second)
        {
            First = first;
            Second = second;
        }

        /// <summary>
        /// Order matters: (1,2) is not equal to (2,1), yet both share a hash code.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Pair<T>))
                return false;
            Pair<T> other = (Pair<T>)obj;
            if (!First.Equals((object)other.First))
                return false;
            return Second.Equals((object)other.Second);
        }

        public override int GetHashCode()
        {
            return First.GetHashCode() ^ Second.GetHashCode();
        }

        public override string ToString()
        {
            // Labels First as X and Second as Y.
            return String.Format("{{X={0},Y={1}}}", First, Second);
        }
    }
}
