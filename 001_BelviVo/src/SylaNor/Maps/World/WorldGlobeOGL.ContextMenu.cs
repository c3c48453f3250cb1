/*
 * Small classes that each hold the globe and a few values, so their instance methods can be handed
 * to the globe's menu and filter code as callbacks. A mouse position and the hit list under it
 * lead either to a waypoint panel's dashboard popup or to a fresh marks menu. ContextMenuBuilder
 * puts the chosen mark into the command manager's selection and then builds and shows a command
 * menu from that selection's flags. Clicked items hand their tagged mark back through the
 * builder's item action.
 */
using System;
using System.Threading;
using Eto.Forms;
using Imaging;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using BelviVo;
using BelviVo.Planning;
using BelviVo.UI;

namespace SylaNor.Maps.World
{
  public partial class WorldGlobeOGL
  {
    private sealed partial class MouseCoordinateCapture
    {
      public WorldGlobeOGL Globe;
      /// <summary>
      /// Position where InvokeRefresh reopens the marks menu.
      /// </summary>
      public Coordinate Coordinate;

      /// <summary>Runs the popup of the dashboard panel under the mouse.</summary>
      internal void InvokePanelAction()
      {
        // Find returns the first WaypointPanel in the hit list, or null if there is none; the as
        // cast and the ?. calls then leave the method doing nothing.
        var panel = Globe._objectsUnderMouse._found.Find(f => f is WaypointPanel) as WaypointPanel;
        panel?.GetDashPanel().PopupFunc?.Invoke(null);
      }

      internal void InvokeRefresh()
      {
        // Reads the globe's hit list at call time, not when this capture was filled.
        Globe.ShowMarksContextMenu(Coordinate, Globe._objectsUnderMouse._found);
      }
    }

    /// <summary>The filters the globe passes to its layer and mark queries.</summary>
    private sealed class DelegateCache
    {
      /// <summary>
      /// The methods keep no state, so every caller can share this one instance.
      /// </summary>
      public static readonly DelegateCache Instance = new DelegateCache();

      /// <summary>A layer that shows a map.</summary>
      internal bool HasDatatype64(IMapLayer layer)
      {
        // With ?., a layer whose MarkEx is null compares null with Map and yields false.
        return layer.MarkEx?.Datatype == EnumsConsts.eDatatypes.Map;
      }

      /// <summary>A mark that is no map.</summary>
      internal bool IsNotDatatype64(IMarkEx markex)
      {
        // Unlike HasDatatype64, this dereferences markex directly, so the mark must not be null.
        return markex.Datatype != EnumsConsts.eDatatypes.Map;
      }

      /// <summary>The coordinate grid layer.</summary>
      internal bool PassesGridFilter(IMapLayer layer)
      {
        // A type test, so subclasses of MapGrid pass too.
        return layer is SylaNor.Maps.Source.MapGrid;
      }
    }

    /// <summary>
    /// Holds one mark so ContainsMark can act as a one-argument layer predicate.
    /// </summary>
    private sealed class MarkFilter
    {
      public IMarkEx markex;

      internal bool ContainsMark(IMapLayer layer)
      {
        return layer.Contains(markex);
      }
    }

    private sealed class MapMarkFilter
    {
      public IMarkEx map;

      internal bool ContainsMapMark(IMapLayer layer)
      {
        return layer.Contains(map);
      }
    }

    private sealed class ContextMenuBuilder
    {
      public WorldGlobeOGL Owner;
      /// <summary>
      /// Action that MenuItemClickHandler calls with a clicked item's tagged mark.
      /// </summary>
      public Action<IMarkEx> itemmenu;

      internal void BuildContextMenu(IMarkEx mx)
      {
        if (mx is WaypointPanel)
        {
          var popupfunc = ((WaypointPanel)mx).GetDashPanel().PopupFunc;
          if (popupfunc != null)
          {
            popupfunc(null);
          }
          // Returns even when PopupFunc is null, so a waypoint panel never gets the command menu.
          return;
        }
        var selection = new Selection(mx);
        var commandSelection = selection;
        // Commands for a calpoint act on its parent map, but the menu conditions below still read
        // the original selection.
        if (selection.IsCalpoint)
        {
          commandSelection = new Selection((selection.MarkExFirstItem as CalpointEx).ParentMap);
        }
        // Runs before any item is created, so each command already holds this selection when its
        // item is made.
        QvxApp.CommandManager.ApplySelectionState(commandSelection, null, SelectionCreator.WorldGlobe);

        var contextmenu = new ContextMenuEx();
        contextmenu.Items.Add(QvxApp.CommandManager.InfoCommand.CreateMenuItem());
        contextmenu.Items.Add(QvxApp.CommandManager.SaveNewCommand.CreateMenuItem());
        contextmenu.Items.Add(QvxApp.CommandManager.ShowInXplorerCommand.CreateMenuItem());
        if (!selection.IsTrackpointOrRouteWp)
        {
          contextmenu.Items.Add(new SeparatorMenuItem());
          contextmenu.Items.Add(QvxApp.CommandManager.ShowInMapCommand.CreateMenuItem());
          // Remove is offered only when the globe already shows this mark.
          if (Owner.ContainsMark(mx))
          {
            contextmenu.Items.Add(QvxApp.CommandManager.RemoveFromMapCommand.CreateMenuItem());
          }
        }
        if (selection.CanNavigate)
        {
          contextmenu.Items.Add(new SeparatorMenuItem());
          contextmenu.Items.Add(QvxApp.MyLocationManager.GotoSelectionCommand.CreateMenuItem());
        }
        if (selection.CanDelete)
        {
          contextmenu.Items.Add(new SeparatorMenuItem());
          MenuItem cmddel = QvxApp.CommandManager.DeleteCommand.CreateMenuItem();
          // Forced on, whatever state CreateMenuItem gave it.
          cmddel.Enabled = true;
          contextmenu.Items.Add(cmddel);
          // Index 0 puts rename at the top of the menu, not next to delete.
          contextmenu.Items.Add(QvxApp.CommandManager.RenameCommand, 0);
        }
        if (selection.CanExportSend)
        {
          contextmenu.Items.Add(new SeparatorMenuItem());
          contextmenu.Items.Add(QvxApp.CommandManager.PrintListCommand.CreateMenuItem());
          contextmenu.Items.Add(QvxApp.CommandManager.ExportCommand.CreateMenuItem());
          contextmenu.Items.Add(QvxApp.CommandManager.SendCommand.CreateMenuItem());
        }
        contextmenu.Items.Add(new SeparatorMenuItem());
        contextmenu.Items.Add(QvxApp.MapsManager.OpenOtherMapCommand.CreateMenuItem());
        if (selection.IsSingleMap && Owner.GeoCursor.IsOk)
        {
          contextmenu.Items.Add(new SeparatorMenuItem());
          Owner.AddCursorMenuItems(contextmenu.Items);
        }
        contextmenu.Items.Add(new SeparatorMenuItem());

        MenuItem mapitem;
        if (Owner.DrawInMap.TryGetSelectionMenuItem(selection, Owner.GeoMouse, out mapitem))
        {
          contextmenu.Items.Add(mapitem);
        }
        // Waypoint at the mouse position, named from the map page title plus a resource string.
        var cursorwp = Owner.GeoMouse.ToWp(AppResources.MapPageTitle + StringResources.aJl2(588));

        // For a single map the drawing items target the mouse waypoint, otherwise the first
        // selected mark; the result says whether any were added.
        bool drawn = selection.IsSingleMap
          ? Owner.DrawInMap.BuildContextMenu(contextmenu.Items, cursorwp, false, true)
          : Owner.DrawInMap.BuildContextMenu(contextmenu.Items, selection.MarkFirstItem, false, true);
        // Tour planning is a fallback: it is added only when drawing added nothing. For a
        // calpoint, the target comes from its parent-map selection.
        if (!drawn && selection.CanNavigate)
        {
          IMark target = commandSelection.IsIMarkPoints ? commandSelection.MarkFirstItem : cursorwp;
          TourPlanning.BuildContextMenu(contextmenu.Items, target, Owner.ReportProgress);
        }
        contextmenu.ShowMenu(null);
      }
    }

    private sealed class MenuItemClickHandler
    {
      public ButtonMenuItem item;
      public ContextMenuBuilder MenuOwner;

      internal void OnMenuItemClicked(object sender, EventArgs e)
      {
        // A Tag that is not an IMarkEx arrives as null.
        MenuOwner.itemmenu(item.Tag as IMarkEx);
      }
    }

    private sealed partial class CancelTokenHolder
    {
      public WorldGlobeOGL Owner;
      /// <summary>
      /// CancellationToken is a struct, so this is a copy, yet it still sees cancellation of its
      /// source.
      /// </summary>
      public CancellationToken canceltoken;
    }
  }
}
