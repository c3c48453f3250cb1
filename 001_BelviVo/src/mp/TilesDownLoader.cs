/*
 * Holds a tile-download job with progress counters, a job collection and a stop flag. It exposes
 * entry points for running a job, looking up tile bytes, resetting progress and downloading areas
 * keyed by string.
 */
namespace mp
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public class TilesDownLoader : Job, IDisposable
    {
        /// <summary>
        /// These three counters are get-only and never assigned, so each stays at zero.
        /// </summary>
        public int TilesTotal { get; }
        public int TilesLoaded { get; }
        public int TilesFailed { get; }
        public ICollection<JobInfo> Jobs { get; }
        public bool Stopped { get; set; }

        public TilesDownLoader()
        {
        }

        public void Dispose()
        {
        }

        public async Task DoJob(JobInfo job)
        {
        }

        public TileBytes GetTileBytes(string tilestr)
        {
            return null;
        }
        public bool TilePresent(string tilestr)
        {
            throw new NotImplementedException();
        }

        public void ResetProgress()
        {

        }

        public void GetMissingTiles()
        {

        }
                
        public void DownloadTiles(Dictionary<string, LanraVia.Geo.LocationArea> adresses)
        {

        }
    }
}
