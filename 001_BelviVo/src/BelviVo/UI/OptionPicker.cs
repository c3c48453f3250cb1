/*
 * A labeled dropdown that maps its selection to a list of typed values, where the order of Values
 * must match the dropdown entries because SelectedItem reads _values at the dropdown's index.
 * Entry text comes from ValueLabels, from localized enum names or from ToString, with optional
 * icons. Selection changes by the user or through SelectedItem raise OnNewValue. SetSelectedValues
 * and SelectItem set the selection silently and show nothing when given differing values.
 */
using Eto.Forms;
using LanraVia.Localization;
using System;
using System.Linq;
using System.Collections.Generic;

namespace BelviVo.UI
{
    public class OptionPicker<T> : StackLayout
    {
        public delegate void ValueChangedDelegate(T value);
        public event ValueChangedDelegate OnNewValue;

        private DropDown _picker;
        private Label _label;
        private List<T> _values;
        private List<string> valueLabels;
        private List<string> valueImageRecource;

        /// <summary>
        /// Hanterar godtyckliga värden i en rullgardin
        /// </summary>
        /// <param name="label">Etikett/Prompt</param>
        /// <param name="width">Etikettens bredd</param>
        /// <param name="Dropwidth">rullgardinsmenyns bredd. Anges som 0 om rullgardinsmenyns storlek ska avgöras av innehållet</param>
        /// <param name="padding">hur många pixlar som läggs till eller avlägsnas från bredden. </param>
        public OptionPicker(string label, int width = 0, int Dropwidth = 0, int padding = 0)
        {
            if (label != null)
                _label = new Eto.Forms.Label { Text = label };
            _picker = new Eto.Forms.DropDown();
            if (_label != null)
                Items.Add(_label);
            Spacing = 6;
            Orientation = Orientation.Horizontal;
            VerticalContentAlignment = VerticalAlignment.Center;
            if (width > 0 && _label != null) _label.Width = width;
            if (Dropwidth > 0) _picker.Width = Dropwidth;
            // With no fixed dropdown width, the dropdown expands to fill the rest of the row.
            Items.Add(new StackLayoutItem { Control = _picker, VerticalAlignment = VerticalAlignment.Stretch, Expand = Dropwidth == 0 });
            _values = new List<T>();

            // Padding, when given, is applied only on the left side.
            Padding = padding == 0 ? Eto.Drawing.Padding.Empty : new Eto.Drawing.Padding(padding, 0, 0, 0);
            _picker.SelectedIndexChanged += OnSelectedIndexChanged;
        }

        /// <summary>
        /// Ändrar etiketten
        /// </summary>
        /// <param name="label"></param>
        public void SetLabelText(string label)
        {
            if (_label != null) 
                _label.Text = label;
        }

        /// <summary>
        /// skickar in alla värden och vilket som som ska vara valt
        /// </summary>
        public void SetValuesWithSelection(List<T> values, object selected)
        {
            // Values is assigned first so the cast selection can be found among the new entries,
            // and OnNewValue is not suppressed here.
            Values = values;
            SelectedItem = (T)selected;
        }

        public List<string> ValueLabels
        {
            get => valueLabels;
            set => valueLabels = value;
        }

        public List<string> ValueImageRecource
        {
            get => valueImageRecource;
            set => valueImageRecource = value;
        }

        /// <summary>
        /// anger vilka värden som ska vara valbara
        /// </summary>
        public List<T> Values
        {
            get => _values;
            set
            {
                _values = value;
                // Labels are kept only when they pair one to one with the values, so ValueLabels
                // must be set before Values; for example, three values with two labels drops the
                // labels.
                if (_values?.Count != ValueLabels?.Count)
                    ValueLabels = null;

                if (_values == null)
                    return;

                // For enum types without labels, each value's localized name becomes its label.
                if (ValueLabels == null && typeof(T).IsEnum)
                    ValueLabels = _values.Select(v => LanraVia.Localization.LocalizedStrings.LocalizeEnum(v as Enum)).ToList();

                _picker.Items.Clear();
                // Icons take precedence, and each one is paired with the label at the same index,
                // so ValueLabels must hold at least as many entries as ValueImageRecource; each
                // bitmap is fetched at size 16.
                if (ValueImageRecource != null)
                {
                    for (int i = 0; i < ValueImageRecource.Count; i++)
                    {
                        var bmp = QvxApp.StyleFactory.GetBitmap(ValueImageRecource[i], 16);
                        var s = ValueLabels[i];
                        _picker.Items.Add(new Eto.Forms.ImageListItem {Text=s, Image=bmp });
                    }
                }
                else if (ValueLabels != null)
                {
                    foreach (string s in ValueLabels)
                        _picker.Items.Add(s);
                }
                else if (_values != null)
                {
                    foreach (T v in _values)
                        _picker.Items.Add(v.ToString());
                }
            }
        }

        /// <summary>
        /// anger vilket som ska vara valt
        /// </summary>
        /// <param name="newValue"></param>
        public bool TrySelectItem(T newValue)
        {
            // Returns true when the value was found or the dropdown is empty; otherwise the first
            // entry is selected and false is returned.
            SelectedItem = newValue;
            if (_picker.SelectedIndex == -1)
                if (_picker.Items?.Count > 0)
                {
                    _picker.SelectedIndex = 0;
                    return false;
                }
            return true;
        }

        private bool _noevent;
        public T SelectedItem
        {
            get
            {
                // The dropdown index is used directly as an index into _values.
                if (_picker.SelectedIndex != -1)
                    return _values[_picker.SelectedIndex];
                return default(T);
            }

            set
            {
                // A value that is not in the list gives -1, which clears the selection.
                var i = _values.FindIndex(x => x.Equals(value));
                _picker.SelectedIndex = i;
            }
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_noevent)
                OnNewValue?.Invoke(SelectedItem);

        }
        /// <summary>
        /// Enables or disables the label, the dropdown and the layout itself together.
        /// </summary>
        public override bool Enabled { set { if (_label != null) _label.Enabled = value; _picker.Enabled = value; base.Enabled = value; } }

        public bool HasValue { get => _picker.SelectedIndex > -1; }
        public bool HasValues { get {  if(_values != null) return _values.Count > 0; return false; } }
        /// <summary>
        /// Events are suppressed while the shared value is sought. One common value is selected,
        /// while differing values or an empty list leave nothing selected; for example, [A, A]
        /// selects A and [A, B] selects nothing.
        /// </summary>
        public void SetSelectedValues(List<T> list)
        {
            _noevent = true;
            _picker.SelectedIndex = -1;
            for (int i = 0; i< list.Count; i++)
            {
                if (i == 0) SelectedItem = list[i];
                else if (!Equals(SelectedItem, list[i])) { _picker.SelectedIndex = -1; break; }
            }
            _noevent = false;
        }
        public void SelectItem(T value)
        {
            // Selects a single value without raising OnNewValue.
            SetSelectedValues(new List<T> { value });
        }
    }
}
