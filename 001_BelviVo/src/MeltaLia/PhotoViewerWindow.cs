/*
 * Opens a window that shows a photo selection in a viewer control. Show builds the control from
 * Photos only on the first call and reuses it afterwards. This means Photos must be set before the
 * first Show, and later changes to Photos do not reach the existing control.
 */
using Eto.Forms;
using Eto.Drawing;
using BelviVo.UI.Controls;
using MeltaLia;
using QvxWin;

namespace MeltaLia
{
    public class PhotoViewerWindow
    {
        private LanraVia.Db.Selection bjs;

        private PhotoViewerControl _control;

        public LanraVia.Db.Selection Photos
        {
            get
            {
                return this.bjs;
            }
            set
            {
                bjs = value;
            }
        }

        public void Show()
        {
            if (this._control == null)
                _control = new PhotoViewerControl(Photos);

            var form = new FormEx ("Photo Viewer", "pl", _control, "", null, true, false);
            
            form.Location = new Point(0, 0);
            form.Size = new Size(500, 700);

            form.Show();
        }
    }
}
