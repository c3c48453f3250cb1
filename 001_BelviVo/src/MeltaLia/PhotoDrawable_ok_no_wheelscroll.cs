/*
 * Shows the first photo of an assigned list in an Eto drawable that can be zoomed and panned with
 * keys, mouse drag and wheel, and reports the cursor's image pixel through an event. Setting
 * Photos loads the bitmap and resets the view. Input handlers change zoom, zoom center or scroll
 * and request a repaint. OnPaint turns those values into the image's on-screen top-left corner,
 * draws the image and stores that corner. The stored corner then maps the mouse back to image
 * pixels for the status text, so the status always matches the layout just drawn.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using System;
using System.Collections.Generic;
using System.Linq;
using Rectangle = Eto.Drawing.Rectangle;

namespace MeltaLia
{
    public class PhotoDrawable_ok_no_wheelscroll : Eto.Forms.Drawable
    {
        private Photo _photo;
        private Eto.Drawing.Image _image;
        /// <summary>
        /// Only the first photo is used, and an empty list makes First throw. The bitmap size
        /// becomes the unscaled box that ZoomAll fits against and OnPaint scales.
        /// </summary>
        public List<Photo> Photos { set
            {
                _photo = value.First();
                _image = new Bitmap(_photo.PathFile);
                _imagesBoundingBox = _image.Size;
                ResetZoom();
            } }

        public delegate void DrawableStatusChangedDelegate(string status);
        public event DrawableStatusChangedDelegate DrawableStatusChanged;
        SizeF _imagesBoundingBox;
        float _zoomChangeFactor=2f;
        float _deltaScroll = 10f;
        float _zoom = 1;
        float _oldzoom;
        /// <summary>
        /// Each set passes the value through HelperX.Clip with 0.1 and 4 and then repaints.
        /// </summary>
        public float Zoom { get => _zoom; set 
            { 
                _oldzoom = _zoom;
                _zoom = value;
                HelperX.Clip(ref _zoom,.1f,4f); 
                Invalidate(); 
            } }
        PointF _mousePos;
        /// <summary>
        /// OnPaint multiplies this pan offset by Zoom, so a drag stores its pixel delta divided by
        /// Zoom.
        /// </summary>
        PointF _scroll;
        /// <summary>
        /// PointF.Empty here means OnPaint pivots on the client center.
        /// </summary>
        PointF _zoomCenter;
        /// <summary>
        /// Set by OnPaint and read by ToImageCoordinates, so the mapping uses the last drawn
        /// layout.
        /// </summary>
        PointF _sourceLeftTop;
        /// <summary>
        /// Absolute scroll value in device independent pixels
        /// </summary>
        public PointF Scroll { get => _scroll;
            set { _scroll = value; Invalidate(); } }
        /// <summary>
        /// Absolute scroll value in device independent pixels
        /// </summary>
        public float ScrollX { get => _scroll.X; set { _scroll.X = value; Invalidate(); } }
        /// <summary>
        /// Absolute scroll value in device independent pixels
        /// </summary>
        public float ScrollY { get => _scroll.Y; set { _scroll.Y = value; Invalidate(); } }

        public PhotoDrawable_ok_no_wheelscroll()
        {
            _zoomChangeFactor = 2f;
            _deltaScroll = 10f;
            _zoom = 1;
            _oldzoom = 1;

            CanFocus = true; //must be done to receive key strokes
        }

        public void ZoomAll()
        {
            _scroll = PointF.Empty;
            _mousePos = PointF.Empty;
            _zoomCenter = PointF.Empty;
            var r = Bounds;
            // For bounds 800x600 and an image of 1600x900, zoomx is 0.5 and zoomy is 0.667, so the
            // fit zoom is 0.5.
            float zoomx = r.Width / _imagesBoundingBox.Width;
            float zoomy = r.Height / _imagesBoundingBox.Height;
            _oldzoom = _zoom;
            // This writes the field directly, skipping the Zoom setter and its HelperX.Clip call.
            _zoom = Math.Min(zoomx, zoomy);
            // The negated test also catches NaN, for example 0/0 when both the image and the
            // bounds are empty.
            if (!(_zoom > 0))
            {
                _zoom = 1f;
            }

            Invalidate();
        }
        public void ResetZoom()
        {
            ZoomAll();
            // Keeps the cleared scroll, mouse and center from ZoomAll but replaces the fit zoom
            // with 1.
            Zoom = 1;
        }

        private PointF ToImageCoordinates(PointF mouse)
        {
            // With the corner at (100,50) and Zoom 2, a mouse at (300,250) maps to image pixel
            // (100,100).
            return (mouse - _sourceLeftTop) / Zoom;
        }
        private string FindPhotoInfo(PointF mouse)
        {
            var p = ToImageCoordinates(mouse);
            var size = _image.Size;
            var p2 = (Point)p;
            if (size.Contains(p2)) return string.Format(Resources.Values.PhotoAt,_photo.Name,_image.Size,p2);
            return Resources.Values.PhotoAtOutOfRange;
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Every key is marked handled, including keys that match no case.
            e.Handled = true;
            switch (e.Key)
            {
                case Keys.D1:
                case Keys.Add:
                    Zoom *= _zoomChangeFactor;
                    break;
                case Keys.D2:
                case Keys.Subtract:
                    Zoom /= _zoomChangeFactor;
                    break;
                case Keys.Left:
                    // OnPaint adds scroll to the left edge, so Left moves the picture right by
                    // 10×Zoom screen pixels.
                    ScrollX += _deltaScroll;
                    break;
                case Keys.Right:
                    ScrollX -= _deltaScroll;
                    break;
                case Keys.D3:
                    ZoomAll();
                    break;
                case Keys.D0:
                    Zoom = 1;
                    break;
                case Keys.Escape:
                    ResetZoom();
                    break;
                case Keys.Down:
                    ScrollY -= _deltaScroll;
                    break;
                case Keys.Up:
                    ScrollY += _deltaScroll;
                    break;
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            e.Handled = true;
            var ds = e.Location - _mousePos;
            // The Empty test skips the first move after a reset, so the picture does not jump by
            // the distance from the origin.
            if (e.Buttons == MouseButtons.Primary && _mousePos != PointF.Empty)
            {
                _scroll += ds / Zoom;
            }
            _mousePos = e.Location;
            // Repaints even without a drag so that the status text follows the cursor.
            Invalidate();
        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            e.Handled = true;
            _zoomCenter = e.Location;

            var ds = e.Delta;
            // A zero delta falls through and zooms out.
            if (ds.Height > 0)
            {
                Zoom *= _zoomChangeFactor;
                return;
            }
            Zoom /= _zoomChangeFactor;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            if (_image == null) return;

            var mi = new PointF((SizeF)(ClientSize / 2));
            if (_zoomCenter == PointF.Empty)
                _zoomCenter = mi;
            // The pivot as a fraction of the client size: a cursor at (200,150) in 800x600 gives
            // (0.25,0.25).
            var zcenter = _zoomCenter / (SizeF)ClientSize;

            var toMove = PointF.Empty;
            var scroll = Scroll * Zoom;

            var sourceSize = _imagesBoundingBox * Zoom;
            _sourceLeftTop = new PointF((SizeF)ClientSize - sourceSize);
            // Client 800x600 with a 400x300 image at Zoom 4 gives (800-1600)×0.5 = -400 and
            // (600-1200)×0.5 = -300. In general the image point at fraction f lands at client
            // fraction f, so the pixel under the pivot stays put.
            _sourceLeftTop = _sourceLeftTop * zcenter;
            _sourceLeftTop = _sourceLeftTop + scroll;
            var sourceRectangle = new RectangleF(_sourceLeftTop, sourceSize);
            e.Graphics.DrawImage(_image, sourceRectangle);
            // The gray crosshair marks the zoom center.
            e.Graphics.DrawLine(Colors.Gray, 0, _zoomCenter.Y, ClientSize.Width, _zoomCenter.Y);
            e.Graphics.DrawLine(Colors.Gray, _zoomCenter.X, 0, _zoomCenter.X, ClientSize.Height);

            var txt2=string.Format("Zoom={0} zcenter={1} mi={2} toMove={3} _scroll={4} _mousePos={5} _sourceLeftTop={6}"
                , Zoom, (Point)_zoomCenter, (Point)toMove, (Point)_scroll, (Point)_mousePos, zcenter.X, (Point)_sourceLeftTop);
            // The local copy keeps a handler that is removed after the null check from causing a
            // null call.
            var hd = DrawableStatusChanged;
            if (hd != null) hd(FindPhotoInfo(_mousePos) + ": " + txt2);
        }

    }
}
