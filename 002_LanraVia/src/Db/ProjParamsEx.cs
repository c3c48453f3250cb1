using System;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Geo;
using Coordinate = LanraVia.Geo.Coordinate;
using LanraVia.Maps;
using LanraVia.Qmv;
using static LanraVia.Db.EnumsConsts;

namespace LanraVia.Db
{
    /// <summary>
    /// Contains all the parameters, that are required to create a Projection.
    /// No projection is included, because in order to serialize this class, we need the
    /// projection parameters in a separate serializable class.
    /// </summary>
    public class ProjParamsEx : IMarkEx
    {
        //---------------------------------------------------
        #region Interface IMarkEx
        // All fields mandatory for interface IMarkEx

        public IMark Mark { get; set; }     // this is the backing class
        public ViewModel Viewmodel { get; set; }

        /// <summary>
        /// With no view model attached the object counts as writable.
        /// </summary>
        public bool IsReadOnly => Viewmodel?.IsReadOnly ?? false;
        public Segments Track { get; set; }

        public LocationArea BoundingBox { get; }
            // bounding Box of this map in degrees.x === LON deg, Y === LAT deg, both from WGS 84, always.
            // This allows for use in all Projections, such as LCC (France)

        public LanraVia.Qmv.VectorMap VectorMap { get; set; }// image and cai representation of this map
        public bool Hidden { get; set; }    // load only, review use case
        public string Name2 { get; set; }   // temporary: not serialized
        public bool NeedRecalc { get; set; } // load only, review use case
        public long ID { get; set; }        // unique identifier
        LocationVector vector;
        public LocationVector Vector { get => vector; set => vector = value; }
        /// <summary>
        /// These members exist only for the interface and throw if used.
        /// </summary>
        public IMarkEx Clone => throw new NotSupportedException();

        public Coordinate Startpoint => throw new NotSupportedException();

        public MouseHit MouseHit { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        #endregion Interface IMarkEx

        //---------------------------------------------------
        // Constructors start here

        public ProjParamsEx(ProjParams pp, ViewModel viewmodel)
        {
            Viewmodel = viewmodel;
            Mark = pp;
            // Id == 0 - This is a newly created ProjParams. For inneor use only
            if (Mark?.Id == 0) { ID = DbExtensions.NewRandomID; }    // Generate a new random ID for this ProjParams
        }

        //---------------------------------------------------

        public EnumsConsts.eDatatypes Datatype => eDatatypes.ProjParams;

        public async Task Save(bool full_save)
        {
            // full_save is ignored; the whole backing mark is always saved through the view model,
            // and a null Viewmodel throws here.
            Viewmodel.SaveMark(Mark);
        }

        /// <summary>
        /// Find an EPSG system in the datsbase already stored.
        /// </summary>
        /// <param name="epsg"></param>
        /// <returns></returns>
        public ProjParams FindEpsg(int epsg)
        {
            // The filter is built by interpolating the integer code into the query text; only the
            // first matching stored record is used if several share the code.
            var pp = Viewmodel.GetMarks<ProjParams>(0, null, $"EPSG = {epsg}")
                .FirstOrDefault();
            if (pp == null)
            {
                // A missing code yields a fresh ProjParams carrying only an explanatory Info text,
                // so callers always get a non-null result and must check Info rather than null.
                return new ProjParams { Info = string.Format("EPSG {0} not found in your database.", epsg) };
            }
            return pp;
        }

        /// <summary>
        /// This is just a dummy routine to satisfy to the Interface.
        /// </summary>
        /// <param name="coo"></param>
        public void SetVectorStart(Coordinate coo) { }

        public override string ToString() => Mark.Name;
        /// <summary>
        /// Comparison assumes obj is an IMarkEx; any other type makes the cast null and the access
        /// throws.
        /// </summary>
        public int CompareTo(object obj) => Mark.Name.CompareTo((obj as IMarkEx).Mark.Name);
    }
}
