/*
 * Lists the account's modules in a grid, colors each row by the module's state, and offers a
 * context menu that activates or deactivates a module through the action the caller passes in. The
 * constructor sets up the columns, the button row and a subscription to the account manager's
 * module-list event. RefreshList rebuilds every row from the account's current module list,
 * ordered by the remembered sort column. Each row holds the live Dg and a Module1 snapshot; the
 * cell formatter reads only the snapshot. The subscription is removed when the panel unloads.
 */
using Eto.Forms;
using Eto.Drawing;
using System;
using System.Collections.Generic;
using LanraVia.Localization;
using BelviVo;
using QvxUserShared;
using System.Threading.Tasks;
using LanraVia.DataModel.GeoObjects;
using BelviVo.UI.Xplorer;
using BelviVo.UI;
using System.Linq;

namespace SOLNOZO {
    public class ModulesPanel : TableLayout, IPresenterExtra {
        private ListPresenter listPresenter;

        [Serializable]
        internal class Module1 {
            public string Name { get; set; }
            public string QvArticleNo { get; set; }
            public string OrderStatus { get; set; }
            public DateTime Created { get; set; }
            public QvxUserShared.User.ModuleActivationStatus Ast { get; set; }
            public string MaxUsage { get; set; }
            public string ActUsage { get; set; }
            public string ExpireInfo { get; set; }
            public string Serial { get; set; }
            public string DownloadLink { get; set; }
            public bool Isoo { get; set; }
            public bool Iex { get; set; }
            public bool osb { get; set; }
            public bool mna { get; set; }
            public bool rtu { get; set; }
            public string AstToString { get; set; }
            public string OstToString { get; set; }

            /// <summary>
            /// Usage counts are kept as strings. The activation status is kept twice: as the enum
            /// (Ast), which the formatter compares, and as localized text.
            /// </summary>
            public Module1(Dg module) {
                Name = module.Name;
                OrderStatus = module.OrderStatus;
                Created = module.Created;
                MaxUsage = module.MaxUsage.ToString();
                ActUsage = module.ActUsage.ToString();
                ExpireInfo = module.Hk();
                Serial = module.Serial;
                Isoo = module.gZ();
                Iex = module.tX();
                osb = module.u9();
                DownloadLink = module.DownloadLink;
                QvArticleNo = module.QvArticleNo;
                Ast = module.ActivationStatus;
                mna = module.cY();
                rtu = module.xr();
                AstToString = (string)LocalizedStrings.LocalizeEnum(module.ActivationStatus);
                OstToString = module.OrderStatus + p31.wPlS(934);
            }
        }

        [Serializable]
        internal class ModulesTreeGridItem : ListPresenterItem {
            public ModulesTreeGridItem(Dg module) : base(null) {
                Module1 = new Module1(module);
                Module = module;
            }

            public Module1 Module1 { get; private set; }
            public Dg Module { get; private set; }
        }


        /// <summary>
        /// Rebuilds the menu on every opening. Activate is enabled only for NotActivated modules.
        /// Deactivate is enabled only for Activated modules where ph() is false. The menu checks
        /// the live Dg, not the snapshot, so it sees the module's current status.
        /// </summary>
        void IPresenterExtra.ContextmenuOpening(MenuItemCollection items, ListPresenterItem item) {
            items.Clear();
            ModulesTreeGridItem treeGridItem = item as ModulesTreeGridItem;

            var mItem = new ButtonMenuItem() {
                Text = AppResources.ActivateAppTitle + p31.wPlS(206) + treeGridItem.Module.Name,
                Enabled = treeGridItem.Module.ActivationStatus == QvxUserShared.User.ModuleActivationStatus.NotActivated
            };

            // The lambda captures this row's module, so each menu acts on the row it was opened
            // for.
            mItem.Click += (sender, e) => moduleAction(treeGridItem.Module, true);

            ButtonMenuItem iBtnItem = new ButtonMenuItem();
            iBtnItem.Text = AppResources.DeactivateApp + p31.wPlS(206) + treeGridItem.Module.Name;
            iBtnItem.Enabled = treeGridItem.Module.ActivationStatus ==
                                  QvxUserShared.User.ModuleActivationStatus.Activated &&
                             !treeGridItem.Module.ph();
            iBtnItem.Click += (sender, e) => moduleAction(treeGridItem.Module, false);

            items.Add(mItem);
            items.Add(iBtnItem);
        }

        /// <summary>
        /// Called with true to activate and false to deactivate.
        /// </summary>
        private Action<Dg, bool> moduleAction;
        /// <summary>
        /// Keeps the last clicked column, so a refresh started by the account event keeps the same
        /// ordering.
        /// </summary>
        private object sortColumn;

        public ModulesPanel(ButtonWithProgress buttonRow, Action<Dg, bool> action) {
            moduleAction = action;

            // The presenter calls OnColumnClick when a header is clicked and
            // Generator_CellFormatting for each cell.
            listPresenter = new ListPresenter(default(LanraVia.Db.SelectionCreator), this, null, false, false, false, OnColumnClick, Generator_CellFormatting);

            listPresenter.Columns.Add(PresenterExtensions.D0x(p31.wPlS(26938), p31.wPlS(26966), p31.wPlS(26966), TextAlignment.Left, false, 0));
            listPresenter.Columns.Add(PresenterExtensions.D0x(p31.wPlS(26978), p31.wPlS(27020), p31.wPlS(27038), TextAlignment.Left, false, 0));
            listPresenter.Columns.Add(PresenterExtensions.D0x(p31.wPlS(27064), p31.wPlS(27106), p31.wPlS(27106), TextAlignment.Center, false, 0));
            listPresenter.Columns.Add(PresenterExtensions.B0J(p31.wPlS(27132), AppResources.ParameterDate, p31.wPlS(27166)));
            listPresenter.Columns.Add(PresenterExtensions.D0x(p31.wPlS(27184), p31.wPlS(27226), p31.wPlS(27226), TextAlignment.Center, false, 0));
            listPresenter.Columns.Add(PresenterExtensions.D0x(p31.wPlS(27262), p31.wPlS(27298), p31.wPlS(27312), TextAlignment.Center, false, 0));
            listPresenter.Columns.Add(PresenterExtensions.D0x(p31.wPlS(27332), p31.wPlS(27368), p31.wPlS(27382), TextAlignment.Center, false, 0));
            listPresenter.Columns.Add(PresenterExtensions.D0x(p31.wPlS(27402), AppResources.ExpireDate, p31.wPlS(27442), TextAlignment.Left, false, 0));
            listPresenter.Columns.Add(PresenterExtensions.D0x(p31.wPlS(27460), p31.wPlS(27492), p31.wPlS(27492), TextAlignment.Left, false, 0));

            var button = new Button() { Text = p31.wPlS(27508) };
            button.Click += async (sender, e) => {
                await BelviVo.Packages.DownloadControl.IMG();
            };

            // The grid row grows with the panel, while the button row below keeps its natural
            // height.
            Rows.Add(new TableRow(new TableCell[] { listPresenter }) { ScaleHeight = true });

            Rows.Add(new TableRow(new TableCell[] { StandardLayouts.rd3(button, null, buttonRow) }) { ScaleHeight = false });

            // The event's delegate refers to this panel, so the handler stays attached until
            // OnUnLoad removes it. The constructor does not fill the grid; rows appear only once
            // RefreshList runs.
            QvxApp.AccountManager.OnModuleListChanged += QvAccount_OnModuleListChanged;

            Spacing = new Size(6, 6);
        }

        private void QvAccount_OnModuleListChanged() {
            RefreshList();
        }

        protected override void OnUnLoad(EventArgs e) {
            QvxApp.AccountManager.OnModuleListChanged -= QvAccount_OnModuleListChanged;
            base.OnUnLoad(e);
        }

        /// <summary>
        /// The checks run in priority order and the first match wins. For example, a module with
        /// Isoo and Iex both true is magenta even when Ast is Useless. A module that matches no
        /// check stays red.
        /// </summary>
        private void Generator_CellFormatting(object sender, GridCellFormatEventArgs e) {
            if (e.Item is ModulesTreeGridItem treeGridItem) {

                Color color = Colors.Red;

                if (treeGridItem.Module1.Isoo && treeGridItem.Module1.Iex) color = Colors.Magenta;
                else if (treeGridItem.Module1.Ast == QvxUserShared.User.ModuleActivationStatus.Useless) color = Colors.Gray;
                else if (treeGridItem.Module1.osb) color = Colors.LightBlue;
                else if (treeGridItem.Module1.mna) color = Colors.Blue;
                else if (treeGridItem.Module1.Ast == QvxUserShared.User.ModuleActivationStatus.Available) color = Colors.DarkCyan;
                else if (treeGridItem.Module1.rtu) color = Colors.Green;

                e.ForegroundColor = color;
            }
        }

        public void RefreshList(GridColumn column = null) {
            // If the module list is null, the method returns early and the current rows stay as
            // they are.
            List<Dg> allModules = QvxApp.AccountManager.qU2().Modules;
            if (allModules == null) return;
            IEnumerable<Dg> modules;

            // A column passed in replaces the stored one. With neither, the column returned by
            // DtU(4) becomes the default, and it is then remembered.
            if (column != null) sortColumn = column;
            if (sortColumn == null) sortColumn = listPresenter.DtU(4);

            // The column's gPsl produces the ordering, and every row is then rebuilt as a new
            // item.
            if (sortColumn != null) modules = (sortColumn as PresenterExtensions.PresenterGridColumn).gPsl<Dg>(allModules);
            else modules = allModules;

            if (modules == null) return;

            listPresenter.DataStore = new TreeGridItemCollection(modules.Select(m => new ModulesTreeGridItem(m)));
        }

        /// <summary>
        /// Returns false and does nothing with the selection.
        /// </summary>
        async Task<bool> IPresenterExtra.ProcessSelectionChanged(LanraVia.Db.Selection sel) {
            return false;
        }

        private void OnColumnClick(GridColumn obj) {
            RefreshList(obj);
        }

        void IPresenterExtra.GotFocus() {
        }

        /// <summary>
        /// Returns false; a double-click has no effect in this panel.
        /// </summary>
        bool IPresenterExtra.ProcessDoubleClick() {
            return false;
        }
    }

}
