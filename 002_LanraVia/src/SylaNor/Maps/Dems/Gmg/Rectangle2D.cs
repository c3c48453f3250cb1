/*
 * Axis-aligned rectangle given by its left, bottom, right and top coordinates.
 */
using GMap=SylaNor.Maps.Dems.Gmg;
using col2=System.Collections.Generic;

namespace SylaNor.Maps.Dems.Gmg
{
   class  Rectangle2D
   {
      public double left, bottom, right, top;

      /// <summary>
      /// Sets the values exactly as given, with no ordering check.
      /// </summary>
      public void Set(double left, double bottom, double right, double top)
      {
         this.left = left; this.bottom = bottom;
         this.right = right; this.top = top;
      }
}
}
