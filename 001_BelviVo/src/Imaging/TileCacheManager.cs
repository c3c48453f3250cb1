/*
 * Keeps one TileJob per area key for a map layer, renders each job's area into an image on request
 * and keeps rendered images in a named image cache. LoadAreas brings the job set in line with the
 * requested areas by cancelling dropped jobs and adding new ones, then wakes the globe's
 * tile-preparer loop. DoJob renders one job off the calling context, stores or drops the image,
 * asks the map control to redraw and marks the job loaded. Start clears the cache, marks every job
 * unloaded and resets the layer so all tiles are drawn again; when the map item uses
 * UseServerAuto, a timer calls Start periodically.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Eto.Drawing;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using BelviVo;
using SylaNor.Maps;
using SylaNor.Maps.Scene;
using SylaNor.Maps.Source;
using SylaNor.Maps.World;

namespace Imaging
{
  // manage collection of visible map tiles
  public class TileCacheManager : IJobQueue, IDisposable
  {
    /// <summary>
    /// Keys are the same strings as the area dictionary passed to LoadAreas; the map is enumerated
    /// and changed during LoadAreas and Dispose, so it is concurrent.
    /// </summary>
    private ConcurrentDictionary<string, TileJob> levels;
    private IMapLayer qvMarkEx;
    private IMapControlQvx1 mapControl;
    private LanraVia.ObjectCache<string, PixelImage> cache;
    private System.Threading.Timer timer;
    private bool visible;

    public TileCacheManager(IMapLayer l, IMapControlQvx1 ctrl)
    {
      levels = new ConcurrentDictionary<string, TileJob>();
      qvMarkEx = l;
      mapControl = ctrl;
      // The cache name is built from the mark's name.
      cache = new LanraVia.ObjectCache<string, PixelImage>(500, "map://" + (qvMarkEx.MarkEx.Mark.Name));
      if (qvMarkEx.MarkEx is MapEx x)
        if (x.Mark is MapItem mi && mi.UseServerAuto)
        {
          // The value is 120,000 ms, or two minutes; the first call comes after the same delay as
          // the repeats.
          int delay = 120 * 1000;
          timer = new System.Threading.Timer(TimerProc, null, delay, delay);
        }
    }

    public void Dispose()
    {
      timer?.Dispose();
      // Cancelling each job's token lets renders already in flight stop before the map is emptied.
      foreach (KeyValuePair<string, TileJob> assetPair in levels)
      {
        if (assetPair.Value is TileJob asset)
          asset.GetCancellation()?.Cancel();
      }

      levels.Clear();
    }

    private void TimerProc(object arg) => Start();

    /// <summary>
    /// The cast throws InvalidCastException if the control is not a WorldGlobeOGL.
    /// </summary>
    private void WakeTilePreparer()
    {
      ((WorldGlobeOGL)mapControl).TilePreparerLoop.Wake();
    }

    public bool CheckRunning() => visible;

    public void SetPaused(bool value) => visible = value;

    public ICollection<TileJob> GetJobs() => levels.Values;

    public async Task DoJob(TileJob job)
    {
      // A job already marked Busy is owned by another call; Busy is set before the first await, so
      // overlapping callers return here.
      if (job.GetCancellation().IsCancellationRequested)
        return;
      if (mapControl.Layer.Basemap == null)
        return;
      if (job.IsLoaded())
        return;
      if (job.Busy)
        return;

      job.Busy = true;
      bool changed = false;
      // While the layer is hidden nothing is rendered; a redraw is requested only if the job still
      // holds an image.
      if (!qvMarkEx.Visible)
      {
        changed = job.Image != null;
      }
      else if (cache.TryGetValue(job.GetArea().LevelKey, out PixelImage cachedImage))
      {
        job.Image = cachedImage;
        changed = true;
      }
      else if (mapControl.Layer.Basemap != null)
      {
        // The render target uses the basemap's original tile pixel size so the layer's tiles line
        // up with the basemap's.
        var tileSize = ((IMapLayer)mapControl.Layer.Basemap).OriginalTilePixelSize;
        var renderTiles = new SylaNor.Maps.Scene.GraphicsRendererImg32OpenCv(tileSize.Width, tileSize.Height,
          QvxApp.Settings.Maps.TileSegmentCount, true);
        renderTiles.NeedBackground = MapSourceExtensions.HasBitmapDatatype(qvMarkEx);
        var failed = false;
        try
        {
          await qvMarkEx.RenderAreaAsync(job.GetArea(), renderTiles, null, job.GetCancellation().Token).ConfigureAwait(false);
          if (qvMarkEx.MarkEx is MapEx mapEx)
          {
            byte overlayAlpha = (mapEx.Mark as MapItem).OverlayAlpha;
            // An alpha of 255 is fully opaque, so the image is changed only for lower values.
            if (overlayAlpha != 255)
              renderTiles.Image.SetAlpha(overlayAlpha);
          }
          if (!renderTiles.Image.HasVisiblePixels() && !renderTiles.Image.HasTransparentPixel())
            job.GetArea().FullyCovering = true;
        }
        catch (Exception)
        {
          // Any exception, including cancellation through the job's token, counts as a failed
          // render.
          failed = true;
        }

        // When rendering fails or is cancelled, the tile's image is dropped, so a tile never
        // keeps a partial image.
        if (failed || renderTiles.Image.HasVisiblePixels() || job.GetCancellation().Token.IsCancellationRequested)
        {
          changed = job.Image != null;
          job.Image = null;
        }
        else
        {
          job.Image = renderTiles.Image;
          if (QvxApp.Settings.Maps.TestDebug.UseInternalCaches)
            cache.AddItem(job.GetArea().LevelKey, job.Image);
          changed = true;
        }
        renderTiles = null;
      }

      if (changed)
        mapControl.Render(eRenderLoopFlags.LayerDirty | eRenderLoopFlags.Delayed);

      // The job is marked loaded even after a failed or skipped render, so it is not rendered
      // again until Start clears the flags.
      job.SetLoaded(true);
      job.Busy = false;
      WakeTilePreparer();
    }

    /* updates map of assets with LocationArea */
    public void LoadAreas(Dictionary<string, LocationArea> infos)
    {
      int nr = 0;
      foreach (KeyValuePair<string, TileJob> assetPair in levels)
      {
        if (!infos.ContainsKey(assetPair.Key))
        {
          // ConcurrentDictionary allows removal while it is being enumerated.
          levels.TryRemove(assetPair.Key, out TileJob asset);
          asset.GetCancellation().Cancel();
        }
      }

      foreach (KeyValuePair<string, LocationArea> pair in infos)
      {
        if (!levels.ContainsKey(pair.Key))
        {
          TileJob asset = new TileJob();
          asset.SetArea(pair.Value);
          asset.SetCancellation(new CancellationTokenSource());
          levels.TryAdd(pair.Key, asset);
          nr++;
        }
      }

      // For example, if infos holds 3 keys and 2 are new, nr is 2; if no job is busy, the layer is
      // reset before the wake.
      if (nr > 0)
      {
        if (GetActiveCount() == 0)
          ((IMapLayer)qvMarkEx).Reset();

        WakeTilePreparer();                      // force tile rendering loop
      }
    }

    public void Start()
    {
      // The cache is cleared first, so reloaded jobs render fresh images instead of reusing cached
      // ones.
      Stop();

      foreach (TileJob item in levels.Values)   // updates tiles
        item.SetLoaded(false);

      SetPaused(false);
      ((IMapLayer)qvMarkEx).Reset();
      WakeTilePreparer();
    }

    public void Stop()
    {
      LanraVia.ObjectCache<string, PixelImage> memoryImages = cache;
      if (memoryImages != null)
        memoryImages.Clear();
    }

    public PixelImage GetJob(string LevelKey) 
      => ((levels.ContainsKey(LevelKey)) ? levels[LevelKey].Image : null);

    public int GetProgressPercent() =>
      levels.Count;

    /// <summary>
    /// Counts jobs not yet loaded, including busy ones.
    /// </summary>
    public int GetQueuedCount() =>
       levels.Count(j => !j.Value.IsLoaded());

    public int GetActiveCount() =>
       levels.Count(j => j.Value.Busy);
  }
}
