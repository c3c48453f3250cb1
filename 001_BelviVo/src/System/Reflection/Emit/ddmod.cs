using System;
using System.Reflection;

namespace System.Reflection.Emit
{
    public class ddmod
    {
        public static readonly object Ddm;
        internal static object Current;

        public static Type tddm(object a, int b) { return ((Module)a).ResolveType(b); }
        public static int dmdt(MemberInfo a) { return a.MetadataToken; }
        public static object dmdtd(object a, int b) { return ((Module)a).ResolveMethod(b); }
        public static RuntimeTypeHandle r(int token) { return Imaging.TypeResolver.GetTypeHandle(token); }
        public static Type ty(RuntimeTypeHandle a) { return Type.GetTypeFromHandle(a); }
        public static object mod(Assembly a) { return a.ManifestModule; }
        public static void sv(FieldInfo a, object b, object c) { a.SetValue(b, c); }

        public ddmod()
        {
            cq.vCe.mmEtMz();
        }

        static ddmod()
        {
            cq.vCe.mmEtMz();
            // Ddm holds the manifest module of the assembly that defines the type resolved from
            // this token; later lookups resolve tokens against it.
            Ddm = mod(ty(r(0x0200090C)).Assembly);
        }

        /// <summary>
        /// True while Current has not been assigned.
        /// </summary>
        public static bool HasMissed { get { return Current == null; } }

        public static ddmod dm()
        {
            return (ddmod)Current;
        }

        public delegate void ObjectCallback(object o);

        /// <summary>
        /// typemdt is a type row number; adding 0x02000000 turns it into a TypeDef token.
        /// </summary>
        public static void DynamicModule(int typemdt)
        {
            var type1 = tddm(Ddm, 0x02000000 + typemdt);
            var fields = type1.GetFields();

            for (int i = 0; i < fields.Length; i++)
            {
                var field = fields[i];
                // Each field is bound to the method whose row matches the field's row, so fields
                // and methods must be declared in the same order.
                var dynmethod = (MethodInfo)dmdtd(Ddm, dmdt(field) + 0x06000000);
                // Static fields are set, so the target is null; the delegate type is type1 itself.
                sv(field, null, Delegate.CreateDelegate(type1, dynmethod));
            }
        }
    }
}
