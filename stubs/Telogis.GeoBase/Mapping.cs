// Stand-in for Telogis GeoBase map drawing (the engine is not served): a map of a size over an
// area; with no map data it draws an empty (transparent) image.
using System;
using System.Collections.Generic;
using System.Drawing;
using Telogis.GeoBase.Mapping;

namespace Telogis.GeoBase
{
    public enum MapQuality
    {
        Default,
        LabelsAvoidOverlapping,
    }

    public interface IMapRenderer
    {
    }

    public class PoiRenderer : IMapRenderer
    {
    }

    public class RendererList : IMapRenderer
    {
        public RendererList(params IMapRenderer[] renderers)
        {
            Renderers = new List<IMapRenderer>(renderers);
        }

        public List<IMapRenderer> Renderers { get; }
    }

    public class MapStyle
    {
        readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public void SetParameter(string name, object value) => _parameters[name] = value;
    }

    public class Map : IDisposable
    {
        public bool Projected { get; set; }

        public Size Size { get; set; }

        public int DisplayScale { get; set; }

        public IMapRenderer Renderer { get; set; }

        public int PaddingSize { get; set; }

        public MapQuality MapQuality { get; set; }

        public bool RenderLabels { get; set; } = true;

        public double Zoom { get; set; } = 1;

        public MapStyle Style { get; } = new MapStyle();

        public BoundingBox Bounds { get; private set; } = BoundingBox.WorldBounds;

        public void ZoomToBoundingBox(BoundingBox box, int padding)
        {
            Bounds = box ?? throw new ArgumentNullException(nameof(box));
        }

        /// <summary>The map image; with no map data it is empty.</summary>
        public Image GetMap() => new Bitmap(Math.Max(1, Size.Width), Math.Max(1, Size.Height));

        public void Dispose()
        {
        }
    }
}

namespace Telogis.GeoBase.Mapping
{
    /// <summary>The drawing part of the engine; the stand-in keeps its types in Telogis.GeoBase.</summary>
    internal static class NoMapping
    {
    }
}

namespace Telogis.GeoBase.Net
{
    /// <summary>The web service part of the engine; the stand-in makes no calls.</summary>
    internal static class NoNet
    {
    }
}
