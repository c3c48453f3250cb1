/*
 * Sets the control's mouse cursor on the UI thread and hands the GL context to a map controller
 * once loading has finished. SetCursor goes through Eto's application Invoke. It maps "default" to
 * the arrow, "move" to a cached cursor, and loads any other name from a style stream, then
 * repaints. MakeCurrentInThread waits for Init to set _loaded and then binds the context to the
 * calling thread.
 */
#region

using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using BelviVo;
using SylaNor.Maps;
using Cursor = System.Windows.Forms.Cursor;

#endregion

namespace SOLNOZO
{
    public partial class ViewControlOpenTk
    {
        public void SetCursor(string cursorName)
        {
            Eto.Forms.Application.Instance.Invoke(() =>
            {
                if (cursorName == "default")
                {
                    Cursor = Cursors.Arrow;
                }
                else if (cursorName == "move")
                {
                    Cursor = MoveCursor;
                }
                else
                {
                    using (Stream strm = QvxApp.StyleFactory.GetCursorIconStream(cursorName))
                    {
                        Cursor = new Cursor(strm);
                    }
                }

                Refresh();
            });
        }

        private Cursor MoveCursor
        {
            get
            {
                // Built on first access and kept in _moveCursor for later calls.
                if (_moveCursor == null)
                {
                    IntPtr cursorHandle = LoadCursorHandle(p31.wPlS(37198));
                    _moveCursor = new Cursor(cursorHandle);
                }

                return _moveCursor;
            }
        }

        public void MakeCurrentInThread(IMapControlQvx1 newMapControl)
        {
            // The map is stored before the wait, so input handlers start forwarding to it right
            // away.
            _map = newMapControl;

            // Polls every 5 ms and keeps waiting for as long as Init, the only code that sets
            // _loaded, has not run.
            while (!_loaded)
            {
                Thread.Sleep(5);
            }

            MakeCurrent();

            Invoke(new Func<bool>(Focus));
        }
    }
}
