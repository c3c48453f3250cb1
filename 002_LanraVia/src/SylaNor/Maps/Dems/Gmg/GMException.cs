/*
 * Exception type for this map-format code; it keeps only the description text and returns it
 * through description().
 */
using System;
using grid=SylaNor.Maps.Dems.Gmg;
using col2=System.Collections.Generic;

namespace SylaNor.Maps.Dems.Gmg
{
    class GMException : System.Exception
    {
      public GMException(string description, params object[] LegacyParamArray )
      {
         _description = description;
      }

      public string description()
      {
          return _description;
      }

  private string _description;
}

}
