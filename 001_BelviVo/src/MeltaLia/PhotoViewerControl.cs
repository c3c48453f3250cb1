/*
 * Shows a selection of photos in a drawable, with a zoom and options toolbar above it and a
 * progress bar below. The toolbar buttons and SetPhotos only forward to the drawable, so the panel
 * holds no photo state of its own.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading.Tasks;
using Eto.Forms;
using Eto.Drawing;
using LanraVia.Db;
using BelviVo.UI;
using BelviVo.UI.Controls;
using BelviVo.UI.Icons;
using LanraVia.Localization;

namespace MeltaLia
{
    public class PhotoViewerControl : Panel
    {
        internal PhotoDrawable _drawable;
        private Label _status;
        private BelviVo.UI.Controls.WrappingGroupedButtonToolbar _toolbar;

        /// <summary>
        /// Chains to the other constructor first so the drawable exists before SetPhotos uses it;
        /// the load may still be running when this constructor returns.
        /// </summary>
        public PhotoViewerControl(LanraVia.Db.Selection photos) : this()
        {
            SetPhotos(photos);
        }

        public PhotoViewerControl(Eto.Forms.Control toolbarcontrol = null)
        {
            // This one progress control is handed to the drawable and also placed at the bottom of
            // the layout.
            var progress = new ReportProgressControl(false,false,false);
            _drawable = new PhotoDrawable(progress);
            _status = new Label() { Text = PictureResources.PictureViewer, BackgroundColor = Eto.Drawing.Colors.Yellow };

            // Must run before the layout below, which places _toolbar first.
            InitToolbar();

            // Only the drawable row expands, so it takes the height left between toolbar and
            // progress bar.
            Content = StandardLayouts.CreateVerticalStack(0, new Eto.Drawing.Padding(0), new StackLayoutItem(_toolbar, HorizontalAlignment.Stretch), new StackLayoutItem(_drawable, HorizontalAlignment.Stretch, true), new StackLayoutItem(progress, HorizontalAlignment.Stretch, false));
        }

        public async Task SetPhotos(LanraVia.Db.Selection photos)
        {
            await _drawable.SetPhotos(photos);
        }

        private void InitToolbar()
        {
            var toolbars = new List<Control>();

            var Zoom100 = new StatusButtonEx((s1, e) => _drawable.Zoom100());
            Zoom100.ToolTip = AppResources.ZoomOriginal + " 100%";
            Zoom100.Image = IconFactory.GetToolbarBitmap("icnzoom100", 0,2);
            Zoom100.ToolbarGroup = AppResources.View;

            var ZoomAll = new StatusButtonEx((s1, e1) => _drawable.ZoomAll())
            { ToolTip = AppResources.ZoomMap + Imaging.StringResources.aJl2(884), Image = IconFactory.GetToolbarBitmap("icnzoomfull", 0,2) };
            ZoomAll.ToolbarGroup = AppResources.View;

            // Unlike the zoom handlers, this one passes the sender through to the drawable.
            var settingsCommand = new StatusButtonEx((s, e) => _drawable.ShowMoreOptionsMenu(s))
            {
                ToolTip = AppResources.More
            };
            settingsCommand.Image = IconFactory.GetToolbarBitmap("icnoption", 0,2);
            settingsCommand.ToolbarGroup = AppResources.Show;

            toolbars.AddRange(new Control[] { Zoom100.Button, ZoomAll.Button, null, settingsCommand.Button });

            _toolbar = new WrappingGroupedButtonToolbar(0.85f, toolbars.ToArray());
        }
    }
}
