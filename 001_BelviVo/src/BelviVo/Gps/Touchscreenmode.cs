/*
 * Toggles a mode that makes the main window fullscreen and hides the active map's toolbar. GPS
 * start and stop switch it on the UI thread, off when GPS stops and on at start only if the
 * setting asks.
 */
using Eto.Forms;
using QvLoc.Resources;
using BelviVo.Settings;
using BelviVo.UI.Maps;

namespace BelviVo.Gps
{
  class Touchscreenmode
  {
    public static CheckCommand TouchscreenmodeCommand;
    public static bool Active => TouchscreenmodeCommand.Checked;
    static Touchscreenmode()
    {
      TouchscreenmodeCommand = new CheckCommand((s, e) => OnTouchscreenmodeCommand());
      TouchscreenmodeCommand.MenuText = Resources7.r0758;
    }

    private static void OnTouchscreenmodeCommand()
    {
      SetTouchscreenmode(TouchscreenmodeCommand.Checked);
    }

    private static void SetTouchscreenmode(bool b)
    {
      try
      {
        QvxApp.MainWindow.Fullscreen = b;
        // The toolbar is only changed when a map instance exists.
        if (!QvxApp.MapsManager.IsEmpty)
          QvxApp.MapsManager.ActiveInstance.Toolbar.Visible = !b;
        // Keeps the menu check mark in step when the mode is set from the GPS path.
        TouchscreenmodeCommand.Checked = b;
      }
      catch
      {
      }
    }

    public static void SetGpsRunning(bool gpsisrunning)
    {
      Application.Instance.Invoke(() =>
      {
        if (!gpsisrunning)
          SetTouchscreenmode(false);
        else if (QvxApp.Settings.Gps.AlwaysActivateTouchscreenmode)
          SetTouchscreenmode(true);
      });
    }
  }
}
