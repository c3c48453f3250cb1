using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Db;

namespace SOLNOZO;

/// <summary>
/// A presentation of anything which has a map presentation can support this.
///
/// Support is not required for any presentation.
/// </summary>
public interface IAfterDbChange
{
	/// <summary>
	/// Start updating whatever is needed, assuming the selection has been deleted.
	/// </summary>
	Task UpdateAfterDelete(Selection sel);

	/// <summary>
	/// Start updating whatever is needed, assuming the selection has changed.
	/// </summary>
	Task UpdateAfterChange(Selection sel, Control owner, WhatsChanging whatsChanging);

	/// <summary>
	/// Start updating whatever is needed, assuming the selection is a new one.
	/// (like: after a newly selected route tree the mark tree (start markings) should
	/// be updated.)
	/// </summary>
	Task UpdateAfterNew(Selection sel, bool b);

	/// <summary>
	/// Takes no selection, so implementations redo whatever depends on the display units.
	/// </summary>
	Task UpdateAfterUnitsChange();
}
