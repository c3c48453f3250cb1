/*
 * Builds placeholder tile images for a map: a light-gray 128-pixel tile labeled in red with its
 * x/y/z numbers, a transparent square of any size, and one shared white 10x10 image. The shared
 * image is built lazily on the first call and the same instance is returned afterwards.
 */
using Imaging;
using LanraVia.Geo;
using LanraVia.Maps;
using SylaNor.Maps.Scene;

namespace SylaNor.Maps.Source
{
    public class EmptyBitmap
    {
        private static PixelImage _empty;

        public static PixelImage CreateLabeledBitmap(int x, int y, int z)
        {
            int tilesize = 128;
            PixelImage rf = new PixelImage(tilesize, tilesize);

            rf.FillWith(RgbaColor<byte>.LightGray);
            string s = string.Format("Loading tile {0}/{1}/{2}", x,y,z);
            
            SharpfontLabelRenderer sfr = new SharpfontLabelRenderer();
            // Text size is tilesize / 10, which integer division makes 12 for the 128-pixel tile.
            sfr.SetStyle(tilesize / 10, 1, 0f);
            PixelImage lbl = sfr.RenderMultiline(s, RgbaColor<byte>.PureRed);
            
            rf.DrawCentered(lbl,4,4,false);
            return rf;

        }

        /// <summary>
        /// The single size sets both width and height.
        /// </summary>
        public static PixelImage CreateBlankBitmap(int size)
        {
            PixelImage rf = new PixelImage(size,size);
            rf.FillWith(RgbaColor<byte>.Transparent);
            return rf;
        }
        
        public static PixelImage GetEmpty()
        {
            if (_empty == null)
            {
                //pixels are allocated with memory. Create a single bitmap that can be used for each
                //empty tile.
                RgbaColor<byte>[,] data = new RgbaColor<byte>[10,10];
                ImageFactory.Fill(data, RgbaColor<byte>.White);
                _empty = new PixelImage(data);
            }
            return _empty;
        }


    }
}
