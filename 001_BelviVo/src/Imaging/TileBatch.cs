using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using LanraVia.Geo;

namespace Imaging
{
    /// <summary>
    /// Job queue for tiles whose operations do nothing.
    /// </summary>
    public class TileBatch : IJobQueue, IDisposable
    {
        /// <summary>
        /// Gets the progress in percent.
        /// </summary>
        public int GetProgressPercent() { return progressPercent; }

        /// <summary>
        /// Gets the number of queued jobs.
        /// </summary>
        public int GetQueuedCount() { return queuedCount; }

        /// <summary>
        /// Gets the number of active jobs.
        /// </summary>
        public int GetActiveCount() { return activeCount; }

        /// <summary>
        /// Gets the jobs.
        /// </summary>
        public ICollection<TileJob> GetJobs() { return jobs; }

        /// <summary>
        /// Gets the flag set by <see cref="SetPaused"/>.
        /// </summary>
        public bool CheckRunning() => paused;
        /// <summary>
        /// Only stores the flag, which CheckRunning reads back; Start, Stop and DoJob ignore it.
        /// </summary>
        public void SetPaused(bool value) { paused = value; }

        /// <summary>
        /// Disposes the instance.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Has no awaits, so the returned task is already completed when the call returns, and the
        /// tile is left unchanged.
        /// </summary>
        public async Task DoJob(TileJob job)
        {
        }

        /// <summary>
        /// Gets the job with the specified ID.
        /// </summary>
        /// <param name="id">Job ID.</param>
        /// <returns>Always null.</returns>
        public PixelImage GetJob(string id) { return null; }

        /// <summary>
        /// Starts the queue (no-op).
        /// </summary>
        public void Start() { }

        /// <summary>
        /// Stops the queue (no-op).
        /// </summary>
        public void Stop() { }

        /// <summary>
        /// Loads location areas (no-op).
        /// </summary>
        /// <param name="areas">Dictionary of IDs and their location areas.</param>
        public void LoadAreas(Dictionary<string, LocationArea> areas) { }

        /// <summary>
        /// These readonly fields are never assigned here, so the count getters always return 0.
        /// </summary>
        private readonly int progressPercent;
        private readonly int queuedCount;
        private readonly int activeCount;
        /// <summary>
        /// Never assigned, so GetJobs always returns null; callers must not enumerate it without a
        /// null check.
        /// </summary>
        private readonly ICollection<TileJob> jobs;
        private bool paused;
    }

    /// <summary>
    /// Tile with its area, image, state flags and cancellation source.
    /// </summary>
    public class TileJob
    {
        public LocationArea GetArea() => area;
        /// <summary>
        /// Accepts null and stores it unchanged.
        /// </summary>
        public void SetArea(LocationArea value) { area = value; }

        /// <summary>
        /// Gets or sets the image of the tile.
        /// </summary>
        public PixelImage Image
        {
            get { return image; }
            // Accepts null and stores it unchanged.
            set { image = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the tile is loaded.
        /// </summary>
        /// <returns>True if the tile is loaded; otherwise, false.</returns>
        public bool IsLoaded() => loaded;
        /// <summary>
        /// Stores the flag as given; nothing here ties it to Image being set.
        /// </summary>
        public void SetLoaded(bool value) { loaded = value; }

        /// <summary>
        /// Gets a value indicating whether the tile is busy.
        /// </summary>
        public bool Busy
        {
            get { return busy; }
            // Plain field with no locking, so setting it from several threads gives no ordering
            // guarantee.
            set { busy = value; }
        }

        /// <summary>
        /// Cancellation token source for the tile.
        /// </summary>
        public CancellationTokenSource GetCancellation() => cancellation;
        /// <summary>
        /// Replaces the stored reference without cancelling or disposing the previous source, so
        /// whoever set that one still owns it.
        /// </summary>
        public void SetCancellation(CancellationTokenSource value) { cancellation = value; }

        private LocationArea area;
        private PixelImage image;
        private bool loaded;
        private bool busy;
        private CancellationTokenSource cancellation;
    }
}
