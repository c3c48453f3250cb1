/*
 * Holds two values of one struct type and gives them a hash and a text form.
 */
using System.Runtime.CompilerServices;

namespace id
{
	public struct Pair<T> where T : struct
	{
		public T iAC;

		public T vAc;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Pair(T first, T second)
		{
			iAC = first;
			vAc = second;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			// XOR of the two hashes, so equal halves such as int (5, 5) hash to 0.
			return iAC.GetHashCode() ^ vAc.GetHashCode();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return string.Format(Kc9.XpSl(34966), iAC, vAc);
		}
	}
}
