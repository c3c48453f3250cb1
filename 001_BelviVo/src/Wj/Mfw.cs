/*
 * Declares shared contracts: a set of feature requirements, a plugin interface that reports which
 * requirements or strings it allows, small value structs grouping numbers, a delegate that
 * converts one struct into another, a gate that holds the allowed requirement and can take it from
 * a plugin, and listeners notified asynchronously after deletes, changes, additions and unit
 * changes.
 */
using Eto.Forms;
using LanraVia.Db;
namespace Wj {
    /// <summary>
    /// Members take consecutive integer values from None = 0, so inserting one shifts every later
    /// value wherever these are stored as numbers.
    /// </summary>
    public enum Requirement {
        None,
        ExportGpx,
        ExportOther,
        WriteableDbs,
        EditInMap,
        PM,
        Search,
        Print,
        PlanningRts,
        Routing,
        GpsSendReceive,
        ImportGpx,
        ImportOther,
        MapExport,
        OnlinePoiLayer,
        PlanningTrsWps,
        DownloadTours,
        DownloadMaps,
        GpsOnline,
        Navi,
        Live,
        Connections,
        MultiMapwindows,
        NetDrop,
        CalibrateMaps,
        QmvrCompiler,
        Multitracking,
        Roadbookeditor,
        ShapeFormat,
        Drawings,
        Projects,
        RouteOptimization,
        DemShader,
    }
    public interface IQvPlugin {
        string Name  { get; }
        H1 GetData();
        void SetData(H1 data);
        string GetText();
        bool Allows(Requirement requirement);
        bool Allows(string qvs);
        string QvArticleNo  { get; }
        Xjv GetInfo();
    }
    internal struct DoubleQuad {
        public double First;
        public double Second;
        public double Third;
        public double Fourth;
    }
    public struct IntPair {
        public int First;
        public int Second;
    }
    public struct ByteTriple {
        public byte First;
        public byte Second;
        public byte Third;
    }
    /// <summary>
    /// The destination is passed by ref, so a converter fills the caller's existing struct instead
    /// of returning a new one.
    /// </summary>
    public delegate void StructConverter<TSource,TDestination>(TSource source, ref TDestination destination)
        where TSource :struct
        where TDestination :struct;
    public interface IFeatureGate {
        Requirement Allowed { get; set; }
        Requirement AllowedInitially {
            set;
        }
        void SetAllowed(IQvPlugin qvPlugin);
    }
    /// <summary>
    /// Every method returns a Task, so callers can await each listener's update.
    /// </summary>
    public interface IUpdateListener {
        System.Threading.Tasks.Task UpdateAfterDelete(Selection deleted);
        System.Threading.Tasks.Task UpdateAfterChange(Selection selection, Control causedBy, WhatsChanging changing);
        System.Threading.Tasks.Task UpdateAfterNew(Selection newOrNull, bool general);
        System.Threading.Tasks.Task UpdateAfterUnitsChange();
    }
}
