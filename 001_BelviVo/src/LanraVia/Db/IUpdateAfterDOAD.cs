using LanraVia.Db;
using System.Threading.Tasks;


namespace LanraVia.Db
{
	/// <summary>
	/// Interface D-O-A-D operations that will be called after a db operation "Delete, Old, New"...
	/// </summary>
	public interface IUpdateAfterDOAD
	{
		Task UpdateAfterDelete(Selection selection);
		/// <summary>
		/// Change updates also get the Eto control involved and what changed, so a handler can
		/// limit its work.
		/// </summary>
		Task UpdateAfterChange(Selection selection, Eto.Forms.Control ctrl, WhatsChanging whatsChanged);
		Task UpdateAfterNew(Selection selection, bool visible);
		/// <summary>
		/// Takes no selection, so a units change applies to everything shown rather than to one
		/// item.
		/// </summary>
		Task UpdateAfterUnitsChange();
	}

}
