/*
 * A right-aligned dashboard toolbar that stacks five icons in one image and turns a tap into a
 * command string. Init builds the image, sizes the panel from it and fills the command table.
 * HitTest then maps the touched row to the entry at the same index and leaves it in
 * PopupFuncParams. Init must run before HitTest, because the command table is only created there.
 */
using Imaging;
using LanraVia;
using BelviVo.UI;
using BelviVo.UI.Icons;
using System.Collections.Generic;

namespace SylaNor.Maps.Dashboard
{
    public class NaviToolbar : DashTextPanel
    {
        private int _size;
        private int _pad;
        private string[] _command;

        private readonly DashElement _dashElement;
        private readonly List<DashElementInfos> _availableDashElementInfos;

        public override DashElement Element { get { return _dashElement; } }

        public override List<DashElementInfos> AvailableInfos { get { return _availableDashElementInfos; } }

        public NaviToolbar()
        {
            _size = 40;
            _pad = 3;

            _dashElement = DashElement.Toolbar;
            _availableDashElementInfos = new List<DashElementInfos>();
        }

        public override bool HitTest(int x, int y, ref List<object> arguments)
        {
            int i;
            // Cleared first so that a miss leaves no command from an earlier hit.
            PopupFuncParams = null;

            if (base.HitTest(x, y, ref arguments))
            {
                // Rows are counted up from the panel's bottom edge in slots of _size + 2*_pad. At
                // scale 1 a slot is 60, so with Height 300 an offset of 250 gives row 0 and an
                // offset of 10 gives row 4. Clip keeps the index inside the command table.
                i = (Height - (y - Y)) / (_size + _pad * 2);
                HelperX.Clip(ref i, 0, _command.Length - 1);
                PopupFuncParams = _command[i];
                return true;
            }
            else
            {
                return false;
            }
        }

        internal override void Init()
        {
            _foreColor = RgbaColor<byte>.Black;
            _backColor = RgbaColor<byte>.LightCyan;
            X = 0;
            Y = 0;
            TopOffset = 210;
            Allign = PanelAllign.Top | PanelAllign.Right;

            // Icons are requested at 40 pixels, while the slot sizes below are scaled by
            // ScreenDpiFactor and each icon is drawn centred in its slot.
            var s = 40;

            var i0 = (PixelImage)BitmapConverter.ToBgraWrapper(IconFactory.GetToolbarBitmap(StringResources.aJl2(24922), s, 1));
            var i1 = ((PixelImage)BitmapConverter.ToBgraWrapper(IconFactory.GetToolbarBitmap(StringResources.aJl2(32546), s, 1)));
            var i2 = ((PixelImage)BitmapConverter.ToBgraWrapper(IconFactory.GetToolbarBitmap(StringResources.aJl2(25224), s, 1)));
            var i4 = ((PixelImage)BitmapConverter.ToBgraWrapper(IconFactory.GetToolbarBitmap(StringResources.aJl2(32576), s, 1)));
            var i5 = ((PixelImage)BitmapConverter.ToBgraWrapper(IconFactory.GetToolbarBitmap(StringResources.aJl2(25382), s, 1)));

            _size = (int)(40 * EtoHelper.ScreenDpiFactor);
            _pad = (int)(10 * EtoHelper.ScreenDpiFactor);
            // The image holds five slots of _size + 2*_pad each; at a factor of 1.5 that gives an
            // image 90 wide and 450 high.
            var rf = new PixelImage(_size + _pad * 2, _size*5 + _pad*10);
            int h = -1;
            h++;
            rf.DrawCentered(i0, _pad, h * (_size + (_pad * 2)) + _pad, false);
            h++;
            rf.DrawCentered(i1, _pad, h * (_size + (_pad * 2)) + _pad, false);
            h++;
            rf.DrawCentered(i2, _pad, h * (_size + (_pad * 2)) + _pad, false);
            h++;
            rf.DrawCentered(i4, _pad, h * (_size + (_pad * 2)) + _pad, false);
            h++;
            rf.DrawCentered(i5, _pad, h * (_size + (_pad * 2)) + _pad, false);
            Width = rf.Width;
            Height = rf.GetHeight();

            _command = new string[] { StringResources.aJl2(25568), StringResources.aJl2(25520), StringResources.aJl2(25552), StringResources.aJl2(25536), StringResources.aJl2(25382) };

            SetText(StringResources.aJl2(120));
            SetIcon(rf);
        }
    }
}
