/*
 * Keeps one rendering job per level key, each holding a location area, a cancellation source, a
 * busy flag and an image. hcu3 reconciles the job set against the wanted areas by cancelling jobs
 * whose keys are gone and adding jobs for new keys. DoJob renders one job's area through the layer
 * into an image, optionally caches it by level key, and marks the map layer dirty when the job's
 * image changes. GcuE clears the image cache, calls Vro(false) on every job and wakes the tile
 * preparer. Dispose stops the timer and cancels every job.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Eto.Drawing;
using LanraVia.Geo;
using BelviVo;
using SylaNor.Maps;
using SylaNor.Maps.Scene;
using SylaNor.Maps.Source;
using SylaNor.Maps.World;

namespace mp;

public class TileCacheManager : j8g, IDisposable
{
	/// <summary>
	/// Keyed by the area's level key; the concurrent dictionary lets enumeration go on while other
	/// callers add or remove jobs.
	/// </summary>
	private ConcurrentDictionary<string, t8w> jobs;

	private object layer;

	private object mapControl;

	private global::LanraVia.ObjectCache<string, iDl> imageCache;

	private object refreshTimer;

	/// <summary>
	/// Read through ScuL, written through vcuD, and reset to false by GcuE.
	/// </summary>
	private bool refreshRequested;

	public void Dispose()
	{
		object timer = this.refreshTimer;
		if (timer != null)
		{
			((System.Threading.Timer)timer).Dispose();
		}
		// Each job's token source is cancelled here, and the dictionary is cleared afterwards.
		IEnumerator<KeyValuePair<string, t8w>> enumerator = this.jobs.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				t8w value = enumerator.Current.Value;
				if (value == null)
				{
					continue;
				}
				global::System.Threading.CancellationTokenSource cancellationTokenSource = value.br1();
				if (cancellationTokenSource != null)
				{
					cancellationTokenSource.Cancel();
				}
			}
		}
		finally
		{
			if (enumerator != null)
			{
				enumerator.Dispose();
			}
		}
		this.jobs.Clear();
	}

	private void OnRefreshTimer(object state)
	{
		this.GcuE();
	}

	private void WakeTilePreparer()
	{
		((d8Z)((WorldGlobeOGL)(this.mapControl as WorldGlobeOGL)).TilePreparerLoop).Nr2();
	}

	public bool ScuL()
	{
		return this.refreshRequested;
	}

	public void vcuD(bool value)
	{
		this.refreshRequested = value;
	}

	public ICollection<t8w> acuf()
	{
		return this.jobs.Values;
	}

	public async Task DoJob(t8w job)
	{
		if (job.br1().IsCancellationRequested)
		{
			return;
		}
		Layers layers = (Layers)((IMapControlQvx1)this.mapControl).Layer;
		// A job that is busy, or for which qsz() returns true, is not started again.
		if (layers.Basemap == null || job.qsz() || job.Busy)
		{
			return;
		}
		job.Busy = true;
		bool changed = false;
		// With the layer hidden nothing is rendered, and changed only reports whether the job
		// already holds an image.
		if (((S8C)this.layer).Visible)
		{
			LocationArea area = (LocationArea)job.Ksi();
			iDl cachedImage;
			// A cache hit reuses the stored image without rendering.
			if (((ConcurrentDictionary<string, iDl>)this.imageCache).TryGetValue(area.LevelKey, out cachedImage))
			{
				job.Image = cachedImage;
				changed = true;
			}
			else if (layers.Basemap != null)
			{
				Size tileSize = ((S8C)layers.Basemap).OriginalTilePixelSize;
				// The renderer matches the basemap's original tile pixel size.
				GraphicsRendererImg32OpenCv renderer = new GraphicsRendererImg32OpenCv(tileSize.Width, tileSize.Height, QvxApp.Settings.Maps.TileSegmentCount, true);
				renderer.NeedBackground = MapSourceExtensions.QdM(this.layer);
				var failed = false;
				try
				{
					await ((S8C)this.layer).AcyS(area, renderer, null, job.br1().Token);
					object markEx = ((S8C)this.layer).MarkEx;
					if (markEx is global::LanraVia.Db.MapEx)
					{
						byte overlayAlpha = ((global::LanraVia.Db.MapItem)((global::LanraVia.Db.IMarkEx)markEx).Mark).OverlayAlpha;
						// A value of byte.MaxValue leaves the image as it is; wkH is applied only
						// for lower alpha values.
						if (overlayAlpha != byte.MaxValue)
						{
							((iDl)renderer.Image).wkH(overlayAlpha);
						}
					}
					// FullyCovering is set only when both Gkn() and ukd() return false for the
					// rendered image.
					if (!((iDl)renderer.Image).Gkn() && !((iDl)renderer.Image).ukd())
					{
						area.FullyCovering = true;
					}
				}
				catch (Exception)
				{
					// Any exception from rendering or post-processing is recorded and handled
					// below by clearing the job's image.
					failed = true;
				}
				iDl image = (iDl)renderer.Image;
				// The image is kept only if rendering did not fail, Gkn() is false and the job was
				// not cancelled. Otherwise the image is cleared, and changed is true only if there
				// was an image to remove.
				if (!failed && !image.Gkn() && !job.br1().Token.IsCancellationRequested)
				{
					job.Image = image;
					if (QvxApp.Settings.Maps.TestDebug.UseInternalCaches)
					{
						this.imageCache.AddItem(area.LevelKey, job.Image);
					}
					changed = true;
				}
				else
				{
					changed = job.Image != null;
					job.Image = null;
				}
			}
		}
		else
		{
			changed = job.Image != null;
		}
		if (changed)
		{
			((IMapControlQvx1)this.mapControl).EcdX(eRenderLoopFlags.LayerDirty | eRenderLoopFlags.Delayed);
		}
		// The job is marked with Vro(true) and released before the preparer is woken to pick up
		// further work.
		job.Vro(true);
		job.Busy = false;
		this.WakeTilePreparer();
	}

	public void hcu3(Dictionary<string, LocationArea> levelAreas)
	{
		Dictionary<string, LocationArea>.KeyCollection keys = levelAreas.Keys;
		int num = 0;
		// Jobs whose keys are no longer wanted are removed and cancelled.
		foreach (KeyValuePair<string, t8w> item in this.jobs)
		{
			if (keys.Contains(item.Key))
			{
				continue;
			}
			t8w removed = default(t8w);
			this.jobs.TryRemove(item.Key, out removed);
			removed.br1().Cancel();
		}
		foreach (KeyValuePair<string, LocationArea> levelArea in levelAreas)
		{
			if (!this.jobs.ContainsKey(levelArea.Key))
			{
				t8w newJob = new t8w();
				newJob.Dsg(levelArea.Value);
				newJob.ur0(new CancellationTokenSource());
				this.jobs.TryAdd(levelArea.Key, newJob);
				num++;
			}
		}
		// For example, if three new keys arrive while no job is busy, gcB2 is called once on the
		// layer, then the preparer is woken.
		if (num > 0)
		{
			if (this.ucut() == 0)
			{
				((S8C)this.layer).gcB2();
			}
			this.WakeTilePreparer();
		}
	}

	public void GcuE()
	{
		// The cache is emptied first, so the rerun jobs cannot reuse stale images.
		this.rcux();
		IEnumerator<t8w> enumerator = this.jobs.Values.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				t8w current = enumerator.Current;
				current.Vro(false);
			}
		}
		finally
		{
			if (enumerator != null)
			{
				enumerator.Dispose();
			}
		}
		this.vcuD(value: false);
		((S8C)this.layer).gcB2();
		this.WakeTilePreparer();
	}

	public void rcux()
	{
		((ConcurrentDictionary<string, iDl>)this.imageCache).Clear();
	}

	public iDl ncuR(string levelKey)
	{
		// Returns null both for an unknown key and for a job that has no image yet.
		if (this.jobs.ContainsKey(levelKey))
		{
			return (iDl)this.jobs[levelKey].Image;
		}
		return null;
	}

	public int ccua()
	{
		return this.jobs.Count;
	}

	public int icuo()
	{
		// Counts the jobs for which qsz() returns false.
		return this.jobs.Count((KeyValuePair<string, t8w> j) => !j.Value.qsz());
	}

	public int ucut()
	{
		// Used by hcu3 to call gcB2 only when no job is rendering.
		return this.jobs.Count((KeyValuePair<string, t8w> j) => j.Value.Busy);
	}

	internal static void eFOo()
	{
		A6T.UDGQfz();
	}

	internal static object RFOw(int volume)
	{
		return B6X.rmQz(volume);
	}

	/// <summary>
	/// The static helpers from here on cast their argument and return a single member of it.
	/// </summary>
	internal static object jFO9(object A_0)
	{
		return ((S8C)A_0).MarkEx;
	}

	internal static object JFO2(object A_0)
	{
		return ((global::LanraVia.Db.IMark)A_0).Name;
	}

	internal static object VFOh(object A_0, object A_1)
	{
		return string.Concat((string)A_0, (string)A_1);
	}

	internal static object KFOm(object A_0)
	{
		return ((global::LanraVia.Db.IMarkEx)A_0).Mark;
	}

	internal static bool EFOj(object A_0)
	{
		return ((global::LanraVia.Db.MapItem)A_0).UseServerAuto;
	}
}
