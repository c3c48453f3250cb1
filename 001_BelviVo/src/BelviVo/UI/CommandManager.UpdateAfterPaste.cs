/*
 * Refreshes the views after a paste, after a coordinate-unit change and on a show-in-map request.
 * A paste refreshes the destination first, then the source according to the drop action. A unit
 * change goes to every map, then every explorer and its info dialogs. Show-in-map picks its path
 * by which control has focus and what the selection holds.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Eto.Forms;

using LanraVia;
using LanraVia.Db;
using LanraVia.DragDrop;
using LanraVia.Maps;

using Imaging;

using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;
using static LanraVia.Db.EnumsConsts;
using static LanraVia.Db.SelectionCreator;
using static LanraVia.Dems.DemTools;
using BelviVo.UI.Maps;

namespace BelviVo.UI
{
	public partial class CommandManager: ISelectionUpdater
	{
		public async Task UpdateAfterPaste(Selection destselection, DropAction pasteaction, Selection sourceselection)
		{
			// For a plain copy nothing more happens; only Move and Link also refresh the source.
			await UpdateAfterNew(destselection, true);

			if (pasteaction == DropAction.Move)
			{
				await UpdateAfterDelete(sourceselection);
				CopyPasteSelections.Clear(); // in CopyPasteSelections there can be only one! (per module)
			}
			else
			if (pasteaction == DropAction.Link)
				await UpdateAfterChange(sourceselection, null, WhatsChanging.Links);
		}

		public async Task UpdateAfterUnitsChange() // coordinate units changed ( through e.g. settings dialog )
		{
			// update all units dependent components

			// update in maps
			foreach (MapControlWithToolbar map in QvxApp.MapsManager)
				await map.UpdateAfterUnitsChange();

			// update in xplorer
			foreach (XplorerControlWithToolbar xpc in QvxApp.XplorerManager)
				await xpc.UpdateAfterUnitsChange();
			await QvxApp.XplorerManager.InfoDialogs.UpdateAfterUnitsChange();
		}

		public async void showInMap()
		{
			if (FocussedControlIsXplorer || _focussedControl == SelectionCreatorAppDefined)
			{
				// Only the first item's mark is checked for DEM, so one DEM first item sends the
				// whole file selection to the active-map path.
				if (Selection.Datatype == eDatatypes.file && !IsDem(Selection.First().Mark))
				{
					await ShowInMap.ShowInMapAsync(Selection);
					return;
				}

				QvxApp.MapsManager.Active.ShowSelectionInMap(Selection, BelviVo.Settings.MapSettings.ShowInMapParameters.JustAddToMapExtent);
				return;
			}

			// Any other focused control only moves the active map's visible area to the
			// selection's bounding box.
			ActiveMapControl.CurrentVisibleMapDetail = Selection.BoundingBox;
		}
	}
}
