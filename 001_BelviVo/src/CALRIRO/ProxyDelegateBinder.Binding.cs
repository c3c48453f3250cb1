/*
 * Fills each public field of a type with a delegate to a method found by token arithmetic.
 * targetModule must be set before this runs, because every lookup goes through it.
 */
using System;
using System.Reflection;
using LanraVia.Geo;
using LanraVia;
using LanraVia.Unit;

namespace CALRIRO
{
	partial class ProxyDelegateBinder
	{
		internal static object targetModule;

		internal static void BindDelegateFields(int typemdt)
		{
			// typemdt is a row number, and adding 0x2000000 tags it as a TypeDef token, so 3
			// becomes 0x02000003.
			var typ = ResolveTypeToken(targetModule, 0x2000000 + typemdt);
			var fields = typ.GetFields();

			foreach (var fieldInfo in fields) {
				// The method token is the field's token plus 0x6000000, so the field and the
				// method share a row number.
				var method2 = (MethodInfo)ResolveMethodToken(targetModule, GetMetadataToken(fieldInfo) + 0x6000000);

				var del = (MulticastDelegate)MakeDelegate(typ, method2);

				SetFieldValue(fieldInfo, null, del);
			}
		}

		internal static Type ResolveTypeToken(object a, int b)
		{
			return ((Module)a).ResolveType(b);
		}

		internal static int GetMetadataToken(object a)
		{
			return ((MemberInfo)a).MetadataToken;
		}

		internal static object ResolveMethodToken(object a, int b)
		{
			return ((Module)a).ResolveMethod(b);
		}

		internal static object MakeDelegate(Type a, object b)
		{
			return Delegate.CreateDelegate(a, (MethodInfo)b);
		}

		internal static void SetFieldValue(object a, object b, object c)
		{
			((FieldInfo)a).SetValue(b, c);
		}
	}
}
