/*
 * Merges the bounding boxes of a list of marks into one LocationArea, and defines Commands, a set
 * of numbered command codes.
 */
using LanraVia.Db;
using LanraVia.Geo;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace LanraVia.Maps
{
    public class MapHelpers
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LocationArea MarksBoundingbox(List<IMarkEx> markex)
        {
            var lc = new LocationArea(); //Reset
            // Each mark's box widens the area through Join, in list order. An empty list returns
            // the newly built area unchanged. A null list throws when the loop enumerates it.
            foreach (IMarkEx ma in markex)
            {
                lc.Join(ma.BoundingBox);
            }
            return lc;
        }

        public enum Commands
        {
            None = 0,
            Toggle2D3D = 1, //comanda
            Is3D = 2, //interogatie
            GetIMapControlLanravia1 = 3, //interogatie
            FindLayer = 4, //interogatie
            IsEmpty = 5, //interogatie
        }
    }
}
