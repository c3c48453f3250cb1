using System;
using LanraVia.Db;

namespace BelviVo.PointsOfInterest;

public partial class OnlinePoisPoiSource
{
  public OnlinePoisPoiSource(MapItem map)
  {
    _map = map;
  }

  /// <summary>Online POIs come from a search portal, not from a POI database: there is no record to convert.</summary>
  public IMark ToWp(IMark poimark) => throw new NotImplementedException();

  /// <summary>Online POIs have no POI database to query.</summary>
  public void GetQueryParams(string filter, out string tablename, out string where, out string sql) => throw new NotImplementedException();
}
