/*
 * Runs the import dialog's asynchronous work as explicit async state machines. The worker machine
 * walks the dialog's file list, reports progress for each file, and tries every listed datatype
 * through the factory's ImportFileAsync. It collects the resulting marks either from the factory's
 * imported marks or by opening a database mark in a destination folder. The view's handlers start
 * their own machines: browse picks a start folder, import runs one CheckedItemWorker per checked
 * box in turn and then shows a summary, and closing hands the gathered _files to
 * SetFilesAndDestinationAsync. State -1 means running, 0 means suspended on an await, and -2 means
 * finished.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using BelviVo.UI;
using BelviVo.UI.Xplorer.Dialogs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace BelviVo.Import;

public partial class ImportDialogs
{
	private sealed partial class ImportWorker
	{
		internal partial struct ImportWorkerStateMachine : IAsyncStateMachine
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			void IAsyncStateMachine.MoveNext()
			{
				// A value of 0 means this call resumes after an awaited import, so setup and the
				// per-file steps are skipped and control goes straight back into the datatype
				// loop.
				int num = state;
				ImportWorker worker = owner;
				try
				{
					if (num != 0)
					{
						// The file array is held in a field so it survives suspension between
						// calls.
						files2 = worker.dialogState.files;
						fileIndex = 0;
					}
					// The num == 0 test lets a resumed call re-enter the loop body without
					// re-checking or advancing the file index.
					while (num == 0 || fileIndex < files2.Length)
					{
						if (num != 0)
						{
							currentFile = files2[fileIndex];
							// The counter counts files started, so the third of ten files reports
							// 3 against a total of 10.
							worker.progressValue += 1f;
							string message = string.Format(Imaging.StringResources.aJl2(231734), worker.progressValue, worker.dialogState.files.Count()) + currentFile;
							// A false return from ReportProgress stops the whole import, and the
							// machine then completes normally.
							if (!worker.dialogState.progress.ReportProgress(message, eReportStatus.InProgress, 0))
							{
								break;
							}
							// A fresh enumerator is taken for each file, so every datatype in the
							// list is tried against each file.
							datatypeEnumerator = worker.dialogState.datatypes.GetEnumerator();
						}
						try
						{
							while (true)
							{
								TaskAwaiter<bool> taskAwaiter;
								if (num == 0)
								{
									// This restores the awaiter saved before suspension and clears
									// the field, then marks the machine as running again.
									taskAwaiter = fileAwaiter;
									fileAwaiter = default(TaskAwaiter<bool>);
									num = (state = -1);
								}
								else
								{
									if (!datatypeEnumerator.MoveNext())
									{
										break;
									}
									eDatatypes current = datatypeEnumerator.Current;
									// Each datatype is tried in turn. Later datatypes are still
									// tried after one succeeds.
									taskAwaiter = worker.factory.ImportFileAsync(currentFile, current, null, null, false).GetAwaiter();
									if (!taskAwaiter.IsCompleted)
									{
										// The awaiter and state 0 are stored before the
										// continuation is registered, so the resumed call finds
										// them. Returning with num at 0 skips the enumerator
										// dispose in the finally.
										num = (state = 0);
										fileAwaiter = taskAwaiter;
										builder.AwaitUnsafeOnCompleted(ref taskAwaiter, ref this);
										return;
									}
								}
								// A false result adds no marks for this datatype.
								if (taskAwaiter.GetResult())
								{
									// With no destination folder, marks come from ImportedMarks,
									// which may be null. Otherwise the file is opened as a
									// database mark in createdbindestfolder, and a null result is
									// skipped.
									if (worker.dialogState.createdbindestfolder == null)
									{
										var importedMarks = worker.factory.ImportedMarks;
										if (importedMarks != null)
										{
											worker.dialogState.newmarks.AddRange(importedMarks);
										}
									}
									else
									{
										IMarkEx item = worker.factory.OpenDatabaseMark(currentFile, worker.dialogState.createdbindestfolder, null);
										if (item != null)
										{
											worker.dialogState.newmarks.Add(item);
										}
									}
								}
							}
						}
						finally
						{
							// The enumerator is disposed only when the loop really ends, by normal
							// exit or exception, and not while suspended.
							if (num < 0)
							{
								datatypeEnumerator.Dispose();
							}
						}
						// Per-file fields are cleared before the next file starts.
						datatypeEnumerator = default(List<eDatatypes>.Enumerator);
						currentFile = null;
						fileIndex++;
					}
					files2 = null;
				}
				catch (Exception ex)
				{
					// A failure ends the machine and passes the exception to the builder instead
					// of throwing it to the caller.
					state = -2;
					builder.SetException(ex);
					return;
				}
				state = -2;
				builder.SetResult();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
				builder.SetStateMachine(stateMachine);
			}
		}
	}

	private sealed partial class ImportDialogView
	{
		/// <summary>
		/// Each box's Tag holds the filter string and its text the label, both read by the import
		/// handler.
		/// </summary>
		public List<CheckBox> chkAll;

		public CheckBox chkSelectAll;

		public DialogEx dialog;

		/// <summary>
		/// Set by the browse handler and checked by the import handler before any work starts.
		/// </summary>
		public string startfolder;

		public Label lblFolder;

		public TextBoxReadonly txtResults;

		public ReportProgressControl progress;

		/// <summary>
		/// Filled during an import run and read when the dialog closes.
		/// </summary>
		public List<string> _files;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ImportDialogView()
		{
			Imaging.Bootstrap.HvQyAz();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnSelectAllChanged(object s, EventArgs e)
		{
			foreach (CheckBox chk in chkAll)
			{
				chk.Checked = chkSelectAll.Checked;
			}
		}

		[AsyncStateMachine(typeof(BrowseFolderStateMachine))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnBrowseClicked(object s1, EventArgs b1)
		{
			// Each handler starts a fresh machine in state -1. The builder runs it synchronously
			// until the first await that has not completed.
			BrowseFolderStateMachine stateMachine = default(BrowseFolderStateMachine);
			stateMachine.builder = AsyncVoidMethodBuilder.Create();
			stateMachine.owner = this;
			stateMachine.state = -1;
			stateMachine.builder.Start(ref stateMachine);
		}

		[AsyncStateMachine(typeof(ImportRunStateMachine))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnImportClicked(object s1, EventArgs b1)
		{
			ImportRunStateMachine stateMachine = default(ImportRunStateMachine);
			stateMachine.Builder = AsyncVoidMethodBuilder.Create();
			stateMachine.owner = this;
			stateMachine.state = -1;
			stateMachine.Builder.Start(ref stateMachine);
		}

		[AsyncStateMachine(typeof(DialogClosingStateMachine))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnDialogClosing()
		{
			DialogClosingStateMachine stateMachine = default(DialogClosingStateMachine);
			stateMachine.Builder = AsyncVoidMethodBuilder.Create();
			stateMachine.StateOwner = this;
			stateMachine.State = -1;
			stateMachine.Builder.Start(ref stateMachine);
		}

		[StructLayout(LayoutKind.Auto)]
		internal struct BrowseFolderStateMachine : IAsyncStateMachine
		{
			public int state;

			public AsyncVoidMethodBuilder builder;

			public ImportDialogView owner;

			[MethodImpl(MethodImplOptions.NoInlining)]
			void IAsyncStateMachine.MoveNext()
			{
				ImportDialogView view = owner;
				try
				{
					// A null result means no folder was chosen, so the current start folder is
					// kept. This machine has no await and finishes in one call.
					string text = SelectFolderDialogEx.SelectFolder(FileDialogPurpose.ImportDbs, Imaging.StringResources.aJl2(231760), null, view.dialog);
					if (text != null)
					{
						view.startfolder = text;
						view.lblFolder.Text = text;
					}
				}
				catch (Exception exception)
				{
					state = -2;
					builder.SetException(exception);
					return;
				}
				state = -2;
				builder.SetResult();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
				builder.SetStateMachine(stateMachine);
			}
		}

		[StructLayout(LayoutKind.Auto)]
		internal partial struct ImportRunStateMachine : IAsyncStateMachine
		{
			public int state;

			public AsyncVoidMethodBuilder Builder;

			public ImportDialogView owner;

			private List<CheckBox>.Enumerator checkBoxEnumerator;

			private TaskAwaiter awaiter;

			private static object Anchor;

			[MethodImpl(MethodImplOptions.NoInlining)]
			void IAsyncStateMachine.MoveNext()
			{
				int num = state;
				ImportDialogView view = owner;
				try
				{
					// On first entry, an empty or missing start folder puts a message in
					// txtResults and ends the run without importing.
					if (num != 0 && (IsEmptyPath(view.startfolder) || !DirectoryExists(view.startfolder)))
					{
						SetTextValue(view.txtResults, Imaging.StringResources.aJl2(231828));
					}
					else
					{
						if (num != 0)
						{
							// Progress and summary are reset and the default button is disabled
							// for the run. A new list discards any earlier results.
							view.progress.ReportProgress("", eReportStatus.Completed, 0);
							SetSummary(view.progress, "");
							SetTextValue(view.txtResults, GetSummary(view.progress));
							SetEnabled(GetDefaultButton(view.dialog), false);
							view._files = new List<string>();
							checkBoxEnumerator = view.chkAll.GetEnumerator();
						}
						try
						{
							while (true)
							{
								TaskAwaiter taskAwaiter;
								if (num == 0)
								{
									taskAwaiter = awaiter;
									awaiter = default(TaskAwaiter);
									num = (state = -1);
								}
								else
								{
									if (!checkBoxEnumerator.MoveNext())
									{
										break;
									}
									CheckBox chk = checkBoxEnumerator.Current;
									if (!chk.Checked.Value)
									{
										continue;
									}
									// Each checked box gets its own worker carrying its filter and
									// label. ImportFiles runs on the thread pool, and each task is
									// awaited before the next box is looked at.
									CheckedItemWorker worker = new CheckedItemWorker();
									worker.Owner = view;
									worker.filter = (string)chk.Tag;
									worker.label = (string)GetText(chk);
									taskAwaiter = Task.Run(new Action(worker.ImportFiles)).GetAwaiter();
									if (!taskAwaiter.IsCompleted)
									{
										num = (state = 0);
										awaiter = taskAwaiter;
										Builder.AwaitUnsafeOnCompleted(ref taskAwaiter, ref this);
										return;
									}
								}
								// An exception from ImportFiles surfaces here and ends the run
								// through the catch, so the final summary below is skipped.
								taskAwaiter.GetResult();
							}
						}
						finally
						{
							if (num < 0)
							{
								checkBoxEnumerator.Dispose();
							}
						}
						checkBoxEnumerator = default(List<CheckBox>.Enumerator);
						// The first report gives the number of files gathered, and the blank
						// completed report follows it before the summary is copied to txtResults.
						view.progress.ReportProgress((string)ConcatStrings(GetResourceString(231894), view._files.Count.ToString()), eReportStatus.Completed, 0);
						view.progress.ReportProgress("", eReportStatus.Completed, 0);
						SetTextValue(view.txtResults, GetSummary(view.progress));
						// The default button comes back only if at least one file was found; with
						// zero files it stays disabled.
						SetEnabled(GetDefaultButton(view.dialog), GetListCount(view._files) > 0);
					}
				}
				catch (Exception exception)
				{
					state = -2;
					Builder.SetException(exception);
					return;
				}
				state = -2;
				Builder.SetResult();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
				Builder.SetStateMachine(stateMachine);
			}
		}

		[StructLayout(LayoutKind.Auto)]
		internal struct DialogClosingStateMachine : IAsyncStateMachine
		{
			public int State;

			public AsyncVoidMethodBuilder Builder;

			public ImportDialogView StateOwner;

			private TaskAwaiter awaiter;

			[MethodImpl(MethodImplOptions.NoInlining)]
			void IAsyncStateMachine.MoveNext()
			{
				int num = State;
				ImportDialogView view = StateOwner;
				try
				{
					TaskAwaiter taskAwaiter;
					if (num != 0)
					{
						// The files gathered by the search go into the default destination.
						taskAwaiter = SetFilesAndDestinationAsync(view._files.ToArray(), DefaultDest).GetAwaiter();
						if (!taskAwaiter.IsCompleted)
						{
							num = (State = 0);
							awaiter = taskAwaiter;
							Builder.AwaitUnsafeOnCompleted(ref taskAwaiter, ref this);
							return;
						}
					}
					else
					{
						taskAwaiter = awaiter;
						awaiter = default(TaskAwaiter);
						num = (State = -1);
					}
					// Any failure from SetFilesAndDestinationAsync is rethrown here and passed to
					// the builder.
					taskAwaiter.GetResult();
				}
				catch (Exception exception)
				{
					State = -2;
					Builder.SetException(exception);
					return;
				}
				State = -2;
				Builder.SetResult();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
				Builder.SetStateMachine(stateMachine);
			}
		}
	}
}
