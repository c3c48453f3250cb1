/*
 * Builds the Xplorer panel where the user picks the kind of drawing entity to create next and
 * edits its style, and keeps that panel in step with the map selection. BuildContent binds to a
 * DrawingEx and creates the style editor and one check button per entity type. It wires them to a
 * shared check handler that updates the DrawingEx, the saved setting and the map's drawing tool.
 * UpdateSelection relies on the toolbar, style editor and handler that BuildContent creates, so
 * BuildContent must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using LanraVia.Db;
using LanraVia.Db.Style;
using QvLoc.Resources;
using BelviVo.Planning;
using BelviVo.Settings;
using BelviVo.UI.Controls;
using SylaNor.Maps;
using SylaNor.Maps.World.Draw;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// Layout for drawing tools in the Xplorer.
    /// Select the type of new drawing entities and edit their style.
    /// </summary>
    public class DrawingsToolbox
    {
        private DrawingStyle _styleControl;
        private GroupedButtonToolbar _toolBar;
        /// <summary>
        /// Shared check handler assigned in BuildContent and also called from UpdateSelection.
        /// </summary>
        private Action<DrawingEntityType, bool> _checkAction;

        private DrawingEx _drex;
        private ITourPlanner _planner;
        private Selection _selection;

        public Control BuildContent(IMarkEx a)
        {
            var radiobuttons = new Dictionary<DrawingEntityType, CheckButtonEx>();
            // The cast throws if the mark is not a DrawingEx.
            _drex = (DrawingEx) a;
            _planner = new DrawingPlanningControl(a);
            _styleControl = new DrawingStyle();
            // A style edit is stored on the DrawingEx and as the default for the current type, so
            // checking that type again restores it.
            _styleControl.OnNewValue += s =>
            {
                _drex.NewEntityStyle = _styleControl.BuildStyle();
                DefaultStyles.SetDefaultStyle(_drex.NewEntityType, _drex.NewEntityStyle);
            };

            _checkAction = (mode, active) =>
            {
                // The mode must be one of the types added below, or the dictionary lookup throws.
                if (!active)
                {
                    // uncheck this one
                    radiobuttons[mode].Checked = false;
                    if (_drex != null)
                        _drex.NewEntityType = DrawingEntityType.None;
                    _styleControl.Control.Enabled = false;
                }
                else
                {
                    // Check this one, uncheck the other ones
                    foreach (var kpv in radiobuttons)
                        if (kpv.Key != mode)
                            kpv.Value.Checked = false;
                        else
                            kpv.Value.Checked = active;

                    // The persisted type is what UpdateSelection later unchecks.
                    QvxApp.Settings.Maps.NewDrawingType = mode;
                    _drex.NewEntityType = mode;
                    _drex.NewEntityStyle = DefaultStyles.GetDefaultStyle(mode);
                    _styleControl.Control.Enabled = true;
                    _styleControl.ApplyStyle(_drex.NewEntityStyle, mode);
                }

                // Activate 'DrawingTool' or switch the map to normal mode
                var mc = QvxApp.MapsManager.ActiveInstance;
                // With no active map only the panel state changes.
                if (mc == null) return;
                // If the command result is not an IMapControlQvx1, the null-conditionals skip the
                // tool update.
                var drawing = (mc._mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.GetIMapControlLanravia1) as IMapControlQvx1)?.DrawInMap;
                drawing?.ApplyMagnetAndPlanner(active, _planner);
            };

            Action<DrawingEntityType, string, Keys, string>  AddNew = (enttype, tooltip, keys, icon) =>
            {
                // Each button forwards its new checked state, together with its own type, to the
                // shared handler.
                radiobuttons[enttype] = new CheckButtonEx(b => _checkAction(enttype, b), tooltip, keys, icon, Resources7.cursor , LicenseFeature.None);
            };

            AddNew(DrawingEntityType.MeasureLine, QvLoc.Resources.Resources7.r1049, Keys.None, Resources7.measure);
            AddNew(DrawingEntityType.Line, Resources7.r1046, Keys.None, Resources7.line);
            AddNew(DrawingEntityType.Waypoint, Resources7.r1047, Keys.None, Resources7.pin);
            AddNew(DrawingEntityType.Polygon, StringResources.aJl2(35812), Keys.None, StringResources.aJl2(35824));
            AddNew(DrawingEntityType.Circle, StringResources.aJl2(30172), Keys.None, StringResources.aJl2(35840));
            AddNew(DrawingEntityType.Rectangle, Resources7.r1044, Keys.None, Resources7.rect);
            AddNew(DrawingEntityType.Point, Resources7.r1045, Keys.None, Resources7.point);
            AddNew(DrawingEntityType.Ellipse, Resources7.r1048, Keys.None, Resources7.ellipse);
            AddNew(DrawingEntityType.Text, Resources7.r1050, Keys.None, Resources7.text);
            AddNew(DrawingEntityType.WebLink, Resources7.r6135,Keys.None, Resources7.url);

            // The Text and WebLink buttons are created but start disabled.
            radiobuttons[DrawingEntityType.Text].Enabled = false;
            radiobuttons[DrawingEntityType.WebLink].Enabled = false;

            CheckButtonEx current;
            // If the current type has no button, for example None, no button starts checked.
            if (radiobuttons.TryGetValue(_drex.NewEntityType, out current))
                current.Checked = true;

            // Buttons are laid out in the dictionary's enumeration order.
            _toolBar = new GroupedButtonToolbar(0.85f, radiobuttons.Select(kpv =>kpv.Value.Button).ToArray());

            var expl = new ExpanderEx(QvLoc.Resources.Resources7.r780, true, true);
            expl.Header = new Label { Text = LanraVia.Localization.AppResources.DrawingToolboxNewEntities };
            expl.Content = StandardLayouts.CreateVerticalStack(_toolBar, _styleControl.Control, new Padding(0));
            return expl;
        }

        public void UpdateSelection(Selection sel)
        {

            bool isDrawing = sel.IsSingleDrawing;
            // Repeating the same selection leaves all state untouched.
            if (!sel.IsSame (_selection))
            {
                // fresh selection, update our UI states
                _selection = sel;

                _toolBar.Enabled = isDrawing;
                _styleControl.Control.Enabled = isDrawing;
                // This runs after the Enabled assignments above, so the style editor ends disabled
                // until a type is checked, even for a drawing selection.
                _checkAction(QvxApp.Settings.Maps.NewDrawingType, false);

                (QvxApp.MapsManager.ActiveInstance?._mapControlQvm3.PerformCommand (LanraVia.Maps.MapHelpers.Commands.GetIMapControlLanravia1) as IMapControlQvx1)?.DrawInMap?.ApplyMagnetAndPlanner(false,null);

                // A selection that is not a drawing yields null here, and the planner is then
                // built around null.
                _drex = sel.MarkExFirstItem as DrawingEx;
                _planner =new DrawingPlanningControl(_drex);
            }
        }
    }
}
