/*
 * Keeps the open explorer controls. It numbers each new control and docks it into the shared
 * panel, saves the active tree selection to the explorer settings, and passes marks to the active
 * explorer. Both mark methods first create an explorer if none exists, then resync the main
 * window's explorer command.
 */
using System;
using System.Threading.Tasks;
using LanraVia.Db;
using BelviVo.Settings;

namespace BelviVo.UI.Xplorer
{
    public class XplorerManager : AllControls<XplorerControlWithToolbar>
    {
        private readonly InfoDialogManager _infoDialogs;
        internal static XplorerManager Instance;

        public InfoDialogManager InfoDialogs => _infoDialogs;

        public XplorerManager()
        {
            _infoDialogs = new InfoDialogManager();
            ListColumns.Initialize(QvxApp.Settings.XPlorer.ListDatatypeColumns);
        }

        public override async Task<XplorerControlWithToolbar> CreateNew(UID content = null)
        {
            var xplorer = await base.CreateNew(content);

            // IndexOf is zero-based, so one is added for the title: a control at index 2 gets 3
            // after the resource string.
            var count = IndexOf(xplorer) + 1;
            xplorer.Title = Strings.Res_228164 + count.ToString();

            ((MultiControlPanel)ControlContainer).AddControl(xplorer, int.MaxValue);

            return xplorer;
        }

        // XPLORERR - LoadSettings
        public override void LoadSettings(int index, XplorerControlWithToolbar xplorer)
        {
        }

        // XPLORERR - SaveSettings
        public override void SaveSettings()
        {
            XPlorerSettings xplorerSettings = QvxApp.Settings.XPlorer;
            
            // With no controls, nothing is read and the stored uid stays as it was.
            if (IsEmpty)
                return;

            var selection = (Active.TreeControl as TreeControl)._selection;

            if (selection.IsCloudOrFtpOrFile)
                return;

            // Only folder or database selections, or ones with a proper view model, are stored;
            // any other selection keeps the old value.
            if (!selection.IsFolders && !selection.IsDbs && !selection.HasProperViewmodel)
                return;

            xplorerSettings.TreeCurrentUid = selection.UidFirstItem.ToStringRelativePath(QvxApp.DatabaseFactory);
        }

        public void CloseAllControls()
        {
            foreach (var xplorer in this)
                xplorer.Close();
        }


        // XPLORER - async
        public async Task ProcessMarkAsync(IMarkEx markex)
        {
            // Invoke runs the lambda on the UI thread and returns its Task, which is awaited so
            // callers wait for the update and the resync.
            await Eto.Forms.Application.Instance.Invoke<Task>(async () =>
            {
                if (IsEmpty)
                    await CreateNew(null);

                var msg = Active.UpdateAfterNew(markex);
                await msg;
                QvxApp.MainWindow.SyncXplorerCommand();
            });
        }


        // XPLORER - async
        public async Task SelectMarkAsync(IMarkEx markex)
        {
            if (IsEmpty)
            {
                // When the list is empty, the new explorer opens directly on the mark's UID
                // instead of being updated afterwards.
                await CreateNew(LanraVia.Db.UID.Create(markex));
            }
            else
            {
                var msg = Active.UpdateAfterNew(markex);
                await msg;
            }

            QvxApp.MainWindow.SyncXplorerCommand();
        }
    }
}
