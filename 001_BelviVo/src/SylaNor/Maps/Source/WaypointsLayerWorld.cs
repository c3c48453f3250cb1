/*
 * Shows waypoint marks through a world-scene renderer. The named constructor builds a placeholder
 * waypoint that Init hands to the base in place of the given mapItem. Init then creates the
 * renderer and adds it to the world render objects, so Init must run before Contains,
 * OnDataChanged or LoadMarksAsync. Tiles are rendered only when printing.
 */
using LanraVia;
using LanraVia.Db;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SylaNor.Maps.Source
{
	public class WaypointsLayerWorld : VectorMapSource
	{
		internal MapmarksRendererWorld MapmarksRenderer;
		protected string _name;

		protected IMarkEx _dummy;

		public WaypointsLayerWorld()
		{
			DrawOrder = 150000;
		}

		public WaypointsLayerWorld(string name)
		{
			DrawOrder = 150000;
			_name     = name;

			// Only this constructor sets _dummy; after the parameterless one, Init passes null to
			// the base.
			_dummy = new WaypointEx(new Waypoint(), null);
		}

		public override void Init(IMarkEx mapItem, IMapControlQvx1 mapControl, ReportProgressDelegate progress)
		{
			base.Init(_dummy, mapControl, progress);
			MapmarksRenderer = new MapmarksRendererWorld(_mapControl, _name);

			RenderObjectTools.AddUnique(RenderObjectsWorld, MapmarksRenderer);

		}

		public override bool Contains(IMarkEx rule)
		{
			return MapmarksRenderer.ContainsMark(rule);
		}

		public override void OnDataChanged(IMarkEx rule, WhatsChanging change)
		{
			MapmarksRenderer.OnSourceChanged(rule, change);

			// Requests a redraw once the renderer has taken the change.
			_mapControl.Render(eRenderLoopFlags.Render);
		}

		public override async Task LoadMarksAsync(object parameter, List<IMarkEx> hits)
		{
			// Fills hits from the renderer; nothing is awaited, so the task completes
			// synchronously.
			MapmarksRenderer.CollectVisibleMarks(parameter, hits);
        }


		protected override async Task RenderTilesAsync(CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics)
		{
			// Outside printing nothing is drawn here; when printing, base tiles render first, then
			// marks are exported with the current scene, tile and export parameter.
			if (graphics.IsPrinting)
			{
				await base.RenderTilesAsync(cancellationtoken, graphics);

				MapmarksRenderer.ExportMarks(_scene, _tile, graphics.ExportParameter);
			}

		}

	}
}
