using System;
using System.Collections.Generic;
using LanraVia.Xy;

namespace LanraVia.Db
{
    /// <summary>
    /// Extra data a mark can carry: the curves and settings of its diagram, and the maker of its
    /// details view.
    /// </summary>
    public class MoreData
    {
        public List<CurveData> XYData { get; set; }
        public object XYSettings { get; set; }
        public Func<object, object> DetailsMoreDataFunc { get; set; }
    }
}
