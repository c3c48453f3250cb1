/*
 * Small static helpers that take and return object and cast inside. A wrong argument type throws
 * InvalidCastException.
 */
using System;
using System.Runtime.CompilerServices;
using LanraVia;

namespace SOLNOZO
{
	internal partial class jDu
	{
		private partial struct bv : IAsyncStateMachine
		{
			internal static object EscapeData(object text)
			{
				// A null text makes Uri.EscapeDataString throw ArgumentNullException.
				return Uri.EscapeDataString((string)text);
			}

			internal static object GetText(int id)
			{
				return p31.wPlS(id);
			}

			internal static bool IsDownloadOk(object result)
			{
				return ((HelperWeb.DownloadResult)result).IsOk;
			}

			internal static object GetDownloadText(object result)
			{
				return ((HelperWeb.DownloadResult)result).ResultAsString;
			}

			/// <summary>
			/// IsStateEmpty and GetState read the same HUsb value.
			/// </summary>
			internal static bool IsStateEmpty()
			{
				return HUsb == null;
			}

			internal static object GetState()
			{
				return HUsb;
			}
		}
	}
}
