/*
 * Three-byte pixel with no padding, ordered blue, green, then red.
 */
namespace nP;

using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack=1, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
public struct Bgr24
{
	public byte B;

	public byte G;

	public byte R;
}
