/*
 * Lays out buttons and other controls in horizontal rows inside a vertical stack, starting a new
 * row when the parent's width runs out. The constructor builds one flat control list and inserts a
 * tagged ImageView from CreateButton wherever the string tag changes between buttons. Fix runs on
 * every size change and after FilterButtons changes visibility. It measures each visible control
 * and groups the controls into rows. It rebuilds the stack only when the number of rows or the
 * item count of any row differs from the current layout.
 */
using Eto.Drawing;
using Eto.Forms;
using BelviVo.UI.Icons;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelviVo.UI.Controls
{
    /// <summary>
    /// A standard panel that wraps into another line when there is no room
    /// 
    ///  var toolbar = new WrappingGroupedButtonToolbar(1f,
    ///            new Button { Text = "Button1" },
    ///            WrappingGroupedButtonToolbar.CreateButton(),
    ///            new Button { Text = "Button3" },
    ///            new Button { Text = "Button8" },
    ///            WrappingGroupedButtonToolbar.CreateButton(),
    ///            new ImageView()
    ///            );
    /// </summary>
    public class WrappingGroupedButtonToolbar : Panel
    {
        /// <summary>
        /// Used both as the gap inside each row and as the per-control allowance when row widths
        /// are summed, so the two stay consistent.
        /// </summary>
        int SPACING = 2;
        Padding padding = new Padding(3, 3, 3, 3);
        List<Control> _buttons;
        StackLayout _stack;
        int _size;

        public WrappingGroupedButtonToolbar(float BackgroundGray, params Control[] controls)
        {
            _stack = StandardLayouts.CreateVerticalStack(new object[] { 0, padding });

            _buttons = new List<Control>();

            var controlList = controls.ToList();
            var firstControl = controlList.FirstOrDefault();
            // Seeding with the first control's tag means no marker is inserted before a leading
            // button.
            var lastTag = firstControl?.Tag as string;
            foreach (var control in controlList)
            {
                if (control == null)
                    continue;

                if (control is Button)
                {
                    control.BackgroundColor = Colors.Transparent;
                    string controlTag = control.Tag as string;

                    // Example: buttons tagged "a", "a", "b" give button, button, ImageView tagged
                    // "b", button. Consecutive null tags count as equal.
                    if (lastTag != controlTag)
                    {
                        lastTag = controlTag;
                        _buttons.Add(CreateButton(controlTag));
                    }

                    _buttons.Add(control as Button);
                }
                else
                {
                    // Non-button controls are added as they are and leave lastTag unchanged.
                    _buttons.Add(control);
                }
            }



            // The stack stays empty until Fix runs with a parent present.
            Content = _stack;

            if (BackgroundGray > 0f)
                _stack.BackgroundColor = Color.FromGrayscale(BackgroundGray, 1f);
            else
                _stack.BackgroundColor = Colors.Transparent;
        }

        public void FilterButtons(string groupContent, bool isEnabled)
        {

            foreach (Control button in _buttons)
            {
                string btnTag = button.Tag as string;
                if (btnTag == null)
                    continue;

                // Matches by suffix, so "x" affects tags "grp.x" and "x". Markers carry their
                // group's tag, so they are shown or hidden with it.
                if (!btnTag.EndsWith(groupContent))
                    continue;

                button.Visible = isEnabled;
            }
            Fix();
        }

        void Fix()
        {
            // With no parent there is no width to wrap against, so layout waits for a later size
            // change.
            if (Parent == null)
                return;

            var size = (int)(Parent.Width / EtoHelper.ScreenDpiFactor);

            _size = size;


            int len = 0;
            int padLeft = 0;
            int padRight = 0;


            List<List<Control>> lists = new List<List<Control>>();
            List<Control> CurList = null;

            foreach (var control in _buttons)
            {
                if (!control.Visible)
                    continue;

                var clen = ControlLength(control);


                // Example with width 100 and padding 3+3: the first 40-wide control opens a row at
                // 6 and brings it to 48, the second brings it to 90, and the third would reach
                // 132, so it opens a new row. A control wider than the limit still gets a row of
                // its own.
                if ((CurList == null) || (len + clen + SPACING > _size))
                {
                    CurList = new List<Control>();
                    lists.Add(CurList);

                    padLeft = _stack.Padding.Left;
                    padRight = _stack.Padding.Right;

                    len = padLeft + padRight;
                }


                CurList.Add(control);

                len += clen + SPACING;

            }


            bool fix = false;


            // Comparing counts alone avoids rebuilding the layout on every resize that keeps the
            // same rows.
            if (_stack.Items.Count != lists.Count)
            {
                fix = true;
            }
            else
            {
                for (int g = 0; g < lists.Count; g++)
                {
                    if ((_stack.Items[g].Control as StackLayout).Items.Count != lists[g].Count)
                    {
                        fix = true;
                        break;
                    }
                }
            }

            if (fix)
            {
                // Clearing before re-adding lets each control move into a freshly built row.
                _stack.Items.Clear();


                foreach (var list in lists)
                {
                    StackLayout x = new StackLayout(list.Select(f => new StackLayoutItem(f, false)).ToArray());
                    x.Orientation = Orientation.Horizontal;
                    x.Spacing = SPACING;
                    x.Padding = 0;
                    x.VerticalContentAlignment = VerticalAlignment.Center;
                    _stack.Items.Add(x);
                }

            }

            // len stays 0 only when no control is visible, which hides the empty stack.
            _stack.Visible = len > 0;

        }


        private int ControlLength(Control control)
        {
            int len = 0;

            if (control != null)

            {

                // A positive Width is used directly. Otherwise the width is estimated from the
                // image and text.
                if (control.Width > 0)
                {
                    len = control.Width;
                }
                else
                if (control is ImageView)
                {
                    len = ((control as ImageView).Image as Image).Width;
                }
                else
  if (control is StatusButton)
                {
                    // Estimate: image width plus 8 per character, so a 16-wide image with "Save"
                    // gives 16+32=48.
                    len = (((control as StatusButton).Image as Image).Width) + ((!string.IsNullOrEmpty((control as StatusButton).Text)) ? ((control as StatusButton).Text).Length * 8 : 0);
                }
                else if (control is Button)
                {
                    len = (((control as Button).Image as Image).Width) + ((!string.IsNullOrEmpty((control as Button).Text)) ? ((control as Button).Text).Length * 8 : 0);
                }
                else
                {
                    len = 16;

                }
            }
            else
            {
                return 0;
            }

            // Scaled by the same DPI factor as _size, so a factor of 2 turns 48 into 24.
            return (int)(len / EtoHelper.ScreenDpiFactor);
        }

        public static Control CreateButton(string tag = null)
        {
            // The tag lets FilterButtons toggle this marker together with its group.
            return new ImageView
            {
                BackgroundColor = Colors.Transparent,
                Image = IconFactory.GetToolbarBitmap("assets/dna.png", 0, 2),
                Size = EtoHelper.ButtomImageSize,
                Tag = tag
            };
        }


        protected override void OnLoadComplete(EventArgs a)
        {
            base.OnLoadComplete(a);
        }

        protected override void OnSizeChanged(EventArgs a)
        {
            base.OnSizeChanged(a);
            Fix();
        }

    }
}
