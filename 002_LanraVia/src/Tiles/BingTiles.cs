/*
 * Converts between tile X/Y coordinates and quadkey strings, where each character is a base-4
 * digit for one level of detail, from the coarsest level to the finest. In each digit, the X bit
 * adds 1 and the Y bit adds 2, and the two methods reverse each other.
 */
using System;
using System.Linq;
using System.Text;

namespace LanraVia.Tiles
{
    public class BingTiles
    {

        public static String TileXYToQuadKey(int tileX, int tileY, int levelOfDetail)
        {
            var quadKey = new StringBuilder();
            for (int i = levelOfDetail; i > 0; i--)
            {
                char digit = '0';
                // Selects this level's bit, starting from the highest.
                int mask = 1 << (i - 1);
                if ((tileX & mask) != 0)
                {
                    digit++;
                }
                if ((tileY & mask) != 0)
                {
                    digit++;
                    digit++;
                }
                // For tileX=3, tileY=5 and level 3, the digits are '2', then '1', then '3', giving
                // "213".
                quadKey.Append(digit);
            }
            return quadKey.ToString();
        }

        public static void QuadKeyToTileXY(string quadKey, out int tileX, out int tileY, out int levelOfDetail)
        {
            tileX = tileY = 0;
            // The level of detail equals the string length, so an empty key yields 0, 0, 0.
            levelOfDetail = quadKey.Length;
            for (int i = levelOfDetail; i > 0; i--)
            {
                int mask = 1 << (i - 1);
                switch (quadKey[levelOfDetail - i])
                {
                    case '0':
                        break;

                    case '1':
                        tileX |= mask;
                        break;

                    case '2':
                        tileY |= mask;
                        break;

                    case '3':
                        tileX |= mask;
                        tileY |= mask;
                        break;

                    default:
                        // Any character outside '0' to '3' throws an exception.
                        throw new System.ArgumentException("Invalid QuadKey digit");
                }
            }
        }
    }


}
