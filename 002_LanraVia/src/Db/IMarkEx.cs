using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Maps;

namespace LanraVia.Db
{
    /// <summary>
    /// A mark together with what the program needs to show and edit it: its database, its points
    /// and its place on the map.
    /// </summary>
    public interface IMarkEx
    {
        EnumsConsts.eDatatypes Datatype { get; }
        IMark Mark { get; set; }
        ViewModel Viewmodel { get; set; }
        bool IsReadOnly { get; }
        Segments Track { get; set; }
        LocationArea BoundingBox { get; }
        bool Hidden { get; set; }
        string Name2 { get; set; }
        bool NeedRecalc { get; set; }
        long ID { get; set; }
        LocationVector Vector { get; set; }
        IMarkEx Clone { get; }
        Coordinate Startpoint { get; }
        MouseHit MouseHit { get; set; }
        void SetVectorStart(Coordinate coo);
        Task Save(bool full_save);
    }
}
