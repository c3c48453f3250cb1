using System;
using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Maps;

namespace LanraVia.Db
{
    /// <summary>
    /// The entry of the explorer that lists the GPS devices, as the explorer shows it.
    /// </summary>
    public class GpsDeviceListEx : IMarkEx
    {
        public GpsDeviceListEx(GpsDeviceListItem mark)
        {
            Mark = mark;
            ID = DbExtensions.NewRandomID;
        }

        public EnumsConsts.eDatatypes Datatype => EnumsConsts.eDatatypes.Device;
        public IMark Mark { get; set; }
        public ViewModel Viewmodel { get; set; }
        public bool IsReadOnly => true;
        public Segments Track { get => _track ?? (_track = new Segments()); set => _track = value; }
        Segments _track;
        public LocationArea BoundingBox => null;
        public bool Hidden { get; set; }
        public string Name2 { get; set; }
        public bool NeedRecalc { get; set; }
        public long ID { get; set; }
        public LocationVector Vector { get; set; }
        public IMarkEx Clone => new GpsDeviceListEx(Mark?.Clone as GpsDeviceListItem);
        public Coordinate Startpoint => null;
        public MouseHit MouseHit { get; set; }

        public void SetVectorStart(Coordinate coo)
        {
            Vector = new LocationVector(Startpoint, coo);
        }

        /// <summary>The device list has nothing to store.</summary>
        public Task Save(bool full_save) => Task.CompletedTask;

        public override string ToString() => Mark?.Name;
    }
}
