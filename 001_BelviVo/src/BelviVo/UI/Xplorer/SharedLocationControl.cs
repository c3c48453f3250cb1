/*
 * A details tab that shows and edits four flag bits and the shared status of the marks selected in
 * a DetailsControl, and offers update and track-download actions for them. The layout is built
 * lazily through CreateLayout, so Refresh and SaveChanges do nothing until it exists. Refresh
 * reads the selection's flags into the checkboxes, and SaveChanges writes the checkbox values back
 * into each mark's Flags. Both button handlers report progress through one shared progress
 * control.
 */
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelviVo.UI.Xplorer
{
    public class SharedLocationControl : LazyTabPage, IDetails
    {
        DetailsControl _details;

        LabelCheckbox chkSavetracklog;
        LabelCheckbox chkCenter, chkSpeed, chkSayName;

        LabelTextbox txtInfo;
        SyncButton btnDownloadTrack;
        ReportProgressControl _progress;

        public SharedLocationControl(DetailsControl details)
        {
            _details = details;
            Text = AppResources.TextShared;
            // The checkboxes, text box, buttons and progress control stay null until this function
            // runs, which is why other methods check NeedLazyLoad first.
            CreateContentFunc = CreateLayout;
        }

        void ChkChanged(Eto.Forms.Control s)
        {
            // Any checkbox edit asks the owning details control to update from the current
            // selection.
            _details.UpdateFromSelection(true, true);
        }

        internal override void LazyLoad()
        {
            base.LazyLoad();
            // Refresh comes after base.LazyLoad, so that it sees the controls created by the
            // layout.
            Refresh();
        }

        List<Eto.Forms.Command> IDetails.ToolbarCommands => new List<Eto.Forms.Command>();

        public void Refresh()
        {
            if (NeedLazyLoad)
                return;

            // Clears any earlier progress state each time the selection is shown again.
            _progress.ReportProgress("", eReportStatus.Done);

            // The download handler reads only the first selected item, so it is enabled only for a
            // single selection.
            btnDownloadTrack.Enabled = _details._selection.IsSingle;

            // Distinct reduces the selection to at most two values for this bit: one entry when
            // every mark agrees, both true and false when the selection is mixed.
            List<bool> avail_center = _details._selection.Select(s => HelperX.IsFlagSet(s.Mark.Flags, 8)).Distinct().ToList();
            chkCenter.SetFromBools(avail_center);

            List<bool> avail_name = _details._selection.Select(s => HelperX.IsFlagSet(s.Mark.Flags, 131072)).Distinct().ToList();
            chkSayName.SetFromBools(avail_name);

            List<bool> avail_savetracklog = _details._selection.Select(s => HelperX.IsFlagSet(s.Mark.Flags, 4)).Distinct().ToList();
            chkSavetracklog.SetFromBools(avail_savetracklog);

            List<bool> avail_speed = _details._selection.Select(s => HelperX.IsFlagSet(s.Mark.Flags, 524288)).Distinct().ToList();
            chkSpeed.SetFromBools(avail_speed);

            // Shared statuses are collected the same way, so identical statuses across marks
            // appear only once.
            List<string> names = _details._selection.Select(s => (s.Mark as Waypoint).SharedStatus).Distinct().ToList();

            txtInfo.SetTextFromValues(names);
        }

        public void SaveChanges(ref WhatsChanging changes)
        {
            if (NeedLazyLoad)
                return;

            // Each checkbox writes its bit only when it holds a value, so a checkbox without one
            // leaves that bit of every mark unchanged.
            foreach (IMarkEx wpex in _details._selection)
            {
                int flags = wpex.Mark.Flags;

                if (chkCenter.HasValue)
                {
                    HelperX.FlagSet(ref flags, 8, chkCenter.Value.Value);
                }

                if (chkSayName.HasValue)
                {
                    HelperX.FlagSet(ref flags, 131072, chkSayName.Value.Value);
                }

                if (chkSavetracklog.HasValue)
                {
                    HelperX.FlagSet(ref flags, 4, chkSavetracklog.Value.Value);
                }

                if (chkSpeed.HasValue)
                {
                    HelperX.FlagSet(ref flags, 524288, chkSpeed.Value.Value);
                }

                // Flags is edited in a local copy and assigned back once, after all four bits are
                // applied.
                wpex.Mark.Flags = flags;
            }
        }

        Eto.Forms.Control CreateLayout()
        {
            chkSavetracklog = new LabelCheckbox(AppResources.SaveTracklog);
            chkSavetracklog.OnNewValue += ChkChanged;

            chkCenter = new LabelCheckbox(AppResources.CenterOnNewLocation);
            chkCenter.OnNewValue += ChkChanged;

            chkSpeed = new LabelCheckbox(AppResources.ParameterSpeed);
            chkSpeed.OnNewValue += ChkChanged;

            chkSayName = new LabelCheckbox(AppResources.SharedNewLocationSayName);
            chkSayName.OnNewValue += ChkChanged;

            txtInfo = new LabelTextbox(StringResources.aJl2(36636), "", 40, 0, true);

            _progress = new ReportProgressControl(false, false, false);

            SyncButton btnUpdate = new SyncButton { Text = AppResources.TextUpdate };
            btnUpdate.Click += UpdateClicked;

            btnDownloadTrack = new SyncButton();
            btnDownloadTrack.Text = StringResources.aJl2(36652);
            btnDownloadTrack.Visible = false;
            btnDownloadTrack.Click += DownloadTrackClicked;

            return StandardLayouts.CreateTableFromRows(
                    chkSavetracklog,
                    chkCenter,
                    chkSpeed,
                    chkSayName,
                    StandardLayouts.CreateHorizontalStack(btnUpdate, btnDownloadTrack, _progress, 6, new Eto.Drawing.Padding(0, 6, 0, 6)),
                    txtInfo
                    );
        }

        async void UpdateClicked(object s, EventArgs e)
        {
            // Waypoints are updated one after another; each await finishes before the next update
            // starts.
            foreach (IMarkEx sharedwp in _details._selection)
            {
                await QvxApp.LiveManager.UpdateWaypointAsync(sharedwp as WaypointEx, _progress.ReportProgress);
            }
        }

        async void DownloadTrackClicked(object s, EventArgs e)
        {
            // Track data is requested from 300 days before the start of the current day.
            DateTime fromdate = DateTime.Today - TimeSpan.FromDays(300);

            WaypointEx wpex = _details._selection.MarkExFirstItem as WaypointEx;

            ViewModel viewmodel = wpex.Viewmodel;

            // The track name joins the mark's name, a separator text and the start date. The
            // category is looked up or created in the waypoint's own view model.
            Track track = new Track { Name = wpex.Mark.Name + StringResources.aJl2(158) + HelperX.DateToString(fromdate, false),
                IdCat = viewmodel.GetOrCreateCategorieId(StringResources.aJl2(223108), EnumsConsts.eDatatypes.track),
                Visible = true,
                Datetime = DateTime.UtcNow
            };

            DefaultStyles.ApplyDefaultStyle(DefaultStyles.StyleTypes.TracklogStyle, track);

            TrackEx newtrackex = new TrackEx(track, viewmodel);

            // The download runs through Task.Run, and the details dialog for the new track opens
            // only once the download has finished.
            await Task.Run(async () => await QvxApp.LiveManager.DownloadTrackAsync(wpex, newtrackex, fromdate, _progress.ReportProgress));

            ((InfoDialogManager)QvxApp.XplorerManager.InfoDialogs).ShowDetailsFor(newtrackex, null, null, Type.GetTypeFromHandle(TypeResolver.bvQyaC(33555866)), null, null);
        }
    }

}
