/*
 * Wraps a package file as a list row that shows its name, date/category/size and info text.
 * Reading WebIcon starts a thumbnail download in the background. When the download ends, the row
 * joins a static list shared by all rows. A single static UI timer then reloads every queued row
 * in its parent list on the next tick, so refreshes from many downloads are batched.
 */
using Eto.Forms;
using static LanraVia.Packages.QvFiles;
using System;
using Eto.Drawing;
using BelviVo;
using BelviVo.UI;
using System.Threading.Tasks;
using System.Collections.Generic;
using BelviVo.Packages;
using BelviVo.UI.Xplorer;

namespace BelviVo.Packages {
    public class PackagefilesTreeGridItem : ListPresenterItem {
        static DateTime _last;
        ListPresenter _parent;
        private File _file;

        /// <summary>
        /// A row of the package list for the file; the list is reloaded at the row once its
        /// thumbnail has arrived.
        /// </summary>
        public PackagefilesTreeGridItem(File file, ListPresenter parent) : base(null) {
            File = file;
            _parent = parent;
        }

        public File File {
            get {
                return _file;
            }
            private set {
                _file = value;
            }
        }
        public string Name {
            get {
                return File.Name;
            } }

        
        public string DateCatSize {
            get {
                return File.DateCatSize; }
        }

        public string Info {
            get {
                return File.Info;
            }
        }

        bool _busyLoading;

       
        /// <summary>
        /// Returns the thumbnail cached right now, which may be null. The fetch is not awaited, so
        /// a downloaded image only appears when the later reload reads this property again.
        /// </summary>
        public override Image WebIcon {
            get
            {
                fetchicon();
                return File.ThumbnailImage as Image;
            }
        }
        /// <summary>
        /// Returns early if a thumbnail is already cached, there is no thumbnail URL, or this row
        /// is already downloading.
        /// </summary>
        async Task fetchicon() {
            File f = File;
            if (f.ThumbnailImage != null)
                return;
            if (string.IsNullOrEmpty(f.Thumbnail))
                return;
            if (_busyLoading)
                return;
            _busyLoading = true;

            var icon2 = await UI.EtoHelper.FromUrlAsync(f.Thumbnail);

            if (icon2 != null)
            {
                // An image over 300 pixels on either side, such as 400x200, is dropped and never
                // cached.
                if (icon2.Width <= 300 && icon2.Height <= 300)
                {
                    File.ThumbnailImage = icon2;
                }
            }
            _busyLoading = false;
            starttimer();
        }

        static UITimer RefreshTimer = null;

        /// <summary>
        /// The first row to finish a download creates the timer, and nothing here stops it. Its
        /// handler is bound to that row but only touches static state.
        /// </summary>
        void starttimer() {
            if (RefreshTimer == null) {
                RefreshTimer = new UITimer();
                RefreshTimer.Interval = 1;
                RefreshTimer.Elapsed += RefreshTimer_Elapsed;
                RefreshTimer.Start();
            }
            // The Contains check keeps a row from being queued twice before a tick.
            if (!_pendingReload.Contains(this))
                _pendingReload.Add(this);
            timerrefresh = true;
        }
        static bool timerrefresh;
        static readonly List<PackagefilesTreeGridItem> _pendingReload = new List<PackagefilesTreeGridItem>();
        private void RefreshTimer_Elapsed(object sender, EventArgs e) {
            if (timerrefresh) {
                // The queue is copied and cleared before reloading, so a reload that queues rows
                // again does not change the list being looped over.
                var items = _pendingReload.ToArray();
                _pendingReload.Clear();
                foreach (var item in items)
                    item._parent.ReloadItem(item);
            }
            timerrefresh = false;
        }
    }
}
