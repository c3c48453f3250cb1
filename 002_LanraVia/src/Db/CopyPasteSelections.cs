using System.Threading.Tasks;
using LanraVia.DragDrop;

namespace LanraVia.Db
{
    /// <summary>
    /// The clipboard of marks: the selection that was copied or cut, and the paste of marks into a
    /// table (categorie) of a database.
    /// </summary>
    public static class CopyPasteSelections
    {
        public static Selection SourceSelection { get; private set; }

        public static DropAction PasteAction { get; private set; }

        public static void Init(Selection selection, DropAction pasteaction)
        {
            SourceSelection = selection;
            PasteAction = pasteaction;
        }

        public static void Clear()
        {
            SourceSelection = null;
            PasteAction = DropAction.None;
        }

        /// <summary>
        /// True when the copied or cut marks can go into the destination.
        /// </summary>
        public static bool CanPaste(Selection destination)
        {
            return CanPaste(SourceSelection, destination, PasteAction);
        }

        /// <summary>
        /// Marks of one kind go into a single table of a writable database that holds that kind.
        /// </summary>
        public static bool CanPaste(Selection source, Selection destination, DropAction pasteaction)
        {
            if (source == null || source.IsEmpty || destination == null || pasteaction == DropAction.None)
                return false;
            if (!destination.IsSingleCategorie || destination.DestViewmodel == null || destination.MarkExFirstItem.IsReadOnly)
                return false;
            return source.IsAllSameDatatype && (destination.CategorieDatatype & source.Datatype) != 0;
        }

        /// <summary>
        /// Puts the marks into the destination table: a copy saves a new mark there (with its
        /// points); a move re-files the mark itself, and deletes it from its old database when it
        /// comes from another one. Returns what was done, None when nothing could be pasted.
        /// </summary>
        public static async Task<DropAction> Paste(Selection source, Selection destination, DropAction pasteaction, int index, ReportProgressDelegate progress)
        {
            if (!CanPaste(source, destination, pasteaction))
                return DropAction.None;
            var categorie = (Categorie)destination.MarkFirstItem;
            var viewmodel = destination.DestViewmodel;
            bool move = pasteaction == DropAction.Move;
            foreach (var markex in source)
            {
                progress?.Invoke(markex.Mark.Name, eReportStatus.Progress);
                if (move && markex.Viewmodel == viewmodel)
                {
                    markex.Mark.IdCat = categorie.Id;
                    await markex.Save(false);
                    continue;
                }
                var copy = markex.FullCloneWithPoints();
                copy.Viewmodel = viewmodel;
                copy.Mark.Id = 0;
                copy.Mark.IdCat = categorie.Id;
                await copy.Save(true);
                if (move)
                    markex.Viewmodel?.DeleteItem(markex.Mark, DeleteMode.Delete);
            }
            return move ? DropAction.Move : DropAction.Copy;
        }
    }
}
