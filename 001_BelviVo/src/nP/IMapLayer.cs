namespace nP;

using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Drawings.DataProvider;
using LanraVia.Drawings.Objects;
using LanraVia.Geo;
using LanraVia.Logging;
using LanraVia.Maps;
using LanraVia.Maps.Projection;
using SylaNor.Maps;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using LanraVia.Ui;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Eto.Drawing;
using System.Threading;
using System.Threading.Tasks;

public interface IMapLayer : IDisposable
{
	event EventHandler Disposed;
	Task PrepareAsync(object job, List<IMarkEx> marks);
	ITilePreparer TilePreparer { get; }
	void Init(IMarkEx owner, IMapControlQvx1 parent, ReportProgressDelegate reportProgress);
	void Reload();
	void Update(IMarkEx owner, WhatsChanging whatsChanging);
	void Invalidate();
	void ClearCache();
	void CheckModified(out bool modified);
	string RenderStatistic { get;}
	bool Contains(IMarkEx owner);
	IRenderObject RenderObjectScreen { get; set; }
	List<IRenderObject> RenderObjectsWorld { get; set; }
	/// <summary>
	/// The graticule is passed in as another layer. The token lets the caller cancel rendering that
	/// is in progress, and the task yields a bool.
	/// </summary>
	Task<bool> RenderAsync(LocationArea b, IGraphicsRendererImg32 renderer, IMapLayer graticule, CancellationToken mapRenderingCancellationTokenSource);
	string MetaInfo { get; }
	string Copyright { get; }
	List<string> /*module ids*/ ModuleIds { get; }
	/// <summary>
	/// ToWorld and FromWorld convert in opposite directions: ToWorld writes floats through out
	/// parameters, while FromWorld returns a Coordinate.
	/// </summary>
	void ToWorld(Coordinate center, out float xWorld, out float yWorld);
	Coordinate FromWorld(Coordinate penMoveWorld);
	IMapProjection ProjectionMap { get; set; }
	Rectangle BitmapSizePixel { get; set; }
	bool Visible { get; set; }
	int DrawOrder { get; set; }
	int MinLevel { get; }
	int MaxLevel { get; }
	IMarkEx MarkEx { get; }
	LocationArea Boundingbox { get; set; }
	List<LocationArea> GetAreas();
	List<LocationArea> GetAreasIn(LocationArea locationArea);
	Size OriginalTilePixelSize { get; }
}
