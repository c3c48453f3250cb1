/*
 * Callbacks used by the explorer. One builds a toolbar with a single menu button whose Close item
 * turns planning off. The other adds context-menu entries that start or extend a route from a
 * mark's route waypoint.
 */
using Eto.Forms;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.UI;
using BelviVo.UI.Controls;

namespace BelviVo.Planning
{
    public partial class TourPlanning
    {
        #region Callbacks from Explorer

        internal static Control CreateBurgerToolbar(object toolbar)
        {
            // The menu is rebuilt on every click, so its Close item always reflects the current
            // resources.
            Button burgerbutton = ToolbarExExtensions.CreateToolbarButton(toolbar, "", "Toolbar_Plug", null);
            burgerbutton.Click += (s, e) =>
            {
                ContextMenuEx menu10 = new();
                var closeItem = new ButtonMenuItem { Text = AppResources.CloseButton };
                closeItem.Click += (sender, args) =>
                {
                    // Passing Mode.Off with active false hides the panel, deactivates the current
                    // planner and records Off as the mode.
                    TourPlanning.SetModeAsync(Mode.Off, false);
                };
                menu10.Items.Add(closeItem);
                menu10.ShowMenu(burgerbutton);
            };

            return new GroupedButtonToolbar(0.85f, new Control[] { burgerbutton });
        }

        public static void BuildContextMenu(object items, object mark, object progress)
        {
            var menuItems = (MenuItemCollection)items;
            var reportProgress = (ReportProgressDelegate)progress;
            // Marks that yield no route waypoint get no planning entries.
            var rwp = ((IMark)mark).ToRwp();
            if (rwp == null)
                return;

            // With no planner active, the entry switches to NewRoute first so that _activePlanner
            // exists before the point is added. While routing, the entry appends to the route. In
            // any other mode, nothing is added.
            if (_activePlanner == null)
            {
                var startCommand = new PopupMenuCommandEx(async (s, e) =>
                {
                    await SetModeAsync(Mode.NewRoute, true);
                    await _activePlanner.AddPoint(rwp, null, reportProgress);
                })
                {
                    Text = string.Format(AppResources.StartNewRouteHere, rwp.Name),
                    AllowedInitially = LicenseFeature.EditInMap
                };
                menuItems.Add(new SeparatorMenuItem());
                menuItems.Add(startCommand, 0);
            }
            else if (_mode == Mode.NewRoute)
            {
                var appendCommand = new PopupMenuCommandEx(async (s, e) =>
                {
                    await _activePlanner.AddPoint(rwp, null, reportProgress);
                })
                {
                    Text = string.Format(AppResources.AppendToRoute, rwp.Name),
                    AllowedInitially = LicenseFeature.EditInMap
                };
                menuItems.Add(new SeparatorMenuItem());
                menuItems.Add(appendCommand, 0);
            }
        }

        #endregion Callbacks from Explorer
    }
}
