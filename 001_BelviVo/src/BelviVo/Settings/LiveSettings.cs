/*
 * Holds live-sharing settings (IDs, message, shared keys, a location flag and two second-based
 * intervals) and can copy itself or reset its share fields.
 */
namespace BelviVo.Settings
{
    public class LiveSettings
    {
        public string ShareMyID { get; set; }
        public string ShareMyUID { get; set; }
        public string ShareMessage { get; set; }

        public string SharedKeys { get; set; }

        public bool ShareMyLocation { get; set; }

        public int ShareIntervallSeconds { get; set; } = 60;
        public int SharedPollingIntervallSeconds { get; set; } = 30;


        /// <summary>
        /// MemberwiseClone makes a shallow copy, but every property is a string, bool or int, so
        /// setting a property on the copy leaves the original unchanged.
        /// </summary>
        public LiveSettings Duplicate()
        {
            return (LiveSettings)this.MemberwiseClone();
        }

        public void ClearShareData()
        {
            // Clearing proceeds only when ShareMyID is null or empty; a set ID leaves all three
            // fields untouched.
            if (!string.IsNullOrEmpty(this.ShareMyID))
                return;

            this.ShareMyID = "";
            SharedKeys = "";
            ShareMessage = "";
        }
    }
}
