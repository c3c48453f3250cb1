/*
 * Gray<T> holds one channel value and converts implicitly to and from T. Its static ToQuad and
 * ToQuad8 copy that value into an FCA or S7H pixel, and ImageExtensions uses them as per-pixel
 * converters.
 */
using System.Runtime.CompilerServices;

#pragma warning disable CS1591
#pragma warning disable RCS1090
#pragma warning disable CA1815
#pragma warning disable CA1051
#pragma warning disable IDE1006

namespace nP
{
	public struct Gray<T>:v7B<T>, c7j where T : struct
	{
		public T Value;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Gray(T value) {
			wqj.KAwEMz();
			Value = value;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static implicit operator T(Gray<T> gray) {
			return gray.Value;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static implicit operator Gray<T>(T value) {
			return new Gray<T>(value);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString() {
			return string.Format(GqN.tDvw(16534), (object)Value);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ToQuad(Gray<T> gray, ref FCA<T> quad) {
			quad.Qvg = gray.Value;
			quad.WvG = gray.Value;
			quad.xvW = gray.Value;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ToQuad8(Gray<byte> gray, ref S7H<byte> quad8) {
			quad8.Qv4 = gray.Value;
			quad8.xv9 = gray.Value;
			quad8.xvc = gray.Value;
			// vvK is set to 255 rather than to the gray value.
			quad8.vvK = 255;
		}
	}
}
