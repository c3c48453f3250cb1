/*
 * Tells open views about created or deleted data: each Xplorer table is awaited in turn, then the
 * extra updaters are called. Deletion also refreshes info dialogs and map tables first.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.DragDrop;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;


namespace BelviVo.UI
{
public partial class CommandManager
{

private async Task NewSelectionImpl(Selection selection, bool selectionisparentofnewdata)
{
	try
	{
		// Tables update one after another, each awaited before the next starts.
		foreach (var table in QvxApp.XplorerManager)
		{
			await table.UpdateAfterNew(selection, selectionisparentofnewdata);
		}
		this._moreUpdater.ForEach(x => x.UpdateAfterNew(selection, selectionisparentofnewdata));
	}
	catch (Exception ex)
	{
	}
}


private async Task DeleteSelectionImpl(Selection selection)
{
	try
	{
		await QvxApp.XplorerManager.InfoDialogs.UpdateAfterDelete(selection);
		foreach (var table in QvxApp.XplorerManager)
		{
			await table.UpdateAfterDelete(selection);
		}
		foreach (var maptable in QvxApp.MapsManager)
		{
			await maptable.UpdateAfterDelete(selection);
		}
		this._moreUpdater.ForEach(x => x.UpdateAfterDelete(selection));

		// Overlapping the current selection, the deleted selection is emptied and then applied as
		// internal selection state.
		if (selection.Intersects(this.Selection))
		{
			selection.Clear();
			this.ApplySelectionState(selection, null, SelectionCreator.Internal);
		}
	}
	catch (Exception ex)
	{
	}
}

}


}
