/*
 * Maps serialized assembly and type names to runtime types during deserialization. BindToType
 * first tries an exact lookup of the combined name. If that fails, it tests the name against an
 * ordered series of substring checks. Each match returns a type resolved from an integer token or
 * a fixed generic list type. If nothing matches, it returns null.
 */
using Qv7.Declares;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
namespace mp
{
	public class LegacyTypeBinder : SerializationBinder
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Type BindToType(string assemblyName, string typeName)
		{
			// The format text from GetText combines typeName and assemblyName into one string,
			// which is used both for Type.GetType and for every substring check below.
			string fullName = string.Format(GetText(37358), typeName, assemblyName);
			Type result = Type.GetType(fullName);
			if (result != null)
			{
				return result;
			}
			// The checks run in this order and the first match wins. A name containing several of
			// these substrings binds to the earliest branch, so reordering the checks changes the
			// result.
			if (fullName.Contains(GetText(37378)) || fullName.Contains(GetText(37402)) || fullName.Contains(GetText(37414)) || fullName.Contains(GetText(37436)))
			{
				return ResolveType(16777220);
			}
			if (fullName.Contains(GetText(37474)))
			{
				return ResolveType(33554860);
			}
			if (fullName.Contains(GetText(37508)))
			{
				return ResolveType(33554855);
			}
			if (fullName.Contains(GetText(37534)) || fullName.Contains(GetText(37556)) || fullName.Contains(GetText(37580)) || fullName.Contains(GetText(37602))
				|| fullName.Contains(GetText(37622)) || fullName.Contains(GetText(37638)) || fullName.Contains(GetText(37664)) || fullName.Contains(GetText(37680)))
			{
				return ResolveType(16777236);
			}
			if (fullName.Contains(GetText(37692)))
			{
				return ResolveType(33554858);
			}
			if (fullName.Contains(GetText(37716)))
			{
				return ResolveType(33554856);
			}
			if (fullName.Contains(GetText(37736)))
			{
				return ResolveType(33554857);
			}
			if (fullName.Contains(GetText(37754)))
			{
				return typeof(List<CalibrationPoint>);
			}
			if (fullName.Contains(GetText(37846)))
			{
				return ResolveType(33554862);
			}
			if (fullName.Contains(GetText(37882)))
			{
				return typeof(List<object>);
			}
			// Returning null from a SerializationBinder leaves resolution to the formatter's
			// default handling.
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LegacyTypeBinder()
		{
			A6T.UDGQfz();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetText(int id)
		{
			// Looks up text by numeric id through B6X.rmQz and casts the result to string.
			return (string)B6X.rmQz(id);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Type ResolveType(int token)
		{
			// Converts an integer token to a runtime type handle via t65.VDGQ4c, then to a Type.
			return Type.GetTypeFromHandle(t65.VDGQ4c(token));
		}
	}
}
