/*
 * Presents a disk folder as an expandable tree node whose children are its subdirectories and the
 * files matching "*.qv*". The list is built once on a thread-pool task by GetCursorRun and cached
 * in _cursor, then AddChildren turns each entry into a Folder or Database child and orders them by
 * InternalSortName. The icon follows _folderFound, set at construction and checked again on each
 * cursor build.
 */
using LanraVia;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Files;
using BelviVo.Database;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;


namespace BelviVo.UI.Xplorer
{
    public partial class Folder : ListPresenterTreeItem, ITreeItemsSort
    {
        FolderItem _folderItem;
        bool _folderFound;

        public Folder(FolderItem item) : base(new FolderEx(item, QvxApp.DatabaseFactory))
        {
            _folderItem = item;
            _folderFound = Directory.Exists(item.Source);
            Datatype = EnumsConsts.eDatatypes.Folder;
            CanHaveTreeChildren = true;
            RebuildChildren();
        }

        /// <summary>
        /// Yields an empty key for the folder named like the root connection, otherwise the folder
        /// name.
        /// </summary>
        public override string SortKey
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ""+(_folderItem.Name == ConnectionManager.RootConnection.Name ? "" : _folderItem.Name); }
        }

        protected override Eto.Drawing.Image Icon
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Missing takes precedence over Expanded, so a vanished folder never shows as
                // open.
                DbItemState state = DbItemState.Closed;
                if (!_folderFound) state = DbItemState.Missing;
                else if (Expanded) state = DbItemState.Open;
                if (_folderItem.Connection != null) return GridImages.GetConnectionImage(state, _folderItem.Connection);
                return GridImages.GetCachedItemImage(state, _folderItem, null);
            }
        }

        /// <summary>
        /// Folder "Sales" yields "AA-Sales"; this value, not SortKey, drives the child ordering in
        /// AddChildren.
        /// </summary>
        string ITreeItemsSort.InternalSortName { [MethodImpl(MethodImplOptions.NoInlining)] get { return "AA-" + _folderItem.Name; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async override Task AddChildren()
        {
            // The cursor is awaited before clearing, so existing children remain until the new
            // list is ready.
            var cur = await GetCursor();
            Children.Clear();
            foreach (ListPresenterGridItem m in cur)
            {
                // Database files become Database nodes; all others must carry a FolderItem mark for
                // the cast.
                if (m.Mark is FileItem) Children.Add(new Database((FileItem)m.Mark));
                else Children.Add(new Folder((FolderItem)m.Mark));
            }
            // Culture-aware, case-insensitive order; every child must implement ITreeItemsSort or
            // the comparison dereferences null.
            Children.Sort((ITreeGridItem x, ITreeGridItem y) => string.Compare((x as ITreeItemsSort).InternalSortName, (y as ITreeItemsSort).InternalSortName, StringComparison.CurrentCultureIgnoreCase));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task<IEnumerable<object>> GetCursor(LanraVia.ReportProgressDelegate progressDelegate = null, CancellationToken token = default(CancellationToken))
        {
            // Built only while _cursor is null; later calls return the cached collection.
            if (_cursor == null) await Task.Run(() => GetCursorRun());
            return _cursor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<Eto.Forms.GridColumn> GetColumns()
        {
            // Replaces _columns on every call with name-and-icon, size and source columns.
            _columns = new List<Eto.Forms.GridColumn>();
            _columns.Add(PresenterExtensions.ImageTextIconNameColumn);
            _columns.Add(PresenterExtensions.FilePropertiesSizeBytesColumn);
            _columns.Add(PresenterExtensions.SourceColumn);
            return _columns;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void GetCursorRun()
        {
            List<IMark> allitems = new List<IMark>();
            // Rechecked here so a folder deleted after construction yields an empty cursor and the
            // Missing icon.
            _folderFound = Directory.Exists(_folderItem.Source);
            if (_folderFound) // If our base directory exists, collect its subdirectories and files
            {
                string[] allDirs = Directory.GetDirectories(_folderItem.Source, "*", SearchOption.TopDirectoryOnly);
                for (int i = 0; i < allDirs.Length; i++)
                {
                    string d = allDirs[i];
                    DirectoryInfo di = new DirectoryInfo(d);
                    // GetFileNameWithoutExtension strips dotted suffixes, so directory "v1.2" is
                    // named "v1"; size is recorded as 0.
                    allitems.Add(new FolderItem() { Source = d, Name = Path.GetFileNameWithoutExtension(d), Properties = new FileProperties(d, di.LastWriteTimeUtc, 0, di.Attributes.HasFlag(FileAttributes.ReadOnly)) });
                }

                var ex = QvxApp.FileOperations.GetFiles(_folderItem.Source, "*.qv*", true, false);

                foreach (var fileinfo in ex)
                {
                    // IsStandardDb is true only when some known database has this exact path and
                    // is itself standard.
                    FileItem d = new FileItem() { Source = fileinfo.LocalPathFile, Name = Path.GetFileNameWithoutExtension(fileinfo.Name), Properties = fileinfo, IsStandardDb = QvxApp.DatabaseFactory.AllDbs.FirstOrDefault(di => di.Path == fileinfo.LocalPathFile && di.IsStandardDb) != null };
                    allitems.Add(d);
                }

                // Sorting happens before filtering, on folders and files together.
                if (_sortColumn != null) allitems = _sortColumn.SortItems(allitems).ToList();

                if (!string.IsNullOrEmpty(QueryFilter))
                {
                    // An empty or null QueryFilter keeps every item.
                    allitems = allitems.Where(a => a.Name.ContainsCaseInvariant(QueryFilter)).ToList();
                }
            }
            // Each mark is wrapped so AddChildren can read it back through Mark.
            _cursor = new ObservableCollection<object>(allitems.Select((m) => new ListPresenterGridItem(m)));
        }

    }
}
