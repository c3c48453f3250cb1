using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Imaging;
using OpenTK;

namespace SylaNor.Maps.Dashboard;

/// <summary>
/// This interface does not inherit IDisposable. Clone returns an IDashPanel, so copies stay behind
/// this interface.
/// </summary>
public interface IDashPanel
{
    bool Hidden { get; set; }
    int X { get; set; }
    int Y { get; set; }
    int Width { get; set; }
    int Height { get; set; }
    int FontSize { get; set; }
    int IconSize { get; set; }
    int Alpha { get; set; }
    DashElement Element { get; }
    DashElementInfos ElementInfos { get; set; }
    DashPopupDelegate PopupFunc { get; set; }
    object PopupFuncParams { get; set; }
    PanelAllign Allign { get; set; }
    /// <summary>
    /// Is called from the map control when the viewport is changed
    /// </summary>
    IntRect ViewportSize { set; get; }
    void Dispose();

    void SetPosition(int xOffscreenMax, int yOffscreenMax);
    void Init(bool virtKeyboard);
    IDashPanel Clone();
    Task ExecutePopupFunc(params object[] parameter);
    void Render(List<Tuple<string, object>> shader_params);


    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="mousebuttons">use eMouseButtonMeaning to lookup</param>
    bool HitTest(int x, int y, ref List<object> mousebuttons);
}
