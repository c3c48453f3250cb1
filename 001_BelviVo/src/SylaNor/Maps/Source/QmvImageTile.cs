/*
 * A Tile subclass that only adds a PixelImage property, kept in a backing field without checks.
 */
using System.Drawing;
using System.Drawing.Imaging;
using LanraVia.Qmv;
using Imaging;

namespace SylaNor.Maps.Source
{
    class QmvImageTile : Tile
    {
        private PixelImage _image;

        public PixelImage Image
        {
            get { return _image; }
            set { _image = value; }
        }
    }
}
