// Hidden resource texts: the resources are not in the sources, so each key returns its own name.
namespace QvLoc.Resources
{
    internal static class Resources
    {
        internal static string DbFile_Readonly => nameof(DbFile_Readonly);
        internal static string SettingDemGroup => nameof(SettingDemGroup);
        internal static string SettingInitialZoom => nameof(SettingInitialZoom);
        internal static string r15008 => nameof(r15008);
        internal static string r212768 => nameof(r212768);
        internal static string r21486 => nameof(r21486);
        internal static string r216642 => nameof(r216642);
        internal static string r216680 => nameof(r216680);
        internal static string r216694 => nameof(r216694);
        internal static string r216720 => nameof(r216720);
        internal static string r216732 => nameof(r216732);
        internal static string r216750 => nameof(r216750);
        internal static string r216782 => nameof(r216782);
        internal static string r216812 => nameof(r216812);
        internal static string r216830 => nameof(r216830);
        internal static string r216844 => nameof(r216844);
        internal static string r23128 => nameof(r23128);
    }
}
