/*
 * A horizontal row that pairs a caption with either a one-line box or a wrapping multi-line
 * editor, and turns the editor's text changes and Enter and Escape keys into its own three events.
 * The constructor subscribes a nested relay object to the editor. The relay reads the owner's
 * private handler fields and the _noevent flag, so text set through SetTextFromValues or
 * SetTextWithoutEvents raises no events while it runs. When several values are edited at once, the
 * editor shows their shared value or the marker "<not the same>", which HasValue tests.
 */
namespace BelviVo.UI
{
    using System;
    using System.Collections.Generic;
    using Eto.Drawing;
    using Eto.Forms;

    public class LabelTextbox : StackLayout
    {
        private Label            _label;
        private TextControl      _textBox;
        /// <summary>
        /// True only while one of the text-setting methods is running; the relay checks it before
        /// raising any event.
        /// </summary>
        private Boolean          _noevent;

        public delegate void     ValueChangedDelegate(TextControl sender);
        public delegate void     EnterPressedDelegate(TextControl sender);

        public event ValueChangedDelegate OnNewValue
        {
            add    { _ValueChanged += value; }
            remove { _ValueChanged -= value; }
        }
        private ValueChangedDelegate _ValueChanged;

        public event EnterPressedDelegate OnEnterPressed
        {
            add    { _EnterPressed += value; }
            remove { _EnterPressed -= value; }
        }
        private EnterPressedDelegate _EnterPressed;

        public event EnterPressedDelegate OnEscPressed
        {
            add    { _EscPressed += value; }
            remove { _EscPressed -= value; }
        }
        private EnterPressedDelegate _EscPressed;

        /// <summary>
        /// A caption (labelwidth wide when above 0) and a text box (a text area when multiline,
        /// textwidth wide when above 0, else filling the row); hint is its placeholder.
        /// </summary>
        public LabelTextbox(String label, String text, int labelwidth = 0, int textwidth = 0, Boolean multiline = false, Boolean writable = true, String hint = "")
        {
            _label = new Label { Text = label, VerticalAlignment = VerticalAlignment.Center };
            if (labelwidth > 0) _label.Width = labelwidth;
            if (multiline)
                _textBox = new TextArea { Wrap = true };
            else
                _textBox = new TextBox { PlaceholderText = hint };
            _textBox.Text = text;
            if (textwidth > 0) _textBox.Width = textwidth;
            Writable = writable;
            // The relay keeps the multiline choice so that Enter in a text area still inserts a
            // newline instead of raising OnEnterPressed.
            var relay = new TextEventRelay { owner = this, multiline = multiline };
            _textBox.TextChanged += relay.OnTextChanged;
            _textBox.KeyDown += relay.OnKeyDown;
            Orientation = Orientation.Horizontal;
            Spacing = 6;
            Items.Add(new StackLayoutItem(_label, VerticalAlignment.Center));
            // The editor stretches to fill the row only when no fixed width was given; with
            // textwidth 200 it stays 200 wide.
            Items.Add(new StackLayoutItem(_textBox, textwidth <= 0));
        }

        public String Text
        {
            get { return _textBox.Text;  }
            set { _textBox.Text = value; }
        }
        public Boolean Writable
        {
            set
            {
                // The editor is whichever of the two types the constructor created, so only the
                // matching branch takes effect.
                if (_textBox is TextArea) (_textBox as TextArea).ReadOnly = !value;
                if (_textBox is TextBox)  (_textBox as TextBox ).ReadOnly = !value;
            }
        }
        public String SelectedText
        {
            get
            {
                // Only the multi-line editor exposes a selection; for a one-line box the getter
                // returns null.
                var editor = _textBox as TextArea;
                if (editor == null) return null;
                return editor.SelectedText;
            }
            set { (_textBox as TextArea).SelectedText = value; }
        }
        public String Placeholder
        {
            set { (_textBox as TextBox).PlaceholderText = value; }
        }
        public String Label { get { return _label.Text; } }

        public Boolean HasValue
        {
            // Empty text still counts as a value; only the exact marker string means the values
            // differed.
            get { return Text != "<not the same>";  }
        }
        /// <summary>
        /// The text starts empty and takes the first value, then switches to the marker at the
        /// first later value that differs. For example, ["a","a"] shows "a", ["a","b","a"] stops at
        /// "b" and shows the marker, and an empty list leaves the text empty.
        /// </summary>
        public void SetTextFromValues(List<String> list)
        {
            _noevent = true;
            Text = String.Empty;
            for(int ii=0; ii<list.Count; ii++)
            {
                if (ii == 0)
                    Text = list[ii];
                else
                    if (Text != list[ii])
                    {
                        Text = "<not the same>";
                        break;
                    }
            }
            _noevent = false;
        }
        public void SetTextWithoutEvents(String value)
        {
            _noevent = true;
            // SetTextFromValues clears the flag itself before it returns, so events are already
            // back on when the next line runs.
            SetTextFromValues(new List<String> { value });
            _noevent = false;
        }
        public override void Focus()
        {
            _textBox.Focus();
        }

        private sealed class TextEventRelay
        {
            public LabelTextbox owner;
            public Boolean      multiline;

            internal void OnTextChanged(object s, EventArgs e)
            {
                // Changes made while the flag is set are dropped, not queued for later.
                if (owner._noevent) return;
                var handler = owner._ValueChanged;
                if (handler != null) handler(owner._textBox);
            }

            internal void OnKeyDown(object s, KeyEventArgs e)
            {
                // Marking the key handled keeps the editor from also acting on Enter; this path
                // applies only in single-line mode.
                if (e.Key == Keys.Enter && !owner._noevent && !multiline)
                {
                    e.Handled = true;
                    var handler = owner._EnterPressed;
                    if (handler != null) handler(owner._textBox);
                    return;
                }
                // Escape is caught in both modes, including the multi-line editor.
                if (e.Key == Keys.Escape && !owner._noevent)
                {
                    e.Handled = true;
                    var handler = owner._EscPressed;
                    if (handler != null) handler(owner._textBox);
                }
            }
        }
    }
}
