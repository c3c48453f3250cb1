/*
 * Signals a QMZ key mismatch with a localized message and no stack trace.
 */
using System;
using LanraVia.Localization;

namespace LanraVia.Tiles
{
	public class QmzKeyNoMatchException : Exception
	{
		public override string Message
		{
			get
			{
				return AppResources.QmzKeyNoMatch;
			}

		}

		public override string StackTrace
		{
			get
			{
				return null;
			}
		}
	}
}
