using System.Threading.Tasks;
using LanraVia.Db;

namespace LanraVia.DragDrop
{
    /// <summary>
    /// A control that marks or files can be dropped on: it tells what a drop would do, and does it.
    /// </summary>
    public interface IDragDrop
    {
        bool AllowInsert { get; }
        DropAction DropAllowSelection(Selection selection, IMarkEx destination, DropAction pasteaction);
        DropAction DropAllowFiles(string[] files, IMarkEx destination);
        Task DropSelection(Selection selection, IMarkEx destination, DropAction pasteaction, int index);
        Task DropFiles(string[] files, IMarkEx destination);
    }
}
