/*
 * Translates images between two representations: an rnS whose pixel type is a generic color
 * struct, and a knH that carries a channel count and a knH.r6F depth. The static constructor fills
 * two tables keyed by each supported color type and each (channels, depth) pair. s2Y uses the
 * first table inside a callback to turn a color type into its depth. O2d uses the second table to
 * pick the factory that builds a matching bnK<TColor> around the knH.
 */
namespace mp
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public static class OnR
    {
        /// <summary>
        /// Holds 21 entries: the three layouts z0b, OFH and FFS, each over seven element types,
        /// mapped to 1, 3 or 4 channels respectively. s2Y reads only the Depth of the stored value.
        /// </summary>
        private static Dictionary<Type, ImageFormat> formatsByColorType;

        /// <summary>
        /// Runs the reverse direction of formatsByColorType. Keys are fresh ImageFormat instances,
        /// so lookups rely on ImageFormat's value equality rather than reference identity.
        /// </summary>
        private static Dictionary<ImageFormat, ImageFactory> factoriesByFormat;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static OnR()
        {
            A6T.UDGQfz();
            // The two tables must be kept in step. If a color type is added here without a factory
            // for its format below, s2Y accepts the image but O2d on the result throws.
            formatsByColorType = new Dictionary<Type, ImageFormat>();
            formatsByColorType.Add(typeof(z0b<sbyte>), new ImageFormat(1, knH.r6F.Depth8S));
            formatsByColorType.Add(typeof(z0b<byte>), new ImageFormat(1, knH.r6F.Depth8U));
            formatsByColorType.Add(typeof(z0b<short>), new ImageFormat(1, knH.r6F.Depth16S));
            formatsByColorType.Add(typeof(z0b<ushort>), new ImageFormat(1, knH.r6F.Depth16U));
            formatsByColorType.Add(typeof(z0b<int>), new ImageFormat(1, knH.r6F.Depth32S));
            formatsByColorType.Add(typeof(z0b<float>), new ImageFormat(1, knH.r6F.Depth32F));
            formatsByColorType.Add(typeof(z0b<double>), new ImageFormat(1, knH.r6F.Depth64F));
            formatsByColorType.Add(typeof(OFH<sbyte>), new ImageFormat(3, knH.r6F.Depth8S));
            formatsByColorType.Add(typeof(OFH<byte>), new ImageFormat(3, knH.r6F.Depth8U));
            formatsByColorType.Add(typeof(OFH<short>), new ImageFormat(3, knH.r6F.Depth16S));
            formatsByColorType.Add(typeof(OFH<ushort>), new ImageFormat(3, knH.r6F.Depth16U));
            formatsByColorType.Add(typeof(OFH<int>), new ImageFormat(3, knH.r6F.Depth32S));
            formatsByColorType.Add(typeof(OFH<float>), new ImageFormat(3, knH.r6F.Depth32F));
            formatsByColorType.Add(typeof(OFH<double>), new ImageFormat(3, knH.r6F.Depth64F));
            formatsByColorType.Add(typeof(FFS<sbyte>), new ImageFormat(4, knH.r6F.Depth8S));
            formatsByColorType.Add(typeof(FFS<byte>), new ImageFormat(4, knH.r6F.Depth8U));
            formatsByColorType.Add(typeof(FFS<short>), new ImageFormat(4, knH.r6F.Depth16S));
            formatsByColorType.Add(typeof(FFS<ushort>), new ImageFormat(4, knH.r6F.Depth16U));
            formatsByColorType.Add(typeof(FFS<int>), new ImageFormat(4, knH.r6F.Depth32S));
            formatsByColorType.Add(typeof(FFS<float>), new ImageFormat(4, knH.r6F.Depth32F));
            formatsByColorType.Add(typeof(FFS<double>), new ImageFormat(4, knH.r6F.Depth64F));
            factoriesByFormat = new Dictionary<ImageFormat, ImageFactory>();
            factoriesByFormat.Add(new ImageFormat(1, knH.r6F.Depth8S), ImageFactory.For<z0b<sbyte>>());
            factoriesByFormat.Add(new ImageFormat(1, knH.r6F.Depth8U), ImageFactory.For<z0b<byte>>());
            factoriesByFormat.Add(new ImageFormat(1, knH.r6F.Depth16S), ImageFactory.For<z0b<short>>());
            factoriesByFormat.Add(new ImageFormat(1, knH.r6F.Depth16U), ImageFactory.For<z0b<ushort>>());
            factoriesByFormat.Add(new ImageFormat(1, knH.r6F.Depth32S), ImageFactory.For<z0b<int>>());
            factoriesByFormat.Add(new ImageFormat(1, knH.r6F.Depth32F), ImageFactory.For<z0b<float>>());
            factoriesByFormat.Add(new ImageFormat(1, knH.r6F.Depth64F), ImageFactory.For<z0b<double>>());
            factoriesByFormat.Add(new ImageFormat(3, knH.r6F.Depth8S), ImageFactory.For<OFH<sbyte>>());
            factoriesByFormat.Add(new ImageFormat(3, knH.r6F.Depth8U), ImageFactory.For<OFH<byte>>());
            factoriesByFormat.Add(new ImageFormat(3, knH.r6F.Depth16S), ImageFactory.For<OFH<short>>());
            factoriesByFormat.Add(new ImageFormat(3, knH.r6F.Depth16U), ImageFactory.For<OFH<ushort>>());
            factoriesByFormat.Add(new ImageFormat(3, knH.r6F.Depth32S), ImageFactory.For<OFH<int>>());
            factoriesByFormat.Add(new ImageFormat(3, knH.r6F.Depth32F), ImageFactory.For<OFH<float>>());
            factoriesByFormat.Add(new ImageFormat(3, knH.r6F.Depth64F), ImageFactory.For<OFH<double>>());
            factoriesByFormat.Add(new ImageFormat(4, knH.r6F.Depth8S), ImageFactory.For<FFS<sbyte>>());
            factoriesByFormat.Add(new ImageFormat(4, knH.r6F.Depth8U), ImageFactory.For<FFS<byte>>());
            factoriesByFormat.Add(new ImageFormat(4, knH.r6F.Depth16S), ImageFactory.For<FFS<short>>());
            factoriesByFormat.Add(new ImageFormat(4, knH.r6F.Depth16U), ImageFactory.For<FFS<ushort>>());
            factoriesByFormat.Add(new ImageFormat(4, knH.r6F.Depth32S), ImageFactory.For<FFS<int>>());
            factoriesByFormat.Add(new ImageFormat(4, knH.r6F.Depth32F), ImageFactory.For<FFS<float>>());
            factoriesByFormat.Add(new ImageFormat(4, knH.r6F.Depth64F), ImageFactory.For<FFS<double>>());
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static knH s2Y(this object image)
        {
            // The callback lets knH ask for the depth of a color type. s2Y hands it over without
            // calling it, so an unsupported type fails only when knH invokes it.
            return new knH((rnS)image, colorType =>
            {
                ImageFormat format;
                // An unlisted color type raises a plain Exception instead of returning a default
                // depth.
                if (!formatsByColorType.TryGetValue(colorType, out format))
                {
                    throw new Exception((string)B6X.rmQz(240096));
                }
                return format.Depth;
            });
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static rnS O2d(this knH image, Action<object> destructor = null)
        {
            // A default knH yields null before any table lookup, so its n2P and N24 are never used
            // as a key.
            if (image.Equals((object)default(knH)))
            {
                return null;
            }
            // n2P is used as the channel count and N24 as the depth. A pair with no entry makes
            // the dictionary indexer throw KeyNotFoundException. For example, 2 channels at any
            // depth has no entry.
            return factoriesByFormat[new ImageFormat(image.n2P, image.N24)].Create(image, destructor);
        }

        /// <summary>
        /// Serves as a value-typed dictionary key. Dictionary's default comparer uses
        /// IEquatable&lt;ImageFormat&gt;.Equals together with the GetHashCode override.
        /// </summary>
        private class ImageFormat : IEquatable<ImageFormat>
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            public ImageFormat(int channels, knH.r6F depth)
            {
                A6T.UDGQfz();
                Channels = channels;
                Depth = depth;
            }

            public int Channels { get; private set; }

            public knH.r6F Depth { get; private set; }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            public bool Equals(ImageFormat other)
            {
                // Two formats match only when both channel count and depth are equal.
                return other.Channels == Channels && other.Depth == Depth;
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            public override int GetHashCode()
            {
                // XOR can collide. Channels 3 with a depth whose integer value is 1 hashes to 2,
                // the same as channels 1 with a depth valued 3. A collision only slows a lookup,
                // because Equals still separates the keys.
                return Channels ^ (int)Depth;
            }
        }

        private class ImageFactory
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            private ImageFactory()
            {
                A6T.UDGQfz();
            }

            public Type ColorType { get; private set; }

            public Func<knH, Action<object>, rnS> Create { get; private set; }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            public static ImageFactory For<TColor>() where TColor : struct, L0v
            {
                ImageFactory factory = new ImageFactory();
                factory.ColorType = typeof(TColor);
                // Each call builds a new bnK<TColor> from the knH's G2y, j2b, f26 and h2E values
                // and passes the knH itself, so one factory instance serves every conversion of
                // its format. The two branches differ only in which destructor argument they pass.
                factory.Create = (image, destructor) => destructor == null
                    ? new bnK<TColor>(image.G2y, image.j2b, image.f26, image.h2E, image, null)
                    : new bnK<TColor>(image.G2y, image.j2b, image.f26, image.h2E, image, destructor);
                return factory;
            }
        }
    }
}
