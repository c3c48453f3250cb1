/*
 * Hosts the map in an OpenTK GL control: it creates a multisampled 3.3 context, wires up input and
 * drag handlers on Load, and exposes viewport size, focus, buffer swap and context cleanup. Init
 * makes the context current only long enough to set VSync and attach handlers, then releases it
 * and sets _loaded. This lets MakeCurrentInThread bind the context on another thread.
 */
#region

using System;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics;
using LanraVia.DragDrop;
using LanraVia.Maps;
using BelviVo;
using SylaNor.Maps;
using SylaNor.Maps.World;
using Cursor = System.Windows.Forms.Cursor;

#endregion

namespace SOLNOZO
{
    /// <summary>
    ///     Map Control minimal inherits from GLControl (OpenTK)
    /// </summary>
    public partial class ViewControlOpenTk : GLControl, INativeMapControl
    {
        /// <summary>
        /// Init is attached only here, so a control built directly through the sample-count
        /// constructor does not run it.
        /// </summary>
        public ViewControlOpenTk()
            : this(QvxApp.Settings.Maps.PrimaryViewportNumSamples, 0)
        {
            Load += Init;
        }

        /// <summary>
        /// Requests a 24-bit depth buffer, no stencil buffer, the given MSAA sample count and GL
        /// version 3.3.
        /// </summary>
        public ViewControlOpenTk(int MSAASamples, int AASamples = 0)
            : base(new GraphicsMode(new ColorFormat(4), 24, 0, MSAASamples), 3, 3)
        {
            VSync = false;
        }

        private void Init(object sender, EventArgs e)
        {
            MakeCurrent();
            VSync = false;

            Resize += Resize_CallRenderEvent;
            Paint += PrimView_Paint;
            PreviewKeyDown += PreviewKeyDownHandle;
            KeyUp += PrimViewKeyUpHandler;
            MouseMove += primViewMouseMoveHandler;
            MouseDown += primViewMouseDownHandler;
            MouseUp += primViewMouseUpHandler;
            MouseWheel += primViewMouseWheel;

            // Drops are accepted only when a drag handler is present.
            AllowDrop = _dragDropHandler != null;
            DragDrop += fileDragDropHandler;
            DragOver += fileDragOverHandler;

            // Releases the context from the UI thread so that another thread can make it current
            // later.
            Context.MakeCurrent(null);
            _loaded = true;
        }

        public void CleanUp()
        {
            try
            {
                // Only the GL context is disposed. A disposed control or context is left alone,
                // and any error is swallowed.
                if (IsDisposed)
                    return;

                if (Context == null || Context.IsDisposed)
                    return;

                Context.Dispose();
            }
            catch (Exception)
            {
            }
        }

        public void SetFocus()
        {
            Focus();
        }

        protected override bool ProcessCmdKey(ref Message m, Keys keyData)
        {
            // Arrow keys are reported as processed, so WinForms does not treat them as command
            // keys.
            if (keyData == Keys.Right || keyData == Keys.Left || keyData == Keys.Up || keyData == Keys.Down) return true;

            return base.ProcessCmdKey(ref m, keyData);
        }

        public LanraVia.Primitives.Size<int> ViewportSize
        {
            get
            {
                return new LanraVia.Primitives.Size<int>(_currentWidth, _currentHeight);
            }
        }

        /// <summary>
        /// Presents the finished frame by swapping the front and back buffers.
        /// </summary>
        public void DoneRender()
        {
            SwapBuffers();
        }

        #region decl

        private IMapControlQvx1 _map;
        private CurrentMouseKeysStatus _controllInputStatus = new CurrentMouseKeysStatus();
        /// <summary>
        /// Starts true so that the first MouseMove is ignored.
        /// </summary>
        private bool _dontStupidMove = true;
        private bool _loaded;
        /// <summary>
        /// Starts at 1 so ViewportSize is non-zero before the first accepted resize.
        /// </summary>
        private int _currentWidth = 1;
        private int _currentHeight = 1;
        private DropAction _dropStatus;
        private Cursor _moveCursor;

        #endregion
    }
}
