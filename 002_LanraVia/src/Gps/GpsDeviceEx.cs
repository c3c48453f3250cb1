using System;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;

namespace LanraVia.Gps
{
    /// <summary>
    /// A GPS device or other data provider, as the explorer shows it.
    /// </summary>
    public class GpsDeviceEx : IMarkEx, IComparable
    {
        public GpsDeviceEx(GpsDevice mark)
        {
            Mark = mark;
            ID = DbExtensions.NewRandomID;
        }

        /// <summary>The record of a GPS provider: its name, info, source and state.</summary>
        public GpsDeviceEx(IGpsDataProvider provider) : this(new GpsDevice { Name = provider.Name, Info = provider.Info, Source = provider.Source, Summary = provider.StatusText })
        {
        }

        public EnumsConsts.eDatatypes Datatype => EnumsConsts.eDatatypes.GpsDevice;
        public IMark Mark { get; set; }
        public ViewModel Viewmodel { get; set; }
        public bool IsReadOnly => false;
        public Segments Track { get => _track ?? (_track = new Segments()); set => _track = value; }
        Segments _track;
        public LocationArea BoundingBox => null;
        public bool Hidden { get; set; }
        public string Name2 { get; set; }
        public bool NeedRecalc { get; set; }
        public long ID { get; set; }
        public LocationVector Vector { get; set; }
        public IMarkEx Clone => new GpsDeviceEx(Mark?.Clone as GpsDevice);
        public Coordinate Startpoint => null;
        public MouseHit MouseHit { get; set; }

        public void SetVectorStart(Coordinate coo)
        {
            Vector = new LocationVector(Startpoint, coo);
        }

        /// <summary>A device is not stored.</summary>
        public Task Save(bool full_save) => Task.CompletedTask;

        public override string ToString() => Mark?.Name;

        public int CompareTo(object obj) => string.Compare(Mark?.Name, (obj as IMarkEx)?.Mark?.Name, StringComparison.CurrentCulture);
    }
}
