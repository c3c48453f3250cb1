/*
 * Shows Eto.Forms modal dialogs that add a route waypoint, database tables, or a folder or
 * database to an explorer selection, chosen by the selection's datatype. Each builder sets up a
 * vertical StackLayout and a create_action closure, passes both to a DialogEx and awaits
 * ShowModalAsync. When create_action runs, it makes the change and then calls refresh_action with
 * the same selection. Across calls, the static CreateTableTypes carries the table types chosen in
 * one table dialog into the next.
 */
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Xml;
using System;
using System.IO;
using System.Threading.Tasks;
using Eto.Drawing;
using QvLoc.Resources;

namespace BelviVo.UI.Xplorer.Dialogs
{
  public class Add
  {

    /// <summary>
    /// Starts as Poi and is overwritten each time the table dialog's create_action runs, so later
    /// table dialogs are built from the last selection.
    /// </summary>
    static EnumsConsts.eDatatypes CreateTableTypes = EnumsConsts.eDatatypes.Poi;

    /// <summary>
    /// Add waypoint, tables, folder or database to selection, depending on its datatype (EtoForms)
    /// </summary>
    /// <param name="destination"></param>
    /// <param name="refresh_action"></param>
    /// <returns></returns>
    public static async Task ShowAddDialogAsync(object destination, Action<Selection> refresh_action)
    {
      // The direct cast throws if destination is not a Selection; datatypes other than Route,
      // Database and Folder match no case and show no dialog.
      var selection = (Selection)destination;
      switch (selection.Datatype)
      {
        case EnumsConsts.eDatatypes.Route:
          await AddRouteWaypointAsync(selection, refresh_action);
          break;
        case EnumsConsts.eDatatypes.Database:
          await CreateTablesAsync(selection, refresh_action);
          break;
        case EnumsConsts.eDatatypes.Folder:
          await AddFolderOrDatabaseAsync(selection, refresh_action);
          break;
      }
    }



    /// <summary>
    /// Add a waypoint with name and coordinate to the selected route and save the route
    /// </summary>
    /// <param name="destination"></param>
    /// <param name="refresh_action"></param>
    /// <returns></returns>
    static async Task AddRouteWaypointAsync(Selection destination, Action<Selection> refresh_action)
    {
      // Declared before the dialog exists because the CoordinateBox needs the dialog's default
      // button; the closure reads it only when create_action runs, after it has been assigned.
      CoordinateBox cooBox = null;
      var textboxName = new LabelTextbox(Imaging.StringResources.aJl2(16426), Imaging.StringResources.aJl2(225618), 80, 200, false, true, "");
      var layout = new StackLayout
      {
        Padding = 6,
        Spacing = 12,
        Orientation = Orientation.Vertical,
        Items =
        {
          string.Format(AppResources.TextCreateNewIn, AppResources.TextDbRouteWPs, destination.ToString()),
          textboxName
        }
      };

      Action create_action = () =>
      {
        // Takes the first marked item as the route; if that mark is not a Route the as-cast yields
        // null and route.Id throws.
        var route = destination[0].Mark as Route;
        var routeWp = new RouteWaypoint { Name = textboxName.Text, IdParent = route.Id };
        routeWp.Coordinate = cooBox.Coordinate;
        // The route is wrapped with the view model, given the new waypoint and saved before the
        // refresh, so the refreshed view reads the saved route.
        var routeEx = new RouteEx(route, destination.DestViewmodel);
        routeEx.AddRouteWp(routeWp);
        routeEx.Save(true);
        refresh_action(destination);
      };

      var dialog = new DialogEx(
      Resources7.r3200, Resources7.r3202, layout, Imaging.StringResources.aJl2(224694), create_action, true, true, false);

      // Lets the CoordinateBox switch the dialog's default button on and off.
      Action<bool> enabler = ok => dialog.DefaultButton.Enabled = ok;
      cooBox = new CoordinateBox(AppResources.TextCoordinate, LanraVia.Geo.Coordinate.Empty, enabler, 80, 200);
      // Added after the dialog is built, so the coordinate box appears below the name box.
      layout.Items.Add(cooBox);

      await dialog.ShowModalAsync();

    }




    /// <summary>
    /// user chooses between a new folder and a new database inside the selected folder
    /// </summary>
    /// <param name="destination"></param>
    /// <param name="refresh_action"></param>
    /// <returns></returns>
    static async Task AddFolderOrDatabaseAsync(Selection destination, Action<Selection> refresh_action)
    {
      var textboxFolder = new LabelTextbox(Imaging.StringResources.aJl2(16426), LanraVia.Localization.AppResources.TextNewFolder, 0, 300, false, true, "");
      var rbFolder = new RadioButton { Text = LanraVia.Localization.AppResources.TextDbFolder };
      rbFolder.CheckedChanged += (s1, e1) => textboxFolder.Enabled = rbFolder.Checked;

      var textboxDb = new LabelTextbox(Imaging.StringResources.aJl2(16426), LanraVia.Localization.AppResources.MessageNewDatabase, 0, 300, false, true, "");
      // Built with rbFolder as its group, so the two buttons exclude each other; the database
      // option starts checked, and each button enables only its own text box.
      var rbDb = new RadioButton(rbFolder) { Text = LanraVia.Localization.AppResources.DatabaseText, Checked = true };
      rbDb.CheckedChanged += (s1, e1) => textboxDb.Enabled = rbDb.Checked;

      //layout

      var layout = new StackLayout
      {
        Padding = 6,
        Spacing = 12,
        Orientation = Eto.Forms.Orientation.Vertical
      };
      layout.Items.Add(StandardLayouts.CreateTextLabel(Resources7.r3203 + Imaging.StringResources.aJl2(1378) + destination.ToString()));

      layout.Items.Add(new StackLayoutItem(StandardLayouts.CreateHorizontalStack(new object[] { rbFolder, textboxFolder })));
      layout.Items.Add(new StackLayoutItem(StandardLayouts.CreateHorizontalStack(new object[] { rbDb, textboxDb })));

      Action create_action = () =>
      {
        try
        {
          string dbname;
          // With the folder option and a non-empty name, a directory named by the trimmed text is
          // created under the first marked item's Source; with an empty name it falls through to
          // the database checks, which return because rbDb is unchecked.
          if (rbFolder.Checked)
          {
            if (!string.IsNullOrEmpty(textboxFolder.Text))
            {
              Helper.TryCreateDirectory(Path.Combine(((IMark)destination.MarkFirstItem).Source, textboxFolder.Text.Trim()), "");
              refresh_action(destination);
              return;
            }
          }
          if (!rbDb.Checked) return;
          if (string.IsNullOrEmpty(textboxDb.Text)) return;
          // The database path is the same Source folder plus the trimmed name and a resource
          // suffix; the refresh follows only if OpenDatabase returns.
          dbname = Path.Combine(((IMark)destination.MarkFirstItem).Source, textboxDb.Text.Trim() + Imaging.StringResources.aJl2(26140));
          QvxApp.DatabaseFactory.OpenDatabase(dbname, false, EnumsConsts.eDatatypes.AllDatatypes, true);
          refresh_action(destination);
        }
        catch (Exception)
        { }
      };

      DialogEx controls = new DialogEx(QvLoc.Resources.Resources7.r3200, Resources7.r3202, layout, Imaging.StringResources.aJl2(224694), create_action, true, true, false);
      await controls.ShowModalAsync();

    }

    /// <summary>
    /// Create the selected tables in the destination database
    /// </summary>
    /// <param name="destination"></param>
    /// <param name="refresh_action"></param>
    /// <returns></returns>
    static async Task CreateTablesAsync(Selection destination, Action<Selection> refresh_action)
    {
      var layouttables = new LayoutCreateTables(CreateTableTypes); //which tables to create ?
      StackLayout layout = new StackLayout
      {
        Padding = 6,
        Spacing = 12,
        Orientation = Eto.Forms.Orientation.Vertical,
        Items =
                {
                      StandardLayouts.CreateTextLabel(Resources7.r3212 + Imaging.StringResources.aJl2(225628) + destination.ToString()),
                      layouttables
                  }
      };

      Action create_action = () =>
      {
        try
        {
          // Stores the chosen types before any table is created, so they are kept even if a later
          // call throws.
          Add.CreateTableTypes = layouttables.Selected;
          foreach (var i in layouttables.NewTableNames)
          {
            // Each NewTableNames entry is passed as value first, then key.
            destination.DestViewmodel.GetOrCreateCategorieId(i.Value, i.Key);
          }
          refresh_action(destination);
        }
        catch (Exception)
        { }
      };

      var controls = new DialogEx(
        QvLoc.Resources.Resources7.r3200, Resources7.r3202, layout, Imaging.StringResources.aJl2(224694), create_action, true, true, false);
      // Only the table dialog gets a fixed 385 by 420 size.
      controls.Size = new Eto.Drawing.Size(385, 420);
      await controls.ShowModalAsync();
    }
  }
}
