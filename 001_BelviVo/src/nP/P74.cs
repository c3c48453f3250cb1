/*
 * Hsv<T> holds hue, saturation and value channels. Hsv<byte>.ToQuad converts one pixel to
 * FCA<byte> using integer-only sector arithmetic, and AsQuad wraps that step to return a fresh
 * FCA<byte>.
 */
using System.Runtime.CompilerServices;

#pragma warning disable CS1591
#pragma warning disable RCS1090
#pragma warning disable CA1815
#pragma warning disable CA1051
#pragma warning disable IDE1006

namespace nP
{
	public struct Hsv<T>:K7n<T>, R7D, c7j, v7B<T> where T : struct
	{
		public T Hue;
		public T Saturation;
		public T Value;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Hsv(T hue, T saturation, T value) {
			wqj.KAwEMz();
			Hue = hue;
			Saturation = saturation;
			Value = value;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString() {
			return string.Format(GqN.tDvw(17078), (object)Hue, (object)Saturation, (object)Value);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.NoInlining)]
		public static void ToQuad(Hsv<byte> hsv, ref FCA<byte> quad) {
			// Zero saturation means no colour, so all three fields take Value and hue is ignored.
			if (hsv.Saturation == 0)
			{
				quad.xvW = hsv.Value;
				quad.WvG = hsv.Value;
				quad.Qvg = hsv.Value;
				return;
			}

			// Worked example: hue 30, value 200, saturation 255 gives hue2 60, sector 1, remainder
			// 0 and min 0, with falling 200, so xvW=200, WvG=200, Qvg=0. product/255 never exceeds
			// Value, so the byte casts stay non-negative.
			int hue2 = hsv.Hue * 2;
			int sector = hue2 / 60;
			int remainder = hue2 % 60;
			int product = hsv.Value * hsv.Saturation;
			byte min = (byte)(hsv.Value - product / 255);
			byte falling = (byte)(hsv.Value - product / 255 * remainder / 60);
			byte rising = (byte)(hsv.Value - product / 255 * (60 - remainder) / 60);

			switch (sector)
			{
				case 0:
					quad.xvW = hsv.Value;
					quad.WvG = rising;
					quad.Qvg = min;
					break;
				case 1:
					quad.xvW = falling;
					quad.WvG = hsv.Value;
					quad.Qvg = min;
					break;
				case 2:
					quad.xvW = min;
					quad.WvG = hsv.Value;
					quad.Qvg = rising;
					break;
				case 3:
					quad.xvW = min;
					quad.WvG = falling;
					quad.Qvg = hsv.Value;
					break;
				case 4:
					quad.xvW = rising;
					quad.WvG = min;
					quad.Qvg = hsv.Value;
					break;
				// Sector 5 and every higher sector, which Hue values of 150 or more produce, land
				// here.
				default:
					quad.xvW = hsv.Value;
					quad.WvG = min;
					quad.Qvg = falling;
					break;
			
			}
		}
	}
	public static class HsvExtensions
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.NoInlining)]
		public static FCA<byte> AsQuad(this Hsv<byte> hsv) {
			// Starting from default leaves any field that ToQuad does not write at zero.
			FCA<byte> quad;
			quad = default(FCA<byte>);
			Hsv<byte>.ToQuad(hsv, ref quad);
			return quad;
		}
	}
}
