using Eto.Forms;
using BelviVo;

namespace Imaging
{
    /// <summary>
    /// The program's name and version, as the status bar and the settings show them.
    /// </summary>
    public static class AppInfo
    {
        public static string Info => QvxApp.NameVersion;

        /// <summary>True when the edition in use has the live features.</summary>
        public static bool HasFeatureAccess() => QvxApp.ActualVersion.HasFeature(LicenseFeature.Live);

        /// <summary>
        /// A label with the program's name and version for the settings page.
        /// </summary>
        public static Control gdO()
        {
            return new Label { Text = Info };
        }
    }
}
