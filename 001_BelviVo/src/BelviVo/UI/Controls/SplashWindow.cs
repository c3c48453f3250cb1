/*
 * Shows the given control in a borderless, fixed-size window that stays out of the taskbar and is
 * centred on the main screen's working area.
 */
using Eto.Drawing;
using Eto.Forms;

namespace BelviVo.UI.Controls
{
	public class SplashWindow : Form
	{
		static SplashWindow _singleton;
		public SplashWindow(Control c, int width, int height)
		{
			WindowStyle = WindowStyle.None;
			ShowInTaskbar = false;

			Content = c;
			Width = width;
			Height = height;

			Resizable = false;
			var bounds = EtoHelper.MainScreen.WorkingArea;
			// Halves the space left over in each direction, so a 1920-wide area and a 400-wide
			// window give x = 760.
			Location = new Point((int)(bounds.Width - width) / 2, (int)(bounds.Height - height) / 2);
			BackgroundColor = Colors.LightGrey;
		}
	}
}
