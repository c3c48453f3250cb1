/*
 * Fills a type's public fields with delegates by reflection. BindDelegateFields resolves a type
 * from a token in the module that the static constructor captures, then binds each field to a
 * method whose token is derived from that field's own token. The small wrappers each do one cast
 * and one reflection call.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using nP;

namespace QvxWin.Location
{
	internal class DelegateBinder
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void BindDelegateFields(int typemdt)
		{
			// Adding 33554432 (0x02000000) to the index gives a type-definition token, so typemdt
			// 5 becomes 0x02000005; the resolved type is both the owner of the fields and the
			// delegate type.
			Type type = DelegateBinder.ResolveType(DelegateBinder.module, 33554432 + typemdt);
			FieldInfo[] fields = type.GetFields();
			for (int num = 0; num < fields.Length; num++)
			{
				FieldInfo fieldInfo = fields[num];
				// The method token is the field's token plus 100663296, so 0x04000003 becomes
				// 0x0A000003; ResolveMethod throws if no method in the module has that token.
				MethodInfo methodInfo = (MethodInfo)DelegateBinder.ResolveMethod(DelegateBinder.module, DelegateBinder.GetMetadataToken(fieldInfo) + 100663296);
				// A null target means the field must be static; CreateDelegate throws if the
				// method's signature does not fit the delegate type.
				DelegateBinder.SetFieldValue(fieldInfo, null, (MulticastDelegate)DelegateBinder.CreateDelegate(type, methodInfo));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DelegateBinder()
		{
			wqj.KAwEMz();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static DelegateBinder()
		{
			wqj.KAwEMz();
			// This runs before the class is first used, so module is set before BindDelegateFields
			// resolves any token against it.
			DelegateBinder.module = DelegateBinder.GetManifestModule(DelegateBinder.GetTypeFromHandle(DelegateBinder.GetTypeHandle(33556748)).Assembly);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Type ResolveType(object a, int b)
		{
			return ((Module)a).ResolveType(b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetMetadataToken(object a)
		{
			return ((MemberInfo)a).MetadataToken;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ResolveMethod(object a, int b)
		{
			return ((Module)a).ResolveMethod(b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateDelegate(Type a, object b)
		{
			return Delegate.CreateDelegate(a, (MethodInfo)b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetFieldValue(object a, object b, object c)
		{
			((FieldInfo)a).SetValue(b, c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsInstanceNull()
		{
			return DelegateBinder.instance == null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DelegateBinder GetInstance()
		{
			// Returns null while instance is unset, and throws InvalidCastException if it holds
			// some other type.
			return (DelegateBinder)DelegateBinder.instance;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeTypeHandle GetTypeHandle(int token)
		{
			return Imaging.TypeResolver.GetTypeHandle(token);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Type GetTypeFromHandle(RuntimeTypeHandle a)
		{
			return Type.GetTypeFromHandle(a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetManifestModule(object a)
		{
			return ((Assembly)a).ManifestModule;
		}

		internal static object module;

		internal static object instance;

		internal delegate void ObjectHandler(object o);
	}
}
