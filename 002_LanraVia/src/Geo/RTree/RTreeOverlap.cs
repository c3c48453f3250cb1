/*
 * Detects whether a box overlaps boxes already in a string-tagged R-tree. If no stored box counts
 * as a hit, the queried box can be inserted, so later calls test against it.
 */
namespace LanraVia.Geo.RTree
{
    public class RTreeOverlap : RTreeMemoryIndex<string>
    {
        public enum eCheckMode
        {
            None,
            OnlySelf,
            NoSelf
        }
        public bool IsOverlapping(double x, double y, double w, double h, string obj, eCheckMode checkMode, bool setAndCheck = true, bool checkIntersectOnly = true)
        {
            if (setAndCheck)
            {
                // With setAndCheck, x and y are treated as the box centre: x=10, w=4 gives a box
                // from 8 to 12.
                x -= w / 2.0;
                y -= h / 2.0;
            }

            BoxF2D queryBox = new BoxF2D(x, y, x + w, y + h);

            bool ok = false;

            if (base.Count > 0)
            {
                foreach (string variaString in Query(queryBox))
                {
                    // None counts any hit, OnlySelf counts only hits whose tag differs from obj,
                    // and NoSelf counts only hits tagged with obj itself.
                    switch (checkMode)
                    {
                        case eCheckMode.None:
                            ok = true;
                            break;
                        case eCheckMode.OnlySelf:
                            if (variaString != obj)
                            {
                                ok = true;
                            }
                            break;
                        case eCheckMode.NoSelf:
                            if (variaString == obj)
                            {
                                ok = true;
                            }
                            break;
                    }

                    // The first counted hit returns true at once, and the box is not inserted.
                    if (ok)
                    {
                        return ok;
                    }
                }
            }

            // When no hit counts, the box is inserted only if checkIntersectOnly is true, and the
            // method returns false either way.
            if (!checkIntersectOnly)
            {
                return false;
            }

            Add(queryBox, obj);

            return false;
        }

        /// <summary>
        /// Unlike IsOverlapping, x and y are the lower corner here, and the box is always inserted
        /// without any overlap test.
        /// </summary>
        public void AddBox(double x, double y, double w, double h, string obj = "")
        {
            BoxF2D boxF2D = new BoxF2D(x, y, x + w, y + h);
            Add(boxF2D, obj);
        }
    }

}
