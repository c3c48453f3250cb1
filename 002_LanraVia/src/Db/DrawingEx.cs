/*
 * Wraps a drawing mark together with its list of drawing entities and lets the map editor build
 * that list point by point. The entities are loaded from the view model the first time DREs is
 * read, unless the drawing has no database Id or no view model, in which case the list starts
 * empty. AddPoint decides when a new entity begins. Save writes the drawing first, so its database
 * Id can be stamped on every entity before the entities are rewritten. Bounding box, start point,
 * count and sort order all come from the entities or the mark name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Qmv;

namespace LanraVia.Db
{
    public partial class DrawingEx : IMarkWithPointsEx, IMarkEx, IComparable
    {
        bool hidden;
        private string legend;
        private List<DrawingEntity> _dres;


        #region some things to let me get the drawing on the screen using Polyline-code

        /// <summary>
        /// The entity that currently receives points from AddPoint; it is replaced whenever a new
        /// entity has to be started.
        /// </summary>
        private DrawingEntityEx _currentDrex;
        private DrawingEntityType _newdretype;
        private IMarkStyle _newdrestyle;
        private MoreData _moreData;
        private ITourPlanner _tourplanner;
        /// <summary>
        /// Set when the next point must open a new entity, either after a null point or once a
        /// two-point shape is complete.
        /// </summary>
        private bool _createNewDreOnNextPoint;
        private MouseHit mouseHit;
        #endregion

        public DrawingEx(Drawing drawing, ViewModel viewmodel = null)
        {
            Mark = drawing;
            Viewmodel = viewmodel;

            if (Mark.Id == 0)  // für wen die in der Datenbank sind ist diese ID irrelevant (und auch die Werte sonst auch, sobald man in der Datenbank ein Mark geladen hat ist dies irrelevant)
                ID = DbExtensions.NewRandomID;
        }

        public EnumsConsts.eDatatypes Datatype => EnumsConsts.eDatatypes.Drawing;

        public bool Hidden { get => hidden; set => hidden = value; }
        public string LegendFile { get => legend; set => legend = value; }

        /// <summary>
        /// Does nothing unless a view model exists and the drawing has a category. SaveMark returns
        /// the database Id, which is written back into the mark before the entities are saved,
        /// because the entities reference it as their parent.
        /// </summary>
        public async Task Save(bool full_save)
        {
            if (Viewmodel != null && Mark.IdCat != 0)
            {
                //Save drawing and entities
                Mark.Id = Viewmodel.SaveMark(Mark);
                if (full_save && Mark.Id != 0)
                    SaveAndRenumberPoints();

                //drawing is saved as a 'mark' and has ID assigned
                if (this.ID != 0)
                    this.ID = 0;
            }
        }

        /// <summary>
        /// Each entity gets the drawing's Id as parent and a 1-based position in list order, so
        /// three entities get Pos 1, 2 and 3. The stored entities are deleted before the whole list
        /// is added again, so the database matches the list without leaving duplicates.
        /// </summary>
        void SaveAndRenumberPoints()
        {
            if (Mark.Id != 0)
            {
                var i = 0;
                foreach (var dre in DREs)
                {
                    dre.IdParent = Mark.Id;
                    dre.Pos = ++i;
                }
                Viewmodel.DeleteDrawingEntities(Mark.Id, DeleteMode.Delete);
                Viewmodel.SavePointsAdd(DREs);
            }
        }

        /// <summary>
        /// Builds a new area on every read by joining the bounding box of each entity's segment;
        /// with no entities the result is an empty LocationArea, not null.
        /// </summary>
        public LocationArea BoundingBox
        {
            get
            {
                LocationArea ret = new LocationArea();
                foreach (DrawingEntity dre in this.DREs)
                {
                    ret.Join(dre.Segment.BoundingBox);
                }
                return ret;
            }
        }

        /// <summary>
        /// The list is loaded once and cached in _dres, so later reads return the cached list even
        /// if the database changes. Assigning null forces a reload on the next read.
        /// </summary>
        public List<DrawingEntity> DREs { get => _dres ?? (_dres = Mark?.Id == 0 || Viewmodel == null ? new List<DrawingEntity>() : Viewmodel.GetDrawingEntities(Mark).ToList()); set => _dres = value; }

        //replace with database-entity if present, so mds are included
        internal void DREsReplace(IMark newdre)
        {
            if (_dres == null)
                return;
            int index = _dres.FindIndex(d => d.Id == newdre.Id);
            if (index >= 0)
                _dres[index] = (DrawingEntity)newdre;
        }

        #region Properties needed when drawn

        #region Properties used when drawing

        public DrawingEntityType NewEntityType { get => _newdretype; set => _newdretype = value; }

        public IMarkStyle NewEntityStyle { get => _newdrestyle; set => _newdrestyle = value; }

        public void AddEntity(DrawingEntity dre)
        {
            DREs.Add(dre);
        }

        [JsonIgnore] public MoreData MoreData { get => _moreData; set => _moreData = value; }

        [JsonIgnore] public ITourPlanner TourPlanner { get => _tourplanner; set => _tourplanner = value; }

        [JsonIgnore] public UndoEdit Undo => _undo ?? (_undo = new UndoEdit(this));
        private UndoEdit _undo;

        #endregion

        #region Added for my Entity considered points 

        /// <summary>
        /// A null point only ends the current entity. Any other point goes to the current entity,
        /// or to a new one when none exists, a break was requested or the selected type has
        /// changed. The return value tells the caller whether the next point will start a new
        /// entity.
        /// </summary>
        public bool AddPoint(IMarkPoint point, int insert_at = int.MaxValue)
        {
            if (point == null)
                _createNewDreOnNextPoint = true;
            else
            {
                if (
                    _currentDrex == null ||
                    _createNewDreOnNextPoint ||
                    ((DrawingEntity)_currentDrex.Mark).EntityType != NewEntityType
                )
                {
                    // We need a new DrawingEntity on this.Mark.DREs.. so:
                    _createNewDreOnNextPoint = false;
                    // The name is the type plus the entity's 1-based position: with two entities
                    // already present, a new Circle is named Circle3.
                    DrawingEntity newDre = new DrawingEntity() { EntityType = this.NewEntityType, Name = this.NewEntityType.ToString() + (DREs?.Count + 1).ToString() };
                    newDre.Segment = new Segment();
                    // NewEntityStyle has to be set before the first point is added, because the
                    // style is copied onto each new entity here.
                    this.NewEntityStyle.CopyStyleToMark(newDre);
                    _currentDrex = new DrawingEntityEx(newDre, this);
                    DREs.Add(newDre);
                }
                _currentDrex.AddPoint(point, insert_at);

                // Circles, ellipses and rectangles are defined by two points, so the next click
                // after the second point opens a new shape. For example, rectangle points A, B and
                // C give one rectangle AB and start a new one at C.
                if (NewEntityType == DrawingEntityType.Circle || NewEntityType == DrawingEntityType.Ellipse || NewEntityType == DrawingEntityType.Rectangle)
                {
                    _createNewDreOnNextPoint = _currentDrex.CountPoints() == 2;
                }
                else
                {
                    _createNewDreOnNextPoint = false;
                }
            }
            return _createNewDreOnNextPoint;
        }

        /// <summary>
        /// Removes whole entities rather than single points; each item is cast to DrawingEntity.
        /// </summary>
        public void RemovePoints(List<IMarkPoint> drawingentities)

        {
            foreach (IMarkPoint dre in drawingentities)
            {
                DREs.Remove((DrawingEntity)dre);

            }


        }

        public void ClearPoints()
        {
            DREs.Clear();
        }

        public void ReloadAfterChange()
        {
        }

        /// <summary>
        /// Counts entities, not the points inside them.
        /// </summary>
        public int CountPoints()
        {
            return DREs?.Count ?? 0;
        }

        #endregion

        #endregion

        public MouseHit MouseHit { get => mouseHit; set => mouseHit = value; }
        public IMark Mark { get; set; }
        public ViewModel Viewmodel { get; set; }
        public bool IsReadOnly => Viewmodel?.IsReadOnly ?? false;
        public LanraVia.Geo.Segments Track { get; set; }
        public double LengthMeter => 0;
        public VectorMap VectorMap { get; set; }
        public string Name2 { get; set; }
        public bool NeedRecalc { get; set; }
        public long ID { get; set; }
        public LocationVector Vector { get; set; }
        /// <summary>
        /// Copies the mark and every entity, so changes to the clone's entities leave the
        /// original's untouched, while the view model and style objects are shared. ID is not
        /// copied from this instance; only the constructor may set it.
        /// </summary>
        public IMarkEx Clone => new DrawingEx(this.Mark.Clone as Drawing, this.Viewmodel)
        {
            NewEntityType = this.NewEntityType,
            NewEntityStyle = this.NewEntityStyle,
            DREs = DREs.Select(d => (DrawingEntity)d.Clone).ToList()
        };
        public Coordinate Startpoint => BoundingBox?.Center;

        public void SetVectorStart(Coordinate coo) { }

        public override string ToString()
        {
            return Mark.Name;
        }

        public int CompareTo(object obj)
        {
            // Sorts by mark name against either another DrawingEx or a MapEx, so drawings and maps
            // can be ordered in one list.
            return Mark.Name.CompareTo(obj is DrawingEx other ? other.Mark.Name : (obj as MapEx).Mark.Name);

        }

    }

}
