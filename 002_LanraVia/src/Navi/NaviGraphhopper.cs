using System.Collections.Generic;

namespace LanraVia.Navi
{
    /// <summary>
    /// The Graphhopper routing service's keys, as the program's configuration sets them.
    /// </summary>
    public class NaviGraphhopper
    {
        public enum eApiKey
        {
        }

        private static readonly Dictionary<eApiKey, string> _apiKeys = new Dictionary<eApiKey, string>();
        private static bool _limitedOptions;

        public static void SetApiKey(eApiKey key, bool limitedoptions, string apikey)
        {
            _apiKeys[key] = apikey;
            _limitedOptions = limitedoptions;
        }
    }
}
