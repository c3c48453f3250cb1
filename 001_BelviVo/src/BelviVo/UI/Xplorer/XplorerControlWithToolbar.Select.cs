/*
 * Handles selection for the explorer control: it builds handlers that select a mark, delegates
 * that push a selection to the tree, list and details views, and a record handler that pairs the
 * first marked item with a new default table.
 */
using Eto.Forms;
using LanraVia.Db;
using System;
using System.Threading.Tasks;

namespace BelviVo.UI.Xplorer
{
	public partial class XplorerControlWithToolbar : TableLayout, IControl, Imaging.ISelectionUpdater
	{
		EventHandler<EventArgs> CreatePathChangeHandler(Tuple<string, IMarkEx> kv)
		{
			// Ignores sender and arguments and selects the tuple's second item.
			return async (s, e1) => await QvxApp.XplorerManager.SelectMarkAsync(kv.Item2);
		}


		Func<Task> CreateSelectUpdate(Selection selection, Control control)
		{
			return async () =>
			{
				await TreeControl.LoadSelectionAsync(selection);
				await ListControl.ApplySelectionAsync(selection);
				// The details view is skipped when it raised the change itself.
				if (control != DetailsControl)
					DetailsControl.SetSelection(selection);
			};
		}

		async void XplorerControl_SelectRec(object s, EventArgs e1)
		{
			try
			{
				ActiveTableCommand.Button.Status = StatusButton.eStatus.Checked;

				var marker = Selection.MarkExFirstItem;
				var defaultTable = DefaultTables.SetNewDefaultTable(marker);
				// Stops without updating views when the new default table matches the marker.
				if (defaultTable.IsSame(marker))
					return;

				var selection = new Selection();
				selection.Add(marker);
				selection.Add(defaultTable);

				await TreeControl.LoadSelectionAsync(selection);
				await ListControl.SelectWithOptionsAsync(selection, null, true);
			}
			catch (Exception)
			{
			}
		}


	}
}
