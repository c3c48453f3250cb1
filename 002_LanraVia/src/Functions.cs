using System.Linq;
using LanraVia.Files;

namespace LanraVia
{
    /// <summary>
    /// Small functions the file dialogs use.
    /// </summary>
    public static class Functions
    {
        /// <summary>
        /// The name of a file filter for the extensions (without dot): the format's name where the
        /// program knows it, then the patterns, e.g. "Keyhole Markup Language (*.kml)".
        /// </summary>
        public static string CreateExtensionsDescription(string[] extensions)
        {
            var names = extensions
                .Select(e => Filetypes.All.FirstOrDefault(t => t.Extension.EqualCaseInvariant(e))?.Name ?? e.ToUpperInvariant())
                .Distinct();
            return string.Join(", ", names) + " (" + string.Join(";", extensions.Select(e => "*." + e.ToLowerInvariant())) + ")";
        }
    }
}
