/*
 * Fills the public fields of a type, looked up by number in one module, with delegates of that
 * same type, each built from a method whose token is derived from the field's own token. The
 * static constructor sets the module that BindFields resolves against.
 */
using System;
using static QvWpd.Class1;

using Eto.Drawing;
using mp;
using LanraVia.Geo;

namespace mp
{
    class DelegateFieldBinder
    {
        internal delegate void ObjectHandler(object o);

        internal static object module;

        internal static void BindFields(int typemdt)
        {
            System.Reflection.Module resolver = (System.Reflection.Module)module;
            // The offset turns the caller's number into a metadata token that ResolveType accepts.
            System.Type type = resolver.ResolveType(33554432 + typemdt);
            System.Reflection.FieldInfo[] fields = type.GetFields();
            for (int i = 0; i < fields.Length; i++)
            {
                System.Reflection.FieldInfo field = fields[i];
                System.Reflection.MethodInfo method =
                    (System.Reflection.MethodInfo)resolver.ResolveMethod(field.MetadataToken + 100663296);
                // The delegate type is the resolved type itself, so each field's method must match
                // its signature.
                field.SetValue(null, (System.MulticastDelegate)System.Delegate.CreateDelegate(type, method));
            }
        }

        static DelegateFieldBinder()
        {
            A6T.UDGQfz();
            module = System.Type.GetTypeFromHandle(t65.VDGQ4c(33556726)).Assembly.ManifestModule;
        }

        public DelegateFieldBinder()
        {
            A6T.UDGQfz();
        }
    }
}
