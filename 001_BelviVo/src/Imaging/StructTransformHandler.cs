/*
 * Callback converting one struct value into another, written back through ref.
 */
namespace Imaging;
public delegate void StructTransformHandler<TSource, TDestination>(TSource source, ref TDestination destination) where TSource : struct where TDestination : struct;
