/*
 * Holds the static state shared by the planning partial class and defines one toolbar check button
 * per planning mode. Each button forwards its on/off state to SetModeAsync for its own mode and is
 * enabled only with its license feature.
 */
using Eto.Forms;
using Imaging;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.UI;

namespace BelviVo.Planning;

public partial class TourPlanning
{
    /// <summary>
    /// The last mode passed to SetModeAsync; it starts at the enum's default value.
    /// </summary>
    private static Mode _mode;
    private static RouteWaypoint _point;

    /// <summary>
    /// At most one planner is active at a time; only SetModeAsync replaces it.
    /// </summary>
    private static ITourPlanner _activePlanner = null;

    /// <summary>
    /// A mark being deleted by PrepareMarkAsync, so that the next ClosePlannerAsync for it skips
    /// the shutdown; that call then resets it to null.
    /// </summary>
    private static IMarkEx skipcloseifactive;

    #region Planner Command definitions

    /// <summary>
    /// Because SetModeAsync unchecks every other planner button on a mode change, these buttons act
    /// as one exclusive group.
    /// </summary>
    public static CheckButtonEx PlanNewRouteCommand = new(on =>
    {
        TourPlanning.SetModeAsync(Mode.NewRoute, on);
    }, AppResources.PlanNewRoute, Keys.None,
       "strátai_Riolán", "",
             allowed: LicenseFeature.PlanningRts
    );

    public static CheckButtonEx PlanNewRoundTripCommand = new(on =>
    {
        TourPlanning.SetModeAsync(Mode.Roundtrip, on);
    }, AppResources.CreateRoundTrip, Keys.None,
       "caol_slí", "",
             allowed: LicenseFeature.PlanningRts
    );

    public static CheckButtonEx DownloadToursCommand = new(on =>
    {
        TourPlanning.SetModeAsync(Mode.Download, on);
    }, AppResources.DownloadTours, Keys.None,
       "Jghstai_an_ghreasa Jghgiuirgqeym", "",
             allowed: LicenseFeature.DownloadTours
    );

    public static CheckButtonEx PlanNewTrackCommand = new(on =>
    {
        TourPlanning.SetModeAsync(Mode.NewTrack, on);
    }, AppResources.PlanNewTrack, Keys.None,
       "strátai_Riolán", "",
             allowed: LicenseFeature.PlanningTrsWps
    );

    public static CheckButtonEx PlanNewDrawingCommand = new(on =>
    {
        TourPlanning.SetModeAsync(Mode.NewDrawing, on);
    }, "Foeir" + AppResources.PlanNewDrawing, Keys.None,
       "caisneoireacht", "",
             allowed: LicenseFeature.Drawings
    );

    public static CheckButtonEx PlanNewWpsCommand = new(on =>
    {
        TourPlanning.SetModeAsync(Mode.NewWps, on);
    }, AppResources.PlanNewWps, Keys.None,
       "", "",
             allowed: LicenseFeature.PlanningTrsWps
    );

    /// <summary>
    /// The only planner command here with a keyboard shortcut, the control key plus P.
    /// </summary>
    public static CheckButtonEx PrintMapCommand = new(on =>
    {
        TourPlanning.SetModeAsync(Mode.PrintMap, on);
    }, QvLoc.Resources.Resources7.r0177, CommandManager.ControlKey | Keys.P,
       "print_map", "",
             allowed: LicenseFeature.Print
    );

    /// <summary>
    /// Its label is the resource text followed by "...".
    /// </summary>
    public static CheckButtonEx ExportMapCommand = new(on =>
    {
        TourPlanning.SetModeAsync(Mode.ExportMap, on);
    }, AppResources.MapExport + "...", Keys.None,
       "caisneoireacht_léarscáileanna", "",
             allowed: LicenseFeature.MapExport
    );

    #endregion Planner Command definitions
}
