/*
 * Shows elevation shading as a Mercator tile layer. Init builds a DemTileCreator from the map
 * item, sets it as the tile loader and takes its DEM reader. Style changes go to that creator
 * before the base class sees them.
 */
namespace SylaNor.Maps.Source
{
	public class DemShadingLayer : MercatorTileMapSource
	{
		private int _flags;
		private SylaNor.Maps.Dems.DemTileCreator _manager;
		private LanraVia.Dems.IDemReader _demReader;

		public override void Init(LanraVia.Db.IMarkEx mark, IMapControlQvx1 mapControl, LanraVia.ReportProgressDelegate reportProgress)
		{
			// A direct cast, so a mark whose Mark is not a MapItem throws here.
			LanraVia.Db.MapItem mapItem = (LanraVia.Db.MapItem)mark.Mark;
			_flags = mapItem.Flags;
			_reportProgress = reportProgress;
			_manager = new SylaNor.Maps.Dems.DemTileCreator(mapItem, _reportProgress);
			SetTileLoader(_manager);
			// The layer keeps the same reader object as the tile creator.
			DemReader = _manager._demReader;
			base.Init(mark, mapControl, reportProgress);
		}

		public override void OnDataChanged(LanraVia.Db.IMarkEx mark, LanraVia.Db.WhatsChanging whatsChanging)
		{
			if (whatsChanging == LanraVia.Db.WhatsChanging.Style)
			{
				// Only style changes reach the creator.
				_manager.UpdateShaders(mark.Mark as LanraVia.Db.MapItem, whatsChanging);
			}
			base.OnDataChanged(mark, whatsChanging);
		}

		public LanraVia.Dems.IDemReader DemReader
		{
			get
			{
				return _demReader;
			}
			private set
			{
				_demReader = value;
			}
		}

		public DemShadingLayer()
		{
		}
	}
}
