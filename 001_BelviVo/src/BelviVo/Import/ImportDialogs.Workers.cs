using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Localization;
using BelviVo.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using static LanraVia.Db.EnumsConsts;

namespace BelviVo.Import
{
    public partial class ImportDialogs
    {
        /// <summary>
        /// What the import dialog of ImportElementsDialog works on: the files, the data types asked
        /// for, the controls of the dialog and the selection the new entries go into.
        /// </summary>
        private sealed class ImportDialogState
        {
            public string[] files;
            public List<eDatatypes> datatypes;
            public Selection createdbindestfolder;
            public ReportProgressControl progress;
            public TextBoxReadonly labelresult;
            public DialogEx dialog;
            public Selection newmarks;
            public Action importaction;

            internal void OnImportRequested(object s, EventArgs e)
            {
                importaction();
            }

            internal async void RunImport()
            {
                var worker = new ImportWorker { dialogState = this, factory = new ImportManager(null) };

                await Task.Run(worker.ImportFilesAsync);

                // Closes only on a clean success: new items, no error and no cancellation.
                // Otherwise the dialog stays open so the result text below can be read.
                if (newmarks.Count > 0 && !worker.factory.HasError && !progress.WasCancelled)
                {
                    dialog.Close();
                    return;
                }
                progress.ReportProgress("", eReportStatus.Loading, 0);
                if (newmarks.Count == 0)
                {
                    var text = string.Format(AppResources.ImportNothingFound, string.Join("', '", datatypes), DbHelper.CountRecords(eDatatypes.geo, files.Count()));
                    HelperX.AddToString(ref text, Environment.NewLine + Environment.NewLine, worker.factory.Error);
                    labelresult.Text = text;
                    if (worker.factory.CantImportMarks?.Count > 0)
                        labelresult.Text += Environment.NewLine + Environment.NewLine + AppResources.ImportOtherTypes + Environment.NewLine + string.Join("', '", worker.factory.CantImportMarks.Select(x => x.ToString()));
                }
                else
                    labelresult.Text = AppResources.ImportHasErrorMessage + Environment.NewLine + worker.factory.Error;
                if (progress.WasCancelled)
                    labelresult.Text = AppResources.TextCancelled + Environment.NewLine + labelresult.Text;
            }
        }

        /// <summary>
        /// Reads the files of an import dialog one after the other with every data type asked for.
        /// </summary>
        private sealed partial class ImportWorker
        {
            public ImportDialogState dialogState;
            public ImportManager factory;
            public float progressValue;

            [AsyncStateMachine(typeof(ImportWorkerStateMachine))]
            internal Task ImportFilesAsync()
            {
                ImportWorkerStateMachine stateMachine = default(ImportWorkerStateMachine);
                stateMachine.builder = AsyncTaskMethodBuilder.Create();
                stateMachine.owner = this;
                stateMachine.state = -1;
                stateMachine.builder.Start(ref stateMachine);
                return stateMachine.builder.Task;
            }

            internal partial struct ImportWorkerStateMachine
            {
                public int state;
                public AsyncTaskMethodBuilder builder;
                public ImportWorker owner;
                private string[] files2;
                private int fileIndex;
                private string currentFile;
                private List<eDatatypes>.Enumerator datatypeEnumerator;
                private TaskAwaiter<bool> fileAwaiter;
            }
        }

        /// <summary>
        /// The handlers the import dialogs share: the path of a found file and the refresh of a
        /// selection after its imported entries were saved.
        /// </summary>
        private sealed class ImportHandlers
        {
            public static readonly ImportHandlers SharedInstance = new ImportHandlers();
            public static Action<Selection> SelectionRefresh;

            internal string GetFilePath(FileProperties f)
            {
                return f.LocalPathFile;
            }

            internal async void ProcessSelectionAsync(Selection s)
            {
                await QvxApp.CommandManager.UpdateAfterNew(s, true);
            }
        }

        private sealed partial class ImportDialogView
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsEmptyPath(string path)
            {
                return string.IsNullOrEmpty(path);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool DirectoryExists(string path)
            {
                return System.IO.Directory.Exists(path);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetTextValue(object control, object text)
            {
                ((Eto.Forms.TextControl)control).Text = (string)text;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetSummary(object progress, object summary)
            {
                ((ReportProgressControl)progress).Summary = (string)summary;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetSummary(object progress)
            {
                return ((ReportProgressControl)progress).Summary;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetDefaultButton(object dialog)
            {
                return ((DialogEx)dialog).DefaultButton;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetEnabled(object control, bool enabled)
            {
                ((Eto.Forms.Control)control).Enabled = enabled;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetText(object control)
            {
                return ((Eto.Forms.TextControl)control).Text;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ConcatStrings(object first, object second)
            {
                return string.Concat((string)first, (string)second);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetResourceString(int id)
            {
                return Imaging.StringResources.aJl2(id);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetListCount(List<string> list)
            {
                return list.Count;
            }
        }
    }
}
