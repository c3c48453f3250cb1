/*
 * Lets the user choose a package server, browse its files by category and search text, and
 * download, install, delete or locate packages. The constructor builds the layout and calls
 * UpdateAsync to select a server. PickServer, wired to the server picker, loads that server's
 * files, checks each file's install state and fills the category picker. PickCategory, wired to
 * the category picker, and the search box both rebuild the list through UpdatePackageList.
 * _filelist is the shared state that loading sets and that filtering, the menus and Download read.
 * The list's context menu and the options button enable actions from each file's VersionInfo, and
 * Download and Delete update that status and reload the list.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Localization;
using LanraVia.Packages;
using BelviVo.UI;
using BelviVo.UI.Icons;
using BelviVo.UI.Xplorer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace BelviVo.Packages
{
  public partial class DownloadControl : TableLayout, IPresenterExtra
  {

    #region Properties

    static DialogEx _dialog;
    static bool _dialogLoaded;

    /// <summary>
    /// Static, so it outlives one dialog: PickServer stores the picked server's name here and
    /// UpdateAsync reselects that server when the dialog next opens.
    /// </summary>
    static string App_Settings_QvDownloadServerName = "";

    /// <summary>
    /// Each call builds a fresh DownloadControl, so server files are loaded again in a 600x800
    /// modal dialog whose abort button is labelled as a close button.
    /// </summary>
    public static async Task ShowDownloadDialogAsync()
    {
      var dialog = new DialogEx(AppResources.PackageDownload, AppResources.PackageDownloadHint, new DownloadControl(), AppResources.App_PackageDownload);
      dialog.Size = new Eto.Drawing.Size(600, 800);
      dialog.HideKeepOpen();
      dialog.AbortButton.Text = AppResources.CloseButton;
      await dialog.ShowModalAsync();
    }

    public static async Task RefreshPurchasesAsync()
    {
      // Presetting the remembered name makes UpdateAsync select the server whose name equals the
      // purchases label, if one does.
      App_Settings_QvDownloadServerName = AppResources.QvShopMyPurchases;
#pragma warning disable 4014
      ShowDownloadDialogAsync();
#pragma warning restore 4014
    }
    #endregion

    #region Widgets

    QvFiles _qvFiles;
    QvFiles.FileList _filelist;
    PackageManager _qmpManager;

    OptionPicker<QvFiles.Server> _pickServer;
    OptionPicker<string> _pickCat;
    ReportProgressControl _progress;
    ListPresenter _list;
    Eto.Forms.Label _lblServerinfo;
    Eto.Forms.LinkButton _serverUrl;
    LabelTextbox _filter;
    Eto.Forms.UITimer _timer;
    Eto.Forms.Button btnItemclick;
    string _catAll;
    /// <summary>
    /// The projection of the filtered files last handed to the list as its DataStore.
    /// </summary>
    IEnumerable<PackagefilesTreeGridItem> _items;

    #endregion

    #region Ctor

    public DownloadControl()
    {
      var maxwidth = 70;
      var maxheight = 200;

      _progress = new ReportProgressControl(false, true, false);
      _lblServerinfo = new Eto.Forms.Label() { Text = " " };
      _serverUrl = new Eto.Forms.LinkButton() { Visible = false };
      // _filelist is read at click time; the link stays hidden until PickCategory shows it for a
      // list that has an OriginalUrl.
      _serverUrl.Click += (s, e) => Helper.OpenUrl(_filelist.OriginalUrl);

      _pickServer = new OptionPicker<QvFiles.Server>(AppResources.Server, maxwidth, maxheight, 0);
      _pickServer.OnNewValue += PickServer;

      _pickCat = new OptionPicker<string>(AppResources.TextCategorie, maxwidth, maxheight, 0);
      _pickCat.OnNewValue += PickCategory;

      _filter = new LabelTextbox(AppResources.App_libs_search, "", maxwidth, maxheight, false, true, "");

      _filter.KeyUp += SearchKeychanged;

      var btnRefesch = new Eto.Forms.Button
      {
        ToolTip = AppResources.TextRefresh,
        Image = IconFactory.GetToolbarBitmap("arrow-circle.svg", 0, 2),
        Size = EtoHelper.ButtomImageSize,
        Style = "RightButton"
      };
      btnRefesch.Click += Refresh;

      btnItemclick = new Eto.Forms.Button()
      {
        Image = IconFactory.GetToolbarBitmap("primitive-x.svg", 0, 2),
        Size = EtoHelper.ButtomImageSize,
        Style = "RightButton",
        Enabled = false
      };
      btnItemclick.Click += tragschcontext;

      // Passing this control as the IPresenterExtra lets the list call back ContextmenuOpening,
      // ProcessDoubleClick and ProcessSelectionChanged below.
      _list = new ListPresenter(LanraVia.Db.SelectionCreator.Internal, this, null, false, false, false, null, null);
      _list.ShowHeader = false;
      _list.FillColumn = 0;
      _list.SetCursorOnDoubleClick = false;

      _list.Columns.Add(PresenterExtensions.CreateMultiTextColumn("", "Name", AppResources.Preview, ""));
      _list.Columns.Add(PresenterExtensions.CreateImageColumn("", 150));

      this.Padding = new Eto.Drawing.Padding(6);
      this.Spacing = new Eto.Drawing.Size(6, 6);

      this.Rows.Add(StandardLayouts.CreateHorizontalStack(new object[] { _pickServer, btnRefesch, btnItemclick, null }));
      this.Rows.Add(_pickCat);
      this.Rows.Add(_filter);
      this.Rows.Add(_progress);
      this.Rows.Add(_lblServerinfo);
      this.Rows.Add(_serverUrl);
      this.Rows.Add(_list);

      _qvFiles = new QvFiles();
      // The manager reports through the same progress control as the file loading and downloads.
      _qmpManager = new PackageManager(new AllMyData(QvxApp.DatabaseFactory, QvxApp.FileOperations, QvxApp.HomeDir), _progress.ReportProgress);

      // Not awaited; UpdateAsync has no real asynchronous work, since it only awaits an already
      // completed task.
      UpdateAsync();
    }

    #endregion

    #region Servers

    /// <summary>
    /// Offers the servers (the downloadable maps, the maps bought in the shop and the account's
    /// purchases) and picks the
    /// one named last, else the first; picking it loads its files.
    /// </summary>
    async Task UpdateAsync()
    {
      var servers = new List<QvFiles.Server> { QvShopCommercialMaps.DownloadableMaps, QvShopCommercialMaps.MyQvShopMapsServer, Imaging.ShopFiles.Server };
      // A server without a name is shown with the generic package-download label.
      _pickServer.ValueLabels = servers.Select(s => string.IsNullOrEmpty(s.Name) ? AppResources.PackageDownload : s.Name).ToList();
      _pickServer.Values = servers;
      // If no server's name equals the remembered one, the first server in the list, the
      // downloadable maps, is selected.
      _pickServer.SelectedItem = servers.FirstOrDefault(s => s.Name == App_Settings_QvDownloadServerName) ?? servers.First();
      await Task.CompletedTask;
    }

    /// <summary>
    /// Reads the file list of the server, finds the install state of each file and offers its
    /// categories, all of them first; a server that cannot be read leaves the list empty.
    /// </summary>
    async Task LoadServerFilesAsync(QvFiles.Server server)
    {
      if (server == null)
        return;
      var filelist = await _qvFiles.GetFiles(server, _progress.ReportProgress);
      // When reading fails, _filelist keeps the previous server's list and the category picker is
      // not refilled.
      if (filelist?.Files == null)
        return;
      _filelist = filelist;
      // Statuses are checked one file at a time, before the categories are offered, so filtering
      // and the menus see VersionInfo already set.
      foreach (var file in _filelist.Files)
        await _qmpManager.CheckPackageStatus(file);

      _catAll = AppResources.FindAll;
      var categories = new List<string> { _catAll };
      // For example, files with categories {b, a} and {a} give the picker values [all, a, b];
      // files with null Categories add none.
      categories.AddRange(_filelist.Files.Where(f => f.Categories != null).SelectMany(f => f.Categories).Distinct().OrderBy(c => c));
      _pickCat.Values = categories;
      // Selecting the all entry leads PickCategory to build the list of every file.
      _pickCat.SelectedItem = _catAll;
    }

    #endregion

    #region PickServer

    async void PickServer(QvFiles.Server value)
    {
      // Clears the label and link before the null check, so picking nothing still blanks the
      // previous server's info.
      ClearServerInfo();

      if (value == null)
        return;

      App_Settings_QvDownloadServerName = value.Name;
      await LoadServerFilesAsync(value);
    }

    void ClearServerInfo()
    {
      _list.ReloadAll();
      _lblServerinfo.Text = "";
      _serverUrl.ToolTip = "";
      _serverUrl.Text = "";
    }

    /// <summary>
    /// Reloads the currently selected server without changing the remembered server name.
    /// </summary>
    async void Refresh(object sender, EventArgs e)
    {
      ClearServerInfo();
      await LoadServerFilesAsync(_pickServer.SelectedItem);
    }
    #endregion

    #region PickCategory

    void PickCategory(string value)
    {
      // Clearing the search text means a new category first shows all of its files.
      _filter.Text = "";
      UpdatePackageList();
      _serverUrl.Visible = !string.IsNullOrEmpty(_filelist.OriginalUrl);
      _serverUrl.ToolTip = _filelist.OriginalUrl;
      // Appending an empty string turns a null list name into an empty link text.
      _serverUrl.Text = _filelist.Name + "";
    }

    void SearchKeychanged(object sender, Eto.Forms.KeyEventArgs e)
    {
      UpdatePackageList();
    }
    #endregion

    #region UpdatePackageList

    /// <summary>
    /// Narrows the server's files first by category, then by search text, and shows the result with
    /// its count and the server info.
    /// </summary>
    void UpdatePackageList()
    {
      List<QvFiles.File> qmpfilelist;
      try
      {

        if (_pickCat.SelectedItem != null)
        {

          // The all entry and a null selection both keep every file.
          if (_pickCat.SelectedItem == _catAll)
          {
            qmpfilelist = _filelist.Files;
          }
          else
          {
            qmpfilelist = _filelist.Files.Where(SelectCategory).ToList();
          }
        }
        else
        {
          qmpfilelist = _filelist.Files;
        }
        // Search is case-insensitive over Info, Name and DateCatSize; for example, "alp" keeps a
        // file whose Name contains "Alp".
        if (!string.IsNullOrEmpty(_filter.Text))
        {
          qmpfilelist = qmpfilelist.Where(f =>
          {
            if (Extensions.ContainsCaseInvariant(f.Info, _filter.Text)) return true;
            if (Extensions.ContainsCaseInvariant(f.Name, _filter.Text)) return true;
            return Extensions.ContainsCaseInvariant(f.DateCatSize, _filter.Text);
          }).ToList();
        }

        _items = qmpfilelist.Select(f => new PackagefilesTreeGridItem(f, _list));

        // A new collection replaces the list content on each rebuild.
        _list.DataStore = new TreeGridItemCollection(_items);

        _progress.ReportProgress(LanraVia.Db.DbHelper.CountRecords(LanraVia.Db.EnumsConsts.eDatatypes.PackageFiles, qmpfilelist.Count),
          eReportStatus.Started);
        _lblServerinfo.Text = _filelist.Info;

        // The options button stays disabled until the selection callback enables it for a selected
        // item.
        btnItemclick.Enabled = false;
      }
      catch (Exception)
      {
      }
    }

    bool SelectCategory(QvFiles.File f)
    {
      return f.Categories.Contains(_pickCat.SelectedItem);
    }
    #endregion

    #region Click btnitem

    /// <summary>
    /// Builds a new context menu for the selected item; when nothing is selected no items are
    /// added.
    /// </summary>
    async void tragschcontext(object sender, EventArgs e)
    {
      var contextMenu = new ContextMenuEx();

      await FillContextMenuAsync(contextMenu.Items, _list.SelectedItem as ListPresenterItem);
      contextMenu.ShowMenuWithoutAnchor();
    }

    #endregion

    #region ContextmenuOpening

    async void IPresenterExtra.ContextmenuOpening(MenuItemCollection menuitems, ListPresenterItem currentlistitem)
    {
      await FillContextMenuAsync(menuitems, currentlistitem);
    }

    /// <summary>
    /// Rechecks the file's status each time the menu opens, then adds every action disabled and
    /// enables only those that fit that status.
    /// </summary>
    async Task FillContextMenuAsync(MenuItemCollection menuitems, ListPresenterItem currentlistitem)
    {
      if (currentlistitem == null)
        return;

      var qmpfile = (currentlistitem as PackagefilesTreeGridItem).File;

      await _qmpManager.CheckPackageStatus(qmpfile);

      var deleteItem = new ButtonMenuItem()
      {
        Text = AppResources.AppBarDeleteButtonText
      };
      deleteItem.Image = IconFactory.GetToolbarBitmap(AppResourcesLight.trash_white.AsString, 0, 2);
      deleteItem.Enabled = false;
      deleteItem.Click += async (sender, e) =>
      {
        await DeleteClickEvent(qmpfile);
      };

      var webpageItem = new ButtonMenuItem();
      webpageItem.Text = AppResources.OpenWebpage;
      webpageItem.Enabled = false;
      webpageItem.Click += (sender, e) => WikiClickEvent(qmpfile);

      var downloadItem = new ButtonMenuItem();
      downloadItem.Text = AppResources.DownloadAndInstall;
      downloadItem.Enabled = false;
      downloadItem.Click += async (sender, e) =>
      {
        await Download(qmpfile);
      };

      var copyAddressItem = new ButtonMenuItem() { Text = AppResources.CopyDownloadAddress };
      copyAddressItem.Enabled = false;
      copyAddressItem.Click += (sender, e) => copyDownload(qmpfile);

      var showInMapItem = new ButtonMenuItem();
      showInMapItem.Text = AppResources.TextShowInMap;
      showInMapItem.Enabled = false;
      showInMapItem.Click += async (sender, e) =>
      {
        await ShowInMapClickEvent(qmpfile);
      };

      ButtonMenuItem showInDbItem = new ButtonMenuItem()
      {
        Text = AppResources.TextShowInDb
      };
      showInDbItem.Enabled = false;
      showInDbItem.Click += async (sender, e) =>
      {
        await ShowInDbClickEvent(qmpfile);
      };

      // For example, UPDATE enables delete, download and copy address, while Link enables only the
      // webpage item; any other status leaves all items disabled.
      switch (qmpfile.VersionInfo)
      {
        case PackageManager.eNewPackageStatus.NEW:
          {
            downloadItem.Enabled = true;
            copyAddressItem.Enabled = true;
            break;
          }
        case PackageManager.eNewPackageStatus.INSTALLED:
          {
            deleteItem.Enabled = true;
            showInMapItem.Enabled = true;
            showInDbItem.Enabled = true;
            break;
          }
        case PackageManager.eNewPackageStatus.UPDATE:
          {
            deleteItem.Enabled = true;
            downloadItem.Enabled = true;
            copyAddressItem.Enabled = true;
            break;
          }
        case PackageManager.eNewPackageStatus.Link:
          {
            webpageItem.Enabled = true;
            break;
          }
        default:
          break;
      }

      // Items are always added in the same order: webpage, download, copy address, separator, map,
      // database, separator, delete.
      menuitems.Add(webpageItem);
      menuitems.Add(downloadItem);
      menuitems.Add(copyAddressItem);
      menuitems.Add(new SeparatorMenuItem());
      menuitems.Add(showInMapItem);
      menuitems.Add(showInDbItem);
      menuitems.Add(new SeparatorMenuItem());
      menuitems.Add(deleteItem);
    }

    #endregion

    #region GotFocus

    void IPresenterExtra.GotFocus()
    {
    }
    #endregion

    #region ProcessDoubleClick

    /// <summary>
    /// Link files open their URL directly and other files open the list's context menu; true is
    /// returned on every path, including when nothing is selected.
    /// </summary>
    bool IPresenterExtra.ProcessDoubleClick()
    {
      if (this._list.SelectedItem == null)
        return true;

      var qmpfile = (this._list.SelectedItem as PackagefilesTreeGridItem).File;

      if (qmpfile.VersionInfo == PackageManager.eNewPackageStatus.Link)
      {
        Helper.OpenUrl(qmpfile.Url);
      }
      else
      {
        this._list.ContextMenu.Show();
      }

      return true;
    }

    #endregion

    #region SelectionChanged

    async Task<bool> IPresenterExtra.ProcessSelectionChanged(LanraVia.Db.Selection items)
    {
      // The tooltip names the selected file so the options button shows which item it acts on;
      // false is returned in every case.
      btnItemclick.Enabled = _list.SelectedItem != null;
      btnItemclick.ToolTip = btnItemclick.Enabled
        ? AppResources.AppBarOptionsText + " " + (_list.SelectedItem as PackagefilesTreeGridItem).File.Name
        : AppResources.AppBarOptionsText;
      return false;
    }

    #endregion

    #region Download

    /// <summary>
    /// Downloads the file's URL into the downloads folder, imports it, selects the first imported
    /// mark and marks the file INSTALLED. A failed download or an empty import stops early, and
    /// exceptions are reported to the progress control and shown.
    /// </summary>
    async Task Download(QvFiles.File qvfile)
    {
      PackageImporter packageImporter = null;

      string pathfilename = "";
      try
      {
        pathfilename = GetDownloadPath(qvfile.Url);

        // A leftover archive with the same name is removed first, so File.Create starts from an
        // empty file.
        if (File.Exists(pathfilename))
          File.Delete(pathfilename);

        _progress.ReportProgress("", eReportStatus.Normal);

        bool result;
        // The stream is disposed before ImportAsync, so the archive is fully written and closed
        // when the importer reads it.
        using (var fs = File.Create(pathfilename))
        {
          result = await HelperWeb.DownloadFile(qvfile.Url, fs, _progress.ReportProgress, false);
        }

        if (!result)
          return;

        packageImporter = new PackageImporter();

        await packageImporter.ImportAsync(pathfilename, _progress.ReportProgress, qvfile, _filelist.Name, true);
        if (packageImporter.Imported.IsEmpty)
          return;

        await QvxApp.CommandManager.UpdateAfterNew(packageImporter.Imported, false);
        await QvxApp.XplorerManager.SelectMarkAsync(packageImporter.Imported.MarkExFirstItem);

        // The status is set locally so the reloaded row and the next menu show the installed
        // state.
        qvfile.VersionInfo = PackageManager.eNewPackageStatus.INSTALLED;
        _list.ReloadData();
      }
      catch (Exception e)
      {
        _progress.ReportProgress(AppResources.Error_importing, eReportStatus.Error);
        Helper.ShowException(e, false, null);
      }
    }
    #endregion Download

    #region Delete

    /// <summary>
    /// Asks for confirmation, then deletes the marks installed from this URL. Only when that
    /// succeeds does it delete the package files, reset the status to NEW, refresh the routing
    /// files, show any message and remove the downloaded archive.
    /// </summary>
    async Task DeleteClickEvent(QvFiles.File qmpfile)
    {
      var result =
        Helper.ConfirmAction(string.Format(AppResources.PackageDeleteMessage, qmpfile.Name), null, MessageBoxDefaultButton.OK);
      if (!result) return;

      var marks = await _qmpManager.GetInstalledMarkex(qmpfile.Url);

      var deleted = await BelviVo.UI.Xplorer.Dialogs.Delete.DeleteMarksAsync(marks, LanraVia.Db.DeleteMode.DbAndOrTextFiles);
      if (!deleted) return;

      var message = _qmpManager.DeleteFiles(qmpfile.Url);
      qmpfile.VersionInfo = PackageManager.eNewPackageStatus.NEW;
      _list.ReloadData();

      LanraVia.Navi.RouterDbFactory.RefresRoutingFiles();

      if (!string.IsNullOrEmpty(message))
        Helper.ShowMessage(message, MessageBoxType.Information);

      var r = GetDownloadPath(qmpfile.Url);

      if (File.Exists(r))
        File.Delete(r);
    }
    #endregion Delete

    /// <summary>
    /// Uses the last URL segment as the file name; for example, "a/b/alps.zip" maps to "alps.zip"
    /// in the downloads folder.
    /// </summary>
    static string GetDownloadPath(string url)
    {
      var name = Path.GetFileName(url.Split('/').Last());
      return Path.Combine(QvxApp.DownloadsDir, name);
    }

    #region ShowDawebpageClick

    void WikiClickEvent(QvFiles.File qmpfile)
    {
      Helper.OpenUrl(qmpfile.Url);
    }

    #endregion ShowDawebpageClick

    #region CopyClick

    void copyDownload(QvFiles.File qmpfile)
    {
      Clipboard.Instance.Text = qmpfile.Url;
    }
    #endregion

    #region ShowInDbClickEvent

    /// <summary>
    /// Selects only the first mark installed from the file's URL; when none is found, a not-found
    /// message is shown, followed directly by the file name.
    /// </summary>
    async Task ShowInDbClickEvent(QvFiles.File qvFile)
    {
      var imported = await _qmpManager.GetInstalledMarkex(qvFile.Url);

      if (imported != null && imported.Count > 0)
        await QvxApp.XplorerManager.SelectMarkAsync(imported.First());
      else
        Helper.ShowMessage(AppResources.TextNotFound + "" + qvFile.Name, MessageBoxType.Information);
    }
    #endregion ShowInDbClickEvent

    #region ShowInMapClickEvent

    /// <summary>
    /// Shows every mark installed from the file's URL on the map, or the same not-found message
    /// when there are none.
    /// </summary>
    async Task ShowInMapClickEvent(QvFiles.File qvFile)
    {
      var imported = await _qmpManager.GetInstalledMarkex(qvFile.Url);

      if (imported != null && imported.Count > 0)
        await BelviVo.UI.Xplorer.Dialogs.ShowInMap.ShowInMapAsync(new LanraVia.Db.Selection(imported));
      else
        Helper.ShowMessage(AppResources.TextNotFound + "" + qvFile.Name, MessageBoxType.Information);
    }
    #endregion ShowInMapClickEvent
  }
}
