/*
 * Recomputes which editing, export and navigation commands are enabled whenever the selection or
 * focus changes, and offers two fire-and-forget helpers that refresh after new or downloaded
 * items. UpdateCommands records the selection and the focused and active controls in shared
 * fields, shows a status line, then turns selection properties into flags that drive each
 * command's Enabled state.
 */
using System.Collections.Generic;
using BelviVo.Import;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.NetDrop;
using Imaging;

namespace BelviVo.UI {

    public partial class CommandManager : ISelectionUpdater {

        void UpdateCommands ( Selection selection, SelectionCreator focussedcontrol, Control activecontrol ) {
            this._status = $"{selection} ";
            this._status += $"focus: {focussedcontrol}";

            QvxApp.MainWindow.ShowSelectionStatus(this._status);

            this.Selection = selection;
            // The selection is re-tagged with whichever control currently has focus, replacing any
            // earlier creator.
            this.Selection.Creator = focussedcontrol;
            this._focussedControl = focussedcontrol;
            this._acticveControl = activecontrol;

            bool iscloudorftporfile = selection.IsCloudOrFtpOrFile;

            bool isconnection = selection.IsConnection;

            bool issingle = selection.IsSingle;

            bool isfoldersordbs = selection.IsFolders || selection.IsDbs;
            bool isfolders = selection.IsFolders;

            // An empty selection never counts as writable, whatever IsWritable reports.
            bool iswritable = ! selection.IsEmpty && selection.IsWritable;
            bool issamedatatype = selection.IsAllSameDatatype;
            bool isregular = ! selection.IsInternalLayer && ! selection.IsGpsDeviceList && ! selection.IsGpsDevice;

            bool canexportsend = selection.CanExportSend;

            QvxApp.MyLocationManager.UpdateGotoSelection(selection);
            // The general states are set first, so the assignments below take precedence for these
            // particular commands.
            this.UpdateCommandStates(selection);

            this.ShowOnDiskCommand.Enabled = isfoldersordbs && ( ! iscloudorftporfile );

            this.BackupDbCommand.Enabled = selection.IsDbs;
            this.BackupGpsCommand.Enabled = selection.IsGpsDevice;

            bool isnewmark = selection.IsNewMark;

            this.DeleteCommand.Enabled = isregular & issamedatatype & iswritable && ! isnewmark;
            // Rename mirrors Delete, so it must stay after Delete is assigned.
            this.RenameCommand.Enabled = this.DeleteCommand.Enabled;

            this.CutCommand.Enabled = isregular & issamedatatype & iswritable && ! iscloudorftporfile && ! isfolders;

            // Because && binds tighter than ||, CanDownload alone enables Copy, even for a
            // connection or an internal layer.
            this.CopyCommand.Enabled = (isregular && ! isconnection) && issamedatatype || selection.CanDownload;


            this.PasteCommand.Enabled = isregular & issamedatatype & iswritable && CopyPasteSelections.CanPaste(selection);

            this.DuplicateCommand.Enabled = isregular & issamedatatype & iswritable && ! iscloudorftporfile && ! isfolders;

            this.SaveNewCommand.Enabled = isnewmark;

            this.SendCommand.Enabled = canexportsend || QvxApp.NetDropManager.CanNetDrop(selection);
            this.ExportCommand.Enabled = canexportsend || selection.IsPhotos;
            this.PrintListCommand.Enabled = canexportsend;
            // Showing in Xplorer makes no sense when Xplorer already has focus.
            this.ShowInXplorerCommand.Enabled = issingle && ( ! this.FocussedControlIsXplorer ) && ( ! isnewmark );

            this.ShowInMapCommand.Enabled = isregular && ( ! iscloudorftporfile && ( ! isconnection && ( ! isfoldersordbs )));

            this.RemoveFromMapCommand.Enabled = ! iscloudorftporfile && ! isconnection && ! isfoldersordbs && ! selection.IsGpsDeviceList;

            QvxApp.MainWindow.UpdateMacEditCommands();

        }

        /// <summary>
        /// Being async void, any exception escapes to the synchronization context instead of to the
        /// caller.
        /// </summary>
        static async void ProcessSelectionAsync ( Selection destselection )
        {

            await QvxApp.CommandManager.UpdateAfterNew(destselection, true);

        }

        /// <summary>
        /// Only single-folder and category destinations are handled; for any other destination the
        /// downloaded files are left untouched.
        /// </summary>
        static async void ImportDownloadedFilesAsync ( Selection destselection, List<string> downloadedfiles ) {

            if (destselection.IsSingleFolder) {

                await QvxApp.CommandManager.UpdateAfterNew(destselection, true);
            }
            else if (destselection.IsCategories) {

                await ImportDialogs.SetFilesAndDestinationAsync(downloadedfiles.ToArray(), destselection);
            }

        }

    }

}
