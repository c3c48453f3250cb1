#if !QV3

namespace BelviVo.UI
{
    using Nav = LanraVia.Navi;
    using System;
    using System.IO.Ports;
    using Timer = System.Windows.Forms.Timer;
    using System.Speech.Synthesis;
    using System.Threading.Tasks;
    using Eto.Forms;
    using LanraVia;
    using BelviVo.UI.Xplorer;
    using LanraVia.Db;
    using LanraVia.Navi.Profiles;
    using Imaging;

    public partial class CommandManager : ISelectionUpdater
    {
        public async Task showRoute(LanraVia.Db.IMarkEx markex, LanraVia.ReportProgressDelegate progress, bool save)
        {
            var trackex = (RouteEx)markex;
            var job = new RouteJob { Owner = this, routex = trackex };
            if (!Profile.IsOk(trackex.Profile, out var er))
            {
                Helper.ShowMessage(markex.Mark.Name + StringResources.Lookup(15008) + er, MessageBoxType.Warning);
                return;
            }

            var modules = ModuleLicenseChecker.GetProfileModules(trackex.Profile);
            var modules_invalid = !QvxApp.AccountManager.ValidateModules(modules);

            trackex.NeedRecalc = true;

            var progress_report = progress ?? new LanraVia.ReportProgressDelegate(QvxApp.MainWindow.ShowStatus);

            QvxApp.XplorerManager.InfoDialogs.OpenDetails(markex);

            bool recalculate_needed = !trackex.AutoCalcRoute;
            if (modules_invalid)
            {
                recalculate_needed = true;
            }

            var res = await trackex.CalculateAsync(progress_report, recalculate_needed);

            if (res.ResultOk)
            {
                if (save
                    && trackex.Mark.Id != 0
                )
                {
                    trackex.Save(true);
                }

                await Application.Instance.Invoke<Task>(job.UpdateRouteAsync);
                return;
            }

            if (res.IsError)
            {
                Helper.ShowMessage(markex.Mark.Name + StringResources.Lookup(15008) + res.Error.Message, MessageBoxType.Warning);
                Application.Instance.Invoke(CachedCommands.Default.UndoFromCommand);
                return;
            }

            Helper.ShowMessage(markex.Mark.Name + StringResources.Lookup(15008) + res.ResultSummary, MessageBoxType.Warning);
            Application.Instance.Invoke(CachedCommands.Default.UndoLastChange);
        }
        public async void ShowRouteAsync(LanraVia.Db.IMarkEx markex, bool forcefullsave = false, bool fullsavenotrequired = false)
        {
            var updater = new MarkChangeUpdater { Owner = this, markex = markex };
            QvxApp.XplorerManager.InfoDialogs.OpenDetails(markex);

            var stats_changed = LanraVia.Db.Statistic.StatsManager.UpdateTrackStatistic(markex.Mark, (markex as LanraVia.Db.TrackEx).Track);

            await markex.Save(forcefullsave || (stats_changed && !fullsavenotrequired));

            await Application.Instance.Invoke<Task>(updater.UpdateMarkAsync);
        }
    }
}
#endif
