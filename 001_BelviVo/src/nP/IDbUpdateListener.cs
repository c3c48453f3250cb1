/*
 * Asynchronous callbacks that a listener gets after a selection's entries are deleted, changed or
 * newly created, or after units change.
 */
namespace nP;

using Eto.Forms;
using LanraVia.Db;
using System.Threading.Tasks;

public interface IDbUpdateListener
{
	Task UpdateAfterDelete(Selection selection);
	Task UpdateAfterChange(Selection selection, Control source, WhatsChanging whatsChanging);
	Task UpdateAfterNew(Selection selection, bool activate);
	Task UpdateAfterUnitsChange();
}
