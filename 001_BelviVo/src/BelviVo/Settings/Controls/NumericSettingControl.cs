/*
 * Binds a plain or password text box to a property through reflection, typed by T. The constructor
 * shows the property's current value as text. Each text change tries to convert the text for T,
 * writes it back, then reports the raw text to ValueChangedAction. Text that does not convert
 * leaves the property unchanged but is still reported.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Eto.Forms;

namespace BelviVo.Settings.Controls {

    internal class NumericSettingControl<T> : StackLayout, ISettingsControl {
        // ReSharper disable once InconsistentNaming
        private TextControl _textbox;
        private Action<ISettingsControl, object> _valueChangedAction;
        public Action<ISettingsControl, object> ValueChangedAction { private get => _valueChangedAction; set => _valueChangedAction = value; }

        public NumericSettingControl(string label, object settingsclass, string propertyname, int gap = 0, int labelwidth = 0, int controlwidth = 0, bool isPassword = false) {
            var prop = settingsclass.GetType().GetProperty(propertyname);
            var propvalue = prop.GetValue(settingsclass);

            Label mylabel = new Label {Text = label + "**"};
            if (labelwidth > 0) {
                mylabel.Width = labelwidth;
            }

            if (isPassword) {
                _textbox = new PasswordBox();
            } else {
                _textbox = new TextBox();
            }

            // A null property value gives null text instead of calling ToString on it.
            _textbox.Text = propvalue == null ? null : propvalue.ToString();

            if (controlwidth>0)_textbox.Width = controlwidth;

            _textbox.TextChanged += (s, e) => {
                var txtval = _textbox.Text.ToString();
                if (typeof(T) == typeof(int)) {
                    // Parsing uses the current culture. For T int, "12a" fails here, matches
                    // neither later branch and reaches the final call, so the property keeps its
                    // old value.
                    if (int.TryParse(txtval, out var x)) {
                        prop.SetValue(settingsclass, x);
                        ValueChangedAction?.Invoke(this, txtval);
						return;
                    }
                }
                if (typeof(T) == typeof(double)) {
                    if (double.TryParse(txtval, out var x)) {
                        prop.SetValue(settingsclass, x);
                        ValueChangedAction?.Invoke(this, txtval);
						return;
					}
                }
                if (typeof(T) == typeof(string)) {
                    prop.SetValue(settingsclass, txtval);
                    ValueChangedAction?.Invoke(this, txtval);
                    return;
                }
                // Reached for a failed parse or any other T; the callback fires without a write.
                ValueChangedAction?.Invoke(this, txtval);
            };

            Orientation = Orientation.Horizontal;

            Items.Add(new StackLayoutItem {Control = mylabel, VerticalAlignment = VerticalAlignment.Center});
            Items.Add(new StackLayoutItem() {
                Control = _textbox,
                VerticalAlignment = VerticalAlignment.Center,
                Expand = controlwidth == 0,
            });

            Padding = 0;
            Spacing = 6;

        }

        public void SetText(string val) {
            _textbox.Text = val;
        }
        /// <summary>
        /// Returns the text as typed, which can differ from the stored property when it did not
        /// parse.
        /// </summary>
        public string GetText() {
            return _textbox.Text;
        }
    }
}
