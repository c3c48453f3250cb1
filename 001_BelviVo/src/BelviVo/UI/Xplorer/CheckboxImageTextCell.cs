/*
 * Builds a fixed horizontal row of image, checkbox and word-wrapped label, each bound two-way to
 * the row's data context. Every row gets the same three controls, so no per-item identifier is
 * needed.
 */
using Eto.Drawing;
using Eto.Forms;

namespace BelviVo.UI.Xplorer
{
    public class CheckboxImageTextCell : CustomCell
    {
        protected override Control OnCreateCell(CellEventArgs e)
        {
            StackLayout stackLayout = new StackLayout();
            stackLayout.Orientation = Orientation.Horizontal;
            stackLayout.VerticalContentAlignment = VerticalAlignment.Top;
            stackLayout.Padding = new Padding(1, 1, 0, 0);
            stackLayout.Spacing = 3;
            StackLayout stackLayout2 = stackLayout;

            ImageView imageView = new ImageView();
            imageView.BindDataContext<Image>("Image", "Image", DualBindingMode.TwoWay);
            CheckBox checkBox = new CheckBox();
            // The checkbox's checked state edits the item's Visible property, while the checkbox
            // itself appears only when the item's VisibilityMode is true.
            checkBox.BindDataContext<bool>("Checked", "Visible", DualBindingMode.TwoWay);
            checkBox.BindDataContext<bool>("Visible", "VisibilityMode", DualBindingMode.TwoWay);
            Label label = new Label();
            label.Wrap = WrapMode.Word;
            label.BindDataContext<string>("Text", "Text", DualBindingMode.TwoWay);

            stackLayout2.Items.Add(new StackLayoutItem(imageView, VerticalAlignment.Stretch));
            stackLayout2.Items.Add(new StackLayoutItem(checkBox, VerticalAlignment.Stretch));
            // Only the label expands, so long text wraps within the space beside the image and
            // checkbox.
            stackLayout2.Items.Add(new StackLayoutItem(label, VerticalAlignment.Stretch, expand: true));
            return stackLayout2;
        }
    }
}
