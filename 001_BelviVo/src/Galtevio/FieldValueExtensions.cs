/*
 * Reads the instance fields declared on TSource through reflection and converts each one to
 * TValue, returning the values in the order GetFields yields them.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

using Wj;

namespace Galtevio
{
    public static class FieldValueExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TValue[] GetFieldValues<TSource, TValue>(this TSource source)
        where TSource : Y1h
        where TValue : struct
        {
            // ~Static keeps DeclaredOnly set, so inherited fields are skipped.
            FieldInfo[] fields = typeof(TSource).GetFields(~BindingFlags.Static);
            TValue[] values = new TValue[fields.Length];

            for (int i = 0; i < fields.Length; i++)
            {
                object value = fields[i].GetValue(source);
                values[i] = (TValue)Convert.ChangeType(value, typeof(TValue));
            }

            return values;
        }
    }
}
