/*
 * Holds navigation preferences: route, zoom and speech switches, truck data, router database and
 * routing profile flags. The constructor runs Bootstrap.Initialize before setting defaults,
 * ApplyProfile copies a routing Profile into these fields, and BuildLayout builds switches bound
 * to this object. Reading ProfileFlags can rewrite the stored flags from the OEM routing profiles,
 * so a read may change state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Eto.Forms;
using Imaging;
using QvLoc.Resources;
using Newtonsoft.Json;
using LanraVia;
using LanraVia.Localization;
using LanraVia.Navi.Profiles;
using BelviVo.Settings.Controls;
using BelviVo.UI;

namespace BelviVo.Settings
{
    public class NaviSettings
    {
        private string activeRouteUid;
        private bool autoRecalc;
        private bool autoZoom;
        private bool speechInstructions;
        private string speechVoice;
        private LanraVia.Navi.Profiles.Truck truck;
        private string routerDb;
        private LanraVia.Navi.Profiles.MoreOptionFlags profileMoreOptions;
        private int roundtripProfileFlags;
        private int _flags;

        public string ActiveRouteUid
        {
            get => this.activeRouteUid;
            set => this.activeRouteUid = value;
        }

        public bool AutoRecalc
        {
            get => this.autoRecalc;
            set => this.autoRecalc = value;
        }

        public bool AutoZoom
        {
            get => this.autoZoom;
            set => this.autoZoom = value;
        }

        public bool SpeechInstructions
        {
            get => this.speechInstructions;
            set => this.speechInstructions = value;
        }

        public string SpeechVoice
        {
            get => this.speechVoice;
            set => this.speechVoice = value;
        }

        public LanraVia.Navi.Profiles.Truck Truck
        {
            get => this.truck;
            set => this.truck = value;
        }

        public string RouterDb
        {
            get => this.routerDb;
            set => this.routerDb = value;
        }

        public LanraVia.Navi.Profiles.MoreOptionFlags ProfileMoreOptions
        {
            get => this.profileMoreOptions;
            set => this.profileMoreOptions = value;
        }

        public int RoundtripProfileFlags
        {
            get => this.roundtripProfileFlags;
            set => this.roundtripProfileFlags = value;
        }

        public int ProfileFlags
        {
            get
            {
                // The stored _flags come back unchanged unless an ActualVersion exists, it has a
                // license, and that license's IsExpiredSoon returns true; only then are the
                // profiles checked.
                if (GetActualVersion() == null)
                    return _flags;
                if (ReadVersionInfo(GetActualVersion()) == null)
                    return _flags;
                if (!IsVersionSupported(QvxApp.ActualVersion.GetLicense()))
                    return _flags;

                // If no profile in RoutingProfilesNoSubscription passes MatchesProfileFlags,
                // _flags is replaced by the first profile's flags and kept for later reads;
                // Enumerable.First throws InvalidOperationException when the list is empty.
                List<Profile> profiles = ((IAppConfiguration) GetOemConfig()).RoutingProfilesNoSubscription;
                if (!Enumerable.Any(profiles, MatchesProfileFlags))
                    _flags = (int) GetProfileFlags(Enumerable.First(profiles));
                return _flags;
            }
            set => _flags = value;
        }

        public void ApplyProfile(Profile profile)
        {
            // This goes through the ProfileFlags setter, so _flags takes the profile's flags
            // directly with no matching check.
            ProfileFlags = (int) GetProfileFlags(profile);
            ProfileMoreOptions = GetProfileMoreOptions(profile);
            RouterDb = (string) GetProfileRouterDb(profile);
            Truck = profile.Truck;
        }

        public StackLayout BuildLayout()
        {
            // This empty label is placed last in the stack. Its Enabled state follows
            // SpeechInstructions whenever the speech control reports a value change, and the
            // lambda reads the property rather than the value passed to the action.
            Label voicepicker = new Label();
            BoolSettingControl ControlSpeech = new BoolSettingControl((string) GetVoiceResource(), this,
                (string) GetLocalizedString(27906), 0)
            {
                ValueChangedAction = new Action<ISettingsControl, object>((control, value) =>
                    voicepicker.Enabled = SpeechInstructions)
            };
            BoolSettingControl ControlAutoRecalc = new BoolSettingControl((string) GetAutoRecalcLabel(), this,
                StringResources.GetString(27946), 0);
            BoolSettingControl ControlAutozoom = new BoolSettingControl((string) GetLocalizedString(27970), this,
                (string) GetLocalizedString(27992), 0);
            // The controls appear top to bottom in this order: auto recalc, auto zoom, speech,
            // then the voice label.
            return StandardLayouts.CreateVerticalStack(new object[]
                {ControlAutoRecalc, ControlAutozoom, ControlSpeech, voicepicker});
        }

        public NaviSettings()
        {
            // Bootstrap.Initialize runs before any default is set; AutoRecalc, ActiveRouteUid,
            // RouterDb and ProfileMoreOptions keep their type defaults.
            EnsureInitialized();
            this.AutoZoom = true;
            this.SpeechInstructions = true;
            this.SpeechVoice = (string) GetLocalizedString(28012);
            this.Truck = new LanraVia.Navi.Profiles.Truck();
            this.RoundtripProfileFlags = 134217858;
            // The ProfileFlags getter may later replace this default if no routing profile matches
            // it.
            this._flags = 4194688;
        }

        private bool MatchesProfileFlags(Profile profile)
        {
            // Passes the stored _flags first and the profile's flags second to HelperX.IsFlagSet.
            return TestFlag(this._flags, (int) GetProfileFlags(profile));
        }

        /// <summary>
        /// The helpers from here down take or return object and cast inside, so a value of the
        /// wrong type throws InvalidCastException at the cast.
        /// </summary>
        internal static object GetActualVersion() => (object) QvxApp.ActualVersion;

        internal static object ReadVersionInfo(object version) => (object) ((IProductEdition) version).GetLicense();

        internal static bool IsVersionSupported(object license) => ((ModuleLicense) license).IsExpiredSoon();

        internal static object GetOemConfig() => QvxApp.OemConfig;

        internal static OptionFlags GetProfileFlags(object profile) => ((Profile) profile).Flags;

        internal static MoreOptionFlags GetProfileMoreOptions(object profile) => ((Profile) profile).MoreOptions;

        internal static object GetProfileRouterDb(object profile) => (object) ((Profile) profile).RouterDb;

        internal static object GetVoiceResource() => (object) Resources7.r0862;

        internal static object GetLocalizedString(int id) => (object) StringResources.GetString(id);

        internal static object GetAutoRecalcLabel() => (object) AppResources.SettingsNaviAutoRecalc;

        internal static void EnsureInitialized() => Bootstrap.Initialize();

        internal static bool TestFlag(int flags, int flag) => HelperX.IsFlagSet(flags, flag);
    }
}
