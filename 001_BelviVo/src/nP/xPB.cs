/*
 * Returns one fixed string on Android and another on all other platforms, via Hpg.
 */
namespace nP
{
    public class xPB
    {
        public xPB()
        {
            wqj.KAwEMz();
        }

        public static string Hpg()
        {
            if (LanraVia.PlatformDependant.IsAndroid)
            {
                return GqN.tDvw(7756);
            }
            return GqN.tDvw(7740);
        }
    }
}
