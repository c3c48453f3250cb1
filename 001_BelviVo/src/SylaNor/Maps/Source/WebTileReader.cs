using System;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using LanraVia.Tiles;
using BelviVo;

namespace SylaNor.Maps.Source {
  public class WebTileReader: MercatorTileMapSource {
    int _flags; //remember what we were before, so we don't need to reinit everything

    #region Overriding Normal Things

    public override void Init(IMarkEx markex, IMapControlQvx1 mapcontrol, ReportProgressDelegate rp) {
      var map = (MapItem) markex.Mark;
      _flags = map.Flags;
      // Set before init, which passes it to the WebTileManager.
      _reportProgress = rp;
      init(map);
      base.Init(markex, mapcontrol, rp);
    }

    /// <summary>
    /// Server url might have changed.
    /// NOTE: We don't update in the database.
    /// </summary>
    public override void OnDataChanged(IMarkEx markex, WhatsChanging status) {
      var map = (MapItem) markex.Mark;
      // Only a change in map flags rebuilds the loader. Any other edit keeps the existing one.
      if (map.Flags != _flags) {
        _flags = map.Flags;
        init(map);
      }
      base.OnDataChanged(markex, status);
    }

    #endregion

    void init(MapItem map) {
      WebTileManager tileman;
      // With caching on, the manager gets this map's tile cache from the database factory.
      // Otherwise it gets null and has no cache.
      if (map.UseCache) {
        var cache = QvxApp.DatabaseFactory.GetTileCache(map);
        tileman = new WebTileManager(map, cache, _reportProgress, false);
      }
      else {
        tileman = new WebTileManager(map, null, _reportProgress, false);
      }
      SetTileLoader(tileman);
    }

  }// WebTileReader
}
