using LanraVia.Primitives;

namespace SylaNor.Maps.World
{
    /// <summary>
    /// The window control (an OpenGL control) that a map control draws into: its size, its
    /// OpenGL context, cursor and focus.
    /// </summary>
    public interface INativeMapControl
    {
        Size<int> ViewportSize { get; }
        void MakeCurrentInThread(IMapControlQvx1 control);
        void DoneRender();
        void SetCursor(string name);
        void SetFocus();
        void CleanUp();
    }
}
