/*
 * Handles the toolbar's add and import buttons and reselects a tree item on reload. What adding
 * does depends on the selection. A single map category opens a map picker, then shows details for
 * the picked maps. Any other single category creates and opens a new mark. Anything else runs the
 * general add dialog.
 */
using System;
using System.Threading.Tasks;
using Eto.Forms;
using Imaging;
using LanraVia.Db;
using LanraVia.Localization;
using LanraVia.Navi.Profiles;
using BelviVo.Database;
using BelviVo.Import;
using BelviVo.UI.Xplorer.Dialogs;

namespace BelviVo.UI.Xplorer
{
    public partial class XplorerControlWithToolbar : TableLayout, IControl, ISelectionUpdater
    {
        #pragma warning disable 4014
        private async void ButtonAdd_Click(object sender, EventArgs e)
        {
            try
            {
                if (Selection.IsSingleCategorie)
                {
                    IMark newMark = null;
                    if (Selection.CategorieDatatype == EnumsConsts.eDatatypes.Map)
                    {
                        var selHelper = await Dialogs.AddMap.SelectMapAsync(Selection);
                        // Details open only when the picker returns at least one map; otherwise
                        // nothing further happens.
                        if (selHelper != null && selHelper.Count > 0)
                        {
                            var title = String.Format(AppResources.NewMarkHint, DbHelper.DatatypeToString(Selection.CategorieDatatype));
                            ((InfoDialogManager)QvxApp.XplorerManager.InfoDialogs).ShowDetailsDialog(selHelper, null, title, typeof(DetailsControl), null, null, null);
                        }
                    }
                    else
                    {
                        var title = DbHelper.NewRecord(Selection.CategorieDatatype);
                        newMark = DbHelper.NewMark(Selection.MarkFirstItem as Categorie, title, null);
                        // Routes get a profile built from the current navigation settings (profile
                        // flags, router database, truck) before being wrapped.
                        if (newMark is Route)
                        {
                            var profile = new Profile(QvxApp.Settings.Navi.ProfileFlags, QvxApp.Settings.Navi.RouterDb,
                                QvxApp.Settings.Navi.Truck);
                            ((Route)newMark).Profile = profile;
                        }

                        // Wrapping uses the selection's destination view model, and the wrapper's
                        // datatype supplies the hint text for the details dialog.
                        IMarkEx newMarkEx = (IMarkEx)DbHelper.NewMarkEx(newMark, Selection.DestViewmodel, null, null);
                        var hint = String.Format(AppResources.NewMarkHint, DbHelper.DatatypeToString(newMarkEx.Datatype));
                        ((InfoDialogManager)QvxApp.XplorerManager.InfoDialogs).ShowDetailsFor(newMarkEx, null, hint, null, null, DelegateCache.Instance.Noop);
                    }
                }
                else
                {
                    // This path handles multiple or non-category selections and passes a callback
                    // that refreshes the selection afterwards.
                    await Dialogs.Add.ShowAddDialogAsync(Selection, DelegateCache.Instance.RefreshSelectionAsync);
                }
            }
            catch (Exception)
            {
            }

        }
#pragma warning restore 4014

        private async void ButtonImport_Click(object sender, EventArgs e)
        {
            await ImportDialogs.ImportDataDialog(Selection);
        }

        private async Task Reload(UID content)
        {
            // Without a uid, the stored current tree uid is rebuilt through the database factory.
            // If that also gives null, the root node is selected instead, with true rather than
            // false as the last argument.
            if (content == null)
                content = (UID)CreateUid(QvxApp.Settings.XPlorer.TreeCurrentUid, GetDatabaseFactory());
            if (content != null)
                await TreeControl.SelectItemAsync(content, null, false);
            else
                await TreeControl.SelectItemAsync(GetConnectionManager().RootNodeUid, null, true);
        }
    }

}
