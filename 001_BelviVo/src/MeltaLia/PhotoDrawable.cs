/*
 * Shows one photo, or a blank 100x100 bitmap when several items are selected, in an Eto drawable
 * that can be zoomed and panned. SetPhotos loads the image, stores its size and fits it with
 * ZoomAll. Zoom clamps the factor and calls Draw, which recomputes the image-space source window
 * and the full-control destination rectangle and then invalidates, so OnPaint stretches that
 * window over the control. Mouse drags call Scroll, while the wheel and keys call Zoom. Mouse
 * moves and paints push a status line to the shared progress control.
 */
using System;
using System.Linq;
using LanraVia.Db;
using Eto.Forms;
using Eto.Drawing;
using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using LanraVia;
using System.Threading.Tasks;
using System.Drawing.Imaging;
using LanraVia.Localization;
using MetadataExtractor;
using BelviVo.UI.Icons;
using System.Runtime.Remoting;
using BelviVo.Export;
using System.Windows.Interop;
using MetadataExtractor.Formats.Xmp;
using Newtonsoft.Json.Linq;
using Point = Eto.Drawing.Point;
using System.Windows;
using ContextMenu = Eto.Forms.ContextMenu;
using Size = Eto.Drawing.Size;

namespace MeltaLia
{
	public class PhotoDrawable : Drawable
	{
		public delegate void MoveOverEventHandler(float Px, float Py);
		public delegate void ZoomChangedEventHandler(float CurZoom);
		
		Image _image = null;
		PhotoEx _photo = null;
		/// <summary>
		/// The selection last passed to SetPhotos. Refresh, export and coordinate assignment act on
		/// all of it, while _photo is null whenever it holds more than one item.
		/// </summary>
		Selection _photos = null;
		Eto.Drawing.SizeF _imagesBoundingBox;

		internal CheckButtonEx _chkFullresolution;
		private ReportProgressControl _progress;

		public event MoveOverEventHandler MoveOver;
		public event ZoomChangedEventHandler ZoomChanged;
		
		PointF _p;
		/// <summary>
		/// Visible window in image pixels. Its location is the image point drawn at the control's
		/// top-left corner.
		/// </summary>
		RectangleF _sourceRect;
		/// <summary>
		/// Always the whole control, as set by Draw.
		/// </summary>
		RectangleF _destRect;
		PointF _mousePos;

		float _zoom;
		/// <summary>
		/// Factor in effect before the latest change. Draw uses it to keep the zoom centre fixed,
		/// then syncs it to _zoom.
		/// </summary>
		float _zoomPrev;
		float _zoomStepFactor;
		float _scrollDelta;
		/// <summary>
		/// Set after each load so the next size change fits the image once more, since the control
		/// may not have its final size yet.
		/// </summary>
		bool _needInit;

		public PhotoDrawable(ReportProgressControl progress)
		{
			_zoom = 1.0f;
			_zoomPrev = 1.0f;
			_zoomStepFactor = 1.2f;
			_scrollDelta = 10;
			_progress = progress;
			CanFocus = true;
		}

		/// <summary>
		/// A single selection is loaded with the current full-image setting, and Item1 of the
		/// result is the image.
		/// </summary>
		public async Task SetPhotos(Selection photos)
		{
			_image = null;
			_photos = photos;

			if (_photos.Count > 1)
			{
				_photo = null;
				_image = new Bitmap(100, 100, Eto.Drawing.PixelFormat.Format24bppRgb);
				using (Graphics graphics = new Graphics((Bitmap)_image))
				{
					graphics.Clear(new SolidBrush(Colors.Transparent));
				}
			}
			else
			{
				_photo = photos.MarkExFirstItem as PhotoEx;
				var loaded = await HelperPhotos.LoadImage(_photo.Mark as Photo, QvxApp.Settings.PhotoSettings.LoadFullImage, _progress);
				_image = loaded.Item1;
			}

			// With no image, the method stops before fitting, and OnPaint only reports a message.
			if (_image == null) return;

			_imagesBoundingBox = _image.Size;
			_needInit = true;
			ZoomAll();
		}

		/// <summary>
		/// Stores the setting and reloads the current photo as a one-item selection. Does nothing
		/// when several items are selected.
		/// </summary>
		internal async Task ChangeFullPhotoSettings(bool fullphoto)
		{
			if (_photo == null) return;
			QvxApp.Settings.PhotoSettings.LoadFullImage = fullphoto;
			Selection selection = new Selection();
			selection.Add(_photo);
			await SetPhotos(selection);
		}

		/// <summary>
		/// Refreshes items one at a time, then issues a single change update for the whole
		/// selection, bracketed by busy and done reports.
		/// </summary>
		internal async Task RefreshPhotos()
		{
			_progress.ReportProgress("", eReportStatus.Busy);

			foreach (IMarkEx opictx in _photos)
			{
				await HelperPhotos.RefreshPhoto(opictx as PhotoEx);
			}
			
			await QvxApp.CommandManager.UpdateAfterChange(_photos, null, WhatsChanging.MarkFieldValue);

			_progress.ReportProgress("", eReportStatus.Done);
		}

		internal void ShowMoreOptionsMenu(object sender)
		{
			var cmenu = new ContextMenuEx();

			//Открыть с помощью...
			Action openwithaction = () =>
			{
				// Reads _photo, which is why this item is enabled only for a single selection.
				new OpenWithDialog((_photo.Mark as Photo).PathFile).ShowDialog(this);
			};
			PopupMenuCommandEx miEx = new PopupMenuCommandEx(delegate (object s, EventArgs e) {
				openwithaction();
			})
			{ Text = AppResources.OpenWith + Imaging.StringResources.aJl2(32), Enabled = _photos.Count == 1 };

			Action showondiscaction = () =>
			{
				// Acts on the first item of the selection only.
				CommandManager.ProcessFileSystemItem((_photos.MarkFirstItem as Photo).PathFile);
			};

			PopupMenuCommandEx mishowondisc = new PopupMenuCommandEx(delegate (object s, EventArgs e) {
				showondiscaction();
			})
				{ Text = AppResources.TextShowOnDisc };
			
			#region Refresh
			PopupMenuCommandEx mirefresh = new PopupMenuCommandEx(async delegate(object s, EventArgs e)
			{ 
				await RefreshPhotos();
			})
			{ Text = AppResources.TextRefresh, Image = IconFactory.GetToolbarBitmap(Imaging.StringResources.aJl2(982), 0, 2) };
			#endregion

			#region Full resolution
			PopupMenuCheckCommand miFullResolution = new PopupMenuCheckCommand(async delegate (object s, EventArgs e)
			{
				// The check command's new state becomes the setting before the photo is reloaded.
				QvxApp.Settings.PhotoSettings.LoadFullImage = ((CheckCommand)s).Checked;
				await ChangeFullPhotoSettings(QvxApp.Settings.PhotoSettings.LoadFullImage);
			})
			{ Text = AppResources.PhotoLoadOriginal, Checked = QvxApp.Settings.PhotoSettings.LoadFullImage };
			#endregion
			
			#region Export photo
			PopupMenuCommandEx miexport_photo = new PopupMenuCommandEx(async delegate (object s, EventArgs e)
			{
				Task export_task = Export.ExportSelectionAsync(_photos, null);
				await export_task;
			})
			{ Text = AppResources.Export + Imaging.StringResources.aJl2(32) };
			#endregion

			#region Assign photo coordinates
			PopupMenuCommandEx AssignCoordinatesMenuEx = new PopupMenuCommandEx(async delegate (object s, EventArgs e)
			{
				await AssignCoordinates.ShowDialog(_photos);
			})
			{ Text = AppResources.PhotoAssign2 };
			#endregion

			cmenu.Items.Add(miEx, 0);
			cmenu.Items.Add(mishowondisc, 0);
			cmenu.Items.Add(miexport_photo, 0);
			cmenu.Items.Add(new SeparatorMenuItem());
			cmenu.Items.Add(miFullResolution, 0);
			cmenu.Items.Add(mirefresh, 0);
			cmenu.Items.Add(new SeparatorMenuItem());
			cmenu.Items.Add(AssignCoordinatesMenuEx, 0);
			cmenu.ShowMenuWithoutAnchor();
		}

		/// <summary>
		/// The centre is in control pixels, and the offsets are in image pixels added to the source
		/// location. The factor is clamped between the fit factor and 4, so 3.5 × 1.2 = 4.2 becomes
		/// 4.
		/// </summary>
		public void Zoom(float newfactor, float zoom_center_x = 0, float zoom_center_y = 0, float scroll_offset_x = 0, float scroll_offset_y = 0)
		{
			_zoomPrev = _zoom;
			_zoom = newfactor;
			HelperX.Clip(ref _zoom, FactorZoomAll, 4.0f);
			Draw(zoom_center_x, zoom_center_y, scroll_offset_x, scroll_offset_y);
		}

		/// <summary>
		/// Example: a client area of 800x600 and an image of 1600x800 give z = min(0.5, 0.75) = 0.5
		/// and ds = (0, 200). The source Y becomes -200, which centres the image 100 screen pixels
		/// down. The function returns early when the control has zero size.
		/// </summary>
		public void ZoomAll()
		{
			_sourceRect.Location = PointF.Empty;
			float z = FactorZoomAll;
			if (z == 0) return;
			SizeF ds = ((SizeF)this.ClientSize - _imagesBoundingBox * z) / 2 / z;
			Zoom(z, 0, 0, -ds.Width, -ds.Height);
		}

		public void Zoom100()
		{
			Zoom(1.0f, this.ClientSize.Width / 2, this.ClientSize.Height / 2);
		}

		//перемещение полотна 
		public void Scroll(float dx, float dy)
		{
			// Screen deltas are divided by the zoom to convert them to image pixels.
			_sourceRect.X += dx / _zoom;
			_sourceRect.Y += dy / _zoom;
			Draw();
		}

		/// <summary>
		/// Inverse of the Draw mapping: screen position / zoom + source location.
		/// </summary>
		PointF ToImageCoordinates(PointF mouse)
		{
			return (mouse / _zoom + _sourceRect.Location);
		}

		/// <summary>
		/// Uses one format that includes the pixel under the cursor when it lies inside the image,
		/// and another that omits it.
		/// </summary>
		private string FindPhotoInfo(PointF mouse)
		{
			if (_image == null) return "";
			
			Size im_size = _image.Size;
			Point p = (Point)ToImageCoordinates(mouse);

			if (im_size.Contains(p))
			{
				return string.Format(Imaging.StringResources.aJl2(1000), _photo?.Mark?.Name, _image.Size, p);
			}
			return string.Format(Imaging.StringResources.aJl2(1042), _photo?.Mark?.Name, _image.Size);
		}

		/// <summary>
		/// Takes the smaller axis ratio so the whole image fits inside the control.
		/// </summary>
		private float FactorZoomAll => (float)Math.Min(Width / _imagesBoundingBox.Width, Height / _imagesBoundingBox.Height);

		#region Events

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
		}

		/// <summary>
		/// Digits 1–4 and +/- zoom around the control centre. Left and Right move the selected row
		/// in the active explorer list.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			Keys key = e.Key;
			switch (key)
			{
				case Keys.F:
				{
					_chkFullresolution.Checked = !_chkFullresolution.Checked;
					return;
				}

				case Keys.D1:
				{
					Zoom(1, this.Width / 2f, this.Height / 2f);
					return;
				}

				case Keys.D2:
				case Keys.Add: // +
				{
					float zoomIn = _zoom * _zoomStepFactor;
					Zoom(zoomIn, this.Width / 2f, this.Height / 2f);
					return;
				}

				case Keys.D3:
				case Keys.Subtract: // -
				{
					float zoomOut = _zoom / _zoomStepFactor;
					Zoom(zoomOut, this.Width / 2f, this.Height / 2f);
					return;
				}

				case Keys.D4:
				{
					ZoomAll();
					return;
				}
						
				case Keys.Left:
				case Keys.Right:
				{
					QvxApp.XplorerManager.Active.ListControl.MoveSelectedRow((e.Key == Keys.Left) ? -1 : 1);
					return;
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Buttons == MouseButtons.Primary)
			{
				// Anchor for the drag, which OnMouseMove advances on every move.
				_p.X = e.Location.X;
				_p.Y = e.Location.Y;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			Cursor = Eto.Forms.Cursors.Arrow;
		}

		/// <summary>
		/// Fits only on the first resize after a load. Later resizes keep the current zoom and
		/// position.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			if (_needInit == false)
			{
				return;
			}
			this._needInit = false;
			ZoomAll();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			_mousePos = e.Location;
			UpdateStatus();

			if (e.Buttons == MouseButtons.Primary)
			{
				Cursor = Eto.Forms.Cursors.Move;
				// The anchor minus the current position reverses the movement, so the image
				// follows the cursor.
				Scroll(_p.X - e.Location.X, _p.Y - e.Location.Y);
				_p.X = e.Location.X;
				_p.Y = e.Location.Y;
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			e.Handled = true;
			SizeF delta = e.Delta;
			// Zooms in or out by one step, keeping the point under the cursor fixed.
			if (delta.Height > 0f)
				Zoom(_zoom * this._zoomStepFactor, e.Location.X, e.Location.Y);
			else 
				Zoom(_zoom / this._zoomStepFactor, e.Location.X, e.Location.Y);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (_image != null)
			{
				e.Graphics.DrawImage(_image, _sourceRect, _destRect);
				UpdateStatus();
			}
			else _progress.ReportProgress(Imaging.StringResources.aJl2(1064), eReportStatus.Neutral);
		}
		#endregion

		private void Draw(float zoom_center_x = 0, float zoom_center_y = 0, float scroll_offset_x = 0, float scroll_offset_y = 0)
		{
			if (_image == null) return;

			// Visible width shrinks from W/zp to W/z, and the difference times cx/W keeps the
			// point under cx fixed. Example: W=800, zp=1, z=2, cx=400 gives (800-400)/2 = 200. A
			// centre of 0 divides by infinity and yields no shift.
			double spx = ((float)this.Width / _zoomPrev - (float)this.Width / _zoom) / ((float)this.Width / zoom_center_x),
			       dpx = scroll_offset_x;
			
			_sourceRect.X += (float)(spx + dpx);
			_sourceRect.Width = (float)this.Width / _zoom; 

			
			double spy = ((float)this.Height / _zoomPrev - (float)this.Height / _zoom) / ((float)this.Height / zoom_center_y),
			       dpy = scroll_offset_y;
			_sourceRect.Y += (float)(spy + dpy);
			_sourceRect.Height = (float)this.Height / _zoom;

			// Syncing here means later Scroll-driven Draw calls add no zoom shift.
			_zoomPrev = _zoom;
			_destRect.X = 0;
			_destRect.Y = 0;
			_destRect.Width = this.Width;
			_destRect.Height = this.Height;

			Invalidate();
		}
		
		/// <summary>
		/// Called on every mouse move and paint, so the status line tracks both the cursor pixel
		/// and the zoom.
		/// </summary>
		private void UpdateStatus()//обновление статусной строки
		{
			string photoInfo = FindPhotoInfo(_mousePos);
			string status = string.Format(Imaging.StringResources.aJl2(1084), photoInfo, _zoom);
			_progress.ReportProgress(status, eReportStatus.Neutral);
			return;
		}
	}
}
