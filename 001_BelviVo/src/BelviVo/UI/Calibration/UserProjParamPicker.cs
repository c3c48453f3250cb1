/*
 * Builds an editor for a set of Proj4 parameters: a projection dropdown, one edit field per
 * parameter, and a text box that shows the combined parameter string. Choosing a projection
 * rebuilds the field list from that projection's parameters. Editing any field rebuilds the
 * combined string, copies it into the text box and raises OnNewValue. Fields are cached by key in
 * allfields and never removed, and their Active flag decides whether they count toward Value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Proj4CSharp;
using static Proj4CSharp.Parameters;
using LanraVia;
using LanraVia.Db;

namespace BelviVo.UI.Calibration
{
    /// <summary>
    /// Create a control with projections shown as a dropdown and Proj4 parameter set shown as Textbox
    /// </summary>
    public class UserProjParamPicker:IProjParamsPicker<ProjParams>
    {
        StackLayout _paramsStack;
        Scrollable _scrollable;
        IProjParamsPicker<Projdef> _projPicker;
        /// <summary>
        /// Column widths: w1 goes to labels in both the dropdown and the fields, w2 to the dropdown
        /// and w3 to field inputs.
        /// </summary>
        int w1, w2, w3;
        /// <summary>
        /// Cache of edit fields by parameter key. A field made for one projection is reused when a
        /// later projection has the same key, so its typed value carries over.
        /// </summary>
        Dictionary<string, ParamField> allfields;
        private ParameterMode _parameterMode;
        private ProjectionTextboxPicker _textParams;

        public UserProjParamPicker(ParameterMode mode)
        {
            w1 = 70;
            w2 = 200;
            w3 = 150;
            _parameterMode = mode;

            // Actual Picker
            _paramsStack = StandardLayouts.CreateVerticalStack(3,new Padding(0,0,0,0));

            // Projectionspicker
            _projPicker = new ProjectionComboPicker(_parameterMode,w1, w2);
            // The projection can only be changed in All mode; in other modes the dropdown is
            // display-only.
            _projPicker.PickerControl.Enabled = _parameterMode == ParameterMode.All;
            _projPicker.OnNewValue+= _projPicker_OnNewValue;
            allfields=new Dictionary<string, ParamField>();
            // Textparams
            _textParams=new ProjectionTextboxPicker();

            // Stacks the projection dropdown, the parameter fields and the text box, and wraps
            // them in a borderless scrollable.
            var a = StandardLayouts.CreateVerticalStack(_projPicker.PickerControl, _paramsStack, _textParams.PickerControl);
            _scrollable=new Scrollable(){Content = a,Border = BorderType.None};
        }

        public Control PickerControl => _scrollable;

        public ProjParams Value
        {
            // Builds the string by passing each cached field's text to HelperX.AddToString with
            // "+". Inactive or blank fields give "", so with active fields proj set to "utm" and
            // zone set to "32", the parts are "proj=utm" and "zone=32".
            get
            {
                string s = "";
                foreach (var xloc in allfields)
                {
                    HelperX.AddToString(ref s,"+",xloc.Value.Value);
                }

                ProjParams t = new ProjParams();
                t.Source = s;
                return t;
            }

            set
            {
                // A null value is ignored and leaves the current fields unchanged.
                if(value == null) return;

                try
                {
                    Dictionary<string, string> source = Proj4CSharp.Proj4CSharp.SplitParametersValues(value.Source);
                    foreach (KeyValuePair<string,string> xloc in source)
                    {
                        // The title entry selects the projection before any field is filled; only
                        // the first title is used.
                        if (xloc.Key == "title")
                        {
                            _projPicker.Value=new Projdef(xloc.Value);
                            break;
                        }
                    }

                    foreach (KeyValuePair<string,string> xloc in source)
                    {
                        // Keys that have no cached field are skipped, so only fields that already
                        // exist receive values.
                        if (allfields.ContainsKey(xloc.Key))
                        {
                            allfields[xloc.Key].Value = xloc.Value;
                        }
                    }
                }
                // User entered moronic values
                catch(Exception ee){}
            }
        }

        public event ProjParamsChangedDelegate<ProjParams> OnNewValue;

        /// <summary>
        /// Rebuilds the fields from the dropdown's current projection and shows that projection's
        /// raw parameters in the text box. It then raises OnNewValue with the string composed from
        /// the fields.
        /// </summary>
        private void _projPicker_OnNewValue(Projdef a)
        {
            // Create default atreibute fields
            SetUI(_projPicker.Value?.ProjParams);
            _textParams.Value = new ProjParams() { Source = a.ProjParams};
            OnNewValue?.Invoke(this.Value);
        }

        /// <summary>
        /// Called by every field on each edit. It overwrites the text box with the composed string,
        /// so anything typed directly into the text box is replaced.
        /// </summary>
        void _valueChanged()
        {
            _textParams.Value = this.Value;
            OnNewValue?.Invoke(this.Value);
        }

        /// <summary>
        /// Deactivates every cached field and then activates only the ones added back, so leftover
        /// fields from an earlier projection drop out of Value.
        /// </summary>
        void SetUI(string projparams)
        {
            _paramsStack.Items.Clear();
            foreach (var field in allfields.Values)
                field.Active = false;

            var xloc2 = Proj4CSharp.Proj4CSharp.SplitParametersValues(projparams);
            foreach (KeyValuePair<string, string> xloc in xloc2)
            {
                _paramsStack.Items.Add(GetTypeForField(xloc).Control);
            }

            // In All mode, the keys of the first AllProjectionsDatum entry are added after a
            // "<...>" label, leaving out title and keys already shown. For example, if the
            // projection has proj and lon_0 and that entry has title, proj and ellps, the order is
            // proj, lon_0, "<...>", ellps. The extra fields are also active, so they count toward
            // Value.
            if (_parameterMode == ParameterMode.All)
            {
                _paramsStack.Items.Add(new Label() { Text = "<...>" });

                var xloc1 = Proj4CSharp.Proj4CSharp.SplitParametersValues(System.Linq.Enumerable.First(Proj4CSharp.Parameters.AllProjectionsDatum).ProjParams);
                foreach (KeyValuePair<string, string> xloc in xloc1)
                {
                    if (xloc.Key == "title" || xloc2.ContainsKey(xloc.Key))
                        continue;
                    _paramsStack.Items.Add(GetTypeForField(xloc).Control);
                }
            }
        }

        // Create an editfield for given item
        ParamField GetTypeForField(KeyValuePair<string, string> kv)
        {
            // A field is created and subscribed only once per key, so repeated rebuilds do not
            // stack event handlers.
            if (!allfields.ContainsKey(kv.Key))
            {
                var fi = new ParamField(kv, w1, w3);
                fi.OnNotifyNewValue += _valueChanged;
                allfields.Add(kv.Key, fi);
            }

            var fix = allfields[kv.Key];
            // Only title takes its value from kv on reuse; other reused fields keep whatever they
            // held before.
            if (kv.Key == "title")
            {
                fix.Value = kv.Value;
            }

            fix.Active = true;
            return fix;
        }

        class ParamField
        {
            public delegate void NotifyValueChangedDelegate();

            public event NotifyValueChangedDelegate OnNotifyNewValue;

            public Control Control { get; private set; }

            private bool _active;
            public bool Active
            {
                get => _active;
                set => _active = value;
            }

            KeyValuePair<string, string> _kv;
            LabelTextbox _textBox;
            OptionPicker<string> _stringPicker;
            LabelCheckbox _boolPicker;

            /// <summary>
            /// Create either textbox, stringpicker or checkbox for a given parameter
            /// </summary>
            public ParamField(KeyValuePair<string, string> kv, int width1, int textWidth)
            {
                _kv = kv;
                string help = Proj4CSharp.Parameters.ParameterHint(kv.Key);
                // These keys get a dropdown of allowed values with an empty first entry, and that
                // empty entry means the parameter is left out of Value.
                if (_kv.Key == "no_defs" || _kv.Key == "wktext" || _kv.Key == "towgs84")
                {
                    var x = Proj4CSharp.Parameters.ParameterValuesList(kv.Key);

                    x.Insert(0, "");
                    _stringPicker = new OptionPicker<string>(kv.Key, width1, textWidth, 0);
                    _stringPicker.Values = x;
                    _stringPicker.OnNewValue += _stringPicker_OnNewValue;
                    Control = _stringPicker;
                }
                else if (_kv.Key == Imaging.StringResources.aJl2(222462))
                {
                    // The key matched above gets a checkbox that starts unchecked.
                    _boolPicker = new LabelCheckbox(kv.Key, width1, false);
                    _boolPicker.OnNewValue += _boolPicker_OnNewValue;
                    Control = _boolPicker;
                }
                else
                {
                    _textBox = new LabelTextbox(kv.Key, kv.Value, width1, textWidth,false,true,help);
                    _textBox.OnNewValue += _textBox_OnNewValue;
                    // The title field is hidden, but it still adds "title=..." to Value when it is
                    // active and not blank.
                    _textBox.Visible = (kv.Key != "title");
                    Control = _textBox;
                }
            }

            /// <summary>
            /// This returns currently showed value in textbox, dropdownbox or checkbox, with its key
            /// </summary>
            public string Value
            {
                get
                {
                    // Text and dropdown fields yield "key=value", a checked checkbox yields the
                    // bare key, and inactive or empty fields yield "".
                    if (Active == false) return "";
                    if (_textBox != null)
                    {
                        if (string.IsNullOrWhiteSpace(_textBox.Text))
                            return "";
                        return _kv.Key + "=" + _textBox.Text;
                    }
                    else if (_stringPicker != null)
                    {
                        if (string.IsNullOrEmpty(_stringPicker.SelectedItem))
                            return "";
                        return _kv.Key + "=" + _stringPicker.SelectedItem;
                    }
                    else if (_boolPicker != null)
                    {
                        if ((bool)_boolPicker.Value)
                            return _kv.Key;
                        return "";
                    }

                    return "";
                }
                set
                {
                    if (_textBox != null)
                        _textBox.Text = value;
                    else if (_stringPicker != null)
                        _stringPicker.SelectedItem = value;
                    else if (_boolPicker != null)
                        _boolPicker.SetValueSilently(true);
                }
            }

            private void _stringPicker_OnNewValue(string a)
            {
                // The delegate is copied to a local before the null check, so the check and the
                // invoke act on the same instance.
                var xloc = OnNotifyNewValue;
                xloc?.Invoke();
            }

            private void _boolPicker_OnNewValue(Control a)
            {
                var xloc = OnNotifyNewValue;
                xloc?.Invoke();
            }

            private void _textBox_OnNewValue(TextControl a)
            {
                var xloc = OnNotifyNewValue;
                xloc?.Invoke();
            }
        }
    }
}
