/*
 * Reads each instance field of a pixel struct by reflection and converts it to TValue, returning
 * the values in the order GetFields reports.
 */
using System;
using System.Reflection;

namespace Imaging
{
    public static class FieldValueExtensions
    {
        public static TValue[] GetFieldValues<TPixel, TValue>(this TPixel pixel)
            where TPixel : IPixelValue
            where TValue : struct
        {
            var fields = typeof(TPixel).GetFields(~BindingFlags.Static);
            var output = new TValue[fields.Length];
            for (var i = 0; i < fields.Length; i++)
            {
                var obj = fields[i].GetValue(pixel);
                // Convert.ChangeType throws if a field value has no conversion to TValue or
                // overflows it.
                output[i] = (TValue)Convert.ChangeType(obj, typeof(TValue));
            }

            return output;
        }
    }
}
