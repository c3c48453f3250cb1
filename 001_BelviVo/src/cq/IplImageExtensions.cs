/*
 * Converts between COO images and IplImage headers through two lookup tables built once in the
 * static constructor. ToIplImage maps the image's channel type to a key of channel count and
 * depth, then hands that depth to the IplImage constructor. ToImage rebuilds a key from a header's
 * NChannels and Depth and calls the matching factory, which wraps the header's pixel memory in an
 * rOG of the corresponding pixel type. Both tables hold the same 21 channel-and-depth keys, so any
 * header whose channels and depth match one of them finds a factory on the way back.
 */
using System;
using System.Collections.Generic;

namespace cq
{
    public static class IplImageExtensions
    {
        /// <summary>
        /// Maps each pixel type to its channel count and depth. Only ToIplImage reads it.
        /// </summary>
        private static Dictionary<Type, DepthKey> _keysByColorType;

        /// <summary>
        /// Inverse of _keysByColorType, keyed by equal DepthKey values. Only ToImage reads it.
        /// </summary>
        private static Dictionary<DepthKey, ImageFactory> _factoriesByKey;

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so a duplicate entry here makes the type
        /// initializer fail, and every later use of this class then throws. A new pixel type needs
        /// an entry in both tables, or conversion works in only one direction.
        /// </summary>
        static IplImageExtensions()
        {
            _keysByColorType = new Dictionary<Type, DepthKey>();
            // Three families of seven depths each: one-channel GrayPixel, three-channel d5J and
            // four-channel gUO.
            _keysByColorType.Add(typeof(GrayPixel<sbyte>), new DepthKey(1, IplImage.nE8.IplDepth_8S));
            _keysByColorType.Add(typeof(GrayPixel<byte>), new DepthKey(1, IplImage.nE8.IplDepth_8U));
            _keysByColorType.Add(typeof(GrayPixel<short>), new DepthKey(1, IplImage.nE8.IplDepth16S));
            _keysByColorType.Add(typeof(GrayPixel<ushort>), new DepthKey(1, IplImage.nE8.IplDepth16U));
            _keysByColorType.Add(typeof(GrayPixel<int>), new DepthKey(1, IplImage.nE8.IplDepth32S));
            _keysByColorType.Add(typeof(GrayPixel<float>), new DepthKey(1, IplImage.nE8.IplDepth32F));
            _keysByColorType.Add(typeof(GrayPixel<double>), new DepthKey(1, IplImage.nE8.IplDepth64F));
            _keysByColorType.Add(typeof(d5J<sbyte>), new DepthKey(3, IplImage.nE8.IplDepth_8S));
            _keysByColorType.Add(typeof(d5J<byte>), new DepthKey(3, IplImage.nE8.IplDepth_8U));
            _keysByColorType.Add(typeof(d5J<short>), new DepthKey(3, IplImage.nE8.IplDepth16S));
            _keysByColorType.Add(typeof(d5J<ushort>), new DepthKey(3, IplImage.nE8.IplDepth16U));
            _keysByColorType.Add(typeof(d5J<int>), new DepthKey(3, IplImage.nE8.IplDepth32S));
            _keysByColorType.Add(typeof(d5J<float>), new DepthKey(3, IplImage.nE8.IplDepth32F));
            _keysByColorType.Add(typeof(d5J<double>), new DepthKey(3, IplImage.nE8.IplDepth64F));
            _keysByColorType.Add(typeof(gUO<sbyte>), new DepthKey(4, IplImage.nE8.IplDepth_8S));
            _keysByColorType.Add(typeof(gUO<byte>), new DepthKey(4, IplImage.nE8.IplDepth_8U));
            _keysByColorType.Add(typeof(gUO<short>), new DepthKey(4, IplImage.nE8.IplDepth16S));
            _keysByColorType.Add(typeof(gUO<ushort>), new DepthKey(4, IplImage.nE8.IplDepth16U));
            _keysByColorType.Add(typeof(gUO<int>), new DepthKey(4, IplImage.nE8.IplDepth32S));
            _keysByColorType.Add(typeof(gUO<float>), new DepthKey(4, IplImage.nE8.IplDepth32F));
            _keysByColorType.Add(typeof(gUO<double>), new DepthKey(4, IplImage.nE8.IplDepth64F));

            _factoriesByKey = new Dictionary<DepthKey, ImageFactory>();
            // Each key here is a new instance that equals one above by value. Lookups still work
            // because DepthKey implements IEquatable and GetHashCode.
            _factoriesByKey.Add(new DepthKey(1, IplImage.nE8.IplDepth_8S), ImageFactory.For<GrayPixel<sbyte>>());
            _factoriesByKey.Add(new DepthKey(1, IplImage.nE8.IplDepth_8U), ImageFactory.For<GrayPixel<byte>>());
            _factoriesByKey.Add(new DepthKey(1, IplImage.nE8.IplDepth16S), ImageFactory.For<GrayPixel<short>>());
            _factoriesByKey.Add(new DepthKey(1, IplImage.nE8.IplDepth16U), ImageFactory.For<GrayPixel<ushort>>());
            _factoriesByKey.Add(new DepthKey(1, IplImage.nE8.IplDepth32S), ImageFactory.For<GrayPixel<int>>());
            _factoriesByKey.Add(new DepthKey(1, IplImage.nE8.IplDepth32F), ImageFactory.For<GrayPixel<float>>());
            _factoriesByKey.Add(new DepthKey(1, IplImage.nE8.IplDepth64F), ImageFactory.For<GrayPixel<double>>());
            _factoriesByKey.Add(new DepthKey(3, IplImage.nE8.IplDepth_8S), ImageFactory.For<d5J<sbyte>>());
            _factoriesByKey.Add(new DepthKey(3, IplImage.nE8.IplDepth_8U), ImageFactory.For<d5J<byte>>());
            _factoriesByKey.Add(new DepthKey(3, IplImage.nE8.IplDepth16S), ImageFactory.For<d5J<short>>());
            _factoriesByKey.Add(new DepthKey(3, IplImage.nE8.IplDepth16U), ImageFactory.For<d5J<ushort>>());
            _factoriesByKey.Add(new DepthKey(3, IplImage.nE8.IplDepth32S), ImageFactory.For<d5J<int>>());
            _factoriesByKey.Add(new DepthKey(3, IplImage.nE8.IplDepth32F), ImageFactory.For<d5J<float>>());
            _factoriesByKey.Add(new DepthKey(3, IplImage.nE8.IplDepth64F), ImageFactory.For<d5J<double>>());
            _factoriesByKey.Add(new DepthKey(4, IplImage.nE8.IplDepth_8S), ImageFactory.For<gUO<sbyte>>());
            _factoriesByKey.Add(new DepthKey(4, IplImage.nE8.IplDepth_8U), ImageFactory.For<gUO<byte>>());
            _factoriesByKey.Add(new DepthKey(4, IplImage.nE8.IplDepth16S), ImageFactory.For<gUO<short>>());
            _factoriesByKey.Add(new DepthKey(4, IplImage.nE8.IplDepth16U), ImageFactory.For<gUO<ushort>>());
            _factoriesByKey.Add(new DepthKey(4, IplImage.nE8.IplDepth32S), ImageFactory.For<gUO<int>>());
            _factoriesByKey.Add(new DepthKey(4, IplImage.nE8.IplDepth32F), ImageFactory.For<gUO<float>>());
            _factoriesByKey.Add(new DepthKey(4, IplImage.nE8.IplDepth64F), ImageFactory.For<gUO<double>>());
        }

        /// <summary>
        /// The argument is cast to COO, so an object of any other type fails with
        /// InvalidCastException before a header is built.
        /// </summary>
        public static IplImage ToIplImage(this object image)
        {
            return new IplImage((COO)image, channelType =>
            {
                DepthKey key;
                if (!_keysByColorType.TryGetValue(channelType, out key))
                {
                    // Any channel type not listed in _keysByColorType raises a plain Exception
                    // whose message comes from QCu.rDrO.
                    throw new Exception(QCu.rDrO(215254));
                }
                return key.Depth;
            });
        }

        public static COO ToImage(this IplImage iplImage, Action<object> destructor = null)
        {
            // An all-zero header, such as FromPointer returns for IntPtr.Zero, gives null without
            // a table lookup.
            if (iplImage.Equals(default(IplImage)))
            {
                return null;
            }
            // The indexer throws KeyNotFoundException for a combination not in the table, for
            // example 2 channels. The destructor is passed on unchanged.
            return _factoriesByKey[new DepthKey(iplImage.NChannels, iplImage.Depth)].Create(iplImage, destructor);
        }

        /// <summary>
        /// Value key shared by both tables. Dictionary's default comparer calls this IEquatable
        /// Equals, so two instances with the same channels and depth find the same entry.
        /// </summary>
        private class DepthKey : IEquatable<DepthKey>
        {
            private int _channels;

            private IplImage.nE8 _depth;

            public DepthKey(int channels, IplImage.nE8 depth)
            {
                Channels = channels;
                Depth = depth;
            }

            public int Channels
            {
                get { return _channels; }
                private set { _channels = value; }
            }

            public IplImage.nE8 Depth
            {
                get { return _depth; }
                private set { _depth = value; }
            }

            public bool Equals(DepthKey other)
            {
                if (other.Channels != Channels)
                {
                    return false;
                }
                return other.Depth == Depth;
            }

            public override int GetHashCode()
            {
                // XOR of the two numbers: with 3 channels, the low two bits of the depth value are
                // flipped. Keys that collide are still told apart by Equals, so a collision costs
                // only lookup speed.
                return Channels ^ (int)(uint)Depth;
            }
        }

        /// <summary>
        /// Pairs a pixel type with a delegate that builds the matching rOG. The private constructor
        /// means instances come only from For.
        /// </summary>
        private class ImageFactory
        {
            private Type _colorType;

            private Func<IplImage, Action<object>, COO> _create;

            private ImageFactory()
            {
            }

            /// <summary>
            /// TColor must be a struct implementing BUe, the same constraint under which
            /// rOG&lt;TColor&gt; is created.
            /// </summary>
            public static ImageFactory For<TColor>() where TColor : struct, BUe
            {
                ImageFactory factory = new ImageFactory();
                factory.ColorType = typeof(TColor);
                // The new rOG receives the header's data pointer, width, height and stride, plus
                // the header itself. It also receives the destructor argument, or null when none
                // was given.
                factory.Create = (IplImage iplImage, Action<object> destructor) => (destructor == null) ? new rOG<TColor>(iplImage.ImageData, iplImage.Width, iplImage.Height, iplImage.WidthStep, iplImage, null) : new rOG<TColor>(iplImage.ImageData, iplImage.Width, iplImage.Height, iplImage.WidthStep, iplImage, destructor);
                return factory;
            }

            public Type ColorType
            {
                get { return _colorType; }
                private set { _colorType = value; }
            }

            public Func<IplImage, Action<object>, COO> Create
            {
                get { return _create; }
                private set { _create = value; }
            }
        }
    }
}
