/*
 * Pair of 32-bit integer coordinates with no padding, X before Y.
 */
namespace nP;

using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack=1, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
public struct PointInt
{
	public int X;

	public int Y;
}
