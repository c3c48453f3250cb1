using System;
using Eto.Drawing;
using Image = Eto.Drawing.Image;

namespace cq
{
    /// <summary>
    /// Disposable, so whoever owns a buffer must dispose it; ImageData and GetData return raw
    /// pointers into memory that buffer holds.
    /// </summary>
    public interface IImageBuffer:IDisposable,IEquatable<IImageBuffer>
    {
        /// <summary>
        /// Adress in Memory
        /// </summary>
        IntPtr ImageData { get; }

        int Width { get; }
        int Height { get; }

        /// <summary>
        /// Width bytewise
        /// </summary>
        int Stride { get; }

        /// <summary>
        /// Width * Height
        /// </summary>
        QGw Size { get; }

        /// <summary>
        /// Color with Bitsize and Alpha
        /// </summary>
        IColorInfo  ColorInfo { get; }

        /// <summary>
        /// Pixel als IntPtr 
        /// </summary>
        IntPtr GetData( int x , int y );
        IntPtr GetData( int index );

        IImageBuffer GetSubRect( dGN rect );
    }
}
