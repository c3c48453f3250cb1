using System;
using System.Reflection;

using LanraVia.Geo;

namespace id
{
	internal class DelegateFieldBinder
	{
		internal static Module module;

		static DelegateFieldBinder()
		{
			Wcb.uYc92z();
			// The module is resolved once here and shared by every later bind.
			module = Type.GetTypeFromHandle(tcp.DYc9Rq(33556507)).Assembly.ManifestModule;
		}

		public DelegateFieldBinder()
		{
			Wcb.uYc92z();
		}

		/// <summary>
		/// Binds every static delegate field of the type with the given row number
		/// to the method whose row number matches the field's.
		/// </summary>
		/// <param name="typemdt"></param>
		internal static void BindDelegates(int typemdt)
		{
			// 0x2000000 is the type-definition token prefix, so a row number of 5 resolves token
			// 0x2000005.
			Type t = module.ResolveType((int)(0x2000000 + typemdt));
			var fields = t.GetFields();

			for (int i = 0; i < fields.Length; i++)
			{
				var f = fields[i];
				// The method token is the field's own token plus 0x6000000; a field with no
				// resolvable method makes this call throw.
				var meth = (MethodInfo)module.ResolveMethod(f.MetadataToken + 0x6000000);
				f.SetValue(null, (MulticastDelegate)Delegate.CreateDelegate(t, meth));
			}
		}

		internal delegate void ProxyHandler(object o);
	}
}
