/*
 * Delegate that converts one struct value by writing into a ref destination.
 */
namespace nP;


public delegate void StructConverter<TSource,TDestination>(TSource source, ref TDestination destination) where TSource: struct where TDestination: struct;
