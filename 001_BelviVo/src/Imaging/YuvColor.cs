/*
 * Color as luma and two chroma components, one byte each.
 */
namespace Imaging;
public struct YuvColor
{
    public byte Luma;
    public byte ChromaU;
    public byte ChromaV;
}
