/*
 * Three-byte pixel with no padding, ordered red, green, then blue.
 */
namespace nP;

using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack=1, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
public struct Rgb24
{
	public byte R;

	public byte G;

	public byte B;
}
