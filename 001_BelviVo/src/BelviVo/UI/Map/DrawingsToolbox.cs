/*
 * Keeps one shared drawing editor and one tool window in static fields. The window lets the user
 * choose which kind of entity new drawings will create. NBY must be called first: it stores the
 * drawing and attaches the app-wide edit-drawings settings, creating them if they are absent, so
 * the buttons write into those shared settings. iBS builds the window only once, with one toggle
 * button per entity type acting as a radio group. On every call it then refreshes the label from
 * the current drawing's Mark and shows the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Eto.Drawing;
using Eto.Forms;
using QvLoc.Resources;
using LanraVia.Db;
using BelviVo.UI.Controls;

namespace BelviVo.UI.Map
{
    public class DrawingsToolbox
    {
        private static DrawingEx _drex;

        private static FormEx _ui;

        private static Label _label;

        [MethodImpl(MethodImplOptions.NoInlining)]
		public static void NBY(object drawing)
        {
            // The cast throws InvalidCastException if the argument is not a DrawingEx.
            _drex = (DrawingEx)drawing;
            // The settings are created once and then reused, so the chosen entity type carries
            // over from one drawing to the next.
            if (QvxApp.Settings.Maps.EditDrawingsSettings == null)
            {
                QvxApp.Settings.Maps.EditDrawingsSettings = new EditDrawingsSettings();
            }
            _drex.Settings = QvxApp.Settings.Maps.EditDrawingsSettings;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public static FormEx iBS()
        {
            // Later calls skip this block, but the button callbacks read the static _drex when
            // clicked, so they act on whichever drawing NBY set most recently.
            if (_ui == null)
            {
                // A no-op that runs after each selection.
                Action<DrawingEntityType> doaction = mode => { };
                Dictionary<DrawingEntityType, CheckButtonEx> radiobuttons = new Dictionary<DrawingEntityType, CheckButtonEx>();
                // Keeps at most one type checked. If Circle is turned on while Polygon is checked,
                // Polygon is unchecked and NewEntitiesType becomes Circle. Turning the checked
                // button off stores None.
                Action<DrawingEntityType, bool> checkaction = (mode, active) =>
                {
                    if (active)
                    {
                        foreach (KeyValuePair<DrawingEntityType, CheckButtonEx> radiobutton in radiobuttons)
                        {
                            if (radiobutton.Key != mode)
                            {
                                radiobutton.Value.Checked = false;
                            }
                            else
                            {
                                radiobuttons[mode].Checked = active;
                            }
                        }
                        _drex.Settings.NewEntitiesType = mode;
                        doaction(mode);
                    }
                    else
                    {
                        radiobuttons[mode].Checked = false;
                        _drex.Settings.NewEntitiesType = DrawingEntityType.None;
                    }
                };

                // Adds one button per type, keyed by that type, so a repeated type would replace
                // the earlier button.
                Action<DrawingEntityType, string, Keys, string> action = (enttype, tooltip, keys, icon) =>
                {
                    radiobuttons[enttype] = new CheckButtonEx(b => checkaction(enttype, b), tooltip, keys, icon, id.Kc9.XpSl(172102), id.cdg.None);
                };
                action(DrawingEntityType.Polygon, Resources7.r1049, Keys.None, id.Kc9.XpSl(51976));
                action(DrawingEntityType.Polyline, id.Kc9.XpSl(51992), Keys.None, id.Kc9.XpSl(52012));
                action(DrawingEntityType.Circle, Resources7.r1047, Keys.None, id.Kc9.XpSl(52036));
                action(DrawingEntityType.Rectangle, id.Kc9.XpSl(52056), Keys.None, id.Kc9.XpSl(52068));
                action(DrawingEntityType.Ellipse, id.Kc9.XpSl(46926), Keys.None, id.Kc9.XpSl(52084));
                action(DrawingEntityType.NewLabel, Resources7.r1044, Keys.None, id.Kc9.XpSl(52106));
                action(DrawingEntityType.Linked, Resources7.r1045, Keys.None, id.Kc9.XpSl(52130));
                action(DrawingEntityType.Pinned, Resources7.r1048, Keys.None, id.Kc9.XpSl(52148));
                action(DrawingEntityType.Marker, id.Kc9.XpSl(52170), Keys.None, id.Kc9.XpSl(52186));
                action(DrawingEntityType.Target, Resources7.r6135, Keys.None, id.Kc9.XpSl(52206));

                CheckButtonEx selected;
                // Restores the stored choice. When it is None, no button exists for it and nothing
                // starts checked.
                if (radiobuttons.TryGetValue(_drex.Settings.NewEntitiesType, out selected))
                {
                    selected.Checked = true;
                }

                GroupedButtonToolbar groupedButtonToolbar = new GroupedButtonToolbar(0.85f, radiobuttons.Select(item => item.Value.Button).ToArray());
                _label = new Label();
                StackLayout content = StandardLayouts.CreateVerticalStack(groupedButtonToolbar, _label, new Padding(0));
                _ui = new FormEx(id.Kc9.XpSl(52230), content, true, true);
            }
            // Throws if NBY has not been called first, because _drex is still null.
            _label.Text = id.Kc9.XpSl(52264) + _drex.Mark.Name;
            _ui.Show();
            return _ui;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public DrawingsToolbox()
        {
            checked{id.Wcb.uYc92z();}
        }
    }
}
