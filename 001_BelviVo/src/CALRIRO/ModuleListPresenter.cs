/*
 * Shows account modules in a sortable grid with one row per module, colours each row by its state,
 * and offers activate or deactivate commands from a context menu. The constructor builds a
 * ListPresenter, gives it this object as its extra handler along with two callbacks, adds the
 * columns and lays the grid out over a button row. UpdateList rebuilds the rows, sorting them by
 * the column that was last clicked. It runs when a column event fires and when the account manager
 * reports that the module list changed. Menu commands pass the chosen module to the callback
 * supplied by the constructor's caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using LanraVia.Localization;

namespace CALRIRO
{
    public partial class ModuleListPresenter : TableLayout, BelviVo.UI.Xplorer.IPresenterExtra
    {
        /// <summary>
        /// Holds a single ListPresenter object, which is cast to Grid, Control, TreeGridView or
        /// ListPresenter wherever it is used.
        /// </summary>
        object presenter;
        Action<Xs, bool> onApplyModule;
        /// <summary>
        /// Keeps the last column chosen for sorting, so list-change refreshes that pass no column
        /// still sort the same way.
        /// </summary>
        object sortColumn;

        /// <summary>
        /// The callback is stored and later invoked with true to activate a module and false to
        /// deactivate it. The upload button is placed to the right of the apply button.
        /// </summary>
        public ModuleListPresenter(ButtonWithProgress uploadButton, Action<Xs, bool> onApplyShopAddon)
        {
            onApplyModule = onApplyShopAddon;
            // ColumnEvent is passed in to trigger re-sorting, and m_gridColumn_ColumnHeaderClick
            // is passed in to colour cells.
            presenter = new BelviVo.UI.Xplorer.ListPresenter(default(LanraVia.Db.SelectionCreator), this, null, false, false, false, ColumnEvent, m_gridColumn_ColumnHeaderClick);

            ((Grid)presenter).Columns.Add(PresenterExtensions.Ycm("QV article number", "QV article number", "QV article number", TextAlignment.Left, false, 0));
            ((Grid)presenter).Columns.Add(PresenterExtensions.Ycm("This name appears in the interface", "This name appears in the interface", "this name appears in the interface", TextAlignment.Left, false, 0));
            ((Grid)presenter).Columns.Add(PresenterExtensions.Ycm("Order status", "Order status", "Order status", TextAlignment.Center, false, 0));
            ((Grid)presenter).Columns.Add(PresenterExtensions.Lc0("Order date", LanraVia.Localization.AppResources.ParameterDate, "order date/created"));
            ((Grid)presenter).Columns.Add(PresenterExtensions.Ycm("Exp. date", "Expiry date; after expiry date, the option will be blocked.", "Expiry date; after expiry date, the option will be blocked.", TextAlignment.Center, false, 0));
            ((Grid)presenter).Columns.Add(PresenterExtensions.Ycm("Usage max", "Usageable; -1 = unlimited", "Usageable; -1 = unlimited", TextAlignment.Center, false, 0));
            ((Grid)presenter).Columns.Add(PresenterExtensions.Ycm("Usage act", "Usage; -1 = unlimited", "Usage; -1 = unlimited", TextAlignment.Center, false, 0));
            ((Grid)presenter).Columns.Add(PresenterExtensions.Ycm("Also expire info", LanraVia.Localization.AppResources.ExpireDate, "Also expire info", TextAlignment.Left, false, 0));
            ((Grid)presenter).Columns.Add(PresenterExtensions.Ycm("Serial", "QvX Serial", "QvX Serial", TextAlignment.Left, false, 0));
            var onApplyBtn = new Button
            {
                Text = "Apply Shop Changes"
            };
            // The click handler awaits the download call and does not use onApplyModule.
            onApplyBtn.Click += async (v, e) =>
            {
                await BelviVo.Packages.DownloadControl.rMq();
            };

            // Only the grid row scales vertically, so the button row keeps its natural height.
            Rows.Add(new TableRow((Control)presenter) { ScaleHeight = true });
            Rows.Add(new TableRow((Control)StandardLayouts.TKE(new object[] { onApplyBtn, null, uploadButton })) { ScaleHeight = false });
            // This subscription is removed in OnUnLoad, so a control that has been unloaded no
            // longer refreshes.
            QvxApp.AccountManager.OnModuleListChanged += ModuleListChanged;
            Spacing = new Size(6, 6);
        }

        /// <summary>
        /// Passing null keeps the stored sortColumn in use.
        /// </summary>
        void ModuleListChanged()
        {
            UpdateList(null);
        }

        protected override void OnUnLoad(EventArgs e)
        {
            base.OnUnLoad(e);
            QvxApp.AccountManager.OnModuleListChanged -= ModuleListChanged;
        }

        /// <summary>
        /// Despite its name, this is used as the per-cell format callback. It sets each row's text
        /// colour from its Module1 flags and returns early for rows of any other item type.
        /// </summary>
        void m_gridColumn_ColumnHeaderClick(object itemSender, GridCellFormatEventArgs e)
        {
            ModulesTreeGridItem tgi = e.Item as ModulesTreeGridItem;
            Color col;
            if (tgi == null)
                return;
            // The checks are tried in order and the first match wins. For example, Isoo true with
            // Iex false and Ast Useless gives Gray, even if osb is also true. A row that matches
            // no check is shown in Red.
            if (tgi.Module1.Isoo && tgi.Module1.Iex)
                col = Colors.Magenta;
            else if (tgi.Module1.Ast == QvxUserShared.User.ModuleActivationStatus.Useless)
                col = Colors.Gray;
            else if (tgi.Module1.osb)
                col = Colors.LightBlue;
            else if (tgi.Module1.mna)
                col = Colors.Blue;
            else if (tgi.Module1.Ast == QvxUserShared.User.ModuleActivationStatus.Available)
                col = Colors.DarkCyan;
            else if (tgi.Module1.rtu)
                col = Colors.Green;
            else
                col = Colors.Red;
            e.ForegroundColor = col;
        }

        /// <summary>
        /// column can be null
        /// </summary>
        public void UpdateList(GridColumn column = null)
        {
            // A null module list leaves the grid exactly as it was.
            IEnumerable<Xs> modules = ((Qme)QvxApp.AccountManager).zlT().Modules;
            if (modules == null) return;

            // An explicit column replaces the remembered sort column. With null, the previous
            // choice is reused.
            if (column != null)
                sortColumn = column;
            // On the first refresh with no column, the presenter is asked for a default column
            // through NpN(4).
            if (sortColumn == null)
                sortColumn = ((BelviVo.UI.Xplorer.ListPresenter)presenter).NpN(4);

            IEnumerable<Xs> sorted;
            // If no column can be found, the rows keep the order in which the account manager
            // supplied them.
            if (sortColumn == null)
                sorted = modules;
            else
                sorted = (sortColumn as BelviVo.UI.Xplorer.PresenterExtensions.PresenterGridColumn).uoYz<Xs>(modules);
            // A null sort result also leaves the current rows in place.
            if (sorted == null) return;

            // Each module is wrapped in a new item, so every refresh replaces all items instead of
            // updating existing ones.
            var items = from m in sorted
                        select new ModulesTreeGridItem(m)
                        ;

            ((TreeGridView)presenter).DataStore = new TreeGridItemCollection(items);
        }

        /// <summary>
        /// Selection changes are not handled here, and the method always returns false.
        /// </summary>
        async Task<bool> BelviVo.UI.Xplorer.IPresenterExtra.ProcessSelectionChanged(LanraVia.Db.Selection sel)
        {
            return false;
        }

        /// <summary>
        /// Any existing menu entries are removed, so the menu holds only these two commands for the
        /// clicked item.
        /// </summary>
        void BelviVo.UI.Xplorer.IPresenterExtra.ContextmenuOpening(MenuItemCollection menu, BelviVo.UI.Xplorer.ListPresenterItem item)
        {
            menu.Clear();
            ModulesTreeGridItem m = item as ModulesTreeGridItem ;
            ButtonMenuItem miActivate = new ButtonMenuItem
            {
                Text = AppResources.ActivateAppTitle + "(" + m.Module.Name
            };
            // Activate is enabled only when the module's status is NotActivated.
            miActivate.Enabled = m.Module.ActivationStatus == QvxUserShared.User.ModuleActivationStatus.NotActivated;
            miActivate.Click += ((a, b) =>
            {
                onApplyModule(m.Module, true);
            });
            ButtonMenuItem miDeactivate = new ButtonMenuItem
            {
                Text = AppResources.DeactivateApp + "(" + m.Module.Name
            };

            // Deactivate is enabled only for an Activated module for which FCi() returns false.
            miDeactivate.Enabled = m.Module.ActivationStatus == QvxUserShared.User.ModuleActivationStatus.Activated && !m.Module.FCi();
            miDeactivate.Click += (a, b) =>
            {
                onApplyModule(m.Module, false);
            };
            menu.Add(miActivate);
            menu.Add(miDeactivate);
        }

        /// <summary>
        /// Focus changes and double clicks need no handling here. ProcessDoubleClick always returns
        /// false.
        /// </summary>
        void BelviVo.UI.Xplorer.IPresenterExtra.GotFocus () {}

        bool BelviVo.UI.Xplorer.IPresenterExtra.ProcessDoubleClick() {return false;}

        /// <summary>
        /// Callback given to the presenter: it sorts by the given column and remembers that column
        /// for later refreshes.
        /// </summary>
        void ColumnEvent(GridColumn column)
        {
            UpdateList(column);
        }

        /// <summary>
        /// Each grid row keeps the raw module, which the menu commands use, beside a Module1 built
        /// from it, which the colour logic reads. The base item is given null.
        /// </summary>
        [Serializable]
        internal class ModulesTreeGridItem : BelviVo.UI.Xplorer.ListPresenterItem
        {
            Module1 _module1;
            Xs _module;

            public ModulesTreeGridItem(Xs module) : base(null)
            {
                this.Module = module;
                this.Module1 = new Module1(module);
            }
            public Module1 Module1
            {
                get { return _module1; }
                private set { _module1 = value; }
            }

            public Xs Module
            {
                get { return _module; }
                private set { _module = value; }
            }
        }

        [Serializable]
        internal partial class Module1
        {
            private string cs;
            private string cs2;
            private string cs3;
            private DateTime dt;
            private QvxUserShared.User.ModuleActivationStatus ast;
            private string maxUsage;
            private string actUsage;
            private string expireInfo;
            private string serial;
            private string dLink;
            private bool real;
            private bool ex;
            private bool oot;
            private bool ot;
            private bool iE;
            private string astString;
            private string ostString;

            public string Name
            {
                get {return cs;}
                set {cs = value;}
            }
            public string QvArticleNo
            { 
                get { return cs2; }
                set { cs2 = value; }
            }

            public string OrderStatus
            { 
                get { return cs3; }
                set { cs3 = value; }
            }

            public DateTime Created
            {
                get { return dt; }
                set { dt = value; }
            }

            public QvxUserShared.User.ModuleActivationStatus Ast
            {
                get { return ast; }
                set { ast = value; }
            }
            public string MaxUsage
            {
                get { return maxUsage; }
                set { maxUsage = value; }
            }

            public string ActUsage
            {
                get { return actUsage; }
                set { actUsage = value; }
            }

            public string ExpireInfo
            {
                get { return expireInfo; }
                set { expireInfo = value; }
            }

            public string Serial
            {
                get { return serial; }
                set { serial = value; }
            }

            public string DownloadLink
            {
                get { return dLink; }
                set { dLink = value; }
            }

            public bool Isoo
            {
                get { return real; }
                set { real = value; }
            }


            public bool Iex
            {
                get { return ex; }
                set { ex = value; }
            }

            public bool osb
            {
                get { return oot; }
                set { oot = value; }
            }

            public bool mna
            {
                get { return ot; }
                set { ot = value; }
            }
            public bool rtu
            {
                get { return iE; }
                set { iE = value; }
            }

            public string AstToString
            {
                get { return astString; }
                set { astString = value; }
            }

            public string OstToString
            {
                get { return ostString; }
                set { ostString = value; }
            }
        }

    }
}
