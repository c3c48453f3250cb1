/*
 * Keeps a list of panels drawn over a map view and acts as a single render object for them. Render
 * and HitTest pass through to every panel unless the dashboard is hidden, and setting Size pushes
 * a viewport rectangle to each panel. Font size, alpha and icon size are written to every panel
 * and read back from the first one; each Show switch finds a panel by its exact type and toggles
 * its Hidden flag. Static factories build the map and navigation layouts, and the settings groups
 * bind controls to these properties. Parameters sent to panels are cached per DashElement so they
 * can be replayed after settings are copied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Imaging;
using LanraVia.Geo;
using LanraVia.Localization;
using BelviVo;
using BelviVo.Gps;
using BelviVo.Settings;
using BelviVo.Settings.Controls;
using BelviVo.UI.Maps;
using SylaNor.Maps.World;

namespace SylaNor.Maps.Dashboard
{
    /// <summary>
    ///     a customizable dashboard for the map renderer.
    /// </summary>
    public class MapWindowDashboard : IRenderObject
    {
        /// <summary>
        /// Width handed to the numeric stepper and slider controls in both settings groups; it is
        /// static, so every dashboard's settings pages share it.
        /// </summary>
        private static int settingsWidth = 70;
        /// <summary>
        /// Backing list for Panels, the single source of truth for every shared setting, Show
        /// switch, render and hit test. The order matters, because CopySettingsFrom pairs panels by
        /// index and the shared getters read index 0.
        /// </summary>
        private List<IDashPanel> panels;
        private string name;
        private bool hidden;
        private bool renderLast;
        /// <summary>
        /// Backing field for Parent. It is only stored and returned here; nothing in this class
        /// reads it.
        /// </summary>
        private IMapControlQvx1 parent;
        /// <summary>
        /// Viewport rectangle built by the Size setter and copied into each panel by ApplyViewport.
        /// It stays at its default until Size is first set.
        /// </summary>
        private IntRect _vp;
        /// <summary>
        /// Last parameter array sent to each element, kept so ResendLastParameters can push it
        /// again. Popup delegates are never stored here, and elements with no matching panel are
        /// never stored either.
        /// </summary>
        private Dictionary<DashElement, object[]> _lastParameter;
        #region settings controls
        /// <summary>
        /// Builds the map dashboard settings group, taking the dashboard as object and casting it
        /// where a panel is needed. Each control names a dashboard property by string, such as
        /// "ShowCursor" or "FontSize", so those strings must keep matching the public properties
        /// below. The cast to MapWindowDashboard throws if another object is passed.
        /// </summary>
        public static Control CreateMapSettings(object dashboard)
        {
            // Shared change handler that ignores sender and value and asks the maps manager to
            // re-render everything with the DashSettingsChanged flag. Every control in the group
            // uses it, so any edit repaints all maps.
            Action<object, object> changed = (s, v) => QvxApp.MapsManager.RequestRenderAll(eRenderLoopFlags.DashSettingsChanged);
            // The first row pairs the cursor-info switch with a flags control over the cursor
            // panel's DashElementInfos. Then come the mouse, view, scale and tooltip switches, the
            // font size stepper and the text transparency slider, which is given 0 and 255.
            return new GroupBox
            {
                Text = $"{AppResources.Dashboard} {AppResources.MapPageTitle}",
                Content = BelviVo.UI.StandardLayouts.CreateVerticalStack(
                                                                                new object[]
                                                                                {
                                                                                    BelviVo.UI.StandardLayouts.CreateHorizontalStack(
                                                                                        new object[]
                                                                                        {
                                                                                            new BoolSettingControl(
                                                                                                    AppResources.CursorInfo,
                                                                                                    dashboard, "ShowCursor", 0)
                                                                                                {
                                                                                                    // Attaching the handler is what makes a toggle
                                                                                                    // visible at once; without it the value would change
                                                                                                    // but nothing would request a re-render.
                                                                                                    ValueChangedAction
                                                                                                        = changed
                                                                                                },
                                                                                            new FlagsSettingControl<
                                                                                                DashElementInfos>(
                                                                                                "", ((MapWindowDashboard)dashboard).CursorInfos,
                                                                                                "ShowCursorInfos",
                                                                                                "InfosToShow")
                                                                                            {
                                                                                                // The flags control edits the CursorInfos panel
                                                                                                // found through FindPanel. If the dashboard has no
                                                                                                // CursorInfoPanel, it receives null.
                                                                                                ValueChangedAction
                                                                                                    = changed
                                                                                            }
                                                                                        }),
                                                                                    new BoolSettingControl(
                                                                                            AppResources.MouseInfo,
                                                                                            dashboard, "ShowMouse", 0)
                                                                                        {
                                                                                            ValueChangedAction
                                                                                                = changed
                                                                                        },
                                                                                    new BoolSettingControl(
                                                                                            AppResources.ViewInfo, dashboard,
                                                                                            "ShowCamera", 0)
                                                                                        {
                                                                                            ValueChangedAction
                                                                                                = changed
                                                                                        },
                                                                                    new BoolSettingControl(
                                                                                            AppResources.ScaleInfo, dashboard,
                                                                                            "ShowScale", 0)
                                                                                        {
                                                                                            ValueChangedAction
                                                                                                = changed
                                                                                        },
                                                                                    new BoolSettingControl(
                                                                                            AppResources.Tooltips, dashboard,
                                                                                            "ShowTooltip", 0)
                                                                                        {
                                                                                            ValueChangedAction
                                                                                                = changed
                                                                                        },
                                                                                    new NumericStepperSettingControl(
                                                                                        AppResources.FontSize, dashboard,
                                                                                        "FontSize", 4, 44, 0, 1, 0, settingsWidth, 0)
                                                                                    {
                                                                                        ValueChangedAction = changed
                                                                                    },
                                                                                    new SliderSettingControl(
                                                                                        AppResources
                                                                                            .TextTransparency, dashboard,
                                                                                        "Alpha", 0, 255, true, 0, settingsWidth, 0)
                                                                                    {
                                                                                        ValueChangedAction = changed
                                                                                    }
                                                                                })
            };
        }

        /// <summary>
        /// Builds the navigation dashboard settings group in the same way as CreateMapSettings. It
        /// binds the GPS-current and instruction switches, each with flags for its own panel, plus
        /// font size, compass, icon size, toolbar, trip panel and transparency. Each bound Show
        /// property must have its panel in the list, so this suits a dashboard laid out like
        /// _defaultNaviDashboard.
        /// </summary>
        public static Control CreateNaviSettings(object dashboard)
        {
            // Same re-render handler as in the map group: any change here repaints all maps with
            // the DashSettingsChanged flag.
            Action<object, object> changed = (s, v) => QvxApp.MapsManager.RequestRenderAll(eRenderLoopFlags.DashSettingsChanged);
            return new GroupBox
            {
                Text = $"{AppResources.Dashboard} {AppResources.GpsNavi}",
                Content = BelviVo.UI.StandardLayouts.CreateVerticalStack(
                                                                                new object[]
                                                                                {
                                                                                    BelviVo.UI.StandardLayouts.CreateHorizontalStack(
                                                                                        new object[]
                                                                                        {
                                                                                            new BoolSettingControl(
                                                                                                    AppResources.GpsInfo,
                                                                                                    dashboard, "ShowGpsCurrent", 0)
                                                                                                {
                                                                                                    // Without this handler, toggling the GPS info panel
                                                                                                    // would not trigger a redraw.
                                                                                                    ValueChangedAction
                                                                                                        = changed
                                                                                                },
                                                                                            new FlagsSettingControl<
                                                                                                DashElementInfos>(
                                                                                                "", ((MapWindowDashboard)dashboard).NaviCurrentInfos,
                                                                                                "ShowCursorInfos",
                                                                                                "InfosToShow")
                                                                                            {
                                                                                                // These flags belong to the GpsCurrentPanel found
                                                                                                // through NaviCurrentInfos.
                                                                                                ValueChangedAction
                                                                                                    = changed
                                                                                            }
                                                                                        }),
                                                                                    BelviVo.UI.StandardLayouts.CreateHorizontalStack(
                                                                                        new object[]
                                                                                        {
                                                                                            new BoolSettingControl(
                                                                                                    AppResources
                                                                                                        .NaviInstructions,
                                                                                                    dashboard,
                                                                                                    "ShowNaviInstructions", 0)
                                                                                                {
                                                                                                    ValueChangedAction
                                                                                                        = changed
                                                                                                },
                                                                                            new FlagsSettingControl<
                                                                                                DashElementInfos>(
                                                                                                "", ((MapWindowDashboard)dashboard).NaviInstructionInfos,
                                                                                                "ShowCursorInfos",
                                                                                                "InfosToShow")
                                                                                            {
                                                                                                // These flags belong to the NaviInstructionsPanel
                                                                                                // found through NaviInstructionInfos.
                                                                                                ValueChangedAction
                                                                                                    = changed
                                                                                            }
                                                                                        }),
                                                                                    new NumericStepperSettingControl(
                                                                                        AppResources.FontSize, dashboard,
                                                                                        "FontSize", 4, 44, 0, 1, 0, settingsWidth, 0)
                                                                                    {
                                                                                        ValueChangedAction = changed
                                                                                    },
                                                                                    new BoolSettingControl(
                                                                                            AppResources
                                                                                                .CompassNaviSyms, dashboard,
                                                                                            "ShowCompass", 0)
                                                                                        {
                                                                                            ValueChangedAction
                                                                                                = changed
                                                                                        },
                                                                                    new NumericStepperSettingControl(
                                                                                        AppResources
                                                                                            .ParameterSymbolSize, dashboard,
                                                                                        "IconSize", 20, 400, 0, 5, 0, settingsWidth, 0)
                                                                                    {
                                                                                        ValueChangedAction = changed
                                                                                    },
                                                                                    new BoolSettingControl(
                                                                                            AppResources
                                                                                                .TouchscreenToolbar, dashboard,
                                                                                            "ShowNaviToolbar", 0)
                                                                                        {
                                                                                            ValueChangedAction
                                                                                                = changed
                                                                                        },
                                                                                    new BoolSettingControl(
                                                                                            AppResources.TripInfo, dashboard,
                                                                                            "ShowGpsTripPanel", 0)
                                                                                        {
                                                                                            ValueChangedAction
                                                                                                = changed
                                                                                        },
                                                                                    new SliderSettingControl(
                                                                                        AppResources
                                                                                            .TextTransparency, dashboard,
                                                                                        "Alpha", 0, 255, true, 0, settingsWidth, 0)
                                                                                    {
                                                                                        ValueChangedAction = changed
                                                                                    }
                                                                                })
            };
        }
        #endregion
        #region public properties
        /// <summary>
        /// Reads the first panel's font size as representative, since the setter keeps all panels
        /// equal. The getter needs at least one panel, and the setter does nothing on an empty
        /// list.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore] public int FontSize
        {
            get => this.Panels[0].FontSize;
            // Writes the value to every panel, so the panels never show mixed font sizes after
            // this setter runs.
            set => this.Panels.ForEach(p => p.FontSize = value);
        }

        /// <summary>
        /// Same pattern as FontSize: the getter reads panel 0 and the setter writes every panel.
        /// The transparency slider binds here.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore] public int Alpha
        {
            get => this.Panels[0].Alpha;
            set => Panels.ForEach(p => p.Alpha = value);
        }

        /// <summary>
        /// Same read-first, write-all pattern, used by the symbol size stepper and set to 128 in
        /// the navigation default.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore] public int IconSize
        {
            get => this.Panels[0].IconSize;
            set => this.Panels.ForEach(p => p.IconSize = value);
        }

        /// <summary>
        /// Each Show property inverts the Hidden flag of the panel whose exact type matches.
        /// FindPanel returns null when no such panel is in the list, so these properties assume
        /// their panel is present; the map default, for example, has no CompassPanel or
        /// NaviToolbar.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore] public bool ShowCursor
        {
            get => !this.FindPanel(typeof(CursorInfoPanel)).Hidden;
            set => this.FindPanel(typeof(CursorInfoPanel)).Hidden = value ? false : true;
        }
        [Newtonsoft.Json.JsonIgnore]
        public bool ShowMouse { get => !FindPanel(typeof(MouseInfoPanel)).Hidden; set => this.FindPanel(typeof(MouseInfoPanel)).Hidden = value ? false : true; }

        [Newtonsoft.Json.JsonIgnore] public bool ShowCamera
        {
            get => this.FindPanel(typeof(CameraInfoPanel)).Hidden == false;
            set => this.FindPanel(typeof(CameraInfoPanel)).Hidden = value ? false : true;
        }
        [Newtonsoft.Json.JsonIgnore]
        public bool ShowScale { get => this.FindPanel(typeof(MapScalePanel)).Hidden == false; set => this.FindPanel(typeof(MapScalePanel)).Hidden = value ? false : true; }
        [Newtonsoft.Json.JsonIgnore]
        public bool ShowTooltip { get => !this.FindPanel(typeof(ToolTipPanel)).Hidden; set => this.FindPanel(typeof(ToolTipPanel)).Hidden = value ? false : true; }
        [Newtonsoft.Json.JsonIgnore] public bool ShowCompass
        {
            get => this.FindPanel(typeof(CompassPanel)).Hidden == false;
            set => this.FindPanel(typeof(CompassPanel)).Hidden = value ? false : true;
        }
        [Newtonsoft.Json.JsonIgnore]
        public bool ShowNaviToolbar { get => !this.FindPanel(typeof(NaviToolbar)).Hidden; set => this.FindPanel(typeof(NaviToolbar)).Hidden = value ? false : true; }
        /// <summary>
        /// The panel type is resolved at run time from a handle through TypeResolver, not written
        /// as a typeof. Otherwise it works like the other switches, and the settings group binds it
        /// as the trip info toggle.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool ShowGpsTripPanel { get => !this.FindPanel(Type.GetTypeFromHandle(TypeResolver.bvQyaC(33556487))).Hidden; set => this.FindPanel(Type.GetTypeFromHandle(TypeResolver.bvQyaC(33556487))).Hidden = value ? false : true; }
        /// <summary>
        /// Typed view of the cursor panel for the flags control. The as-cast gives null if the
        /// panel is missing.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        private CursorInfoPanel CursorInfos => this.FindPanel(typeof(CursorInfoPanel)) as CursorInfoPanel;
        [Newtonsoft.Json.JsonIgnore]
        private GpsCurrentPanel NaviCurrentInfos => this.FindPanel(typeof(GpsCurrentPanel)) as GpsCurrentPanel;

        [Newtonsoft.Json.JsonIgnore]
        private NaviInstructionsPanel NaviInstructionInfos =>
            this.FindPanel(typeof(NaviInstructionsPanel)) as NaviInstructionsPanel;

        [Newtonsoft.Json.JsonIgnore] public bool ShowGpsCurrent
        {
            get => !FindPanel(typeof(GpsCurrentPanel)).Hidden;
            set => this.FindPanel(typeof(GpsCurrentPanel)).Hidden = value ? false : true;
        }
        [Newtonsoft.Json.JsonIgnore]
        public bool ShowNaviInstructions { get => this.FindPanel(typeof(NaviInstructionsPanel)).Hidden == false; set => this.FindPanel(typeof(NaviInstructionsPanel)).Hidden = value ? false : true; }
        /// <summary>
        /// Returns the first panel whose runtime type equals the argument exactly, so a subclass of
        /// the requested type does not match. Returns null when nothing matches.
        /// </summary>
        private IDashPanel FindPanel(Type type)
        {
            return this.Panels.Find(p => p.GetType() == type);
        }

        /// <summary>
        /// Setting this replaces the whole list. The object initializers below assign it before
        /// FontSize and IconSize because those setters iterate it.
        /// </summary>
        public List<IDashPanel> Panels { get => panels; set => panels = value; }

        public string Name { get => name; set => name = value; }

        public bool Hidden { get => hidden; set => hidden = value; }

        public bool RenderLast { get => renderLast; set => renderLast = value; }

        /// <summary>Whether a point being moved in the map keeps its band to its neighbours shown.</summary>
        public bool KeepSelection { get; set; } = true;

        /// <summary>
        /// Takes MapSettings as object and casts it. When no map dashboard is stored yet, it stores
        /// a freshly built default in the settings. It always returns a clone, so a caller's
        /// changes to panels do not touch the instance kept in the settings.
        /// </summary>
        public static MapWindowDashboard GetMapDashboard(object settings)
        {
            var mapSettings = (MapSettings)settings;
            if (mapSettings.MapDashbord == null) { mapSettings.MapDashbord = _defaultMapDashboard; }
            return mapSettings.MapDashbord.CloneDashboard();
        }
        /// <summary>
        /// Same as GetMapDashboard for the navigation dashboard. The stored default is hidden or
        /// shown depending on whether the location manager is active when the default is first
        /// built.
        /// </summary>
        public static MapWindowDashboard GetNaviDashboard(object settings)
        {
            var mapSettings = (MapSettings)settings;
            if (mapSettings.NaviDashbord == null) { mapSettings.NaviDashbord = _defaultNaviDashboard; }
            return mapSettings.NaviDashbord.CloneDashboard();
        }
        #endregion
        #region internal copy
        /// <summary>
        /// Builds a new instance on every access, so callers never share one default. Panels is
        /// listed before FontSize because initializer assignments run in order and the FontSize
        /// setter walks the panel list; in the other order, the setter would run on a null list.
        /// </summary>
        internal static MapWindowDashboard _defaultMapDashboard
        {
            get
            {
                // Six panels; the camera panel starts hidden and the others start with their own
                // default visibility. FontSize 12 is then written to all six.
                var dashboard = new MapWindowDashboard
                {
                    Name = AppResources.MapPageTitle,
                    Hidden = false,
                    Panels = new List<IDashPanel>
                    {
                        new MouseInfoPanel(),
                        new CursorInfoPanel(),
                        new CameraInfoPanel {Hidden = true},
                        new MapScalePanel(),
                        new ToolTipPanel(),
                        new BusyPanel()
                    },
                    FontSize = 12
                };
                return dashboard;
            }
        }

        /// <summary>
        /// Built anew on each access. Hidden reflects QvxApp.MyLocationManager.IsActive at that
        /// moment, so a default made while location is off starts hidden.
        /// </summary>
        internal static MapWindowDashboard _defaultNaviDashboard
        {
            get
            {
                // Four navigation panels get font size 18 and icon size 128, both set after Panels
                // for the same ordering reason as in the map default.
                var dashboard = new MapWindowDashboard
                {
                    Name = "GPS Navigation",
                    Hidden = !QvxApp.MyLocationManager.IsActive,
                    Panels = new List<IDashPanel>
                    {
                        new NaviInstructionsPanel(),
                        new GpsCurrentPanel(),
                        new CompassPanel(),
                        new NaviToolbar()
                    },
                    FontSize = 18,
                    IconSize = 128,
                };
                return dashboard;
            }
        }

        /// <summary>
        /// A hidden dashboard with no panels. Render and HitTest do nothing on it, but the
        /// FontSize, Alpha and IconSize getters index panel 0 and the Show properties look up
        /// panels, so they need panels that this instance lacks.
        /// </summary>
        public static MapWindowDashboard Empty
        {
            get
            {
                var d = new MapWindowDashboard
                {
                    Name = "Empty",
                    Panels = new List<IDashPanel>(),
                    Hidden = true
                };
                return d;
            }
        }

        /// <summary>
        /// Only the parameter cache is created here. Panels stays null until assigned, so the
        /// shared-setting properties and Size need Panels set first.
        /// </summary>
        public MapWindowDashboard()
        {
            _lastParameter = new Dictionary<DashElement, object[]>();
        }

        /// <summary>
        /// Copies Name and Hidden and clones each panel through IDashPanel.Clone. Other properties,
        /// such as RenderLast, KeepSelection and Parent, start at their defaults, and the clone
        /// begins with an empty parameter cache.
        /// </summary>
        public MapWindowDashboard CloneDashboard()
        {
            return new MapWindowDashboard()
            {
                Name = Name,
                Hidden = Hidden,
                Panels = Panels.Select(p => p.Clone()).ToList()
            };
        }

        /// <summary>
        /// Copies font size and alpha, then pairs panels by index, so source must have at least as
        /// many panels as this dashboard, in the same order. The element replay at the end resends
        /// each cached parameter set with a refresh marker, so panels redraw with the copied state.
        /// </summary>
        public void CopySettingsFrom(MapWindowDashboard source)
        {
            FontSize = source.FontSize;
            Alpha = source.Alpha;
            for (var i = 0; i < Panels.Count; ++i)
            {
                DashTextPanel.CopyPanelState(source.Panels[i], Panels[i], false);
            }
            ReplayAllElements();
        }

        [Newtonsoft.Json.JsonIgnore]
        public IMapControlQvx1 Parent { get => parent; set => parent = value; }

        [Newtonsoft.Json.JsonIgnore]
        public OpenTK.Vector3 Size
        {
            get => default(OpenTK.Vector3);
            set
            {
                // The float size is truncated into an integer rectangle anchored at the origin;
                // for example, 800.7 by 600.2 gives a rectangle of 0,0,800,600. The getter does
                // not return it and always yields a zero vector.
                _vp = new IntRect(0, 0, (int)value.X, (int)value.Y);
                Panels.ForEach(ApplyViewport);
            }
        }

        /// <summary>
        /// Routes parameters to the first panel whose Element matches. If no panel matches, nothing
        /// is cached or executed.
        /// </summary>
        public void SendElementParameters(DashElement element, params object[] parameter)
        {
            var panel = Panels.Find(p => p.Element == element);
            if (panel == null) { return; }
            // popupwindow callback is set by parameter => activate this:
            if (parameter != null && parameter.Length > 0 && parameter[0] is DashPopupDelegate) { panel.PopupFunc = parameter[0] as DashPopupDelegate; return; }
            // The array is cached before execution, so a replay sends it again even if
            // ExecutePopupFunc throws this time.
            _lastParameter[element] = parameter;
            panel.ExecutePopupFunc(parameter);
        }

        /// <summary>
        /// Resends the cached parameters for one element with a trailing "ForceRefresh" string.
        /// Elements never sent, or sent with a null array, are skipped.
        /// </summary>
        public void ResendLastParameters(DashElement element)
        {
            List<object> parameters;
            if (!_lastParameter.ContainsKey(element)) return;
            if (_lastParameter[element] == null) return;
            // ToList gives a list that can grow, so the marker can be appended without touching
            // the cached array. Because SendElementParameters then caches what it receives, the
            // stored entry afterwards includes the marker.
            parameters = _lastParameter[element].ToList(); // make a copy
            parameters.Add("ForceRefresh");
            SendElementParameters(element, parameters.ToArray());
        }

        /// <summary>
        /// Walks every DashElement value and replays its cached parameters; values with no cached
        /// entry are skipped inside ResendLastParameters.
        /// </summary>
        public void ReplayAllElements()
        {
            foreach (DashElement el in System.Enum.GetValues(typeof(DashElement)))
            {
                ResendLastParameters(el);
            }
        }

        /// <summary>
        /// Calls Init(true) on each panel in list order.
        /// </summary>
        public void InitPanels()
        {
            Panels.ForEach(p => p.Init(true));
        }

        /// <summary>
        /// Finds the panel here with the same Element as the given one and copies state into it
        /// with the third argument true, unlike the false used by CopySettingsFrom. Nothing happens
        /// when no panel matches.
        /// </summary>
        public void CopyPanelState(IDashPanel frompanel)
        {
            var otherpanel = Panels.Find(p => p.Element == frompanel.Element);
            if (otherpanel == null) return;
            DashTextPanel.CopyPanelState(frompanel, otherpanel, true);
        }
        #endregion
        #region IRenderObject
        /// <summary>
        /// A hidden dashboard draws nothing, regardless of each panel's own Hidden flag. Otherwise
        /// every panel gets the same shader parameters, in list order.
        /// </summary>
        public void Render(List<Tuple<string, object>> shader_params)
        {
            if (Hidden) { return; }
            foreach (var p in Panels) { p.Render(shader_params); }
        }

        /// <summary>
        /// The screen position is truncated to integers before testing.
        /// </summary>
        public bool HitTest(OpenTK.Vector3 position, Coordinate coordinate, ref List<object> hits)
        {
            var mousex = (int)position.X;
            var mousey = (int)position.Y;
            var retval = false;
            if (Hidden) return false;
            // The loop does not stop at the first hit, so every panel under the point can add to
            // hits, and the result is true if any panel reported a hit.
            foreach (var p in Panels)
                if (p.HitTest(mousex, mousey, ref hits)) { retval = true; }
            return retval;
        }

        /// <summary>
        /// Disposes each panel in the list; the list itself is kept.
        /// </summary>
        public void Dispose()
        {
            foreach (var panel in Panels) { panel.Dispose(); }
        }

        /// <summary>
        /// The dashboard takes no children and ignores render flags and source changes; these
        /// IRenderObject members do nothing.
        /// </summary>
        public void AddChild(IRenderObject child, IntRect context, bool flag) { }

        public void ApplyRenderFlags(eRenderLoopFlags flags) { }

        public void OnSourceChanged(object source, LanraVia.Db.WhatsChanging change) { }

        [Newtonsoft.Json.JsonIgnore] public bool Selected { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public bool IsChanging { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public bool IsMouseOver { get; set; }

        [Newtonsoft.Json.JsonIgnore] public OpenTK.Vector3 Location { get; set; }

        [Newtonsoft.Json.JsonIgnore] public OpenTK.Vector4 Rotation { get; set; }

        [Newtonsoft.Json.JsonIgnore] public string Key { get; set; }
        #endregion
        /// <summary>
        /// Used by the Size setter through ForEach to hand each panel the rectangle just stored in
        /// _vp.
        /// </summary>
        private void ApplyViewport(IDashPanel panel)
        {
            panel.ViewportSize = _vp;
        }
    }
}
