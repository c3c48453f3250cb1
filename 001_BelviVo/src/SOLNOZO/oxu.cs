/*
 * Declares the contracts for drawing map layers. IPixelImage exposes a pixel buffer through a
 * native pointer with width, height and stride, gives addresses by coordinate or offset, and can
 * cut out a sub-rectangle. IMapLayerRenderer is a disposable layer tied to a mark and a map
 * control, reacting to mark changes and rendering a location area asynchronously with
 * cancellation. PixelConverter converts single pixel values between struct types.
 */
using System.Collections.Generic;
using System.Threading;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using SylaNor.Maps;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;

namespace SOLNOZO;

public interface IPixelImage : global::System.IDisposable, global::System.IEquatable<IPixelImage>
{
	nint ImageData
	{
		get;
	}

	int Width
	{
		get;
	}

	int Height
	{
		get;
	}

	int Stride
	{
		get;
	}

	UMB Size
	{
		get;
	}

	xvq ColorInfo
	{
		get;
	}

	nint GetData(int x, int y);

	nint GetData(int offset);

	IPixelImage GetSubRect(PixelRect region);
}

public interface IMapLayerRenderer : global::System.IDisposable
{
	event global::System.EventHandler Disposed;

	global::System.Threading.Tasks.Task HandleMarksChanged(object me, List<IMarkEx> changed);

	oxu TilePreparer
	{
		get;
	}

	/// <summary>
	/// Supplies the mark this layer renders, the map control hosting it, and a callback for
	/// reporting load progress.
	/// </summary>
	void Init(IMarkEx mark, IMapControlQvx1 mapParent, ReportProgressDelegate Callback);

	void Reload();

	void Update(IMarkEx markEx, WhatsChanging whatsChanging);

	void Refresh();

	void Clear();

	void CheckDisposed(out bool isDisposed);

	string RenderStatistic
	{
		get;
	}

	bool Contains(IMarkEx mark);

	IRenderObject RenderObjectScreen
	{
		get;
		set;
	}

	List<IRenderObject> RenderObjectsWorld
	{
		get;
		set;
	}

	/// <summary>
	/// Renders the requested area into the given renderer; the layer ordered behind this one is
	/// passed along, and the token lets a pending render be abandoned.
	/// </summary>
	global::System.Threading.Tasks.Task<bool> RenderAsync(LocationArea particularArea, IGraphicsRendererImg32 wpfRenderer, IMapLayerRenderer inSequenceBehindMe, CancellationToken cancel);

	string MetaInfo
	{
		get;
	}

	string Copyright
	{
		get;
	}

	List<string> ModuleIds
	{
		get;
	}

	void GetScale(Coordinate refLatLon, out float scaleX, out float scaleY);

	Coordinate TransformPoint(Coordinate point);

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

	bool Visible
	{
		get;
		set;
	}

	int DrawOrder
	{
		get;
		set;
	}

	int MinLevel
	{
		get;
	}

	int MaxLevel
	{
		get;
	}

	IMarkEx MarkEx
	{
		get;
	}

	LocationArea Boundingbox
	{
		get;
		set;
	}

	List<LocationArea> GetAreas();

	List<LocationArea> GetAreasOutside(LocationArea outsideBounds);

	Eto.Drawing.Size OriginalTilePixelSize
	{
		get;
	}
}

/// <summary>
/// Both type arguments are constrained to value types, and the destination is passed by ref so the
/// converter writes straight into the caller's storage.
/// </summary>
public delegate void PixelConverter<TSource, TDestination>(TSource source, ref TDestination destination) where TSource : struct where TDestination : struct;
