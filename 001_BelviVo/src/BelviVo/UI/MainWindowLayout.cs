/*
 * Holds the main window's layout settings: window geometry, container sizes, splitter positions,
 * what each container shows, the toolbar icon size and a centre map-or-database choice. Besides
 * plain get/set properties, it builds the settings row for the toolbar button size, which pairs a
 * size picker with a live preview button.
 */
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Localization;
using Imaging;
using BelviVo.UI.Icons;
using BelviVo.Settings.Controls;

namespace BelviVo.UI
{
    public class MainWindowLayout
    {
        /// <summary>
        /// The window starts visible at the screen origin, 1280 by 800, unless a caller replaces
        /// this object.
        /// </summary>
        WindowLayout mainWindow = new WindowLayout{ Visible = true, Left = 0, Top = 0, Width = 1280, Height = 800 };
        int[] containerSizes;

        double[] splitterRelativePositions;
        List<ContainerContent> containerContent = new List<ContainerContent>();

        /// <summary>
        /// The default of 20 matches the SizeNormal entry in the picker's value list below.
        /// </summary>
        int toolbarButtonImageSize = 20;
        public MultiControlPanelMode MultiControlPanelMode { get; set; }
        MainWindowLayoutCenterMapOrDb centerMapOrDb;

        public WindowLayout MainWindow { get { return mainWindow; } set { mainWindow = value; } }
        public int[] ContainerSizes { get { return containerSizes; } set { containerSizes = value; } }
        public double[] SplitterRelativePositions { get { return splitterRelativePositions; } set { splitterRelativePositions = value; } }
        public List<ContainerContent> ContainerContent { get { return containerContent; } set { containerContent = value; } }
        
        public int ToolbarButtonImageSize { get { return toolbarButtonImageSize; } set { toolbarButtonImageSize = value; } }

        

        public MainWindowLayoutCenterMapOrDb CenterMapOrDb { get { return centerMapOrDb; } set { centerMapOrDb = value; } }

        public StackLayout CreateToolbarSettingsLayout(int TranPos, int LeftPos)
        {

            // The callback captures this flag, so each settings row shows the restart notice only
            // once, however often the size changes.
            bool restartmessage = false;
            var previewbutton = new SyncButton { Size = EtoHelper.ButtomImageSize, Image = IconFactory.GetToolbarBitmap(StringResources.GetString(31936), 0, 2) };
            // Values and labels pair by position: 16 is small, 20 normal, 26 large and 32 extra
            // large.
            var picker = new PickerSettingControl<int>(AppResources.SizeToolbarButtons, this, "ToolbarButtonSize", new List<int> { 16, 20, 26, 32 },
                new List<string> { AppResources.SizeSmall, AppResources.SizeNormal, AppResources.SizeLarge, AppResources.SizeExtraLarge },
                0, TranPos, LeftPos, (s, v) => {
                    // The preview is a square of the chosen size scaled by screen DPI plus 4; for
                    // example, 26 at factor 1.5 gives 26 × 1.5 + 4 = 43 pixels.
                    previewbutton.Size = new Size((int)((int)v * EtoHelper.ScreenDpiFactor + 4), (int)((int)v * EtoHelper.ScreenDpiFactor + 4));
                   
                    if (!restartmessage)
                    {
                        Helper.ShowMessage(string.Format(AppResources.PleaseRestartAppSetting, "ToolbarButtonSize"), MessageBoxType.Information);
                        restartmessage = true;
                    }
                });

            var layout = StandardLayouts.CreateHorizontalStack(picker, previewbutton, new Eto.Drawing.Padding(0), Colors.GreenYellow);
            // The fixed row height fits the largest preview, 32 + 4 = 36, at DPI factor 1.
            layout.Height = 36;
            return layout;

        }



    }

    /// <summary>
    /// Pairs a content type string with the layout position it occupies.
    /// </summary>
    public class ContainerContent
    {
        string type;
        MainWindowLayoutPosition position;

        public string Type { get { return type; } set { type = value; } }
        public MainWindowLayoutPosition Position { get { return position; } set { position = value; } }
    }


    public class WindowLayout
    {
        bool visible;
        int left;
        int top;
        int width;
        int height;

        public bool Visible { get { return visible; } set { visible = value; } }
        public int Left { get { return left; } set { left = value; } }
        public int Top { get { return top; } set { top = value; } }
        public int Width { get { return width; } set { width = value; } }
        public int Height { get { return height; } set { height = value; } }


    }

}
