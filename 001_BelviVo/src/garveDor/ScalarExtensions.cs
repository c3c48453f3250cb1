/*
 * Converts byte colour values to qt6; the FCA<byte> overload always sets QWZ to 255.
 */
namespace garveDor
{
    internal static class ScalarExtensions
    {
        public static qt6 ToScalar(this FCA<byte> a) => new qt6 { HW3 = a.Qvg, tWa = (double)a.WvG, kWO = (double)a.xvW, QWZ = 255 };
        public static qt6 ToScalar(this S7H<byte> a) => new qt6 { HW3 = a.Qv4, tWa = (double)a.xv9, kWO = (double)a.xvc, QWZ = (double)a.vvK };
    }
}
