/*
 * Turns metadata tokens into runtime type and field handles, looked up in the first module of this
 * assembly. The static constructor captures that module once, before any lookup runs.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace CALRIRO
{
	internal class ModuleTokens
	{
		internal static ModuleHandle moduleHandle;

		static ModuleTokens()
		{
			moduleHandle = typeof(ModuleTokens).Assembly.GetModules()[0].ModuleHandle;
		}

		internal static RuntimeTypeHandle GetTypeHandle(int token) {
			return moduleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
		}

		internal static RuntimeFieldHandle GetFieldHandle(int token) {
			return moduleHandle.GetRuntimeFieldHandleFromMetadataToken(token);
		}
	}
}
