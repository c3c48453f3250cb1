/*
 * Holds a locally stored DEM entry whose reader is built from LocalPath on first use and left out
 * of JSON serialization.
 */
using Newtonsoft.Json;

namespace LanraVia.Dems
{
    public class LocalDem
    {
        /// <summary>
        /// from user disk, perhaps after download
        /// </summary>
        public string LocalPath { get; set; }
        public string Name { get; set; }
        public string Uid { get; set; }
        public bool Active { get; set; }
        [JsonIgnore]
        public IDemReader Reader
        {
            get
            {
                // Built once; changing LocalPath afterwards does not replace the cached reader.
                if (_reader == null)
                {
                    _reader = DemTools.CreateDemReader(LocalPath);
                }
                return _reader;
            }
        }

        private IDemReader _reader;
    }

}
