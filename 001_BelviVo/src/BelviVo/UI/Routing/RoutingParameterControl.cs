/*
 * Presents routing settings as a cascade of pickers: engine, then routing file, then vehicle
 * profile, then truck parameters and avoid options, all wrapped in an expander built by
 * BuildLayout. Each change handler detaches the picker events, refreshes the pickers below the one
 * that changed, raises OnParameterChanged with a freshly composed Profile, and then reattaches the
 * events. _p holds the last profile assigned or read, rtx is the RouteEx used to query supported
 * options, and the static lastrdb and _checked are shared by every instance. UpdateProfiles has to
 * run before UpdateOptions can query options, because it creates rtx.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Eto.Drawing;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Interfaces;
using LanraVia.Navi;
using LanraVia.Localization;
using LanraVia.Navi.Profiles;
using BelviVo.Settings;


namespace BelviVo.UI.Routing
{
    /// <summary>
    /// Control for the navigation routing parameters 
    /// to be included in some other Eto controls.
    /// </summary>
    public class RoutingParameterControl
    {
        private TruckParameterControl _truckParamsControl;
        private OptionPicker<Profile> _pickProfile;
        private OptionPicker<Profile> _pickEngine;
        private OptionPicker<string> _pickRoutingfile;

        private FlagsPickerCheckbox<MoreOptionFlags> _pickOptions;
        private ExpanderEx _expander;
        private LinkButton _help;
        private readonly int _w1;
        private readonly int _w2;
        /// <summary>
        /// Created by UpdateProfiles and read by UpdateOptions, so options can only be listed after
        /// profiles have been built at least once.
        /// </summary>
        private RouteEx rtx = null;
        /// <summary>
        /// Static, so every instance shares it: the Profile getter writes the last chosen routing
        /// file here, and UpdateRoutingFiles falls back to it when _p.RouterDb is empty.
        /// </summary>
        private static string lastrdb;
        /// <summary>
        /// Static guard so the background routing-file check runs at most once for all instances.
        /// </summary>
        private static bool _checked;

        /// <summary>
        /// Write-only; it covers the four pickers but not the truck control or the help link.
        /// </summary>
        public bool Enabled
        {
            set
            {
                _pickProfile.Enabled = _pickEngine.Enabled = _pickRoutingfile.Enabled = _pickOptions.Enabled = value;
            }
        }

        /// <summary>
        /// Picker events are not subscribed here. Until the Profile setter runs or the router
        /// databases change, user changes in the pickers raise nothing.
        /// </summary>
        public RoutingParameterControl(bool includeSpecialTruck)
        {
            // defines the layout widths
            _w1 = 65; _w2 = 180;

            RouterDbFactory.RefresRoutingFiles();

            // BuildLayout's Load and UnLoad handlers later detach and reattach this same handler.
            RouterDbFactory.OnRouterDbsChanged += RouterDbsChanged;

            // Static setting that changes Profile.ToString everywhere; UpdateProfiles relies on it
            // when it strips the engine text from profile labels.
            Profile.IncludeEgineInToString = true;

            _pickEngine = new OptionPicker<Profile>(AppResources.RoutingProvider, _w1, _w2);

            var license = (ModuleLicense)((IProductEdition)QvxApp.ActualVersion).GetLicense();

            // Engine list by license: expiring soon with special truck gives an empty list plus a
            // support-expiry check; expiring soon without it gives the no-subscription profiles;
            // otherwise special truck gives a single TomTom truck profile; otherwise the full
            // configured list.
            if (license.IsExpiredSoon())
            {
                if (includeSpecialTruck)
                {
                    _pickEngine.Values = new List<Profile>();

                    LicenseChecker.CheckSupportExpired();
                }
                else
                {
                    _pickEngine.Values = ((IAppConfiguration)QvxApp.OemConfig).RoutingProfilesNoSubscription;
                }
            }
            else if (includeSpecialTruck)
            {
                _pickEngine.Values = new List<Profile>
                {
                    new Profile( OptionFlags.EngineTomTom | OptionFlags.VehicleTruck )
                };
            }
            else
            {
                _pickEngine.Values = ((IAppConfiguration)QvxApp.OemConfig).RoutingProfiles;
            }

            _pickProfile = new OptionPicker<Profile>(AppResources.RoutingProviderOptions, _w1, _w2);

            _pickRoutingfile = new OptionPicker<string>(AppResources.RoutingProvider, _w1, _w2);

            _pickOptions = new FlagsPickerCheckbox<MoreOptionFlags>(AppResources.TextAvoid);

            _truckParamsControl = new TruckParameterControl() { Visible = false };

            _help = new LinkButton();

            _help.Text = GetResourceString(35456);
            _help.Visible = true;

            _help.Click += HelpClicked;
        }

        /// <summary>
        /// Events are detached so that refilling the routing-file picker does not trigger
        /// RoutingFileChanged.
        /// </summary>
        private void RouterDbsChanged()
        {
            UnsubscribeEvents();

            UpdateRoutingFiles();

            SubscribeEvents();
        }

        /// <summary>
        /// Uses a one-shot UI timer: the handler stops the timer on its first tick, so it runs
        /// once, two seconds after start.
        /// </summary>
        private void CheckRoutingFiles()
        {
            if (!_checked)
            {
                _checked = true;

                var timer = new UITimer();

                timer.Interval = 2.0;

                // starts a timer for checking the routing files, qmr-files
                timer.Elapsed += (s, e) =>
                {
                    timer.Stop();

                    string msg;

                    string msg2;

                    // if there are qmr-files which are _obsolete_ the user may get a message dialog with the option to delete the obsolete files automated 
                    if (RouterDbFactory.CheckDeleteOldQmr(out msg))
                    {
                        if (Helper.ConfirmAction(msg, null, MessageBoxDefaultButton.OK))
                        {
                            RouterDbFactory.DeleteOldQmr(out msg2);

                            Helper.ShowMessage(msg2, MessageBoxType.Information);
                        }
                    }

                    // A true result returns quietly; otherwise the message from the check is
                    // shown.
                    if (RouterDbFactory.CheckIsThereAnyQmr(out msg))
                    {
                        return;
                    }

                    Helper.ShowMessage(msg, MessageBoxType.Information);
                };

                timer.Start();
            }
        }

        /// <summary>
        /// Setting Profile here selects the engine, files, profile and options and subscribes the
        /// picker events.
        /// </summary>
        public RoutingParameterControl(NaviSettings settings, bool includeSpecialTruck) : this(includeSpecialTruck)
        {
            Profile = new Profile(settings.ProfileFlags, settings.RouterDb, settings.Truck)
            {
                MoreOptions = settings.ProfileMoreOptions
            };
        }

        // Usage:
        // parentLayout.Items.Add(routingParamControl.BuildLayout(expanded))

        public Control BuildLayout(bool expanded)
        {
            // Puts the help link next to the profile picker so its tooltip matches the selected
            // profile.
            var state = new StackLayout { Spacing = 3, Orientation = Orientation.Vertical };
            state.Items.Add(_pickEngine);
            state.Items.Add(_pickRoutingfile);
            state.Items.Add(StandardLayouts.CreateHorizontalStack(new object[] { _pickProfile, _help }));
            state.Items.Add(_truckParamsControl);
            state.Items.Add(_pickOptions);

            // The header starts as an empty Label; SetExpanderText fills it and expects it to stay
            // a Label.
            _expander = new ExpanderEx(AppResources.NaviRoutingOptions, expanded, true)
            {
                Header = new Label(),
                Content = state
            };

            _expander.ExpandedChanged += ExpanderExpandedChanged;

            // Removing before adding stops a double subscription, since the constructor already
            // subscribed, and also reattaches the handler when the control loads again after
            // UnLoad.
            _expander.Load += (s, e) =>
            {
                RouterDbFactory.OnRouterDbsChanged -= RouterDbsChanged;
                RouterDbFactory.OnRouterDbsChanged += RouterDbsChanged;
            };

            _expander.UnLoad += (s, e) => RouterDbFactory.OnRouterDbsChanged -= RouterDbsChanged;

            SetExpanderText();

            return _expander;
        }

        public event ParameterChangedDelegate OnParameterChanged;


        /// <summary>
        /// Reading Profile also writes picker state back into the selected profile and updates _p
        /// and lastrdb; a null profile raises nothing.
        /// </summary>
        private void RaiseParameterChanged()
        {
            {
                var v = Profile;

                if (v != null)
                {
                    OnParameterChanged?.Invoke(v);
                }
            }
        }

        private void UnsubscribeEvents()
        {
            _pickProfile.OnNewValue -= ProfileChanged;

            _pickEngine.OnNewValue -= EngineChanged;

            _pickRoutingfile.OnNewValue -= RoutingFileChanged;

            _pickOptions.OnNewValue -= OptionsChanged;

            _truckParamsControl.OnNewValue -= TruckChanged;
        }

        private void SubscribeEvents()
        {
            _truckParamsControl.OnNewValue += TruckChanged;

            _pickProfile.OnNewValue += ProfileChanged;

            _pickEngine.OnNewValue += EngineChanged;

            _pickRoutingfile.OnNewValue += RoutingFileChanged;

            _pickOptions.OnNewValue += OptionsChanged;
        }


        /// <summary>
        /// Order matters: UpdateProfiles reads the routing file that UpdateRoutingFiles has just
        /// selected, and UpdateOptions reads the profile and rtx that UpdateProfiles has just set.
        /// </summary>
        private void EngineChanged(Profile a)
        {
            if (a == null)
            {
                return;
            }

            UnsubscribeEvents();

            UpdateRoutingFiles();

            UpdateProfiles();

            UpdateOptions();

            RaiseParameterChanged();

            SubscribeEvents();
        }



        /// <summary>
        /// Supported profiles depend on the router database, so profiles and options are rebuilt
        /// while the engine stays the same.
        /// </summary>
        private void RoutingFileChanged(string a)
        {
            UnsubscribeEvents();

            UpdateProfiles();

            UpdateOptions();

            RaiseParameterChanged();

            SubscribeEvents();
        }

        /// <summary>
        /// Pushes the new profile into the truck control and refreshes the help tooltip and link
        /// before notifying listeners.
        /// </summary>
        private void ProfileChanged(Profile a)
        {
            if (a == null)
            {
                return;
            }

            UnsubscribeEvents();

            _truckParamsControl.SetProfile(a);

            UpdateOptions();

            UpdateHelp();

            RaiseParameterChanged();

            SubscribeEvents();
        }

        private void OptionsChanged(MoreOptionFlags a)
        {
            UnsubscribeEvents();

            RaiseParameterChanged();

            SubscribeEvents();
        }

        private void TruckChanged(Truck a)
        {
            UnsubscribeEvents();

            RaiseParameterChanged();

            SubscribeEvents();
        }

        /// <summary>
        /// The getter changes the selected profile object in place instead of copying it.
        /// </summary>
        public Profile Profile
        {
            get
            {
                var x = _pickProfile.SelectedItem;

                if (null == x)
                {
                    _p = null;

                    return null;
                }

                x.MoreOptions = _pickOptions.Value;

                // For an engine without a router database, RouterDb becomes string.Empty and
                // lastrdb is left unchanged.
                x.RouterDb = x.HasRouterDb ? _pickRoutingfile.SelectedItem : string.Empty;

                if (x.HasRouterDb)
                {
                    lastrdb = _pickRoutingfile.SelectedItem;
                }

                x.Truck = _truckParamsControl.Parameter;

                _p = x;

                return x;
            }
            set
            {
                // An equal profile returns early and refreshes nothing.
                if (value.Equals(_p))
                {
                    return;
                }

                UnsubscribeEvents();

                _p = value;

                try
                {
                    if (_p.Engine == OptionFlags.EngineNone)
                    {
                        _pickEngine.SelectedItem = null;
                    }
                    else
                    {
                        // Selects the first offered engine whose Engine flag matches; EngineNone
                        // clears the selection instead.
                        _pickEngine.TrySelectItem(_pickEngine.Values.FirstOrDefault(x => x.Engine == value.Engine));
                    }

                    UpdateRoutingFiles();

                    UpdateProfiles();

                    UpdateOptions();

                    _truckParamsControl.SetProfile(value);

                    // When the requested file is not available, the substituted file is written
                    // into _p and OnParameterChanged is raised directly so the caller learns of
                    // the substitution.
                    if (value.HasRouterDb && value.RouterDb != _pickRoutingfile.SelectedItem)
                    {
                        _p.RouterDb = _pickRoutingfile.SelectedItem;

                        OnParameterChanged?.Invoke(_p);
                    }

                    SetExpanderText(); // update header text

                    UpdateHelp();
                }
                catch (Exception)
                {
                }

                // Sits outside the try, so events are reattached even when a step above throws.
                SubscribeEvents();
            }
        }

        private void UpdateRoutingFiles()
        {
            try
            {
                var prf = _pickEngine.SelectedItem;

                if (prf == null)
                {
                    return;
                }

                if (prf.Engine == OptionFlags.EngineOnroadQMR)
                {
                    // checks if there are any qmr-downloads in the background
                    CheckRoutingFiles();
                }

                // show available routing files
                _pickRoutingfile.ValueLabels = RouterDbFactory.GetNames(prf.Engine);

                _pickRoutingfile.Values = RouterDbFactory.GetFiles(prf.Engine);

                _pickRoutingfile.Visible = prf.HasRouterDb;

                // Fallback chain: _p.RouterDb if set, otherwise lastrdb, otherwise "". For
                // example, an empty _p.RouterDb with lastrdb "a.qmr" tries "a.qmr".
                var rdb = string.IsNullOrEmpty(_p.RouterDb) ? (string.IsNullOrEmpty(lastrdb) ? "" : lastrdb) : _p.RouterDb;

                if (!_pickRoutingfile.TrySelectItem(rdb))
                {
                    // this is still not the requested router-file but 
                    // at least a router that gets us some routing results
                    _p.RouterDb = RouterDbFactory.FindFile(_p.RouterDb, OptionFlags.EngineOnroadQMR, "");

                    if (!_pickRoutingfile.TrySelectItem(_p.RouterDb))
                    {
                        // forces the selection of the first item.
                        _pickRoutingfile.SelectedItem = null;
                    }
                }
            }
            catch (Exception)
            { 
            }
        }

        /// <summary>
        /// Gives the selected engine profile the chosen routing file, builds a new RouteEx from it
        /// and asks its navi for the supported profiles. Unlike UpdateRoutingFiles, exceptions here
        /// are shown to the user.
        /// </summary>
        private void UpdateProfiles()
        {
            try
            {
                var prf = _pickEngine.SelectedItem;

                if (prf != null)
                {
                    prf.RouterDb = _pickRoutingfile.SelectedItem;

                    rtx = new RouteEx();

                    rtx.Profile = prf;

                    var sup = ((INavi)rtx.Navi).GetSupportedProfiles();

                    var names = new List<string>();

                    foreach (var i in sup)
                    {
                        // Label is the profile text with the engine's own text removed and
                        // trimmed, so an engine "E" and a profile "E Truck" give "Truck".
                        names.Add((i.ToString().Replace(prf.ToString(), "")).Trim());
                    }

                    _pickProfile.ValueLabels = names;

                    _pickProfile.Values = sup;

                    // Keeps the selection on a profile whose Flags equal _p's, through
                    // MatchesCurrentFlags.
                    var mtch = sup.FirstOrDefault(MatchesCurrentFlags);

                    _pickProfile.TrySelectItem(mtch);
                }
                else
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Helper.ShowException(e, false, null);
            }
        }

        /// <summary>
        /// Hides the avoid picker when no profile is selected or the profile supports no options,
        /// then restores the options stored in _p.
        /// </summary>
        private void UpdateOptions()
        {
            var pf = _pickProfile.SelectedItem;

            if (pf == null)
            {
                _pickOptions.Visible = false;
            }
            else
            {
                var lst = ((INavi)rtx.Navi).GetSupportedOptions(pf);

                _pickOptions.Values = lst;

                _pickOptions.Visible = lst.Count > 0;

                if (_p == null)
                    return;

                _pickOptions.Value = _p.MoreOptions;
            }
        }


        /// <summary>
        /// Tag holds the engine's wiki reference that HelpClicked opens.
        /// </summary>
        private void UpdateHelp()
        {
            _help.ToolTip = _pickProfile.SelectedItem?.Hint;

            _help.Tag = _pickEngine.SelectedItem?.EngineWiki;
        }

        // sets expander header text
        private void SetExpanderText()
        {
            if (_expander is null)
                return;

            (_expander.Header as Label).Text = _expander.Expanded ? AppResources.NaviRoutingOptions : AppResources.NaviRoutingOptions + "/" + Profile;
        }

        /// <summary>
        /// Does nothing when the selected engine gave no wiki reference.
        /// </summary>
        private void HelpClicked(object a, EventArgs b)
        {
            if (_help.Tag == null)
                return;

            Helper.OpenHelpPage((string)_help.Tag);
        }

        private void ExpanderExpandedChanged(object sender, EventArgs e)
        {
            SetExpanderText();
        }

        /// <summary>
        /// Reads _p, so it assumes a profile has already been assigned or read.
        /// </summary>
        private bool MatchesCurrentFlags(Profile x)
        {
            return x.Flags == _p.Flags;
        }

        private static string GetResourceString(int id)
        {
            return (string)StringResources.aJl2(id);
        }

        /// <summary>
        /// Last profile assigned by the setter or composed by the getter; the update methods read
        /// its RouterDb, Flags and MoreOptions.
        /// </summary>
        private Profile _p;
    }
}
