/*
 * Holds two values of one value type, with field-wise equality, a matching hash and a formatted
 * string.
 */
using System;

namespace Imaging
{
	/// <summary>
	/// A pair of values.
	/// </summary>
	public struct Pair<T> where T : struct
	{
		/// <summary>
		/// First value.
		/// </summary>
		public T First;
		/// <summary>
		/// Second value.
		/// </summary>
		public T Second;
		public Pair (T first, T second)
        {
            Bootstrap.Initialize();
            First = first;
            Second = second;
        }
		public override bool Equals (object obj)
        {
            if (!(obj is Pair<T>))
            {
                return false;
            }
            Pair<T> other = (Pair<T>)obj;
            // A boxed Pair with another type argument fails the is test and compares unequal.
            return First.Equals(other.First) && Second.Equals(other.Second);
        }
		public override int GetHashCode ()
        {
            // XOR gives swapped pairs such as (1,2) and (2,1) the same hash, though Equals keeps
            // them apart.
            return First.GetHashCode() ^ Second.GetHashCode();
        }
		public override string ToString ()
        {
            return string.Format(StringResources.Lookup(9478), First, Second);
        }
	}
}
