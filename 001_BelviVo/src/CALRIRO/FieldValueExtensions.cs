/*
 * Reads every instance field of a teW value through reflection and converts each one to a single
 * struct type.
 */
using System.Reflection;
using System.Runtime.CompilerServices;

namespace CALRIRO {
    public static class FieldValueExtensions {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TValue[] S41<TSource, TValue>(this TSource source)
          where TSource : teW
          where TValue : struct {
            var type = typeof(TSource);
            // ~BindingFlags.Static keeps Instance, Public and NonPublic, so private instance
            // fields are included; the array follows the order GetFields returns.
            FieldInfo[] fields = type.GetFields(~BindingFlags.Static);
            var values = new TValue[fields.Length];
            for (var i = 0; i < fields.Length; ++i) {
                var value = fields[i].GetValue(source);
                // ChangeType throws when a value can't fit, e.g. an int 300 converted to byte
                // gives OverflowException.
                values[i] = (TValue) System.Convert.ChangeType(value, typeof(TValue));
            }
            return values;
        }
    }
}
