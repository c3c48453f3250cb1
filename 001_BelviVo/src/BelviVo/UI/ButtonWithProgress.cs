/*
 * Stacks a thin progress strip above a button in a vertical layout, re-raising the button's clicks
 * as this control's Click event and exposing the strip's progress delegate and the button's
 * enabled state.
 */
using Eto.Drawing;
using Eto.Forms;
using System;

namespace BelviVo.UI
{
    public class ButtonWithProgress : StackLayout
    {
        private ReportProgressControl _progress;
        private Button _button;

        public ButtonWithProgress()
        {
            _progress = new ReportProgressControl();
            _button = new Button();
            _button.Text = "Compute Edges";
            _button.Click += _button_Click;
            _progress.Height = 4;
            _progress.GoBlue = true;

            this.Padding = 4;
            this.Spacing = 4;
            this.Orientation = Orientation.Vertical;
            Items.Add(_progress);
            Items.Add(_button);
        }

        /// <summary>
        /// A button with the given text, icontype pixels wide when above 0, stretched over the
        /// row with expand_size, and enabled as button_enabled says.
        /// </summary>
        public ButtonWithProgress(string text, int icontype = 0, bool expand_size = false, bool button_enabled = true) : this()
        {
            // The parameterless constructor runs first, so this replaces its default caption.
            _button.Text = text;
            if (icontype > 0)
                _button.Width = icontype;
            if (expand_size)
                HorizontalContentAlignment = HorizontalAlignment.Stretch;
            _button.Enabled = button_enabled;
        }

        public event EventHandler<EventArgs> Click;

        /// <summary>
        /// Passes out the progress strip's own delegate, so progress reported through it is shown
        /// in the strip above the button.
        /// </summary>
        public LanraVia.ReportProgressDelegate ReportProgress { get { return _progress.ReportProgress; } }

        public bool Enabled { get { return _button.Enabled; } set { _button.Enabled = value; } }
        void _button_Click(object sender, EventArgs e)
        {
            // With no subscriber the click is ignored; handlers receive the inner button as
            // sender, not this control.
            if (Click != null)
                Click.Invoke(_button, EventArgs.Empty);
        }
    }
}
