/*
 * Edits a projection as free text and wraps that text as the Source of a ProjParams. Each text
 * change clears the check result and raises OnNewValue, so subscribers get every edit unchecked.
 * The Aux button tries to build a Proj4 from the text and shows OK or Fel, with an error message
 * box when construction throws.
 */
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using LanraVia.Db;
using LanraVia.Maps.Projection;
using System;

namespace BelviVo.UI.Calibration
{
    public class ProjectionTextboxPicker : IProjParamsPicker<ProjParams>
    {
        TextBox _textBox;
        Label info;

        Control _control;
        public Control PickerControl { get { return _control; } private set { _control = value; } }

        public ProjParams Value
        {
            get
            {
                // Builds a new object on each read, with only Source filled in.
                return new ProjParams { Source = _textBox.Text };
            }
            set
            {
                _textBox.Text = value.Source;
            }
        }

        public event ProjParamsChangedDelegate<ProjParams> OnNewValue;

        public ProjectionTextboxPicker()
        {
            _textBox = new TextBox { Width = 500 };


            var button = new SyncButton { Text = "Aux" };

            info = new Label { Width = 50 };

            button.Click += OnTestClick;

            _textBox.TextChanged += OnTextChanged;


            var aux = StandardLayouts.CreateHorizontalStack(button, info, VerticalAlignment.Top, Padding.Empty);

            PickerControl = StandardLayouts.CreateVerticalStack(_textBox, aux, HorizontalAlignment.Stretch, new Padding(0, 20, 0, 0));
        }

        void OnTestClick(object sender, EventArgs e)
        {
            try
            {
                info.Text = "";
                // Only whether the constructor throws matters; the built object is discarded.
                new Proj4(_textBox.Text);
                info.Text = "OK";
            }
            catch (Exception ex)
            {
                info.Text = "Fel";

                Helper.ShowMessage("Detta verkar inte vara en giltig projection string: " + ex.Message, Eto.Forms.MessageBoxType.Error);
            }
        }

        void OnTextChanged(object sender, EventArgs e)
        {
            // Clears the OK or Fel from the last check, since it no longer applies to the edited
            // text.
            info.Text = "";

            OnNewValue?.Invoke(Value);
        }
    }
}
