using System;
namespace mp
{
    /// <summary>
    /// Eigenes Interface für unabhängig von der eigentlichen Bibliothek
    /// Interface zu Byte-Image Picture.
    /// 
    /// The library (for instance: GDI+, ImageSharp)
    /// will provide an implementation.
    /// 
    /// This has several reasons, as for instance:
    /// - If the library is changed it is easier to change.
    /// - Some operations (such as crop or image-rotate) is faster in the implementation.
    /// </summary>
    public interface IRawImage : IDisposable, IEquatable<IRawImage>
    {
        /// <summary>
        /// Note: this provides Framework independent image-data.
        /// </summary>
        nint ImageData { get; }

        /// <summary>
        /// The width of the image in pixel.
        /// </summary>
        int Width { get; }

        /// <summary>
        /// The height of the image in pixel.
        /// </summary>
        int Height { get; }

        /// <summary>
        /// Since a row is always a multiple of 4-bytes (non alpha channel),
        /// the stride may be a bigger than the actual with.
        /// </summary>
        int Stride { get; }

        /// <summary>
        /// Width X Height in pixel.
        /// Note: this size is not always the actual size in meter X meter.
        /// Zoom-level and projection have always to be taken into account.
        /// </summary>
        mfs Size { get; }

        /// <summary>
        /// Mask or color value range for the image data.
        /// </summary>
        lFo ColorInfo { get; }

        /// <summary>
        /// Get a pixel at x,y.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        nint GetData(int x, int y);

        /// <summary>
        /// Offset-based overload of GetData(x, y), addressing the data directly and skipping the
        /// row and column calculation.
        /// </summary>
        nint GetData(int offset);

        /// <summary>
        /// Create a new raw-image from a rect of this image.
        /// 
        /// The subRect will be recalculated as:
        /// - not outside the bounds of this image
        /// - may not be empty
        /// 
        /// Calling any of the methods of the new image will not result in 
        /// modifying this image.
        /// </summary>
        /// <param name="subRect"></param>
        /// <returns></returns>
        IRawImage GetSubRect(hfW subRect);
    }
}
