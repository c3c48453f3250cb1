using System;
using System.IO;
using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Maps;

namespace LanraVia.Db
{
    /// <summary>
    /// A database file, as the explorer shows it.
    /// </summary>
    public class FileEx : IMarkEx, IComparable
    {
        private readonly IDbOperations _dboperations;

        public FileEx(FileItem mark, ViewModel viewmodel, IDbOperations dboperations = null)
        {
            Mark = mark;
            Viewmodel = viewmodel;
            _dboperations = dboperations;
            ID = DbExtensions.NewRandomID;
        }

        /// <summary>A selection of the file at this path.</summary>
        public static Selection Create(string path, IDbOperations dboperations)
        {
            return new Selection(new FileEx(new FileItem { Source = path, Name = Path.GetFileName(path) }, null, dboperations));
        }

        /// <summary>The folder that holds the file; null when the path has none.</summary>
        public FolderEx ParentFolder => new FolderEx(new FolderItem { Source = Mark?.Source }, _dboperations).ParentFolder;

        public EnumsConsts.eDatatypes Datatype => EnumsConsts.eDatatypes.Database;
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
        public IMarkEx Clone => new FileEx(Mark?.Clone as FileItem, Viewmodel, _dboperations);
        public Coordinate Startpoint => null;
        public MouseHit MouseHit { get; set; }
        /// <summary>The size of the file in bytes, as its listing gives it.</summary>
        public long Size { get; set; }

        public void SetVectorStart(Coordinate coo)
        {
            Vector = new LocationVector(Startpoint, coo);
        }

        /// <summary>The file itself is not a record; its contents are saved record by record.</summary>
        public Task Save(bool full_save) => Task.CompletedTask;

        /// <summary>
        /// Writes the content of the file (its Source) into a new folder below folder, under its
        /// own name, and gives the path of the copy.
        /// </summary>
        public string WriteBytesToFile(string folder)
        {
            var dir = System.IO.Path.Combine(folder, System.Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(dir);
            var dest = System.IO.Path.Combine(dir, System.IO.Path.GetFileName(Mark.Source));
            System.IO.File.WriteAllBytes(dest, System.IO.File.ReadAllBytes(Mark.Source));
            return dest;
        }

        /// <summary>Sets or clears the read-only state of the database file.</summary>
        public void SetReadonly(bool readOnly) => _dboperations?.SetReadonly(Mark?.Source, readOnly);

        public override string ToString() => Mark?.Name;

        public int CompareTo(object obj) => string.Compare(Mark?.Name, (obj as IMarkEx)?.Mark?.Name, StringComparison.CurrentCulture);
    }
}
