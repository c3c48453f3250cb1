/*
 * Disposable queue of tile jobs: start, stop or pause it, load keyed areas, poll counts and
 * progress, and fetch a job's image.
 */
using LanraVia.Geo;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Imaging;
public interface IJobQueue : IDisposable
{
    void Start();

    void Stop();

    int GetProgressPercent();

    int GetQueuedCount();

    int GetActiveCount();

    PixelImage GetJob(string key);

    void LoadAreas(Dictionary<string, LocationArea> keyValues);

    Task DoJob(TileJob active);

    ICollection<TileJob> GetJobs();

    bool CheckRunning();

    void SetPaused(bool value);
}
