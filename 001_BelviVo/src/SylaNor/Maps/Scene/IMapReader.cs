using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using SylaNor.Maps;
using SylaNor.Maps.World;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SylaNor.Maps.Scene
{
	/// <summary>
	/// Interface for renderers that know how to load a map
	/// </summary>
	public interface IMapReader : IDisposable
	{
		/// <summary>
		/// Raised on disposal, so holders of this reader can drop their references to it.
		/// </summary>
		event EventHandler Disposed;


		/// <summary>
		/// Load just the map without anything else
		/// </summary>
		Task Prepare(object tag, List<IMarkEx> visibles);


		ITilePreparer TilePreparer
		{
			get;
		}


		/// <summary>
		/// This is usually first method called after constructor(s)
		/// </summary>
		void Init(IMarkEx mapInfo, IMapControlQvx1 control, ReportProgressDelegate progress);

		/// <summary>
		/// Called if e.g. DEMs change
		/// </summary>
		void ProjectionChanged();

		/// <summary>
		/// Set the properties to the new mapInfo
		/// </summary>
		void PropertiesChanged(IMarkEx mapInfo, WhatsChanging detail);

		/// <summary>
		/// Will be called if the visible property was changed to true
		/// </summary>
		void PrepareBeforeVisible();

		/// <summary>
		/// Clear all allocated resources.
		/// Called on connection change, before reading data.
		/// </summary>
		void Clear();


		/// <summary>
		/// Check if data is being loaded or changed
		/// </summary>
		void IsBusy(out bool busy);

		/// <summary>
		/// Statistic render timing
		/// </summary>
		string RenderStatistic { get; }

		/// <summary>
		/// if the IMapSceenDataq contains this mark
		/// </summary>
		bool Contains(IMarkEx sdo);

		/// <summary>
		/// Render objects used for roads, labels, etc, in any projection
		/// </summary>
		IRenderObject RenderObjectScreen
		{
			get;
			set; 		// set can be used by sub maps to add render objects
		}
		/// <summary>
		/// Render objects used for building, water, landuse, etc in world (mercator) projection
		/// </summary>
		IRenderObject RenderObjectWorld
		{
			get;
			set;
		}

		/// <summary>
		/// Render objects used for buildings etc only at high zoom
		/// </summary>
		IRenderObject RenderObjectWorld2
		{
			get;
			set;
		}

		/// <summary>
		/// The result is async and cancellable; projectionSource lets this reader draw using
		/// another reader's projection.
		/// </summary>
		Task<bool> Update(LocationArea bitmapBounds, IGraphicsRendererImg32 renderer, IMapReader projectionSource, CancellationToken token);

		/// <summary>
		/// Returns metainfo for map like Database etc. Or Null if metainfo is unavailable
		/// </summary>
		string MetaInfo
		{
			get;
		}

		string Copyright
		{ get; }

		List<string> ModuleIds
		{
			get;
		}

		/// <summary>
		/// Screen coordinates come back as out floats to avoid allocating a result object per
		/// point.
		/// </summary>
		void GetMapScreen(Coordinate p, out float x, out float y);
		/// <summary>
		/// Unlike GetMapScreen, this returns the world position as a new Coordinate.
		/// </summary>
		Coordinate GetMapWorld(Coordinate p);

		IMapProjection ProjectionMap
		{
			get;
			set;
		}

		Eto.Drawing.Rectangle BitmapSizePixel
		{
			get;
			set;
		}

		/// <summary>
		/// visible if it should be added to user view
		/// </summary>
		bool Visible
		{
			get;
			set;
		}

		/// <summary>
		/// Draw order - may be used to sort returned lists of IMapReader
		/// </summary>
		int DrawOrder
		{
			get; set;
		}

		/// <summary>
		/// MinLevel and MaxLevel give the zoom range this reader covers.
		/// </summary>
		int MinLevel
		{
			get;
		}
		int MaxLevel
		{
			get;
		}

		/// <summary>
		/// The mark being rendererd with this IMapReader
		/// </summary>
		IMarkEx MarkEx
		{
			get;
		}

		/// <summary>
		/// The boundaries of the map before clipping
		/// </summary>
		LocationArea Boundingbox
		{
			get; set;
		}

		/// <summary>
		/// Filled areas need no input, while empty areas are worked out only inside the given area.
		/// </summary>
		List<LocationArea> FilledMapAreas();

		List<LocationArea> EmptyMapAreas(LocationArea area);

		Eto.Drawing.Size OriginalTilePixelSize
		{
			get;
		}
	}
}
