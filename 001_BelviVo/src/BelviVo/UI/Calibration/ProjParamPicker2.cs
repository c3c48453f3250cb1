/*
 * Builds an editor for a PROJ-style parameter string: a projection picker, a stack of one labelled
 * textbox per parameter, a preview label and a check button, all inside a scrollable control.
 * Picking a projection rebuilds the stack from that projection's parameters. Editing any textbox
 * refreshes the preview. The Value getter joins non-empty fields into a "+key=value" string, and
 * the setter splits such a string back into the picker and fields. Textboxes are cached by
 * parameter name, so text typed for a key survives switching projections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Maps.Projection;
using Proj4CSharp;
using static Proj4CSharp.Parameters;
using Eto.Drawing;
using Imaging;

namespace BelviVo.UI.Calibration
{
    public class ProjParamPicker2 : IProjParamsPicker<ProjParams>
    {
        StackLayout _paramsStack;
        Scrollable _scrollable;
        IProjParamsPicker<Projdef> _projPicker;
        int w1;
        int w2, w3;
        /// <summary>
        /// Cache of created textboxes keyed by parameter name; the stack only shows a subset at a
        /// time.
        /// </summary>
        Dictionary<string, LabelTextbox> allfields;
        Label _info;
        Button _check;
        ParameterMode _parametermode;

        public ProjParamPicker2(ParameterMode m)
        {
            // w1 is the label width, w2 the projection picker width and w3 the textbox width.
            w1 = 70;
            w2 = 200;
            w3 = 150;
            _parametermode = m;
            Init();
        }

        void Init()
        {
            allfields = new Dictionary<string, LabelTextbox>();
            _paramsStack = StandardLayouts.CreateVerticalStack(3, new Padding(0, 0, 0, 0));

            _info = new Label() { Width = 350 };
            _check = new SyncButton() { Text = "Check projection parameters" };
            _projPicker = new ProjectionComboPicker(_parametermode, w1, w2);
            // The projection can only be changed in ParameterMode.All; other modes show it
            // read-only.
            _projPicker.PickerControl.Enabled = _parametermode == ParameterMode.All;

            _projPicker.OnNewValue += _projPicker_OnNewValue;
            _check.Click += _check_Click;

            var layout = StandardLayouts.CreateVerticalStack(_projPicker.PickerControl, _paramsStack, _info, _check);
            _scrollable = new Scrollable { Content = layout };
         
        }

        private void _check_Click(object sender, EventArgs e)
        {
            CheckParameters();
        }

        private void CheckParameters()
        {
            try
            {
                // Constructing a Proj4 is the validity test: a parse failure throws and is
                // reported, success is discarded.
                var proj = new Proj4(Value.Source);
            }
            catch (Exception ex)
            {
                Helper.ShowMessage("Parameters are incorrect and need correction" + ex.Message, MessageBoxType.Warning);
                return;
            }
            Helper.ShowMessage("Parameters are fine", MessageBoxType.Information);

        }

        private void _projPicker_OnNewValue(Projdef val)
        {
            UpdateFields(_projPicker.Value?.ProjParams);
        }

        public Control PickerControl => _scrollable;
        public ProjParams Value
        {
            get
            {
                // Builds a string such as " +proj=utm +zone=33", which Trim turns into "+proj=utm
                // +zone=33". Hidden fields like proj still count because they sit in the stack.
                var value = "";

                foreach (StackLayoutItem item in _paramsStack.Items)
                {
                    if (item.Control is LabelTextbox f)
                    {
                        // Empty textboxes are left out so the library default applies.
                        if (string.IsNullOrEmpty(f.Text)) // use defaults
                            continue;
                        value += $" +{ f.Label }={ f.Text}";
                    }
                }

                var p = new ProjParams();
                p.Source = value.Trim();
                return p;
            }
            set
            {
                try
                {
                    var all = Proj4CSharp.Proj4CSharp.SplitParametersValues(value.Source);

                    foreach (KeyValuePair<string, string> kv in all)
                    {
                        if(kv.Key == "proj")
                        {
                            // Only the proj entry drives the picker; the remaining keys are
                            // applied to fields below.
                            _projPicker.Value = new Projdef(kv.Value);
                        }
                    }
                    all.Remove("proj");

                    foreach (var item in all)
                    {
                        // Keys without a cached textbox are ignored, so values for parameters not
                        // yet shown are dropped.
                        var f = allfields.TryGetValue(item.Key, out var existing) ? existing : null;
                        if (f != null)
                            f.Text = item.Value;
                    }
                }
                catch (Exception)
                {
                }
                

            }
        }
        public event ProjParamsChangedDelegate<ProjParams> OnNewValue;
        void UpdateFields(string projParams)
        {
            // Clearing only detaches controls; the textboxes stay in allfields for reuse.
            _paramsStack.Items.Clear();
            foreach (var field in Proj4CSharp.Proj4CSharp.SplitParametersValues(projParams).ToList())
            {
                _paramsStack.Items.Add(GetField(field));
            }

            if (_parametermode == ParameterMode.None)
            {
                _paramsStack.Items.Add(new Label() { Text = "This is automatically choosen projection, edit it on Projection tab below" });
                // In None mode, extra editable fields come from the first entry of
                // AllProjectionsDatum. This skips proj and any key the chosen projection already
                // supplies, so no key is added twice.
                foreach (var field in Proj4CSharp.Proj4CSharp.SplitParametersValues(Proj4CSharp.Parameters.AllProjectionsDatum.First().ProjParams))
                {
                    if (field.Key != "proj" && !Proj4CSharp.Proj4CSharp.SplitParametersValues(projParams).ContainsKey(field.Key))
                        _paramsStack.Items.Add(GetField(field));
                }
            }

            // Refreshes the preview once the stack matches the new projection.
            _info.Text = Value.Source;
        }
        LabelTextbox GetField(KeyValuePair<string, string> kv)
        {
            // A cached field keeps its current text, so kv.Value only seeds a textbox the first
            // time a key appears.
            if (!allfields.ContainsKey(kv.Key))
            {
                var hint = Proj4CSharp.Parameters.ParameterHint(kv.Key);
                // The proj field is created hidden and read-only but still contributes to Value.
                var f = new LabelTextbox(kv.Key, kv.Value, w1, w3, false, kv.Key != "proj", hint) { Visible = kv.Key != "proj" };
                f.OnNewValue += F_OnNewValue; ;
                allfields.Add(kv.Key, f);
            }
            return allfields[kv.Key];            
        }
        private void F_OnNewValue(TextControl c)
        {
            // Every keystroke in any field recomputes the whole source string for the preview.
            _info.Text = Value.Source;
        }
    }

}
