using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Maps;

namespace LanraVia.Db
{
    /// <summary>
    /// A shape of a drawing, with the drawing it belongs to.
    /// </summary>
    public class DrawingEntityEx : IMarkPointEx, IComparable
    {
        public DrawingEntityEx(DrawingEntity mark, ViewModel viewmodel)
        {
            Mark = mark;
            Viewmodel = viewmodel;
            ID = DbExtensions.NewRandomID;
        }

        public DrawingEntityEx(DrawingEntity mark, DrawingEx parent) : this(mark, parent?.Viewmodel)
        {
            Parent = parent;
        }

        public DrawingEx Parent { get; set; }
        IMarkEx IMarkPointEx.Parent => Parent;

        public EnumsConsts.eDatatypes Datatype => EnumsConsts.eDatatypes.DrawingEntity;
        public IMark Mark { get; set; }
        public ViewModel Viewmodel { get; set; }
        public bool IsReadOnly => Viewmodel?.IsReadOnly ?? false;
        public Segments Track { get => _track ?? (_track = new Segments()); set => _track = value; }
        Segments _track;
        public LocationArea BoundingBox => (Mark as DrawingEntity)?.Segment?.BoundingBox;
        public bool Hidden { get; set; }
        public string Name2 { get; set; }
        public bool NeedRecalc { get; set; }
        public long ID { get; set; }
        public LocationVector Vector { get; set; }
        public IMarkEx Clone => new DrawingEntityEx(Mark?.Clone as DrawingEntity, Viewmodel);
        public Coordinate Startpoint => (Mark as DrawingEntity)?.Segment?.FirstOrDefault()?.Coordinate;
        public MouseHit MouseHit { get; set; }

        public void SetVectorStart(Coordinate coo)
        {
            Vector = new LocationVector(Startpoint, coo);
        }

        public async Task Save(bool full_save)
        {
            Viewmodel?.SavePoint(Mark as IMarkPoint);
        }

        /// <summary>Puts a point into the entity's outline at insert_at, or at its end when that is past it.</summary>
        public void AddPoint(IMarkPoint point, int insert_at = int.MaxValue)
        {
            var dre = (DrawingEntity)Mark;
            if (dre.Segment == null) dre.Segment = new Segment();
            if (insert_at >= dre.Segment.Count)
                dre.Segment.Add(point);
            else
                dre.Segment.Insert(Math.Max(0, insert_at), point);
        }

        public int CountPoints() => (Mark as DrawingEntity)?.Segment?.Count ?? 0;

        public override string ToString() => Mark?.Name;

        public int CompareTo(object obj) => string.Compare(Mark?.Name, (obj as IMarkEx)?.Mark?.Name, StringComparison.CurrentCulture);
    }
}
