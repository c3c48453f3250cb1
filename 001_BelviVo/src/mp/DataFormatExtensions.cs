/*
 * Reads a pixel struct as a flat array of channel values by reflection, one element per instance
 * field, each converted to TChannel with Convert.ChangeType.
 */
namespace mp
{
    using System.Reflection;

    public static class DataFormatExtensions
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TChannel[] GetChannels<TPixel, TChannel>(this TPixel pixel) where TPixel: L0v where TChannel: struct
        {
            // ~BindingFlags.Static sets every other flag, so public and non-public instance fields
            // are all read.
            System.Reflection.FieldInfo[] fields = typeof(TPixel).GetFields(~BindingFlags.Static);
            TChannel[] channels = new TChannel[fields.Length];
            for (int i = 0; i < fields.Length; i++)
            {
                object value = fields[i].GetValue(pixel);
                channels[i] = (TChannel) System.Convert.ChangeType(value, typeof(TChannel));
            }
            return channels;
        }
    }
}
