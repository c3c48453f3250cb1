/*
 * A map tile that carries a decoded pixel image and the points of interest belonging to that tile,
 * both as plain settable properties.
 */
using System.Collections.Generic;
using Imaging;
using MapsforgeSharp.Core.Datastore;
using LanraVia.Qmv;

namespace SylaNor.Maps.Source
{
    internal class MfImageTile : Tile
    {
        PixelImage _image;
        public PixelImage Image
        {
            get { return _image; }
            set
            {
                this._image = value;
            }
        }

        IList<PointOfInterest> _pois;
        public IList<PointOfInterest> Pois
        {
            get { return _pois; }
            set { this._pois = value; }
        }
    }
}
