/*
 * Awaitable Task updates that follow deletion, change or creation of a Selection, or a units
 * change.
 */
using Eto.Forms;
using LanraVia.Db;
using System.Threading.Tasks;

namespace mp
{
    public interface ISelectionUpdater
    {
        Task UpdateAfterDelete(Selection selection);
        Task UpdateAfterChange(Selection selection, Control parent, WhatsChanging whatsChanging);
        Task UpdateAfterNew(Selection selection_, bool bookmarkOrFolder);
        Task UpdateAfterUnitsChange();
    }
}
