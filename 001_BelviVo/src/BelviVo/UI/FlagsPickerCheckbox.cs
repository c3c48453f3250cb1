/*
 * Shows one checkbox per enum value of T in a titled group box and keeps an integer bit mask of
 * the checked ones. Setting Values rebuilds the checkboxes. Each checkbox's handler passes its
 * flag and checked state to HelperX.FlagSet and then raises OnNewValue with the mask converted
 * back to T. Setting Value writes the mask and re-checks the boxes from it, so Values must be set
 * first for any box to be updated.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Localization;
using System;
using System.Collections.Generic;

namespace BelviVo.UI
{
    public class FlagsPickerCheckbox<T>: GroupBox where T: struct, IConvertible
    {
        /// <summary>
        /// The mask behind Value, which converts it to T through Enum.ToObject on reading and back
        /// to int on writing.
        /// </summary>
        private int _currentvalue;
        private WrappingStacklayout _layout;
        private List<T> _values;

        public delegate void ValueChangedDelegate(T value);
        public event ValueChangedDelegate OnNewValue;

        public FlagsPickerCheckbox(string title)
        {
            _layout = new WrappingStacklayout(3);
            Padding = 0;
            Content = _layout;
            Text = title;
        }

        public List<T> Values
        {
            get
            {
                return _values;
            }

            set
            {
                _layout.ClearAll();
                _values = value;
                foreach (var v in _values)
                {
                    // Tag holds the enum value, so both the handler and the Value setter can read
                    // its flag back as an int.
                    var chk = new CheckBox {Text = LocalizedStrings.LocalizeEnum(v as Enum), Tag=v };
                    chk.CheckedChanged += (s, e) =>
                    {
                        HelperX.FlagSet(ref _currentvalue, (int)(chk as Control).Tag, chk.Checked.Value);
                        if (OnNewValue==null)
                        {
                            return;
                        }
                        OnNewValue(Value);
                    };
                    _layout.AddControl(chk);
                }
            }
        }

        public T Value
        {
            get
            {
                return (T)Enum.ToObject(typeof(T), _currentvalue); 
            }

            set
            {
                // Only the boxes built by the last Values assignment are re-checked.
                _currentvalue = value.ToInt32(System.Globalization.CultureInfo.CurrentCulture);
                foreach (var c in _layout.Items)
                {
                    var chk = (c as CheckBox);
                    chk.Checked = HelperX.IsFlagSet(_currentvalue, (int)(chk as Control).Tag);
                }
            }
        }
    }

}
