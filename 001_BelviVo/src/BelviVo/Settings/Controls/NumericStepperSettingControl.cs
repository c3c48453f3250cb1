/*
 * Binds a numeric stepper to an int property through reflection. The constructor sets limits,
 * decimal places and increment, and seeds the stepper from the property's current value. Each
 * value change writes the value back as an int before calling the optional ValueChangedAction with
 * that int.
 */
using System;
using System.Reflection;
using Eto.Forms;

namespace BelviVo.Settings.Controls {

    internal class NumericStepperSettingControl : StackLayout, ISettingsControl {
        private Action<ISettingsControl, object> _valueChangedAction;
        public Action<ISettingsControl, object> ValueChangedAction { private get => _valueChangedAction; set => _valueChangedAction = value; }

        public NumericStepperSettingControl(string label, object settingsclass, string propertyname, int minimumvalue, int maximumvalue, int decimalplaces = 0, int stepincrement = 1,
            int gap = 0, int labelwidth = 0, int controlwidth = 0) {

            var prop = settingsclass.GetType().GetProperty(propertyname);
            var propvalue = prop.GetValue(settingsclass);

            Label mylabel = new Label {Text = label + "**"};
            if (labelwidth > 0) {
                mylabel.Width = labelwidth;
            }

            NumericStepper textbox = new NumericStepper {
                MinValue = minimumvalue,
                MaxValue = maximumvalue,
                DecimalPlaces = decimalplaces,
                Increment = stepincrement,
                Value = Convert.ToDouble(propvalue)
            };
            if (controlwidth>0)textbox.Width = controlwidth;

            textbox.ValueChanged += (s, e) => {
                // Convert.ToInt32 rounds to the nearest integer with ties to even, so with decimal
                // places 2.5 stores 2 and 3.5 stores 4.
                int tval = Convert.ToInt32(textbox.Value);
                prop.SetValue(settingsclass, tval);
                ValueChangedAction?.Invoke(this, tval);
            };

            Orientation = Orientation.Horizontal;

            Items.Add(new StackLayoutItem {Control = mylabel, VerticalAlignment = VerticalAlignment.Center});
            Items.Add(new StackLayoutItem() {Control = textbox, VerticalAlignment = VerticalAlignment.Center});

            Padding = 0;
            Spacing = 6;
        }

    }
}
