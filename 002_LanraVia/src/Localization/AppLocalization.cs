using System.Globalization;

namespace LanraVia.Localization
{
    /// <summary>Texts that the code gives itself in English and German.</summary>
    public static class AppLocalization
    {
        /// <summary>
        /// The German text under a German user interface, else the English one: the part of key
        /// after its last '|' (the part before it tells where the text is used).
        /// </summary>
        public static string By(string key, string german)
        {
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
                return german;
            return key.Substring(key.LastIndexOf('|') + 1);
        }
    }
}
