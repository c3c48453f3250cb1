/*
 * Reads maps packed in a qmz file, using the key from the app settings. Init opens the file named
 * by the map item's Url and gives the resulting manager to the Mercator base as its tile loader.
 * Import opens a file only to read its map information and marks the returned item as needing no
 * calibration.
 */
using System.Collections.Generic;
using System.IO;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using LanraVia.Tiles;
using BelviVo;

namespace SylaNor.Maps.Source {
  public class QmzReader: MercatorTileMapSource {
    #region Implemented from base class

    public override void Init(IMarkEx markex, IMapControlQvx1 mapcontrol, ReportProgressDelegate rp) {
      var map = (MapItem) markex.Mark;
      var qmzkey = QvxApp.Settings.Maps.QmzKey;
      var tileman = new QmzManager(File.OpenRead(map.Url), null, qmzkey, rp);
      SetTileLoader(tileman);
      base.Init(markex, mapcontrol, rp);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override List<LocationArea> GetAreas() {
      return base.GetAreas();
    }

    public MapItem Import(string file, ReportProgressDelegate reportprogress) {
      MapItem map;
      var qmzkey = QvxApp.Settings.Maps.QmzKey;
      // The manager is disposed when this block ends, so only the map information it read is kept.
      using (var qmz = new QmzManager(File.OpenRead(file), null, qmzkey, reportprogress)) {
        map = qmz.MapInfo;
      }
      map.Calibration = CalibrationInfo.CreateDontNeedThis();
      return map;
    }

    #endregion

  } // QmzReader
}
