// Stand-in for OpenTK.GLControl (the Windows Forms OpenGL control of OpenTK 2; not served): a user
// control that makes an OpenTK graphics context of the asked mode and version on its window handle,
// with the members the program calls.
using System;
using System.Windows.Forms;
using OpenTK.Graphics;
using OpenTK.Platform;

namespace OpenTK
{
    public class GLControl : UserControl
    {
        private readonly GraphicsMode mode;
        private readonly int major;
        private readonly int minor;
        private IWindowInfo window;
        private IGraphicsContext context;

        public GLControl(GraphicsMode mode, int major, int minor)
        {
            this.mode = mode;
            this.major = major;
            this.minor = minor;
            SetStyle(ControlStyles.Opaque | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
        }

        /// <summary>The graphics context of the control, made with its window handle.</summary>
        public IGraphicsContext Context
        {
            get
            {
                if (context == null)
                {
                    window = Utilities.CreateWindowsWindowInfo(Handle);
                    context = new GraphicsContext(mode, window, major, minor, GraphicsContextFlags.Default);
                    context.MakeCurrent(window);
                    ((IGraphicsContextInternal)context).LoadAll();
                }
                return context;
            }
        }

        public bool VSync
        {
            get { return Context.SwapInterval != 0; }
            set { Context.SwapInterval = value ? 1 : 0; }
        }

        public void MakeCurrent()
        {
            Context.MakeCurrent(window);
        }

        public void SwapBuffers()
        {
            Context.SwapBuffers();
        }
    }
}
