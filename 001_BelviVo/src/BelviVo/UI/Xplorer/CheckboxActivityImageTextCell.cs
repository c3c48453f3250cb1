/*
 * Builds the row control for a list item whose extra controls depend on the item's MarkEx. Each
 * row has an image and a word-wrapped label. A ConnectionEx item also gets a checkbox bound to
 * IsActive and a progress spinner. A GpsDeviceListEx item gets only the spinner. Any other item,
 * or one that is not a ListPresenterItem, gets just the image and label. Every control reads from
 * and writes back to the row's data context through two-way bindings.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Gps;

namespace BelviVo.UI.Xplorer
{
    public class CheckboxActivityImageTextCell : CustomCell
    {
        protected override Control OnCreateCell(CellEventArgs e)
        {
            StackLayout stackLayout = new StackLayout
            {
                Orientation = Orientation.Horizontal
            };
            stackLayout.VerticalContentAlignment = VerticalAlignment.Top;
            stackLayout.Padding = new Padding(1, 1, 0, 0);
            stackLayout.AllowDrop = true;
            stackLayout.Spacing = 3;
            StackLayout stackLayout2 = stackLayout;

            ImageView imageView = new ImageView();
            imageView.AllowDrop = true;
            imageView.BindDataContext<Image>("Image", "Image", DualBindingMode.TwoWay);
            stackLayout2.Items.Add(new StackLayoutItem(imageView, VerticalAlignment.Stretch));

            // The null-conditional gives null when the item is not a ListPresenterItem, and null
            // matches neither type test below.
            IMarkEx markEx = (e.Item as ListPresenterItem)?.MarkEx;
            if (markEx is ConnectionEx)
            {
                CheckBox value = new CheckBox();
                // When the mark is a GpsDevice, the checkbox is disabled so the user cannot toggle
                // it, and it starts checked before the IsActive binding is attached.
                if (markEx.Mark is GpsDevice)
                {
                    value.Checked = true;
                    value.Enabled = false;
                }
                value.BindDataContext<bool>("Checked", "IsActive", DualBindingMode.TwoWay);
                stackLayout2.Items.Add(new StackLayoutItem(value, VerticalAlignment.Stretch));

                // The spinner starts hidden and disabled, and both properties then follow
                // ActivateSpinnerVisisble, so it shows and spins only while that value is true.
                Spinner spinner = new Spinner
                {
                    Enabled = false
                };
                spinner.Visible = false;
                spinner.Height = 20;
                Spinner spinner2 = spinner;
                spinner2.BindDataContext<bool>("Enabled", "ActivateSpinnerVisisble", DualBindingMode.TwoWay);
                spinner2.BindDataContext<bool>("Visible", "ActivateSpinnerVisisble", DualBindingMode.TwoWay);
                stackLayout2.Items.Add(new StackLayoutItem(spinner2, VerticalAlignment.Stretch));
            }
            else if (markEx is GpsDeviceListEx)
            {
                Spinner spinner3 = new Spinner();
                spinner3.Enabled = false;
                spinner3.Visible = false;
                spinner3.Height = 20;
                Spinner value2 = spinner3;
                value2.BindDataContext<bool>("Enabled", "ActivateSpinnerVisisble", DualBindingMode.TwoWay);
                value2.BindDataContext<bool>("Visible", "ActivateSpinnerVisisble", DualBindingMode.TwoWay);
                stackLayout2.Items.Add(new StackLayoutItem(value2, VerticalAlignment.Stretch));
            }

            Label value3 = new Label
            {
                Wrap = WrapMode.Word
            };
            value3.AllowDrop = true;
            value3.BindDataContext<string>("Text", "Text", DualBindingMode.TwoWay);
            Panel panel = new Panel();
            panel.AllowDrop = true;
            panel.Content = value3;
            // The label sits in a drop-enabled panel, and expand lets it take the width the
            // fixed-size controls leave over.
            StackLayoutItem value4 = new StackLayoutItem(panel, VerticalAlignment.Stretch, expand: true);
            stackLayout2.Items.Add(value4);
            return stackLayout2;
        }

        /// <summary>
        /// Keys cell reuse to each item's UID, so a control built with one item's kind-specific
        /// layout is not handed to an item of another kind; a missing item or mark gives a null
        /// identifier.
        /// </summary>
        protected override string OnGetIdentifier(CellEventArgs e)
        {
            return (e.Item as ListPresenterItem)?.MarkEx?.UidString();
        }
    }
}
