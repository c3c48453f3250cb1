/*
 * Keeps one work item per area key, renders each item's tile image through the tile source and
 * stores finished images in a preview cache keyed by level key. UpdateAreas keeps the work set in
 * step with the given areas, cancelling removed items and adding new ones, each with its own
 * cancellation source. DoJob renders one item, calls f0t(true) on it, clears its Busy flag and
 * restarts the globe's tile preparer loop. Refresh empties the cache, calls f0t(false) on every
 * item and triggers again. For MapEx marks whose MapItem has UseServerAuto set, a timer calls
 * Refresh every two minutes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using BelviVo;
using SylaNor.Maps;
using SylaNor.Maps.Source;
using SylaNor.Maps.World;
using SylaNor.Maps.Scene;
using ProviderWork = CALRIRO.TileProviderDataQvx2;

namespace CALRIRO;

public class MapTileProviderQvx2 : ITileProvider, IDisposable
{
  private readonly ConcurrentDictionary<string, ProviderWork> _works;
  private readonly IProvideMapTiles _tiles;
  private readonly IMapControlQvx1 _mapControl;
  private readonly ObjectCache<string, OdImageBase> _previewCache;
  private readonly Timer _refreshTimer;
  private bool _refreshPending;

  public MapTileProviderQvx2(IProvideMapTiles tiles, IMapControlQvx1 mapControl)
  {
    _works = new ConcurrentDictionary<string, ProviderWork>();
    _tiles = tiles;
    _mapControl = mapControl;
    _previewCache = new ObjectCache<string, OdImageBase>(500, "-PreviewCache" + _tiles.MarkEx.Mark.Name);

    // Without both conditions _refreshTimer stays null, which Dispose handles with its
    // null-conditional call.
    if (!(_tiles.MarkEx is MapEx)) return;
    if (!(_tiles.MarkEx.Mark as MapItem).UseServerAuto) return;

    // 120000 ms, two minutes, is used both as the first delay and as the period.
    var interval = 120000;
    _refreshTimer = new Timer(OnRefreshTimer, null, interval, interval);
  }

  public void Dispose()
  {
    _refreshTimer?.Dispose();

    // Cancelling each item's token source makes a DoJob still awaiting DPKz see the cancellation
    // and drop its image.
    foreach (var wrk in _works)
    {
      if (wrk.Value is not null)
      {
        var cs = wrk.Value.E0W();
        cs?.Cancel();
      }
    }

    _works.Clear();
  }

  private void OnRefreshTimer(object? state)
  {
    Refresh();
  }

  /// <summary>
  /// Requires _mapControl to be a WorldGlobeOGL, since the result of the cast is used directly.
  /// </summary>
  private void StartTilePreparer()
  {
    (_mapControl as WorldGlobeOGL).TilePreparerLoop.X0F();
  }

  public bool RefreshPending
  {
    get => _refreshPending;
    set => _refreshPending = value;
  }

  public ICollection<ProviderWork> Works => _works.Values;

  public async Task DoJob(ProviderWork job)
  {
    if (job.E0W().IsCancellationRequested) return;
    if (_mapControl.Layer.Basemap == null) return;
    // An item is skipped when its token is cancelled, no basemap is set, C0i returns true, or
    // another DoJob already marked it Busy.
    if (job.C0i()) return;
    if (job.Busy) return;

    job.Busy = true;
    var changed = false;

    if (!_tiles.Visible)
    {
      // Hidden tiles render nothing and the image is left in place, so a redraw is requested only
      // when an image exists.
      changed = job.Image != null;
    }
    else if (_previewCache.TryGetValue(job.x02().LevelKey, out var cached))
    {
      job.Image = cached;
      changed = true;
    }
    else if (_mapControl.Layer.Basemap != null)
    {
      var tileSize = _mapControl.Layer.Basemap.OriginalTilePixelSize;
      var renderer = new GraphicsRendererImg32OpenCv(tileSize.Width, tileSize.Height, QvxApp.Settings.Maps.TileSegmentCount, true);
      renderer.NeedBackground = MapSourceExtensions.xV4(_tiles);
      var failed = false;

      try
      {
        await _tiles.DPKz(job.x02(), renderer, null, job.E0W().Token);

        if (_tiles.MarkEx is MapEx)
        {
          var alpha = (_tiles.MarkEx.Mark as MapItem).OverlayAlpha;
          // Any alpha other than 255 is applied to the rendered image through iNP.
          if (alpha != 255)
            renderer.Image.iNP(alpha);
        }

        // FullyCovering is set only when both sNj and iNH return false.
        if (!renderer.Image.sNj() && !renderer.Image.iNH())
          job.x02().FullyCovering = true;
      }
      catch (Exception)
      {
        failed = true;
      }

      // A cancelled or failed job or one where sNj reports true drops its image, and a redraw is requested
      // only if there was an image to clear.
      if (failed || renderer.Image.sNj() || job.E0W().Token.IsCancellationRequested)
      {
        changed = job.Image != null;
        job.Image = null;
      }
      else
      {
        job.Image = renderer.Image;
        // The cache is filled only when the UseInternalCaches debug setting is on, so lookups in
        // DoJob otherwise never hit.
        if (QvxApp.Settings.Maps.TestDebug.UseInternalCaches)
          _previewCache.AddItem(job.x02().LevelKey, job.Image);
        changed = true;
      }
    }

    if (changed)
      _mapControl.qP6a(eRenderLoopFlags.LayerDirty | eRenderLoopFlags.Delayed);

    // This runs after every job that passed the guards, including failed and cancelled ones.
    job.f0t(true);
    job.Busy = false;
    StartTilePreparer();
  }

  public void UpdateAreas(Dictionary<string, LocationArea> areas)
  {
    int changed = 0;

    foreach (var kj in _works)
    {
      // Keys missing from areas are removed and their token source cancelled.
      if (!areas.ContainsKey(kj.Key))
      {
        _works.TryRemove(kj.Key, out var removed);
        removed.E0W().Cancel();
      }
    }

    foreach (var area in areas)
    {
      if (!_works.ContainsKey(area.Key))
      {
        var kj = new ProviderWork();
        kj.Q0A(area.Value);
        kj.Y0H(new CancellationTokenSource());
        _works.TryAdd(area.Key, kj);
        changed++;
      }
    }

    // Only additions are counted, so removals alone trigger no reload. nPBr runs only while no
    // item is Busy.
    if (changed > 0)
    {
      if (BusyCount == 0)
      {
        _tiles.nPBr();
      }
      StartTilePreparer();
    }
  }

  public void Refresh()
  {
    ClearCache();
    foreach (var kj in _works.Values)
      kj.f0t(false);

    RefreshPending = false;
    _tiles.nPBr();
    StartTilePreparer();
  }

  /// <summary>
  /// Cache lösschen
  /// </summary>
  public void ClearCache()
  {
    _previewCache.Clear();
  }
  
  public OdImageBase GetImage(string key)
  {
    if (_works.ContainsKey(key))
    {
      return _works[key].Image;
    }
    return null;
  }

  public int Count => _works.Count;

  /// <summary>
  /// Counts items for which C0i returns false.
  /// </summary>
  public int PendingCount => _works.Count(j => !j.Value.C0i());

  public int BusyCount => _works.Count(j => j.Value.Busy);
}
