/*
 * Shows three properties of the row's data context as stacked labels, and the constructor fixes
 * which property names are used. The first label acts as a heading and the other two use the
 * default font.
 */
using Eto.Drawing;
using Eto.Forms;

namespace BelviVo.UI.Xplorer
{
    public class MultiTextCell : CustomCell
    {
        private string _binding1;
        private string _binding2;
        private string _binding3;

        public MultiTextCell(string s1, string s2, string s3)
        {
            _binding1 = s1;
            _binding2 = s2;
            _binding3 = s3;
        }

        protected override Control OnCreateCell(CellEventArgs e)
        {
            Label label = new Label();
            // The heading font is the system default size plus one point, in bold.
            label.Font = SystemFonts.Bold(SystemFonts.Default().Size + 1);
            Label value = label;
            value.BindDataContext<string>("Text", _binding1);
            Label label2 = new Label();
            label2.BindDataContext<string>("Text", _binding2);
            Label value2 = label2;
            Label label3 = new Label();
            label3.BindDataContext<string>("Text", _binding3);
            Label value3 = label3;
            return StandardLayouts.CreateVerticalStack(new object[] { value, value2, value3, 1, new Padding(0, 0, 0, 0) });
        }
    }
}
