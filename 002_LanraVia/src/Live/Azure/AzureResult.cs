/*
 * Carries one Azure location call's outcome: status text, which starts empty rather than null, the
 * ok and done flags, a new record id and full location records.
 */
using System.Collections.Generic;

namespace LanraVia.Live.Azure
{
    public class AzureResult
    {
        public string NewRecordId { get; internal set; }
        public string Status { get; internal set; }
        public bool Ok { get; internal set; }
        public bool Done { get; internal set; }
        public List<LocationRecordFull> Locations { get; internal set; }

        public AzureResult()
        {
            this.Status = "";
        }
    }
}
