/*
 * A dashboard text panel that shows a delayed tooltip describing the map objects under the mouse.
 * ExecutePopupFunc takes either the objects-under-mouse list with the map control, which must come
 * first because later calls render through that control, or a mouse status. The mouse status
 * places the panel 20 pixels right of and above the cursor, keeps it hidden and arms the show
 * timer. OnShowTimer joins one description per found object, shows the text and arms the hide
 * timer, and HideTooltip sets the hidden flag again and re-renders.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Imaging;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Maps;
using SylaNor.Maps.World;

namespace SylaNor.Maps.Dashboard
{
	public class ToolTipPanel : DashTextPanel
	{
		private Timer _timerShow;
		private Timer _timerHide;
		private int _showDelay;
		private int _hideDelay;
		private ObjectsUnderMouse _objectsUnderMouse;
		private IMapControlQvx1 _mapControlQvx1;
		private IMarkEx _markAtCursor;
		private readonly DashElement _element;

		public ToolTipPanel()
		{
			_element = DashElement.Tooltip;
			Allign = PanelAllign.TopLeft;
			FontSize = 10;
		}

		public override DashElement Element
		{
			get { return _element; }
		}

		public override async Task ExecutePopupFunc(params object[] parameter)
		{
			// A null parameter array hides the tooltip at once.
			if (parameter == null)
			{
				HideTooltip(null);
				return;
			}

			if (parameter[0] is ObjectsUnderMouse)
			{
				_objectsUnderMouse = (ObjectsUnderMouse) parameter[0];
				_mapControlQvx1 = (IMapControlQvx1) parameter[1];
			}
			else if (parameter[0] is CurrentMouseKeysStatus)
			{
				var p = (CurrentMouseKeysStatus) parameter[0];
				// The panel stays hidden until the show delay elapses, and a period of -1 makes
				// the timer fire only once.
				_dontRender = true;
				X = p.x + 20;
				Y = p.y - 20;
				_timerShow.Change(_showDelay, -1);
				_mapControlQvx1.Render(eRenderLoopFlags.Render);

				// This optional mark is the reference point for the trackpoint distance text in
				// Description.
				if (parameter.Length >= 2 && parameter[1] is IMarkEx)
					_markAtCursor = (IMarkEx) parameter[1];
			}
		}

		private void OnShowTimer(object state)
		{
			if (_objectsUnderMouse._found.Count <= 0)
				return;

			var s = _objectsUnderMouse._found.Where(f => !(f is WaypointPanel))
				.Select(a => Description(a));
			var ss = string.Join(Environment.NewLine, s);
			// If every description is empty, the tooltip stays hidden and the hide timer is not
			// armed.
			if (string.IsNullOrEmpty(ss))
				return;

			SetText(ss);
			_dontRender = false;
			_mapControlQvx1.Render(eRenderLoopFlags.Render);
			_timerHide.Change(_hideDelay, -1);
		}

		private void HideTooltip(object state)
		{
			_dontRender = true;
			_mapControlQvx1.Render(eRenderLoopFlags.Render);
			_timerHide.Change(-1, -1);
		}

		private string Description(IMarkEx mark)
		{
			if (mark.Mark == null)
				return string.Empty;

			if (mark is TrackpointEx)
			{
				var rr = SegmentColors.GetTooltipValue(mark);
				var s = (string) ((TrackpointEx) mark).PointDistInfo(_markAtCursor);
				string r = string.Empty;
				LanraVia.HelperX.AddLine(ref r, rr);
				LanraVia.HelperX.AddLine(ref r, s);
				return r;
			}

			// A route gets point details only when its mouse hit records a point index, and any
			// other mark shows just its name.
			if (!(mark is RouteEx) || mark.MouseHit == null || !mark.MouseHit.PointIdx.HasValue)
				return mark.Mark.Name;

			return mark.Mark.Name + Environment.NewLine + ((RouteEx) mark).PointInfo(mark.MouseHit.PointIdx.Value);
		}
	}
}
