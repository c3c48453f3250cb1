/*
 * Lets the user switch offline mode through a checkbox that reads and writes the platform-wide
 * Offline flag. Each change pushes the resulting status text to the main window.
 */
using Eto.Forms;
using LanraVia.Localization;

namespace CALRIRO
{
    internal class WFC
    {
        static internal bool offlinemode
        {
            get { return LanraVia.PlatformDependant.Offline; }
            set
            {
                LanraVia.PlatformDependant.Offline = value;
                // Runs after the flag is written, so Info already reflects the new state.
                BelviVo.QvxApp.MainWindow.xdp(Info, (LanraVia.eReportStatus)20, 0);
            }
        }

        static internal string Info
        {
            get { return offlinemode ? "Offline mode" : ""; }
        }

        /// <summary>
        /// Stored on its own and not tied to the Offline flag behind offlinemode.
        /// </summary>
        static bool isOnline = true;
        static internal bool IsOnline
        {
            get { return isOnline; }
            set { isOnline = value; }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static internal Control Host()
        {
            CheckBox checkBox;
            checkBox = new CheckBox();
            checkBox.Text = AppResources.TextOfflinemode;
            // The checkbox starts from the current platform flag rather than a default.
            checkBox.Checked = new bool?(LanraVia.PlatformDependant.Offline);
            // Checked.Value throws if the checkbox ever reports null.
            checkBox.CheckedChanged += (sender, e) => { offlinemode = checkBox.Checked.Value; };
            return checkBox;
        }

        public WFC()
        {
        }
    }
}
