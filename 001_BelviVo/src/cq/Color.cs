/*
 * Declares equatable color contracts: a description with format, bits per pixel and alpha, plus a
 * format giving bytes per color.
 */
using System;
using System.Runtime.CompilerServices;
using Eto.Drawing;

namespace cq
{
    public interface IColorInfo:IEquatable<IColorInfo>
    {
        IColorFormat Format { get; }
        int BitsPerPixel { get; }
        int Alpha { get;  }

    }

    public interface IColorFormat : IEquatable<IColorFormat>
    {
        int BytesPerColor { get; }

    }


}
