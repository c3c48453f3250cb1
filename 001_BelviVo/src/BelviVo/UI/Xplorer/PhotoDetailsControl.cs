/*
 * A lazily built tab page that shows photos for the marks selected in a DetailsControl. Viz
 * creates the photo viewer and a status control when the page is first loaded. Refresh then passes
 * the current selection to the viewer, reporting progress on the status control before and after.
 */
using System;
using LanraVia;
using LanraVia.Localization;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using MeltaLia;

namespace BelviVo.UI.Xplorer
{
	public class PhotoDetailsControl : LazyTabPage, IDetails
	{
		ReportProgressControl _status;
		DetailsControl _details;
		PhotoViewerControl _photos;
		bool _geometryChanged;

		public PhotoDetailsControl(DetailsControl det)
		{
			Text = AppResources.TextDbPhoto;
			// _status and _photos are created only in Viz, which is why Refresh returns early
			// while NeedLazyLoad is set.
			this.CreateContentFunc = Viz;
			_isScrollable = false;
			_details = det;
		}

		void addOriginalSize(Control c)
		{
			// The control argument is ignored; this only asks the details control to update from
			// the selection.
			_details.UpdateFromSelection(true, true);
		}

		System.Collections.Generic.List<Command> IDetails.ToolbarCommands
		{
			get
			{
				return new System.Collections.Generic.List<Command>();
			}
		}

		internal override void LazyLoad()
		{
			base.LazyLoad();
			// Once the content exists, the current selection is shown at once.
			Refresh();
		}

		public void Refresh()
		{
			if (NeedLazyLoad)
			{
				return;
			}
			_status.ReportProgress(String.Format(AppResources.TextLoading, ""), eReportStatus.about_to_do_something);
			_photos.SetPhotos(_details._selection);
			_status.ReportProgress("", eReportStatus.succeeded);
		}

		public void SaveChanges(ref WhatsChanging changing)
		{
			if (!NeedLazyLoad)
			{
			}
		}

		private Control Viz()
		{
			TableLayout t = new TableLayout();
			_status = new ReportProgressControl(false, false, false);
			_status.Width = 350;
			t.Padding = 0;
			t.Spacing = new Size(3, 6);
			_photos = new PhotoViewerControl((Control)null);
			t.Rows.Add(new TableRow(_photos));
			return t;
		}
	
	}
}
