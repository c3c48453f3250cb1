/*
 * Hosts a details view for planning a waypoint tour and registers itself with the map's drawing
 * layer as the tour planner. SetActive(true) comes first: it creates an empty waypoint wrapper,
 * loads its selection and switches the map's magnet/planner mode on. AddPoint then rebuilds that
 * wrapper around each new point and refreshes the details.
 */
using System;
using System.Threading.Tasks;
using Eto.Forms;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using LanraVia.Maps;
using BelviVo.UI;
using SylaNor.Maps;
using SylaNor.Maps.World.Draw;

namespace BelviVo.Planning
{
  public class WpsPlanningControl : Panel, IControl, ITourPlanner
  {
    #region singleton

    /// <summary>
    /// Created on first access and reused afterwards.
    /// </summary>
    public static WpsPlanningControl Instance => _instance ?? (_instance = new WpsPlanningControl());
    private static WpsPlanningControl _instance;

    #endregion

    BelviVo.UI.Xplorer.DetailsControl _details;

    public IMarkEx MarkEx { get; private set; }

    private int _uniqueId;
    private string _title;
    private int _order;
    private readonly UID _content;


    public WpsPlanningControl()
    {
      _uniqueId = DbExtensions.NewNextID;

      _details = (DetailsControl)QvxApp.XplorerManager.InfoDialogs.CreateDetails(LanraVia.Localization.AppResources.RoundtripHint1);
      base.Content = _details;
    }


    private async Task ShowDetails() {
      await _details.ShowDetails(new Selection(MarkEx), null);
    }


    public async Task AddPoint(IMarkPoint point, Action<Selection> finished, ReportProgressDelegate reportAsync)
    {
      // Reads MarkEx.Viewmodel, so MarkEx must already exist from SetActive(true). A point that
      // isn't a Waypoint reaches the constructor as null through the as cast.
      MarkEx = new WaypointEx(point as Waypoint, MarkEx.Viewmodel) {TourPlanner = this};
      // Runs ShowDetails on the UI thread without awaiting it, so AddPoint can finish before the
      // details refresh. The finished and reportAsync arguments are not called here.
      Eto.Forms.Application.Instance.Invoke<Task>(ShowDetails);
    }

    /// <summary>
    /// Both branches then pass the active flag to the map's drawing layer. The null-conditional
    /// steps skip this when there is no active map or its control is not the expected type.
    /// </summary>
    public async Task SetActive(bool active)
    {
      if (active)
      {
        MarkEx = new WaypointEx(new Waypoint(), null) { TourPlanner = this };
        var selection = await TourPlanning.LoadSelectionAsync(MarkEx);
        await _details.ShowDetails(selection, null);
      }
      else
      {
        await _details.InitializeAsync();
      }

      (QvxApp.MapsManager.ActiveInstance?._mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.GetIMapControlLanravia1) as SylaNor.Maps.IMapControlQvx1)?.DrawInMap
        ?.ApplyMagnetAndPlanner(active, this);
    }

    #region IControl

    public int UniqueId
    {
      get => _uniqueId;
      private set => _uniqueId = value;
    }

    public string Title
    {
      get => _title;
      set => _title = value;
    }

    public int Order
    {
      get => _order;
      set => _order = value;
    }

    /// <summary>
    /// The new modifier hides Panel.Content, which the constructor set through base to the details
    /// control.
    /// </summary>
    public new UID Content => _content;

    public void Close()
    {
    }

    public void ActiveChanged(bool active)
    {
    }

    public Task Init(UID initContent)
    {
      return Task.CompletedTask;
    }

    public void SetFocus()
    {
    }

    #endregion IControl
  }
}
