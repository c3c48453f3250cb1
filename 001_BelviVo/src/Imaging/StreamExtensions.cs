/*
 * Passes each non-null frame of an image stream, with a file name built from the pattern and the
 * frame index, to ImageFileExtensions.TryValidate, creating the output directory first and
 * optionally reporting progress.
 */
using System;
using System.IO;


namespace Imaging
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Exports the enumerable.
        /// </summary>
        /// <param name="self">The provider.</param>
        /// <param name="outputDirectory">The output directory.</param>
        /// <param name="pattern">The output file pattern (img-{0:000}.png)</param>
        /// <param name="progress">The progress function (0...1)</param>
        public static void SaveAllImages(this object self, object outputDirectory, string pattern = "img-{0:000}.png", Action<float> progress = null)
        {
            if (!Directory.Exists(outputDirectory as string))
                Directory.CreateDirectory(outputDirectory as string);

            if ((self as BufferedStream<IRasterImage>).Nxqy())
            {
                (self as BufferedStream<IRasterImage>).Seek(0, SeekOrigin.Begin);
            }

            var i = 0;
            // self must be usable both as a BufferedStream<IRasterImage> and as a
            // FrameSequence<IRasterImage>.
            foreach (var image in (FrameSequence<IRasterImage>) self)
            {
                // Null frames still advance i, so a null third frame leaves no img-002.png.
                if (image != null)
                {
                    var fileName = Path.Combine(outputDirectory as string, string.Format(pattern, i));
                    ImageFileExtensions.TryValidate(image, fileName);
                }

                if (progress != null)
                {
                    // With 4 frames, progress reports 0.25, 0.5, 0.75 and 1.0.
                    progress(((float) i + 1)/(float) (self as BufferedStream<IRasterImage>).GetLength());
                }

                i++;
            }
        }
    }
}
