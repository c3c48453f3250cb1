/*
 * Drives the single active tour planner and the marks it edits. SetModeAsync deactivates the
 * previous planner, hides or shows the left panel named after the mode's control, unchecks the
 * other mode buttons, then activates the planner instance for the new mode. _activePlanner, _mode
 * and skipcloseifactive are static state shared with the other parts of the class.
 * ClosePlannerAsync turns planning off when the closed mark belongs to the active planner, then
 * PrepareMarkAsync deletes that mark if it is stored but has no points. LoadSelectionAsync turns a
 * mark into a saved selection and shows it in the active map.
 */
using LanraVia.Db;
using LanraVia.Db.Style;
using BelviVo.Settings;
using BelviVo.UI;
using System.Threading.Tasks;

namespace BelviVo.Planning;

public partial class TourPlanning
{
    /// <summary>
    /// The tour argument must implement IMarkEx, or the cast throws; the style is applied before
    /// the selection wraps the mark, and the selection is saved before UpdateAfterNew runs.
    /// </summary>
    internal static async Task<LanraVia.Db.Selection> LoadSelectionAsync(object tour)
    {
        var markex = (IMarkEx)tour;

        DefaultStyles.ApplyDefaultStyle(markex.Mark);

        var sel = new LanraVia.Db.Selection(markex);
        DefaultTables.AssignDefaultViewmodelAndCat(sel);
        sel.Save(true);
        await QvxApp.CommandManager.UpdateAfterNew(sel, false);

        var mapcon = QvxApp.MapsManager.ActiveInstance;
        if (mapcon != null)
            mapcon.ShowSelectionInMap(sel, MapSettings.ShowInMapParameters.JustAddToMapCurrent);
        return sel;
    }

    internal static async Task SetModeAsync(Mode mode, bool active)
    {
        // Switching a mode on first drops the current planner, waiting for it to
        // deactivate. The new planner then never coexists with the old one.
        if (active && _activePlanner != null)
        {
            await _activePlanner.SetActive(false);
            _activePlanner = null;
        }

        // The panel name is the control's type name, for example "PrintMapControl"; Mode.Off and
        // any other unlisted mode give an empty name.
        string name;
        if (mode == Mode.Download)
            name = typeof(DownloadToursControl).Name;
        else if (mode == Mode.NewRoute)
            name = typeof(RoutePlanningControl).Name;
        else if (mode == Mode.Roundtrip)
            name = typeof(RouteRoundtripControl).Name;
        else if (mode == Mode.NewTrack)
            name = typeof(TrackPlanningControl).Name;
        else if (mode == Mode.NewWps)
            name = typeof(WpsPlanningControl).Name;
        else if (mode == Mode.NewDrawing)
            name = typeof(DrawingPlanningControl).Name;
        else if (mode == Mode.PrintMap)
            name = typeof(PrintMapControl).Name;
        else if (mode == Mode.ExportMap)
            name = typeof(PrintMapControlExport).Name;
        else name = "";

        // Turning a mode off hides its panel and drops whichever planner is active, even one from
        // another mode.
        if (!active)
        {
            QvxApp.MainWindow.ShowPanel(MainWindowLayoutPosition.Left, name, false);
            if (_activePlanner != null)
                await _activePlanner.SetActive(false);
            _activePlanner = null;
        }

        // A real mode change unchecks every planner button except the new mode's; switching from
        // NewRoute to PrintMap unchecks PlanNewRouteCommand and the rest, leaving PrintMapCommand
        // as it is.
        if (_mode != mode)
        {
            if (mode != Mode.NewRoute)
                PlanNewRouteCommand.SetChecked(false);
            if (mode != Mode.Roundtrip)
                PlanNewRoundTripCommand.SetChecked(false);
            if (mode != Mode.Download)
                DownloadToursCommand.SetChecked(false);
            if (mode != Mode.NewTrack)
                PlanNewTrackCommand.SetChecked(false);
            if (mode != Mode.NewWps)
                PlanNewWpsCommand.SetChecked(false);
            if (mode != Mode.NewDrawing)
                PlanNewDrawingCommand.SetChecked(false);
            if (mode != Mode.PrintMap)
                PrintMapCommand.SetChecked(false);
            if (mode != Mode.ExportMap)
                ExportMapCommand.SetChecked(false);
        }

        if (active)
        {
            // The Download control is taken with "as", so if it does not implement ITourPlanner
            // the panel still shows but no planner is activated.
            if (mode == Mode.NewRoute)
                _activePlanner = RoutePlanningControl.Instance;
            else if (mode == Mode.Roundtrip)
                _activePlanner = RouteRoundtripControl.Instance;
            else if (mode == Mode.Download)
                _activePlanner = DownloadToursControl.Instance as ITourPlanner;
            else if (mode == Mode.NewTrack)
                _activePlanner = TrackPlanningControl.Instance;
            else if (mode == Mode.NewWps)
                _activePlanner = WpsPlanningControl.Instance;
            else if (mode == Mode.NewDrawing)
                _activePlanner = DrawingPlanningControl.Instance;
            else if (mode == Mode.PrintMap)
                _activePlanner = PrintMapControl.Instance;
            else if (mode == Mode.ExportMap)
                _activePlanner = PrintMapControlExport.Instance;
            else _activePlanner = null;

            QvxApp.MainWindow.ShowPanel(MainWindowLayoutPosition.Left, name, true);

            if (_activePlanner != null)
                await _activePlanner.SetActive(true);
        }

        // The mode is recorded even when deactivating, so SetModeAsync(Mode.Off, false) leaves
        // _mode at Off.
        _mode = mode;
    }

    public static async Task ClosePlannerAsync(object markex)
    {
        var mark = (IMarkEx)markex;
        // If skipcloseifactive holds this same mark, the shutdown is skipped once; the flag is
        // cleared afterwards in every case.
        if (skipcloseifactive != mark && _activePlanner != null && _activePlanner.MarkEx.IsSame(mark))
        {
            await SetModeAsync(Mode.Off, false);
            await PrepareMarkAsync(mark);
        }
        skipcloseifactive = null;
    }

    internal static async Task PrepareMarkAsync(object markex)
    {
        var mark = (IMarkEx)markex;
        var withPoints = mark as IMarkWithPointsEx;
        // Only a mark that has points, a nonzero Id and zero points is deleted; skipcloseifactive
        // is set before the delete so that a ClosePlannerAsync call for this mark will not shut
        // planning down again.
        if (withPoints != null && mark.Mark.Id != 0 && withPoints.CountPoints() == 0)
        {
            skipcloseifactive = mark;
            await BelviVo.UI.Xplorer.Dialogs.Delete.DeleteObjectAsync(mark, default(DeleteMode));
        }
    }

    public static async Task ActivateMarkAsync(object markex)
    {
        var mark = (IMarkEx)markex;
        // Toggling the planner off and on again re-runs its activation for the mark it is already
        // editing; other marks are ignored.
        if (_activePlanner != null && _activePlanner.MarkEx.IsSame(mark))
        {
            await _activePlanner.SetActive(false);
            await _activePlanner.SetActive(true);
        }
    }
}
