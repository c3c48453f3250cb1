/*
 * Three plain bytes packed back to back, so the struct occupies exactly three bytes.
 */
namespace nP;

using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack=1, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
public struct Byte3
{
	public byte Item1;

	public byte Item2;

	public byte Item3;
}
