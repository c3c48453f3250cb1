/*
 * Shows the active session's module licenses in a sortable grid, with a button row beneath it, and
 * lets the user activate or deactivate a module from a row's context menu. The constructor builds
 * the columns and subscribes to the account manager's module-list event. That event and
 * sort-column changes both lead into ReloadModules, which reads the session's list, sorts it by
 * the remembered column and replaces the grid's data store with one wrapper item per license. Each
 * wrapper holds a snapshot used for cell colouring and the original license, which the menu passes
 * to the activation callback. OnUnLoad removes the subscription.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Forms;
using Eto.Drawing;
using BelviVo.UI.Xplorer;
using LanraVia.Db;
using BelviVo.UI;
using LanraVia.DragDrop;
using LanraVia;
using QvxUserShared;
using User = QvxUserShared.User;
using BelviVo.Packages;
using LanraVia.Localization;
using System.Reflection;

namespace Imaging
{
    public class ModulesPresenter : TableLayout, IPresenterExtra
    {
        /// <summary>
        /// Kept as object and cast at each use to Grid, ListPresenter, TreeGridView or Control,
        /// depending on which member is needed.
        /// </summary>
        private object listPresenter;
        /// <summary>
        /// Supplied by the owner; the context menu calls it with the chosen license and true to
        /// activate or false to deactivate.
        /// </summary>
        private System.Action<ModuleLicense, bool> activationHandler;
        /// <summary>
        /// Last sort column, null until the first reload; remembered so that a reload triggered by
        /// a list change keeps the current ordering.
        /// </summary>
        private object sortColumn;

        /// <summary>
        /// The ButtonWithProgress is placed in the bottom row after the project button. Nothing
        /// here fills the grid, which stays empty until the module-list event or a sort change
        /// calls ReloadModules.
        /// </summary>
        public ModulesPresenter(ButtonWithProgress a, System.Action<ModuleLicense, bool> b)
        {
            activationHandler = b;
            // Sort changes and per-cell colouring are passed in as callbacks, so the list
            // presenter drives both the reload on sort and OnCellFormatting.
            listPresenter = new ListPresenter(default(SelectionCreator), this, null, false, false, false, OnSortColumnChanged, OnCellFormatting);

            (listPresenter as Grid).Columns.Add(
                PresenterExtensions.hRi(
                    "Name",
                    "Name",
                    "Name",
                    TextAlignment.Left));
            (listPresenter as Grid).Columns.Add(
                PresenterExtensions.hRi(
                    "QvArticleNo",
                    "QvArticleNo",
                    "QvArticleNo",
                    TextAlignment.Left,
                    false));

            (listPresenter as Grid).Columns.Add(
                PresenterExtensions.hRi(
                    "Status",
                    "Order status",
                    "Order status",
                    TextAlignment.Center));

            (listPresenter as Grid).Columns.Add(PresenterExtensions.mRV("Created", LanraVia.Localization.AppResources.ParameterDate, "Created"));

            (listPresenter as Grid).Columns.Add(
                PresenterExtensions.hRi(
                    "AST",
                    "AST",
                    "AST",
                    TextAlignment.Center));

            (listPresenter as Grid).Columns.Add(
                PresenterExtensions.hRi(
                    "MaxUsage",
                    "Max usage",
                    "Max usage",
                    TextAlignment.Center));

            (listPresenter as Grid).Columns.Add(
                PresenterExtensions.hRi(
                    "ActUsage",
                    "Activated usage",
                    "Activated usage",
                    TextAlignment.Center));
            (listPresenter as Grid).Columns.Add(
                PresenterExtensions.hRi(
                    "ExpireInfo",
                    LanraVia.Localization.AppResources.ExpireDate,
                    "Expire info",
                    TextAlignment.Left,
                    false));


            (listPresenter as Grid).Columns.Add(
                PresenterExtensions.hRi(
                    "DownloadLink",
                    "DownloadLink",
                    "DownloadLink",
                    TextAlignment.Left,
                    false));


            var projectButton = new Button();
            projectButton.Text = "QvProject";
            projectButton.Click += async (sender, e) =>
            {
                // The handler does not reload the grid itself; the grid changes only when the
                // module-list event fires.
                await DownloadControl.RefreshPurchasesAsync();
            };
            // The grid row scales with the available height, while the button row below keeps its
            // natural height.
            Rows.Add(new TableRow() { ScaleHeight = true, Cells = { (listPresenter as Control) } });

            Rows.Add(new TableRow() { ScaleHeight = false, Cells = { StandardLayouts.CreateHorizontalStack(projectButton, null, a) } });

            // Must be balanced by the removal in OnUnLoad; otherwise the account manager's event
            // keeps this presenter reachable and keeps reloading it after it is unloaded.
            BelviVo.QvxApp.AccountManager.OnModuleListChanged += OnModuleListChanged;

            Spacing = new Size(6, 6);
        }

        private void OnModuleListChanged()
        {
            ReloadModules();
        }

        protected override void OnUnLoad(EventArgs a)
        {
            BelviVo.QvxApp.AccountManager.OnModuleListChanged -= OnModuleListChanged;
            base.OnUnLoad(a);
        }


        /// <summary>
        /// The checks run in a fixed order and the first match wins, so a row that is both hidden
        /// and pending turns light blue, not blue. Only module wrapper items are coloured, and a
        /// row matching none of the earlier tests falls through to red.
        /// </summary>
        private void OnCellFormatting(System.Object sender, GridCellFormatEventArgs e)
        {
            if (e.Item is ModulesTreeGridItem m)
            {
                if (m.Module1.Isoo && m.Module1.IsExpired)
                {
                    e.ForegroundColor = Colors.Magenta;
                }
                else if (m.Module1.ActivationStatus == User.ModuleActivationStatus.Useless)
                {
                    e.ForegroundColor = Colors.Gray;
                }
                else if (m.Module1.IsHidden)
                {
                    e.ForegroundColor = Colors.LightBlue;
                }
                else if (m.Module1.IsPending)
                {
                    e.ForegroundColor = Colors.Blue;
                }
                else if (m.Module1.ActivationStatus == User.ModuleActivationStatus.Available)
                {
                    e.ForegroundColor = Colors.DarkCyan;
                }
                else if (m.Module1.HasUpdate)
                {
                    e.ForegroundColor = Colors.Green;
                }
                else
                {
                    e.ForegroundColor = Colors.Red;
                }
            }
        }

        /// <summary>
        /// Sort precedence: an explicit column replaces the stored one; otherwise the stored one is
        /// reused; a default is set only when nothing is stored yet. A null module list returns
        /// early and leaves the current data store untouched.
        /// </summary>
        public void ReloadModules(GridColumn sortingDescription = null)
        {
            List<ModuleLicense> m = ((ClientActivation)BelviVo.QvxApp.AccountManager.GetActiveSession()).Modules;
            if (m == null) return;
            if (sortingDescription != null)
            {
                sortColumn = sortingDescription;
            }
            else
            {
                if (sortColumn == null)
                {
                    // The column returned for index 4 is stored, so later calls without an
                    // argument skip this default.
                    sortColumn = (listPresenter as ListPresenter).SetSortColumn(4);
                }

            }
            IEnumerable<ModuleLicense> mm;
            if (sortColumn != null)
            {
                // The stored column is expected to be a PresenterGridColumn, because sorting goes
                // through its own SortItems.
                mm = (sortColumn as PresenterExtensions.PresenterGridColumn).SortItems(m);
            }
            else
            {
                mm = m;
            }

            var f = mm;
            // Guards against the sort returning null.
            if (f == null) return;
            // A new collection is built on every call, so the whole data store is replaced rather
            // than updated in place.
            ICollection<ModulesTreeGridItem> items = new List<ModulesTreeGridItem>();
            foreach (ModuleLicense module in f)
            {
                items.Add(new ModulesTreeGridItem(module));
            }
            (listPresenter as TreeGridView).DataStore = new TreeGridItemCollection(items);
        }


        async Task<bool> IPresenterExtra.ProcessSelectionChanged(Selection sel)
        {
            return false;
        }

        void IPresenterExtra.ContextmenuOpening(MenuItemCollection b, ListPresenterItem pli)
        {
            
                // The menu is rebuilt on each opening. For an item that is not a module wrapper it
                // stays empty.
                b.Clear();
                ModuleLicense m = (pli as ModulesTreeGridItem)?.Module;
                if (m == null) return;
                var ButtonMenuItem = new ButtonMenuItem();
                ButtonMenuItem.Text = LanraVia.Localization.AppResources.ActivateAppTitle + ":" + m.Name;
                // Example: a NotActivated module gets Activate enabled and Deactivate disabled,
                // while an Activated trial article gets both disabled.
                ButtonMenuItem.Enabled = m.ActivationStatus == User.ModuleActivationStatus.NotActivated;
                ButtonMenuItem.Click += (sa, sa1) =>
                {
                    // The closure captures m, so the click acts on the license the menu was opened
                    // for, even if the grid reloads in between.
                    activationHandler(m, true);
                };
                b.Add(ButtonMenuItem);

                var ButtonMenuItem2 = new ButtonMenuItem();
                ButtonMenuItem2.Text = LanraVia.Localization.AppResources.DeactivateApp + ":" + m.Name;
                ButtonMenuItem2.Enabled = (m.ActivationStatus == User.ModuleActivationStatus.Activated && !m.IsTrialArticle());
                ButtonMenuItem2.Click += (sa, sa1) =>
                {
                    activationHandler(m, false);
                };
                b.Add(ButtonMenuItem2);         
        }

        void IPresenterExtra.GotFocus() { }

        bool IPresenterExtra.ProcessDoubleClick() { return false; }
        /// <summary>
        /// Callback from the list presenter. Reloading with the new column also stores it for later
        /// reloads.
        /// </summary>
        private void OnSortColumnChanged(GridColumn sortingDescription)
        {
            ReloadModules(sortingDescription);
        }

        [Serializable]
        internal class ModulesTreeGridItem : ListPresenterItem
        {
            /// <summary>
            /// Keeps both a display snapshot, read by cell formatting, and the live license, passed
            /// to the activation handler.
            /// </summary>
            public ModulesTreeGridItem(ModuleLicense module) : base(null)
            {
                Module1 = new Module1(module);
                Module = module;
            }


            public Module1 Module1 { get; private set; }

            public ModuleLicense Module { get; private set; }
        }

        [Serializable]
        internal class Module1
        {
            /// <summary>
            /// Copies the values once, so a row reflects the license as it was at the last reload.
            /// The usage counts become strings, and the five flags come from the license's own
            /// checks.
            /// </summary>
            public Module1(ModuleLicense m)
            {
                Name = m.Name;
                QvArticleNo = m.QvArticleNo;
                OrderStatus = m.OrderStatus;
                Created = m.Created;
                ActivationStatus = m.ActivationStatus;
                MaxUsage = m.MaxUsage.ToString();
                ActUsage = m.ActUsage.ToString();
                ExpireInfo = m.GetExpiryText();
                Serial = m.Serial;
                DownloadLink = m.DownloadLink;
                Isoo = m.IsOrderPlaced();
                IsExpired = m.IsExpiredSoon();
                IsHidden = m.IsWaiting();
                IsPending = m.IsAwaitingActivation();
                HasUpdate = m.CanActivate();
                // The activation status is localized once here rather than on every cell paint.
                AstToString = LanraVia.Localization.LocalizedStrings.LocalizeEnum(ActivationStatus);
                // The order status string is first mapped to a shop status by
                // ModuleLicenseChecker, then localized as an enum.
                OstToString = LanraVia.Localization.LocalizedStrings.LocalizeEnum((Enum)ModuleLicenseChecker.GetShopStatus(OrderStatus));
            }

            public string Name { get; set; }
            public string QvArticleNo { get; set; }
            public string OrderStatus { get; set; }
            public DateTime Created { get; set; }
            public User.ModuleActivationStatus ActivationStatus { get; set; }
            public string MaxUsage { get; set; }
            public string ActUsage { get; set; }
            public string ExpireInfo { get; set; }
            public string Serial { get; set; }
            public string DownloadLink { get; set; }
            public bool Isoo { get; set; }
            public bool IsExpired { get; set; }
            public bool IsHidden { get; set; }
            public bool IsPending { get; set; }
            public bool HasUpdate { get; set; }
            public string AstToString { get; set; }
            public string OstToString { get; set; }

        }
    }
}
