// Stand-in for QvxSidWrapper.SidWrapper (the MrSID decoder wrapper is not in the sources): the
// file must exist, but no image is decoded: the scene has no pixels.
using System.IO;

namespace QvxSidWrapper
{
    public class SidWrapper
    {
        public SidWrapper(string file)
        {
            if (!File.Exists(file))
                throw new FileNotFoundException(file);
        }

        public long Width => 0;
        public long Height => 0;
        public long SceneWidth => 0;

        /// <summary>
        /// The BGR bytes of a region at a scale; no region has pixels here.
        /// </summary>
        public byte[] GetPixels(double left, double top, double width, double height, double scale)
        {
            return new byte[0];
        }

        public void Close()
        {
        }
    }
}
