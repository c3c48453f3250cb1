/*
 * Generic pair of width and height values of type T.
 */
namespace LanraVia.Primitives;

public class Size<T>
{
    public T Width { get; set; }
    public T Height { get; set; }

    public Size(T width, T height)
    {
        Width = width;
        Height = height;
    }
}
