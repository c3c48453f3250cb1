/*
 * Shows a modal dialog where the user picks a category of the selection's datatype from the
 * connections found for the standard MyData database. A tree holds one node for each connection
 * that has such categories, with those categories as children. The node whose category id and view
 * model path match the current selection is preselected. The dialog's default button is enabled
 * only while a CatEx mark is selected, and applying assigns that view model and category to the
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Eto.Drawing;
using Eto.Forms;

using Imaging;

using LanraVia.Db;
using LanraVia.Localization;

using BelviVo.UI.Maps;

namespace BelviVo.UI.Xplorer;

public class SelectTable
{
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static async Task ShowSelectAsync(object selection)
	{
		SelectDialogModel model = new SelectDialogModel
		{
			selection = (Selection)selection
		};
		model.dialog = null;
		TreeGridItemCollection items = new TreeGridItemCollection();
		TreeGridItem selectedItem = null;
		List<ViewModel> viewModels = await QvxApp.ConnectionManager.FindConnectionsAsync(QvxApp.DatabaseFactory.StandardDb(DefaultDbs.DbType.MyData));
		foreach (ViewModel viewModel in viewModels)
		{
			List<Categorie> categories = viewModel.GetCategories(model.selection.Datatype);
			// Connections with no categories of this datatype are skipped, so the tree never shows
			// an empty file node.
			if (categories.Count <= 0)
			{
				continue;
			}
			FileItem fileItem = new FileItem
			{
				Source = viewModel.Path
			};
			fileItem.Name = viewModel.Name;
			PmTreeGridItem fileNode = new PmTreeGridItem((IMarkEx)DbHelper.NewMarkEx(fileItem, null, null, null));
			items.Add(fileNode);
			foreach (Categorie categorie in categories)
			{
				PmTreeGridItem categorieNode = new PmTreeGridItem((IMarkEx)DbHelper.NewMarkEx(categorie, viewModel, null, null));
				fileNode.Children.Add(categorieNode);
				// Both the id and the path must match, because matching the id alone could pick a
				// category in another connection; if several match, the last one wins.
				if (categorie.Id == model.selection.MarkFirstItem.IdCat && viewModel.Path == model.selection.DestViewmodel.Path)
				{
					fileNode.Expanded = true;
					selectedItem = categorieNode;
				}
			}
		}
		model.list = new ListPresenter(default(SelectionCreator));
		model.list.Columns.Add(PresenterExtensions.ImageTextIconNameColumn);
		model.list.DataStore = items;
		model.list.SelectionChanged += model.OnSelectionChanged;
		model.list.Focus();
		model.chkSetDefault = new CheckBox
		{
			Text = (string)AppResources.TableSetDefault,
			Checked = true
		};
		Action apply = model.ApplySelection;
		StackLayout layout = new StackLayout
		{
			Orientation = Orientation.Vertical,
			HorizontalContentAlignment = HorizontalAlignment.Stretch,
			Padding = 6,
			Spacing = 6
		};
		layout.Items.Add(new StackLayoutItem(model.list, true));
		layout.Items.Add(model.chkSetDefault);
		string title = (string)AppResources.TableSelect;
		string hint = string.Format((string)AppResources.TableSelectHint, DbHelper.DatatypeToString(model.selection.Datatype));
		model.dialog = new DialogEx(title, hint, layout, (string)StringResources.aJl2(223004), apply, true, true, false);
		model.dialog.Size = new Size(350, 400);
		model.dialog.HideKeepOpen();
		model.dialog.DefaultButton.Enabled = false;
		// This runs after the dialog exists and its button is disabled, so the triggered
		// OnSelectionChanged can re-enable the button for the preselected category.
		model.list.SelectedItem = selectedItem;
		DialogEx dialog = model.dialog;
		await dialog.ShowModalAsync();
	}

	/// <summary>
	/// Holds the state that the setup method shares with the two handlers below.
	/// </summary>
	private sealed class SelectDialogModel
	{
		public ListPresenter list;
		public DialogEx dialog;
		public Selection selection;
		public CheckBox chkSetDefault;

		internal void OnSelectionChanged(object sender, EventArgs e)
		{
			IMarkEx mark = (IMarkEx)((ListPresenterItem)(list.SelectedItem as PmTreeGridItem)).MarkEx;
			// Selecting a file node disables the button, so applying can only be done with a
			// category.
			dialog.DefaultButton.Enabled = mark is CatEx;
		}

		internal void ApplySelection()
		{
			IMarkEx mark = (IMarkEx)((ListPresenterItem)(list.SelectedItem as PmTreeGridItem)).MarkEx;
			DefaultTables.AssignViewmodelAndCat(selection, new Selection(mark));
			// If the checkbox is cleared, only the assignment is kept and no explorer is updated.
			if (!chkSetDefault.Checked.Value)
			{
				return;
			}
			XplorerControlWithToolbar activeXplorer = QvxApp.XplorerManager.ActiveInstance;
			if (activeXplorer == null)
			{
				return;
			}
			activeXplorer.ApplyMarkAndExecute(mark);
		}
	}
}
