// Stand-in for Telogis GeoBase's texts (the engine is not served): message bundles for the words
// of driving directions; the stand-in reads no texts.
namespace Telogis.GeoBase.Internationalization
{
    public abstract class MessagesBundle
    {
        protected MessagesBundle(string cultureId)
        {
            CultureID = cultureId ?? "";
        }

        /// <summary>The language of the bundle, e.g. "de-DE".</summary>
        public string CultureID { get; }
    }

    /// <summary>The messages of a bundle name and language, read from a folder.</summary>
    public class DirectoryMessagesBundle : MessagesBundle
    {
        public DirectoryMessagesBundle(string bundleName, string directory, string cultureId, bool fallbackToDefault)
            : base(cultureId)
        {
        }
    }
}
