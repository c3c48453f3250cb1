using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Maps;

namespace LanraVia.Db
{
    /// <summary>
    /// A folder (Categorie) of a database, as the explorer shows it.
    /// </summary>
    public class CatEx : IMarkEx, IComparable
    {
        public CatEx(IMark mark, ViewModel viewmodel)
        {
            Mark = mark;
            Viewmodel = viewmodel;
            ID = DbExtensions.NewRandomID;
        }

        public EnumsConsts.eDatatypes Datatype => EnumsConsts.eDatatypes.Categorie;
        public IMark Mark { get; set; }
        public ViewModel Viewmodel { get; set; }
        public bool IsReadOnly => Viewmodel?.IsReadOnly ?? false;
        public Segments Track { get => _track ?? (_track = new Segments()); set => _track = value; }
        Segments _track;
        public LocationArea BoundingBox => null;
        public bool Hidden { get; set; }
        public string Name2 { get; set; }
        public bool NeedRecalc { get; set; }
        public long ID { get; set; }
        public LocationVector Vector { get; set; }
        public IMarkEx Clone => new CatEx(Mark?.Clone as Categorie, Viewmodel);
        public Coordinate Startpoint => null;
        public MouseHit MouseHit { get; set; }

        public void SetVectorStart(Coordinate coo)
        {
            Vector = new LocationVector(Startpoint, coo);
        }

        public async Task Save(bool full_save)
        {
            Viewmodel?.SaveMark(Mark);
        }

        /// <summary>The records of the category, each with its database.</summary>
        public Selection GetAllItems()
        {
            var cat = (Categorie)Mark;
            return new Selection(Viewmodel.GetCategorieRecords(cat.Datatype, cat.Id).Select(m => DbHelper.NewMarkEx(m, Viewmodel)));
        }

        public override string ToString() => Mark?.Name;

        public int CompareTo(object obj) => string.Compare(Mark?.Name, (obj as IMarkEx)?.Mark?.Name, StringComparison.CurrentCulture);
    }
}
