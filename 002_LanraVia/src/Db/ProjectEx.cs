using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Maps;

namespace LanraVia.Db
{
    /// <summary>
    /// A project with its database.
    /// </summary>
    public class ProjectEx : IMarkEx, IComparable
    {
        public ProjectEx(Project mark, ViewModel viewmodel, IDbOperations dboperations = null)
        {
            Mark = mark;
            Viewmodel = viewmodel;
            ID = DbExtensions.NewRandomID;
            _dboperations = dboperations;
        }

        /// <summary>
        /// A project of the map windows: one item per mark shown in a window (the first map of a
        /// window holds its view), and one item per window with only the cursor.
        /// </summary>
        public ProjectEx(Project mark, ViewModel viewmodel, List<ProjectItem> projectitems, IDbOperations dboperations) : this(mark, viewmodel, dboperations)
        {
            ProjectItems = projectitems;
        }

        readonly IDbOperations _dboperations;

        public List<ProjectItem> ProjectItems { get; set; } = new List<ProjectItem>();

        /// <summary>The texts of the items whose marks could not be opened by the last load.</summary>
        public string LoadError { get; private set; }

        /// <summary>The indexes of the map windows the items belong to, in ascending order.</summary>
        public List<int> GetMapwindows()
        {
            return ProjectItems.Select(p => p.MapwindowIndex).Distinct().OrderBy(i => i).ToList();
        }

        /// <summary>The main map of a window: its first map item.</summary>
        public ProjectItem GetMainMap(int mapwindow)
        {
            return ItemsOf(mapwindow).FirstOrDefault(p => UID.Create(p.RelativeUid, _dboperations)?.Datatype == EnumsConsts.eDatatypes.Map);
        }

        /// <summary>The item of a window that holds only the cursor (it names no mark).</summary>
        public ProjectItem GetCursor(int mapwindow)
        {
            return ItemsOf(mapwindow).FirstOrDefault(p => string.IsNullOrEmpty(p.RelativeUid));
        }

        /// <summary>Opens the mark an item names; a mark that cannot be opened is noted in LoadError.</summary>
        public IMarkEx GetOriginalItem(ProjectItem item)
        {
            string error = null;
            var markex = _dboperations?.CreateFromUid(UID.Create(item.RelativeUid, _dboperations), out error);
            if (markex == null)
                HelperX.AddLine(ref _loadError, item.Name + " " + error);
            else
                markex.Hidden = !item.Visible;
            LoadError = _loadError;
            return markex;
        }
        string _loadError;

        /// <summary>The marks of a window other than its main map, in their order.</summary>
        public Selection GetMarks(int mapwindow)
        {
            var main = GetMainMap(mapwindow);
            var selection = new Selection();
            foreach (var item in ItemsOf(mapwindow).Where(p => p != main && !string.IsNullOrEmpty(p.RelativeUid)))
            {
                var markex = GetOriginalItem(item);
                if (markex != null)
                    selection.Add(markex);
            }
            return selection;
        }

        IEnumerable<ProjectItem> ItemsOf(int mapwindow) => ProjectItems.Where(p => p.MapwindowIndex == mapwindow);

        public EnumsConsts.eDatatypes Datatype => EnumsConsts.eDatatypes.Project;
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
        public IMarkEx Clone => new ProjectEx(Mark?.Clone as Project, Viewmodel);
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

        public override string ToString() => Mark?.Name;

        public int CompareTo(object obj) => string.Compare(Mark?.Name, (obj as IMarkEx)?.Mark?.Name, StringComparison.CurrentCulture);
    }
}
