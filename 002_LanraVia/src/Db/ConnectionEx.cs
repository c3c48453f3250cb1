/*
 * Wraps a connection mark or a GPS device as an IMarkEx, so it can be handled alongside the other
 * mark wrappers. Display state such as view model, track, vector map, hidden flag and recalc flag
 * is kept in plain fields. Each constructor assigns a fresh random ID, but only the GPS device
 * constructor also copies an external data provider, and that provider decides IsReadOnly. The
 * mark's name drives both ToString and sorting.
 */
using System;
using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Qmv;

namespace LanraVia.Db
{
    public partial class ConnectionEx : IMarkEx, IComparable
    {
        private IExternalDataProvider externalDataProvider;
        private IMark connection;
        private ViewModel viewmodel;
        private Segments track;
        private readonly LocationArea bbox;
        private VectorMap vmap;
        private bool hidden;
        private string name2;
        private bool recalc;
        private long id;
        private LocationVector vector;

        /// <summary>
        /// A plain connection gets no external data provider, so IsReadOnly depends on how
        /// CanUpload treats a missing provider.
        /// </summary>
        public ConnectionEx(Connection connection)
        {
            Mark = connection;
            ID = DbExtensions.NewRandomID;
        }

        /// <summary>
        /// The provider is taken from the device, so IsReadOnly for a device reflects whether that
        /// device's provider can upload.
        /// </summary>
        public ConnectionEx(GpsDevice gpsdevice)
        {
            Mark = gpsdevice;
            ExternalDataProvider = gpsdevice.ExternalDataProvider;
            ID = DbExtensions.NewRandomID;
        }

        public EnumsConsts.eDatatypes Datatype => EnumsConsts.eDatatypes.Connection;
        public IExternalDataProvider ExternalDataProvider { get => externalDataProvider; set => externalDataProvider = value; }

        public async Task Save(bool full_save)
        {
        }

        public bool IsReadOnly => !DataProviderHelper.CanUpload(ExternalDataProvider);
        public IMark Mark { get => connection; set => connection = value; }
        public ViewModel Viewmodel { get => viewmodel; set => viewmodel = value; }
        public Segments Track { get => track; set => track = value; }
        public LocationArea BoundingBox => bbox;
        public VectorMap VectorMap { get => vmap; set => vmap = value; }
        public bool Hidden { get => hidden; set => hidden = value; }
        public string Name2 { get => name2; set => name2 = value; }
        public bool NeedRecalc { get => recalc; set => recalc = value; }
        public long ID { get => id; set => id = value; }
        public LocationVector Vector { get => vector; set => vector = value; }

        public void SetVectorStart(Coordinate coo) { }
        /// <summary>
        /// MemberwiseClone makes a shallow copy: the clone shares Mark, Viewmodel, Track and every
        /// other referenced object with the original, and keeps the same ID.
        /// </summary>
        public IMarkEx Clone => (IMarkEx)MemberwiseClone();
        /// <summary>
        /// Centre of the bounding box, or null when no box is set.
        /// </summary>
        public Coordinate Startpoint => BoundingBox?.Center;
        public LanraVia.Maps.MouseHit MouseHit { get; set; }

        public override string ToString()
        {
            return Mark.Name;
        }

        public int CompareTo(object obj)
        {
            // Compares by Mark.Name and expects the other object to be a ConnectionEx.
            return this.Mark.Name.CompareTo((obj as ConnectionEx).Mark.Name);
        }

    }
}
