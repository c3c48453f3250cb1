// Stand-in for Eto.Wpf's WpfHelpers (the Eto WPF platform is not served off Windows, and WPF does
// not run there): a WPF element handed to Eto becomes an empty panel that keeps the element.
namespace Eto.Forms
{
    public static class WpfHelpers
    {
        public static Control ToEto(this System.Windows.FrameworkElement nativeControl)
        {
            return new Panel { Tag = nativeControl };
        }
    }
}
