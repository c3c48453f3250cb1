using MetadataExtractor;
using Newtonsoft.Json;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Qmv;
using SylaNor.Maps;
using SylaNor.Maps.Dashboard;
using System;
using System.Threading.Tasks;


namespace Imaging
{
/// <summary>
/// Wraps a dashboard panel so it can be handled as a mark: the constructor derives a waypoint mark
/// from the panel, and the remaining members mostly store and return values set by callers. Members
/// with fixed results, such as Clone giving null and Startpoint giving the default coordinate, do
/// no work.
/// </summary>
public class WaypointPanel : LanraVia.Db.IMarkEx
{
    private SylaNor.Maps.Dashboard.IDashPanel dashPanel;

    public SylaNor.Maps.Dashboard.IDashPanel GetDashPanel() => dashPanel;
    public void SetDashPanel(SylaNor.Maps.Dashboard.IDashPanel panel)
    {
        dashPanel = panel;
    }

    /// <summary>
    /// The panel must not be null, and neither may its Element: the element is read right after the
    /// panel is stored, and its ToString text becomes the new waypoint's name, so an element whose
    /// ToString returns "Bridge" yields a mark named Bridge.
    /// </summary>
    public WaypointPanel(SylaNor.Maps.Dashboard.IDashPanel panel)
    {
        SetDashPanel(panel);
        var waypoint = new LanraVia.Db.Waypoint();
        var element = panel.Element;
        waypoint.Name = element.ToString();
        // This replaces any earlier mark; CompareMarkName later reads Mark.Name, so a caller that
        // sets Mark to null afterwards makes comparisons throw.
        Mark = waypoint;
    }
    public LanraVia.Db.EnumsConsts.eDatatypes Datatype => datatype;
    private readonly LanraVia.Db.EnumsConsts.eDatatypes datatype;

    public IMark Mark
    {
        get => mark;
        set => mark = value;
    }
    private LanraVia.Db.IMark mark;

    public ViewModel Viewmodel
    {
        get => viewmodel;
        set => viewmodel = value;
    }
    private LanraVia.Db.ViewModel viewmodel;
    public bool IsReadOnly => isReadOnly;
    private readonly bool isReadOnly;
    public LanraVia.Geo.Segments Track
    {
        get => track;
        set => track = value;
    }
    private LanraVia.Geo.Segments track;
    public LanraVia.Geo.LocationArea BoundingBox => boundingBox;
    private readonly LanraVia.Geo.LocationArea boundingBox;
    public VectorMap GetVectorMap() => vectorMap;
    public void SetVectorMap(VectorMap map)
    {
        vectorMap = map;
    }
    private LanraVia.Qmv.VectorMap vectorMap;
    public bool Hidden
    {
        get => hidden;
        set => hidden = value;
    }
    private bool hidden;
    public string Name2
    {
        get => name2;
        set => name2 = value;
    }
    private string name2;
    public bool NeedRecalc
    {
        get => needRecalc;
        set => needRecalc = value;
    }
    private bool needRecalc;
    public long ID
    {
        get => id;
        set => id = value;
    }
    private long id;
    public LocationVector Vector
    {
        get => vector;
        set => vector = value;
    }
    private LanraVia.Geo.LocationVector vector;
    public LanraVia.Db.IMarkEx Clone => null;
    public LanraVia.Geo.Coordinate Startpoint => default(LanraVia.Geo.Coordinate);
    public LanraVia.Maps.MouseHit MouseHit
    {
        get => mouseHit;
        set => mouseHit = value;
    }
    private LanraVia.Maps.MouseHit mouseHit;
    /// <summary>
    /// The body is empty, so the given coordinate is discarded and Vector and Startpoint stay as
    /// they were.
    /// </summary>
    public void SetVectorStart(LanraVia.Geo.Coordinate coordinate)
    {
    }
    /// <summary>
    /// The other object must be a WaypointPanel or a MapEx whose Mark is set. Any other type becomes null through the
    /// "as" cast and throws. Ordering is culture-sensitive string comparison of the two mark names.
    /// </summary>
    public int CompareMarkName(object other) => ((string)Mark.Name).CompareTo(other is WaypointPanel panel ? (string)panel.Mark.Name : ((LanraVia.Db.IMark)((LanraVia.Db.MapEx)(other as LanraVia.Db.MapEx)).Mark).Name);

    /// <summary>
    /// Returns an already completed task whatever full_save is, so awaiting it finishes at once
    /// without writing anything.
    /// </summary>
    public Task Save(bool full_save)
    {
        return Task.CompletedTask;
    }
}
}
