/*
 * Serves a map's tiles from the server address on its map item, through a Mercator tile source.
 * Init stores the address and installs a loader before base initialisation, and a later data
 * change rebuilds the loader only if the address has changed.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using LanraVia.Tiles;
using BelviVo;

namespace SylaNor.Maps.Source {
  public class LocalWebTileReader: MercatorTileMapSource {
    string _url;

    #region Implemented from base

    public override void Init(IMarkEx markex, IMapControlQvx1 mapcontrol, ReportProgressDelegate rp) {
      var map = (MapItem) markex.Mark;
      _url = map.Url;
      _reportProgress = rp;
      init(map);
      base.Init(markex, mapcontrol, rp);
    }

    /// <summary>
    /// Server url might have changed.
    /// NOTE: We don't update the selected map item in the database.
    /// </summary>
    public override void OnDataChanged(IMarkEx markex, WhatsChanging status) {
      var map = (MapItem) markex.Mark;
      // Comparing with the stored address means an unchanged item keeps its current loader on
      // every other data change.
      if (map.Url != _url) {
        _url = map.Url;
        init(map);
      }
      base.OnDataChanged(markex, status);
    }

    #endregion

    void init(MapItem map) {
      var tileman = new LocalWebTileManager(map);
      SetTileLoader(tileman);
    }

  } // LocalWebTileReader
}
