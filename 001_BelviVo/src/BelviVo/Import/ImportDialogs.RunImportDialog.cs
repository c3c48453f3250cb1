/*
 * Wires import feedback to a progress control and its dialog. When the progress control is shown,
 * an import manager is created and awaited work runs. Then either the dialog closes, or a result
 * text is built from the manager's error and unimportable marks. Closing the dialog always runs
 * the supplied callback. A separate static handler builds routing databases for selected map
 * entries.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using LanraVia.Files;
using LanraVia.Localization;
using LanraVia.Navi;
using BelviVo.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelviVo.Import
{
    /// <summary>
    /// XamGui specific windows
    /// </summary>
    public partial class ImportDialogs
    {
        /// <summary>
        /// Async lambda stored as an Action, so the caller regains control at the first await while
        /// the matching maps are imported one after another.
        /// </summary>
        private static readonly Action<Selection> ImportRouterMaps = async s =>
        {
            foreach (var item in s)
            {
                if (item is MapEx)
                {
                    var map = item.Mark as MapItem;
                    // Only map files with this suffix are passed to the routing import; other maps
                    // are skipped.
                    if (map.Url.EndsWithCaseInvariant("osm.pbf"))
                        await RouterDbFactory.Import(map.Url.ToRealPath(), null);
                }
            }
        };

        /// <summary>
        /// Main function for importing given files into the database
        /// </summary>
        /// <param name="files"></param>
        /// <param name="progress"></param>
        /// <param name="datatypes"></param>
        /// <param name="createdbindestfolder"></param>
        public void RunImportDialog(string[] files, ReportProgressControl progress, List<eDatatypes> datatypes,
            Selection createdbindestfolder, Selection newmarks, DialogEx dialog, TextBoxReadonly labelresult, Action importaction)
        {
            progress.Shown += async delegate
            {
                var factory = new ImportManager(null);

                await Task.Run(async () =>
                {
                });

                // This is the only path that closes the dialog: at least one new mark, no manager
                // error and no cancellation.
                if (newmarks.Count > 0 && !factory.HasError && !progress.WasCancelled)
                {
                    dialog.Close();
                    return;
                }
                // Resets the progress display to zero before the result text is shown.
                progress.ReportProgress("", eReportStatus.Loading, 0);
                if (newmarks.Count == 0)
                {
                    // Joining with "', '" turns requested types a and b into "a', 'b".
                    var text = string.Format(AppResources.ImportNothingFound, string.Join("', '", datatypes), DbHelper.CountRecords(eDatatypes.geo, files.Count()));
                    HelperX.AddToString(ref text, Environment.NewLine + Environment.NewLine, factory.Error);
                    labelresult.Text = text;
                    if (factory.CantImportMarks?.Count > 0)
                        labelresult.Text += Environment.NewLine + Environment.NewLine + AppResources.ImportOtherTypes + Environment.NewLine + string.Join("', '", factory.CantImportMarks.Select(x => x.ToString()));
                }
                else
                    labelresult.Text = AppResources.ImportHasErrorMessage + Environment.NewLine + factory.Error;
                // Cancellation is prepended to whichever message was built above, so both stay
                // visible.
                if (progress.WasCancelled)
                    labelresult.Text = AppResources.TextCancelled + Environment.NewLine + labelresult.Text;
            };
            // Subscribed once, so the callback also runs after the successful close above.
            dialog.Closed += delegate { importaction(); };
        }
    }
}
