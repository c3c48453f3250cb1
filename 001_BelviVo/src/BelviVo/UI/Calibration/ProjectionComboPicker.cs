/*
 * Shows the Proj4CSharp projection list in a read-only drop-down and passes each new selection to
 * OnNewValue subscribers as a Projdef. Setting Value picks the list entry whose Proj string
 * matches, so getters return list items rather than the object passed in. A button passes the
 * selected Proj, prefixed with "EPSG: ", to Helper.OpenUrl.
 */
using Eto.Forms;
using static Proj4CSharp.Parameters;
using System;
using System.Linq;

namespace BelviVo.UI.Calibration
{
    public class ProjectionComboPicker : IProjParamsPicker<Projdef>
    {
        ComboBox _combo;
        StackLayout _stack;

        public Control PickerControl { get { return _stack; } }

        /// <summary>
        /// The projections of Proj4CSharp in a drop-down, the label and the drop-down at the given
        /// widths, and a button that shows the picked projection.
        /// </summary>
        public ProjectionComboPicker(ParameterMode mode, int labelwidth, int combowidth)
        {
            // Items show their Proj string, which is also the key the Value setter matches on.
            _combo = new ComboBox { ReadOnly = true, Width = combowidth, DataStore = AllProjectionsDatum, ItemTextBinding = Binding.Property((Projdef p) => p.Proj) };
            _combo.SelectedValueChanged += OnSelectedValueChanged;

            var showButton = new Imaging.SyncButton { Text = "EPSG" };
            showButton.Click += OnShowProjectionClick;

            _stack = StandardLayouts.CreateHorizontalStack(new Label { Text = "proj", Width = labelwidth }, _combo, showButton);
        }

        public Projdef Value
        {
            get
            {
                return _combo.SelectedValue as Projdef;
            }
            set
            {
                try
                {
                    // A null value throws here, and an empty list throws at First below; either
                    // way the empty catch leaves the selection as it was.
                    var p = _combo.DataStore.FirstOrDefault(i => (i as Projdef).Proj == value.Proj);

                    // An unknown Proj falls back to the first projection in the list.
                    if (p == null)
                        p = _combo.DataStore.First();

                    _combo.SelectedValue = p;
                }
                catch (Exception)
                {

                }
            }
        }

        public event ProjParamsChangedDelegate<Projdef> OnNewValue;

        void OnSelectedValueChanged(object sender, EventArgs e)
        {
            var value = _combo.SelectedValue;

            OnNewValue?.Invoke(Value);
        }

        private void OnShowProjectionClick(object sender, EventArgs e)
        {
            var p = _combo.SelectedValue as Projdef;
            if (p == null)
                return;

            Helper.OpenUrl("EPSG: " + p.Proj);
        }
    }
}
