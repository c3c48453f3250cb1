/*
 * Rgb<T> holds red, green and blue channels of type T. Rgb<byte>.ToQuad copies them one-to-one
 * into an FCA<byte>, in the same field order Hsv<byte>.ToQuad fills.
 */
using System.Runtime.CompilerServices;

#pragma warning disable CS1591
#pragma warning disable RCS1090
#pragma warning disable CA1815
#pragma warning disable CA1051
#pragma warning disable IDE1006

namespace nP
{
	public struct Rgb<T>:K7n<T>, R7D, c7j, v7B<T> where T : struct
	{
		public T Red;
		public T Green;
		public T Blue;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rgb(T red, T green, T blue) {
			wqj.KAwEMz();
			Red = red;
			Green = green;
			Blue = blue;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString() {
			return string.Format(GqN.tDvw(17126), (object)Red, (object)Green, (object)Blue);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.NoInlining)]
		public static void ToQuad(Rgb<byte> rgb, ref FCA<byte> quad) {
			quad.xvW = rgb.Red;
			quad.WvG = rgb.Green;
			quad.Qvg = rgb.Blue;
		}
	}
}
