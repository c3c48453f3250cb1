// Stand-in for MapsforgeSharp.Core.Datastore (MapsforgeSharp is not served): the ways and points
// of interest of a map tile.
using System.Collections.Generic;
using MapsforgeSharp.Core.Model;

namespace MapsforgeSharp.Core.Datastore
{
    public class PointOfInterest
    {
        public PointOfInterest(sbyte layer, IList<Tag> tags, LatLong position)
        {
            Layer = layer;
            Tags = tags;
            Position = position;
        }

        public sbyte Layer { get; }

        public IList<Tag> Tags { get; }

        public LatLong Position { get; }
    }

    public class Way
    {
        public Way(sbyte layer, IList<Tag> tags, LatLong[][] latLongs)
        {
            Layer = layer;
            Tags = tags;
            LatLongs = latLongs;
        }

        public sbyte Layer { get; }

        public IList<Tag> Tags { get; }

        /// <summary>The rings of the way: the outer one first, then the inner ones.</summary>
        public LatLong[][] LatLongs { get; }
    }

    public class MapReadResult
    {
        public List<PointOfInterest> PointOfInterests { get; } = new List<PointOfInterest>();

        public List<Way> Ways { get; } = new List<Way>();
    }
}
