/*
 * Eto form whose constructor only runs the shared imaging bootstrap through EnsureInitialized,
 * with no content of its own.
 */
using System.Runtime.CompilerServices;

// ReSharper disable All

namespace BelviVo.UI.Dialogs
{
	public class Toast : Eto.Forms.Form
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Toast()
		{
			EnsureInitialized();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void EnsureInitialized()
		{
			Imaging.Bootstrap.Initialize();
		}
	}
}
