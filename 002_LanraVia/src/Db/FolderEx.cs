using System;
using System.IO;
using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Maps;

namespace LanraVia.Db
{
    /// <summary>
    /// A folder of the file system, as the explorer shows it.
    /// </summary>
    public class FolderEx : IMarkEx, IComparable
    {
        private readonly IDbOperations _dboperations;

        public FolderEx(FolderItem mark, IDbOperations dboperations)
        {
            Mark = mark;
            _dboperations = dboperations;
            ID = DbExtensions.NewRandomID;
        }

        /// <summary>A selection of the folder at this path.</summary>
        public static Selection Create(string path, IDbOperations dboperations)
        {
            return new Selection(new FolderEx(new FolderItem { Source = path, Name = Path.GetFileName(path) }, dboperations));
        }

        /// <summary>The folder that holds this one; null at the root of the file system.</summary>
        public FolderEx ParentFolder
        {
            get
            {
                var parent = string.IsNullOrEmpty(Mark?.Source) ? null : Path.GetDirectoryName(Mark.Source);
                return string.IsNullOrEmpty(parent) ? null : new FolderEx(new FolderItem { Source = parent, Name = Path.GetFileName(parent) }, _dboperations);
            }
        }

        public EnumsConsts.eDatatypes Datatype => EnumsConsts.eDatatypes.Folder;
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
        public IMarkEx Clone => new FolderEx(Mark?.Clone as FolderItem, _dboperations);
        public Coordinate Startpoint => null;
        public MouseHit MouseHit { get; set; }

        public void SetVectorStart(Coordinate coo)
        {
            Vector = new LocationVector(Startpoint, coo);
        }

        /// <summary>A folder has nothing to store.</summary>
        public Task Save(bool full_save) => Task.CompletedTask;

        public override string ToString() => Mark?.Name;

        public int CompareTo(object obj) => string.Compare(Mark?.Name, (obj as IMarkEx)?.Mark?.Name, StringComparison.CurrentCulture);
    }
}
