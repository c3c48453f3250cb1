/*
 * Shows the account's modules in a grid, with a refresh button and the supplied download button
 * below it. Whenever the account manager raises OnModuleListChanged, Era reads the module list,
 * passes it through a grid column's gpmI, wraps each module in a ModulesTreeGridItem and replaces
 * the grid's data. Cell formatting colours each row from flags on the item's Module1 copy. The
 * context menu hands the row's original module to the caller's moduleOpen callback, with true to
 * activate or false to deactivate. The event is subscribed in the constructor and removed when the
 * control unloads.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo;
using BelviVo.Packages;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using QvxUserShared;
using System;
using System.Linq;
using System.Threading.Tasks;
using static BelviVo.UI.Xplorer.PresenterExtensions;

namespace id
{
    public partial class OwN : TableLayout, IPresenterExtra
    {
        private ListPresenter _presenter = null;
        private Action<sG, bool> ModuleOpen;
        /// <param name="moduleOpen">true - activate, false - deactivate</param>
        public OwN(ButtonWithProgress moduleDownload, Action<sG, bool> moduleOpen)
        {
            ModuleOpen = moduleOpen;
            // This control is passed as the presenter's extra handler, so the IPresenterExtra
            // members below receive its context-menu, selection, focus and double-click calls, and
            // header clicks re-run Era with the clicked column.
            _presenter = new ListPresenter(default(SelectionCreator), this, null, false, false, false, PresenterGridColumn_HeaderClick, TreeGlobal_CellFormatting);
            _presenter.Columns.Add(VIX("QV#", "QV#", "QV#", TextAlignment.Left, false, 0));
            _presenter.Columns.Add(VIX(Strings.ModuleName, "Module name", "Module name", TextAlignment.Left, false, 0));
            _presenter.Columns.Add(VIX("Article No", "Article No", "Article number", TextAlignment.Center, false, 0));
            _presenter.Columns.Add(DIW(Strings.StatusOfModule, AppResources.ParameterDate, Strings.DateOfOrder));
            _presenter.Columns.Add(VIX(Strings.ActivationCount, Strings.ActivationDate, Strings.ActivationCount, TextAlignment.Center, false, 0));
            _presenter.Columns.Add(VIX(Strings.MaxActivations, Strings.MaxActivationCount, Strings.MaxActivationCount, TextAlignment.Center, false, 0));
            _presenter.Columns.Add(VIX(Strings.OrderSerial, Strings.OrderSerial, Strings.OrderSerial, TextAlignment.Center, false, 0));
            _presenter.Columns.Add(VIX(Strings.ExpireDate, AppResources.ExpireDate, Strings.ExpireDate, TextAlignment.Left, false, 0));
            _presenter.Columns.Add(VIX("URL", "URL", "URL", TextAlignment.Left, false, 0));
            var refresh = new Button();
            refresh.Text = Strings.RefreshList;
            // The handler only awaits DownloadControl.Wyb; it does not call Era itself.
            refresh.Click += async (s, a) => {
                await DownloadControl.Wyb();
            };
            Rows.Add(new TableRow(_presenter) { ScaleHeight = true });
            Rows.Add(new TableRow(StandardLayouts.l1r(refresh, null, moduleDownload)) { ScaleHeight = false });
            // This subscription is matched by the removal in OnUnLoad; without that, the account
            // manager would keep a reference to this control and keep calling Era on it after
            // unload.
            QvxApp.AccountManager.OnModuleListChanged += AccountManager_OnModuleListChanged;
            Spacing = new Size(6, 6);
        }

        void AccountManager_OnModuleListChanged()
        {
            Era();
        }

        protected override void OnUnLoad(EventArgs e)
        {
            QvxApp.AccountManager.OnModuleListChanged -= AccountManager_OnModuleListChanged;
            base.OnUnLoad(e);
        }

        private void TreeGlobal_CellFormatting(object sender, GridCellFormatEventArgs e)
        {
            var item = (e.Item as ModulesTreeGridItem);
            if (item == null)
                return;
            Color color;
            // The first matching test wins, so order matters: a module with Isoo and Iex both set
            // is magenta even when its Ast is Useless, and green is reached only when every
            // earlier test fails and rtu is true.
            if (item.Module1.Isoo && item.Module1.Iex)
                color = Colors.Magenta;
            else
            if (item.Module1.Ast == QvxUserShared.User.ModuleActivationStatus.Useless)
                color = Colors.Gray;
            else
            if (item.Module1.osb)
                color = Colors.LightBlue;
            else
            if (item.Module1.mna)
                color = Colors.Blue;
            else
            if (item.Module1.Ast == QvxUserShared.User.ModuleActivationStatus.Available)
                color = Colors.DarkCyan;
            else
            if (!item.Module1.rtu)
                color = Colors.Red;
            else
                color = Colors.Green;
            e.ForegroundColor = color;
        }

        public void Era(GridColumn e = null)
        {
            // заполняем информацией о модулях
            var list = ((O8)QvxApp.AccountManager.lDF()).Modules;
            // With no module list the grid keeps whatever data it already shows.
            if (list == null)
                return;
            if (e == null)
                e = (GridColumn)_presenter.oI2(4);
            var filtered = e != null ? (e as PresenterGridColumn).gpmI<sG>(list) : list;
            // A null result from gpmI also leaves the current grid data unchanged.
            if (filtered == null)
                return;
            // The whole data store is replaced with new items on each call, so existing rows are
            // never updated in place.
            _presenter.DataStore = new TreeGridItemCollection(filtered.Select(m => new ModulesTreeGridItem(m)));
        }

        private void PresenterGridColumn_HeaderClick(GridColumn e)
        {
            Era(e);
        }

        /// <summary>
        /// Returning false leaves selection changes to the presenter's own handling.
        /// </summary>
        async Task<bool> BelviVo.UI.Xplorer.IPresenterExtra.ProcessSelectionChanged(Selection selection)
        {
            return false;
        }
        void BelviVo.UI.Xplorer.IPresenterExtra.ContextmenuOpening(MenuItemCollection itemCollection, ListPresenterItem item)
        {
            // The menu is rebuilt on every opening, so items from an earlier row never remain.
            itemCollection.Clear();
            var tgi = (item as ModulesTreeGridItem);
            var mActivate = new ButtonMenuItem();
            mActivate.Text = AppResources.ActivateAppTitle + " " + tgi.Module.Name;
            // Activation is offered only for modules whose status is NotActivated.
            mActivate.Enabled = tgi.Module.ActivationStatus == QvxUserShared.User.ModuleActivationStatus.NotActivated;
            mActivate.Click += (s, a) =>
            {
                // The lambda captures tgi, so the click acts on the row the menu was opened for.
                ModuleOpen(tgi.Module, true);
            };
            var mDeactivate = new ButtonMenuItem();
            mDeactivate.Text = AppResources.DeactivateApp + " " + tgi.Module.Name;
            // Deactivation needs status Activated and a false result from Kc(); otherwise the item
            // is shown but disabled.
            mDeactivate.Enabled = tgi.Module.ActivationStatus == User.ModuleActivationStatus.Activated && !tgi.Module.Kc();
            mDeactivate.Click += (s, a) =>
            {
                ModuleOpen(tgi.Module, false);
            };
            itemCollection.Add(mActivate);
            itemCollection.Add(mDeactivate);
        }
        void IPresenterExtra.GotFocus()
        {
        }
        /// <summary>
        /// Returning false leaves double-click handling to the presenter.
        /// </summary>
        bool IPresenterExtra.ProcessDoubleClick()
        {
            return false;
        }

        #region Internal classes
        [Serializable]
        internal class ModulesTreeGridItem : ListPresenterItem
        {
            /// <summary>
            /// The item keeps both a Module1 built from the module, which the cell formatter reads,
            /// and the module itself, which the context menu passes to the callback.
            /// </summary>
            public ModulesTreeGridItem(sG module) : base(null)
            {
                Module1 = new Module1(module);
                Module = module;
            }
            public Module1 Module1 { get; private set; }
            public sG Module { get; private set; }

        }
        [Serializable]
        internal partial class Module1
        {
            public string Name { get; set; }
            public string QvArticleNo { get; set; }
            public string OrderStatus { get; set; }
            public DateTime Created { get; set; }
            /// <summary>
            /// Ast is compared with Useless and Available when choosing the row colour.
            /// </summary>
            public User.ModuleActivationStatus Ast { get; set; }
            public string MaxUsage { get; set; }
            public string ActUsage { get; set; }
            public string ExpireInfo { get; set; }
            public string Serial { get; set; }
            public string DownloadLink { get; set; }
            /// <summary>
            /// Isoo, Iex, osb, mna and rtu are the flags the row colouring tests, in that order of
            /// precedence.
            /// </summary>
            public bool Isoo { get; set; }
            public bool Iex { get; set; }
            public bool osb { get; set; }
            public bool mna { get; set; }
            public bool rtu { get; set; }
            public string AstToString { get; set; }
            public string OstToString { get; set; }
        }


        #endregion
    }
}
