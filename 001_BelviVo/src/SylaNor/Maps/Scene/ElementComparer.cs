/*
 * Orders scene elements ascending by Draworder, so a sort with it puts lower values first, and
 * equal draw orders compare as 0.
 */
using System.Collections.Generic;

namespace SylaNor.Maps.Scene
{
    class ElementComparer : IComparer<SceneElement>
    {
        public int Compare(SceneElement x, SceneElement y)
        {
            if (x.Draworder > y.Draworder)
            {
                return 1;
            }
            if (x.Draworder < y.Draworder)
            {
                return -1;
            }
            return 0;
        }
    }
}
