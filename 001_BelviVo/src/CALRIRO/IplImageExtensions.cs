/*
 * Converts between objects and IplImage values through two lookup tables, one keyed by channel
 * type and one by channel count plus depth. G6W casts an object to y2m and wraps it in an IplImage
 * that resolves depths through GetDepth. C6H goes the other way: it finds the ImageFactory
 * registered for the image's channel count and depth and lets that factory build an A2j wrapper.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
namespace CALRIRO
{
    public static class IplImageExtensions
    {
        static Dictionary<Type, IplImageExtensions.ChannelFormat> channelFormats;
        static Dictionary<IplImageExtensions.ChannelFormat, IplImageExtensions.ImageFactory> factories;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IplImage G6W(this object image)
        {
            return new IplImage((y2m)image, GetDepth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static y2m C6H(this IplImage image, Action<object> destructor = null)
        {
            // A default IplImage stands for no image, so it returns null without a lookup.
            if (image.Equals(default(IplImage)))
                return null;
            // A combination with no registered factory makes the Dictionary indexer throw
            // KeyNotFoundException.
            return factories[new IplImageExtensions.ChannelFormat(image.M6O, image.p6R)].Factory(image, destructor);
        }

        static IplImage.lLS GetDepth(Type channelType)
        {
            IplImageExtensions.ChannelFormat format;
            if (channelFormats.TryGetValue(channelType, out format))
                return format.Depth;
            // A channel type missing from channelFormats raises a plain Exception instead of
            // yielding a default depth.
            throw new Exception();
        }

        sealed class ChannelFormat : IEquatable<IplImageExtensions.ChannelFormat>
        {
            public ChannelFormat(int channels, IplImage.lLS depth)
            {
                Channels = channels;
                Depth = depth;
            }

            public int Channels { get; private set; }

            public IplImage.lLS Depth { get; private set; }

            /// <summary>
            /// Dictionary's default comparer calls this IEquatable method, so two formats with
            /// equal channel count and depth find the same factory.
            /// </summary>
            public bool Equals(IplImageExtensions.ChannelFormat other)
            {
                if (other.Depth != Depth)
                    return false;
                if (other.Channels != Channels)
                    return false;
                return true;
            }

            public override int GetHashCode()
            {
                // For example, 3 channels with a depth whose numeric value is 8 hash to 3 ^ 8 =
                // 11, and equal formats always get equal hashes.
                return Channels ^ (int)Depth;
            }
        }

        sealed class ImageFactory
        {
            /// <summary>
            /// The private constructor leaves For as the only way to create a factory.
            /// </summary>
            ImageFactory()
            {
            }

            public static IplImageExtensions.ImageFactory For<TColor>() where TColor : struct, teW
            {
                var factory = new IplImageExtensions.ImageFactory();
                factory.ChannelType = typeof(TColor);
                // The wrapper also receives the IplImage itself and the destructor given to C6H.
                factory.Factory = (image, destructor) => new A2j<TColor>(image.r6i, image.s6L, image.Y6h, image.w6t, image, destructor);
                return factory;
            }

            public Type ChannelType { get; private set; }

            public Func<IplImage, Action<object>, y2m> Factory { get; private set; }
        }
    }
}
