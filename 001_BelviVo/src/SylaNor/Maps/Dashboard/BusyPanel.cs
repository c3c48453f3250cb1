/*
 * Runs a dashboard text panel that reports task progress on the map. ExecutePopupFunc takes the
 * map control, the message text and a report status, then does one of three things: shows the text
 * as is, starts a half-second animation timer, or, on Task_Done, schedules a close timer. The
 * timer callbacks use the same text, map control and waiting flag that the popup call sets, and
 * each callback re-renders the map control.
 */
using Imaging;
using SylaNor.Maps.World;
using System.Threading;
using System.Threading.Tasks;

namespace SylaNor.Maps.Dashboard
{
    public class BusyPanel : DashTextPanel
    {
        private readonly DashElement _element = new DashElement();

        public override DashElement Element => _element;

        private Timer _busyTimer;
        private Timer _closeTimer;
        /// <summary>
        /// Current frame of the busy animation. It is reset to 0 when the animation starts and
        /// wraps back to 1 after reaching 6.
        /// </summary>
        private int _aniCount;

        private string _text;
        private IMapControlQvx1 _mapcontrol;
        private bool _taskWaiting;
        private string _lasttext;

        public override async Task ExecutePopupFunc(params object[] parameter)
        {
            // Expected argument order: index 0 is the map control, index 1 is the text, index 2 is
            // the status.
            var status = (LanraVia.eReportStatus)parameter[2];

            _mapcontrol = (IMapControlQvx1)parameter[0];
            _text = (string)parameter[1];

            // a pending close timer keeps the panel until it fires
            if (_closeTimer != null && string.IsNullOrEmpty(_text))
                return;

            // While a Task_Waiting animation runs, only Transform_Apply and Task_Done reports get
            // through. Everything else is ignored until one of them or the close timer clears the
            // flag.
            if (_taskWaiting && status != LanraVia.eReportStatus.Transform_Apply && status != LanraVia.eReportStatus.Task_Done)
                return;

            // Only a Task_Waiting report sets this. Any later report that gets past the filter
            // above resets it to false.
            _taskWaiting = status == LanraVia.eReportStatus.Task_Waiting;

            if (status == LanraVia.eReportStatus.Task_Done)
            {
                // stop busy timer 
                if (_busyTimer != null)
                    _busyTimer.Dispose();

                if (_closeTimer != null)
                    _closeTimer.Dispose();

                // hide the control after 5 sec
                _closeTimer = new Timer(OnCloseTimer, null, 5000, 0);

                // Task_Done shows the panel even when the text is empty, until the close timer
                // hides it.
                Hidden = false;
                SetText(_text);
                return;
            }

            Hidden = string.IsNullOrEmpty(_text);

            if (Hidden)
            {
                // stop busy timer 
                if (_busyTimer != null)
                    _busyTimer.Dispose();

                if (_closeTimer != null)
                    _closeTimer.Dispose();

                // Nulling the field matters because the empty-text check at the top tests it for
                // null.
                _closeTimer = null;
                return;
            }

            switch (status)
            {
                case LanraVia.eReportStatus.Transform_Load:
                case LanraVia.eReportStatus.Task_Waiting:
                    _aniCount = 0;

                    // start busy timer 
                    if (_busyTimer != null)
                        _busyTimer.Dispose();

                    // With a due time of 0, the first frame draws at once, then one frame every
                    // 500 ms.
                    _busyTimer = new Timer(OnBusyTick, null, 0, 500);
                    break;

                default:
                    SetText(_text);
                    break;
            }
        }

        private void OnBusyTick(object state)
        {
            int rpz = 6;
            // The dash count runs 0 through 5, then 1 through 6 repeatedly. The padding is 12
            // minus that count, so dashes plus spaces always total 12. For example, count 3 gives
            // 3 dashes and 9 spaces.
            if (_aniCount > 5)
            {
                _aniCount = 1;
            }

            string text = _text + StringResources.aJl2(588) + new string('-', _aniCount) + new string(' ', rpz - _aniCount + rpz);

            text = StringResources.aJl2(42136) + text + StringResources.aJl2(42136);

            // Animation frame ++ 
            _aniCount++;

            SetText(text);

            // neu zeichnen  
            Hidden = false;

            _mapcontrol.Render(eRenderLoopFlags.Render);
        }

        private void OnCloseTimer(object state)
        {
            // The timer is one-shot because its period is 0. Clearing _taskWaiting lets every
            // status through again.
            _closeTimer.Dispose();
            _closeTimer = null;

            SetText("");
            Hidden = true;
            _taskWaiting = false;

            _mapcontrol.Render(eRenderLoopFlags.Render);
        }
    }
}
