/*
 * Asynchronous hooks awaited after a selection is deleted, changed or created, or after units
 * change.
 */
using Eto.Forms;
using LanraVia.Db;
using System.Threading.Tasks;
namespace Imaging;
public interface ISelectionUpdater
{
    Task UpdateAfterDelete(Selection selection);

    Task UpdateAfterChange(Selection selection, Control source, WhatsChanging whatChanged);

    Task UpdateAfterNew(Selection selection, bool deleteOnCancel);

    Task UpdateAfterUnitsChange();
}
