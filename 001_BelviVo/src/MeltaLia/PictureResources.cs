// Hidden resource texts: the resources are not in the sources, so each key returns its own name.
namespace MeltaLia
{
    internal static class PictureResources
    {
        internal static string PictureViewer => nameof(PictureViewer);
    }
}
