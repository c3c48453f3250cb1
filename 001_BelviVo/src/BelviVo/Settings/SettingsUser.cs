/*
 * Holds user-level settings, namely database connections, a string-keyed Keys dictionary, a
 * credential-keeping flag and a version string, and converts them to and from JSON. Save produces
 * the JSON text. When called for app quit with SaveCloudCredentials off, it first empties Keys.
 * Load parses the text and falls back to Default on an exception or a null result. CloneSettings
 * chains Save and Load, so the copy shares no collections with the source.
 */
using System.Collections.Generic;

using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;

using Eto.Forms;
using Imaging;

using BelviVo.Settings.Controls;
using BelviVo.UI;

namespace BelviVo.Settings
{
    /// <summary>
    /// Databases, settings and a dictionary for api keys
    /// </summary>
    public class SettingsUser
    {
        public List<Connection> Connections { get; set; }
        public Dictionary<string, string> Keys { get; set; }
        public bool SaveCloudCredentials
        {
            get { return saveCloudCredentials; }
            set
            {
                saveCloudCredentials = value;
            }
        } private bool saveCloudCredentials = true;

        /// <summary>
        /// Fixed when the instance is created and exposed only through the read-only Version
        /// property.
        /// </summary>
        private readonly string version = StringResources.aJl2(28414);

        public Control CreateCloudCredentialsGroup()
        {
            var checkbox = new BoolSettingControl(AppResources.SettingsCloudKeepCredentials,
                this, StringResources.aJl2(28356), 0);
            var group = new GroupBox { };
            group.Text = StringResources.aJl2(28400);
            group.Content = StandardLayouts.CreateVerticalStack(new object[] { checkbox });
            return group;
        }

        /// <summary>
        /// Returns a new instance on every access, with an empty Connections list and, via the
        /// constructor, an empty Keys dictionary.
        /// </summary>
        internal static SettingsUser Default
        {
            get
            {
                return new SettingsUser { Connections = new List<Connection>() };
            }
        }

        internal string Save(bool appquit = false)
        {
            //need to clear the cloud user and password data if the pref is set false
            if (appquit && !SaveCloudCredentials)
                Keys.Clear();

            // Keys is cleared on this live instance before serialising, so the keys are gone from
            // memory as well as from the output.
            return HelperX.SerialiseJsonStringFull(this);
        }

        //io
        public SettingsUser()
        {
            Keys = new Dictionary<string, string>();
        }

        /// <summary>
        /// Any exception is swallowed, so malformed content and a null result both yield Default,
        /// and the caller cannot tell which occurred.
        /// </summary>
        internal static SettingsUser Load(string inifilecontent)
        {
            try
            {
                var x = HelperX.DeserialiseJsonString<SettingsUser>(inifilecontent, false);
                if (x != null)
                    return x;
            }
            catch (System.Exception)
            {
            }

            return Default;
        }

        //app
        public string Version
        {
            get => version;
        }

        public SettingsUser CloneSettings()
        {
            // Passes false so that cloning never clears Keys, even when SaveCloudCredentials is
            // off.
            return Load(Save(false));
        }
    }
}
