/*
 * Hosts a search panel that stacks an optional toolbar, the parameter editor, a progress status
 * and a result list in a table layout. Clicking the search button runs search, which builds a
 * Worker from the current database and category context, awaits it, stores its results, raises
 * OnSearchFinished, adjusts column visibility and fills the list. The singleton instance and the
 * current selection are static and shared. SetSelection pushes a new selection into
 * adaptViewModelsIfNecessary, which rewrites the static database and table names that the worker
 * receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using Eto.Drawing;
using Imaging;
using LanraVia;
using LanraVia.Search;
using LanraVia.Db;
using LanraVia.DragDrop;
using LanraVia.Localization;
using LanraVia.Portal;
using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Controls;
using BelviVo.UI.Xplorer;

namespace BelviVo.Search
{
   public class MultiSearchControl : Eto.Forms.TableLayout, ISelectionUpdater, IControl, IPresenterExtra, IDragDrop
   {
      /// <summary>
      /// Created lazily by InstanceCreate; SetSelection refreshes view models only once it exists.
      /// </summary>
      private static MultiSearchControl _instance;
      /// <summary>
      /// Shared by every instance; written by SetSelection and read by adaptViewModelsIfNecessary
      /// when no explicit view model is passed.
      /// </summary>
      private static Selection _currentSelection;
      private int _uniqueId;

      internal ReportProgressControl _status;
      private ListPresenter _resultList;
      internal SearchParameterControl _options;
      /// <summary>
      /// Item to preselect after each list load, taken from the parameter's SelectInResults.
      /// </summary>
      private IMarkEx _selectMarkex;
      private EventHandler<GridCellFormatEventArgs> _cellFormatHandler;

      public int UniqueId { get => _uniqueId; private set => _uniqueId = value; }

      /// <summary>
      /// The first access builds the control with a null parameter, so the constructor falls back
      /// to settings or the OEM default, adds the search button and uses this control as presenter
      /// extra.
      /// </summary>
      public static MultiSearchControl InstanceCreate
      {
         get
         {
            if (_instance == null)
               _instance = new MultiSearchControl(null, true, null, null, new WikiHelpButton("Search"));

            return _instance;
         }
      }

      /// <summary>
      /// Shows or hides the right-hand panel keyed by this type's name and keeps the toolbar toggle
      /// button in step.
      /// </summary>
      public static void SetSearchPanelVisible(bool x)
      {
         (QvxApp.MainWindow as MainWindow).ShowPanel(MainWindowLayoutPosition.Right, typeof(MultiSearchControl).Name, x);
         (QvxApp.MainWindow as MainWindow).SearchCheckButton.SetChecked(x);
      }

      /// <summary>
      /// The cast throws if sender is not a Selection; passing null to adaptViewModelsIfNecessary
      /// makes it use this selection's destination.
      /// </summary>
      public static void SetSelection(object sender)
      {
         _currentSelection = (Selection)sender;
         if (_instance != null)
            _instance.adaptViewModelsIfNecessary(null);
      }

      public event SearchFinishedDelegate OnSearchFinished;

		internal LanraVia.Portal.SearchResults _results { get; private set; }

      /// <summary>
      /// The getter reads only the result list, while the setter changes both the list and the
      /// parameter editor.
      /// </summary>
      public override bool Enabled
      {
         get { return _resultList.Enabled; }
         set
         {
            _resultList.Enabled = value;
            _options.UiControl.Enabled = value;
         }
      }

		public MultiSearchControl(SearchParameter parameter, bool addSearchButton, ViewModel currDb, IPresenterExtra presenterExtra, Eto.Forms.Control wikiHelpButton = null, EventHandler<GridCellFormatEventArgs> cellformatHandler = null)
      {
         UniqueId = DbExtensions.NewNextID;
         // With no parameter given, the app settings' parameter is used when UseAppSettings is on,
         // otherwise the OEM default.
         if (parameter == null) parameter = QvxApp.Settings.Search.UseAppSettings ? QvxApp.Settings.Search.Parameter : QvxApp.OemConfig.DefaultSearchParameter;
         _selectMarkex = parameter.SelectInResults;
         _cellFormatHandler = cellformatHandler;

         _options = new SearchParameterControl(parameter, wikiHelpButton);

         // _options must exist before adaptViewModelsIfNecessary runs, because that method ends by
         // calling its SetWhereLabels.
         initializeResultlist(parameter, presenterExtra);
         adaptViewModelsIfNecessary(currDb);

         if (addSearchButton)
            Rows.Add(new TableRow(initToolbar()));

         Rows.Add(new TableRow(_options.UiControl));
         Rows.Add(new TableRow(initStatus()));
         // ScaleHeight makes the result list take all remaining vertical space below the fixed
         // rows.
         Rows.Add(new TableRow(_resultList) { ScaleHeight = true });

         //Actions
         _options._searchButton.Click += _options_SearchButtonClick;

         // The click handler is attached first, so an AutoRun parameter starts a search straight
         // from the constructor.
         if (parameter.AutoRun)
            _options._searchButton.PerformClick();
      }


		internal static string _currDbName;
		internal static string _currTableName;
		private int _currCatid;
		private ViewModel _currDb;
		/// <summary>
		/// An explicit Qmv view model returns at once and leaves the previous state untouched.
		/// Otherwise all four fields are reset. An explicit model sets only the database and its
		/// name, leaving the table name null. A selection whose destination is Qmv returns after
		/// the reset without updating the where labels. Example: a destination database with a
		/// category yields that category's id and a table name of database name + resource 6444 +
		/// category name; without a category, resource 24722 is appended instead.
		/// </summary>
		private void adaptViewModelsIfNecessary(ViewModel a)
      {
         if (ViewModel.IsQmv(a))
            return;

         _currDb = null;
         _currCatid = 0;
         _currDbName = null;
         _currTableName = null;

         if (a != null)
         {
            _currDb = a;
            _currDbName = _currDb.Name;
         }
         else if (_currentSelection != null)
         {
            if (ViewModel.IsQmv((ViewModel)_currentSelection.DestViewmodel))
               return;

            _currDb = (ViewModel)_currentSelection.DestViewmodel;
            if (_currDb != null)
            {
               _currDbName = _currDb.Name;
               _currTableName = _currDbName + GetResourceString(24722);
               Categorie dest = _currentSelection.DestCategorie;
               if (dest != null)
               {
                  _currCatid = dest.Id;
                  _currTableName = _currDbName + GetResourceString(6444) + dest.Name;
               }
            }
         }

         _options.SetWhereLabels();
      }

      public void TriggerSearch()
      {
         _options._searchButton.PerformClick();
      }

      private void initializeResultlist(SearchParameter parameter, IPresenterExtra presenterExtra)
      {
         //Initialize Resultlist
         if (presenterExtra == null)
            presenterExtra = this;
         // sortResultlist is passed as the sort callback, so clicking a column header reloads the
         // list sorted by that column.
         _resultList = new ListPresenter(SelectionCreator.SearchResults, presenterExtra, null, true, true, false, sortResultlist, null)
         {
            ShowHeader = true
         };

         if (_cellFormatHandler != null)
            _resultList.CellFormatting += _cellFormatHandler;

         // Columns are added in this fixed order, and only for the kinds listed in ResultColumns;
         // search later finds the Location, Distance and Info columns by these AppResources keys.
         if (parameter.ResultColumns.Contains(SearchParameter.eResultColumns.Name))
            _resultList.Columns.Add(PresenterExtensions.ImageTextIconNameStatusColumn);

         if (parameter.ResultColumns.Contains(SearchParameter.eResultColumns.Info))
            _resultList.Columns.Add(PresenterExtensions.CreateTextColumn(GetResourceString(23846), AppResources.Info, GetResourceString(23846), TextAlignment.Left, false, 0, true));

         if (parameter.ResultColumns.Contains(SearchParameter.eResultColumns.Location))
            _resultList.Columns.Add(PresenterExtensions.CreateTextColumn(GetResourceString(24730), AppResources.TextLocation, GetResourceString(24730), TextAlignment.Left, false, 0, false));

         if (parameter.ResultColumns.Contains(SearchParameter.eResultColumns.Distance))
            _resultList.Columns.Add(PresenterExtensions.CreateTextColumn(GetResourceString(24750), AppResources.NaviDistance, GetResourceString(24770), TextAlignment.Left, false, 0, false));

         if (parameter.ResultColumns.Contains(SearchParameter.eResultColumns.Scale))
            _resultList.Columns.Add(PresenterExtensions.CreateTextColumn(GetResourceString(24800), AppResources.MapScale1, GetResourceString(24838), TextAlignment.Right, false, 0, false));

         if (parameter.ResultColumns.Contains(SearchParameter.eResultColumns.DateDeleted))
            _resultList.Columns.Add(PresenterExtensions.DateDeletedColumn);

         if (parameter.ResultColumns.Contains(SearchParameter.eResultColumns.Source))
            _resultList.Columns.Add(PresenterExtensions.CreateTextColumn(GetResourceString(24858), AppResources.TextSource, GetResourceString(24858), TextAlignment.Left, false, 0, false));

         _resultList.FillColumn = parameter.FillColumn;

         _resultList.SetCursorOnDoubleClick = true;

      }

      private Eto.Forms.Control initStatus()
      {
         // The status control has a cancel button and is padded inside a panel so it lines up with
         // the other rows.
         _status = new ReportProgressControl(false, cancelbutton: true);
         Panel panel = new Panel
         {
            Padding = new Padding(6, 0, 6, 3),
            Content = _status
         };

         return panel;
      }

      private Eto.Forms.Control initToolbar()
      {
			var button = ToolbarExExtensions.CreateToolbarButton(AppResources.TextSearch, "magGlas24NoRed", GetResourceString(24922), GetResourceString(24946));

			// The menu is rebuilt on every click. New clears the list and the search term and
			// resets the status to Ready; Close hides the whole panel.
			button.Click += (s, e) =>
         {
            ContextMenuEx men = new ContextMenuEx();
            ButtonMenuItem newItem = new ButtonMenuItem() { Text = AppResources.AppBarNewText };
            newItem.Click += (s1, e1) =>
            {
               _resultList.ReloadAll();
               _options.ClearSearchTerm();
               _status.ReportProgress("", eReportStatus.Ready, 0);
            };
            men.Items.Add(newItem);
            men.Items.Add(new SeparatorMenuItem());
            ButtonMenuItem closeItem = new ButtonMenuItem() { Text = AppResources.CloseButton };
            closeItem.Click += (s1, e1) => SetSearchPanelVisible(false);
            men.Items.Add(closeItem);
            men.ShowMenu(button);
         };

			return new GroupedButtonToolbar(0.85f, new Eto.Forms.Control[] { button });
      }

      /// <summary>
      /// Saves the parameter back to settings when UseAppSettings is on, clears the list, then
      /// gathers local view models only for local-mark searches; otherwise the worker gets null.
      /// The license check runs only when wiki POIs, tours or commercials are requested, and a
      /// portal user is set only for tours.
      /// </summary>
      private async Task<SearchParameter.eSearchResult> search(SearchParameter parameter)
      {
         if (QvxApp.Settings.Search.UseAppSettings)
            QvxApp.Settings.Search.Parameter = parameter;

         // The handler is removed first and added again only when there are results and the search
         // text is empty, so it is never attached twice.
         _options._searchterm.KeyUp -= _searchterm_KeyUp;
         _resultList.ReloadAll();

         List<ViewModel> viewModels = null;
         if (parameter.IsLocalMarks)
            viewModels = await QvxApp.ConnectionManager.SearchAsync(parameter.Where, _currDb);

         bool isLicensed = false;
         if (parameter.What.HasFlag(SearchParameter.eWhat.WikiPois) || parameter.What.HasFlag(SearchParameter.eWhat.QmvTours) || parameter.What.HasFlag(SearchParameter.eWhat.QmvCommercials))
            isLicensed = QvxApp.AccountManager.IsModuleLicensed(ModuleLicenseChecker.GetModuleForWhere(parameter.Where));

         var worker = new Worker(QvxApp.MapsManager.Active._mapControlQvm3, _status, viewModels, _currDb, _currCatid, _currDbName, _currTableName, QvxApp.MyLocationManager.Location, isLicensed);

         parameter.PortalUser = parameter.What.HasFlag(SearchParameter.eWhat.QmvTours) ? QvxApp.OemConfig.GetTourenPortalUser : string.Empty;

         var result = await worker.Run(parameter, false);
         _results = worker.Results;

         OnSearchFinished?.Invoke(this, _results);

			// Example: a Coordinates search ordered by distance hides Location and Distance and
			// shows Info; a name search not ordered by distance shows only Location.
			bool showLatLon = parameter.Where == SearchParameter.eWhere.Coordinates;
			_resultList.SetColumnVisibility(AppResources.TextLocation, !_results.OrderByDist);
			_resultList.SetColumnVisibility(AppResources.NaviDistance, _results.OrderByDist && !showLatLon);
			_resultList.SetColumnVisibility(AppResources.Info, showLatLon);
			if (_results.HasResult)
			{
				loadResultlist();
				if (string.IsNullOrEmpty(parameter.TextToSearch))
					_options._searchterm.KeyUp += _searchterm_KeyUp;
			}

			return result;
      }

		private void _searchterm_KeyUp(object sender, KeyEventArgs e)
      {
        
      }

      private void sortResultlist(PresenterExtensions.PresenterGridColumn column)
      {
         loadResultlist(column, "");
      }

      private void loadResultlist(PresenterExtensions.PresenterGridColumn column = null, string filter = "")
      {
			try
			{
				// PoiMarks are replaced in place by their ToWp form, so the stored results stay
				// converted and later sort reloads see waypoints.
				foreach (IMarkEx markEx in _results.Marks)
					if (markEx.Mark is PoiMark)
						markEx.Mark = (markEx.Mark as PoiMark).ToWp;

				IEnumerable<SearchTreeGridItem> items;
				// A non-empty filter keeps marks whose name contains it case-insensitively;
				// sortResultlist always passes an empty filter, so every mark is kept.
				if (!string.IsNullOrEmpty(filter))
					items = _results.Marks.Where(m => LanraVia.Extensions.ContainsCaseInvariant(m.Mark.Name, filter))
						.Select(m => new SearchTreeGridItem(m));
				else
					items = _results.Marks.Select(m => new SearchTreeGridItem(m));

				if (column != null)
					items = column.SortItems(items);

				var treeGridItems = new TreeGridItemCollection();
				treeGridItems.AddRange(items);

				// Assigning a new collection replaces the whole list rather than merging with
				// earlier rows.
				_resultList.DataStore = treeGridItems;

				// Selects the first row whose mark IsSame as the configured one, or clears the
				// selection when none matches.
				if (_selectMarkex != null)
					_resultList.SelectedItem = treeGridItems.FirstOrDefault(m => ((m as SearchTreeGridItem)?.MarkEx).IsSame(_selectMarkex));
			}
			catch (Exception e)
			{
				//ignorieren
			}
      }

      /// <summary>
      /// Any exception from the search is swallowed, and the search button is re-enabled whether
      /// the search succeeded or failed.
      /// </summary>
      private async void _options_SearchButtonClick(object sender, EventArgs e)
      {
         try
         {
            SearchParameter parameter = _options.Parameter;
            await search(parameter);
         }
         catch (Exception)
         {
            //ignorieren
         }
         _options._searchButton.Enabled = true;
      }

		bool IPresenterExtra.ProcessDoubleClick()
      {
         return false;
      }

      /// <summary>
      /// Tours that need a full download are fetched on a thread-pool task and awaited before
      /// returning; false is always returned.
      /// </summary>
      async Task<bool> IPresenterExtra.ProcessSelectionChanged(Selection selection)
      {
         if (selection.IsToursNeedFullDownload)
            await Task.Run(() => ensureAllToursAreFullyDownloaded(selection));

         return false;
      }

      /// <summary>
      /// Processes tours one after another; each reports progress by name, downloads content from
      /// the mark's Source, then reports the error or hands the content and the status reporter to
      /// OnlinePortal.FullDataDownloaded.
      /// </summary>
      private async Task ensureAllToursAreFullyDownloaded(Selection selection)
      {
         foreach (var m in selection)
            if (m.IsTourNeedFullDownload())
            {
               _status.ReportProgress(AppResources.MessageDownloadFull + "Tour " + m.Mark.Name, LanraVia.eReportStatus.Progress, 0);
               var res = await HelperWeb.DownloadAsyncResult(m.Mark.Source, HelperWeb.eWhat.Content);

               if (!res.IsOk)
                  _status.ReportProgress(res.ErrorMessage, eReportStatus.Error, 0);
               else
                  await OnlinePortal.FullDataDownloaded(m, res.ResultAsString, _status.ReportProgress);
            }
      }

      void IPresenterExtra.GotFocus()
      {
         
      }

      /// <summary>
      /// The same commands are appended whatever item p was clicked.
      /// </summary>
      void IPresenterExtra.ContextmenuOpening(MenuItemCollection collection, ListPresenterItem p)
      {
         collection.AddRange(new List<MenuItem> {
         QvxApp.CommandManager.InfoCommand.CreateMenuItem(),
         QvxApp.CommandManager.SaveNewCommand.CreateMenuItem(),
         QvxApp.CommandManager.ShowInXplorerCommand.CreateMenuItem(),
         new SeparatorMenuItem(),

         QvxApp.CommandManager.ShowInMapCommand.CreateMenuItem(),
         new SeparatorMenuItem(),
         QvxApp.MyLocationManager.GotoSelectionCommand.CreateMenuItem(),
         new SeparatorMenuItem(),
         QvxApp.CommandManager.CopyCommand.CreateMenuItem(),
         new SeparatorMenuItem(),
         QvxApp.CommandManager.DeleteCommand.CreateMenuItem(),
         QvxApp.CommandManager.RenameCommand.CreateMenuItem()
         });
      }

     

      public string Title { get; set; }
      public int Order { get; set; }
      public UID Content { get; }

      public void Close()
      {
      }

      public void ActiveChanged(bool status)
      {
      }

      public Task Init(UID uid)
      {
         return Task.CompletedTask;
      }

      public void SetFocus()
      {
         
      }
      /// <summary>
      /// Dropping is refused: selections and files both get DropAction.None, and AllowInsert is
      /// false.
      /// </summary>
      DropAction IDragDrop.DropAllowSelection(Selection selection, IMarkEx MarkEx, DropAction action)
      {
         return DropAction.None;
      }
      async Task IDragDrop.DropSelection(Selection selection, IMarkEx MarkEx, DropAction action, int position)
      {

      }
      DropAction IDragDrop.DropAllowFiles(string[] arrayOfFiles, IMarkEx MarkEx)
      {

         return DropAction.None;
      }
      async Task IDragDrop.DropFiles(string[] arrayOfFiles, IMarkEx MarkEx)
      {

      }
      bool IDragDrop.AllowInsert
      {
         get { return false; }
      }

      public async Task UpdateAfterDelete(Selection selection)
      {

      }

      /// <summary>
      /// Only changes trigger a refresh, of the nodes in the given selection; the delete and new
      /// callbacks do nothing.
      /// </summary>
      public async Task UpdateAfterChange(Selection selection, Eto.Forms.Control updatePresenter, WhatsChanging what)
      {
         await _resultList.RefreshNodes(selection);
      }
      public async Task UpdateAfterNew(Selection selection, bool copiesMark)
      {

      }
      public Task UpdateAfterUnitsChange()
      {
         return Task.CompletedTask;
      }

      /// <summary>
      /// Looks up localized text by numeric id through StringResources.
      /// </summary>
      internal static string GetResourceString(int id)
      {
         return StringResources.aJl2(id);
      }

	}
}
