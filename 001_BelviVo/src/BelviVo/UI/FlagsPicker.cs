using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Localization;

namespace BelviVo.UI
{
    /// <summary>
    /// Field showing a Flag-Enum Value as list of text, possibly comma separated. On click, it shows a Popup with checkable Menuitems.
    /// </summary>
    public class FlagsPicker<T> : StackLayout where T : struct, IConvertible
    {
        public delegate void ValueChangedDelegate(T value);
        public event ValueChangedDelegate OnNewValue;

        Label _label;
        Button _button;
        int _currentvalue = 0;
        bool _hasValue;

        /// <summary>
        /// A caption (when label is not empty, width wide), the text of the set flags and the
        /// button that opens the popup.
        /// </summary>
        public FlagsPicker(string label, int width = 0, int valuewidth = 0)
        {
            Orientation = Orientation.Horizontal;
            Spacing = 6;
            VerticalContentAlignment = VerticalAlignment.Center;
            if (!string.IsNullOrEmpty(label))
            {
                var caption = new Label { Text = label };
                if (width > 0) caption.Width = width;
                Items.Add(caption);
            }
            _label = new Label { Text = AppResources.TextNone };
            if (valuewidth > 0) _label.Width = valuewidth;
            _button = new Button { Text = AppResources.More };
            _button.Click += OnPickerClicked;
            Items.Add(new StackLayoutItem(_label, true));
            Items.Add(_button);
        }

        /// <summary>
        /// Shows a popup with one checkable item per selectable value.
        /// </summary>
        private void OnPickerClicked(object sender, EventArgs args)
        {
            ContextMenuEx popup = new ContextMenuEx();
            
            foreach (T e in Enum.GetValues(typeof(T)))
            {
                if (Values.Contains(e) && ValueLabels.ContainsKey(e))
                    popup.Items.Add(new CheckMenuItem { Text = ValueLabels[e], Checked = _currentvalue.IsFlagSet((int) (object) e), Tag=e});
            }

            // Nothing selectable means no popup is shown at all.
            if (popup.Items.Count == 0)
                return;
            // on menu item clicked
            popup.Closed += (closedSender, closedArgs) =>
            {
                // The snapshot lets a popup that is closed without any change skip the assignment
                // and raise no event.
                var earlier = _currentvalue;
                foreach (CheckMenuItem item in popup.Items)
                    HelperX.FlagSet(ref _currentvalue, (int)item.Tag, item.Checked);
                if (earlier == _currentvalue)
                    return;
                // Assigning through Value masks the result to the listed flags and refreshes the
                // label text.
                Value = (T)Enum.ToObject(typeof(T), _currentvalue);
                if (OnNewValue != null)
                    OnNewValue.Invoke(Value);
            };
            popup.ShowMenu(_button);

        }

        private Dictionary<T, string> _valueLabels;
        public Dictionary<T, string> ValueLabels
        {
            get { return _valueLabels; }
            set
            {
                _valueLabels = value;
                // Replacing the labels also replaces Values with exactly the labelled keys.
                Values = value.Keys.ToList();
            }
        }

        private List<T> _values;
        public List<T> Values
        {
            get { return _values; }
            set
            {
                _values = value;
                // Labels are generated from the localized enum names only when none were supplied
                // beforehand.
                if (_valueLabels == null)
                {
                    _valueLabels = new Dictionary<T, string>();
                    foreach (var v in _values)
                        _valueLabels.Add(v, LocalizedStrings.LocalizeEnum((object)v as Enum));
                }
                // An empty list clears the value, which shows the "none" text.
                if (_values.Count == 0)
                    Value = default(T);
            }
        }

        /// <summary>
        /// In case of single-valued selections, set it to null, or just assign (0,1) as list
        /// </summary>
        public void ApplyValues(List<T> selected)
        {
            // Null or empty input leaves the current value unchanged.
            if (selected == null || selected.Count == 0)
                return;
            if (selected.Count == 1)
            {
                Value = selected.First();
                return;
            }
            // Several different selections show a dash and clear HasValue, while the stored flags
            // stay as they were.
            _label.Text = "–";
            HasValue = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has value.
        /// </summary>
        public bool HasValue
        {
            get { return _hasValue; }
            private set { _hasValue = value; }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public T Value
        {
            get { return (T) Enum.ToObject(typeof(T), _currentvalue); }
            set
            {
                // Any assignment counts as having a value, zero included.
                HasValue = true;
                if (_values != null)
                {
                    var completeflagValue = value.ToInt32(CultureInfo.CurrentCulture);
                    var flagValueSum = _values.Sum(v => v.ToInt32(CultureInfo.CurrentCulture));
                    // The sum works as a mask only while each listed value is a distinct single
                    // bit. For example, values 1, 2 and 4 sum to 7, so an assigned 9 is stored as
                    // 1.
                    _currentvalue = completeflagValue & (flagValueSum); // unset values should be not selectable
                }
                else
                {
                    _currentvalue = value.ToInt32(CultureInfo.CurrentCulture);
                }
                if (_currentvalue == 0)
                {
                    _label.Text = AppResources.TextNone;
                    return;
                }
                if (_values == null)
                {
                    _label.Text = value.ToString();
                    return;
                }
                try
                {
                    var labelsToShow = _values.Where(v => _currentvalue.IsFlagSet(Convert.ToInt32(v))).Select(v => _valueLabels[v]);
                    _label.Text = String.Join(", ", labelsToShow);
                }catch (Exception)
                {
                    // If building the label fails, the value falls back to the first listed value.
                    Value = _values.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Sets whether the label and the button are enabled for user interaction.
        /// </summary>
        public override bool Enabled
        {
            set
            {
                _label.Enabled = value;
                _button.Enabled = value;
            }
        }

    }
}
